/*
 * Exception type that carries only a message to the base Exception.
 */
using System;

namespace Ralvatix.DataBase {
    public class DataBaseException : Exception {
        public DataBaseException(string _message) : base(_message) { }
    }
}
