using System;
using System.Runtime.Serialization;

using Res = Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Security
{
    /// <summary>
    /// Исключение, выбрасываемое в случае ошибок лицензирования
    /// </summary>
    [Serializable]
    public class LicenseException : Exception
    {
        #region Constructor
        /// <summary>
        /// Конструктор, создает экземпляр класса <see cref="LicenseException"/> 
        /// с сообщением об ошибке по умолчанию
        /// </summary>
        public LicenseException() : base() { }

        /// <summary>
        /// Конструктор, создает экземпляр класса <see cref="LicenseException"/> с указанием описания ошибки. 
        /// </summary>
        /// <param name="message">Сообшение об ошибке</param>
        public LicenseException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Конструктор, создает экземпляр класса <see cref="LicenseException"/> с указанием описания ошибки 
        /// и исключением, вызвавшим это исключение.
        /// </summary>
        /// <param name="message">Сообшение об ошибке</param>
        /// <param name="innerException">Исключение, вызвавшее текущее исключение</param>
        public LicenseException(string message, Exception innerException)
            : base(message, innerException) { }

        /// <summary>
        /// Конструктор для де-сериализации
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected LicenseException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        #endregion
    }

    /// <summary>
    /// Исключение, выбрасываемое в случае попытки запуска отлюченного модуля или компонента
    /// </summary>
    [Serializable]
    public class LicenseDisabledException : LicenseException
    {
        #region Constructor
        /// <summary>
        /// Конструктор, создает экземпляр класса <see cref="LicenseDisabledException"/> 
        /// с сообщением об ошибке по умолчанию
        /// </summary>
        public LicenseDisabledException() : base(string.Format(Res.Strings.ModuleNotLicensed, string.Empty)) { }

        /// <summary>
        /// Конструктор, создает экземпляр класса <see cref="LicenseDisabledException"/> 
        /// с сообщением. содержащим имя отключенного модуля
        /// </summary>
        public LicenseDisabledException(string modulename)
            : base(string.Format(Res.Strings.ModuleNotLicensed, modulename)) { }

        /// <summary>
        /// Конструктор, создает экземпляр класса <see cref="LicenseDisabledException"/> 
        /// с сообщением, содержащим имя отключенного модуля, 
        /// и объектом класса <see cref="Exception"/>, вызвавшим текущее исключение.
        /// </summary>
        public LicenseDisabledException(string modulename, Exception innerException)
            : base(string.Format(Res.Strings.ModuleNotLicensed, modulename), innerException) { }

        /// <summary>
        /// Конструктор для де-сериализации
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected LicenseDisabledException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        #endregion
    }
}
