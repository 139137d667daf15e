/*
 * Opens an Oracle connection from a non-empty connection string and turns open failures into
 * DBConnectionErrorException, closing the connection first.
 */
using System.Data.OracleClient;
using DataBase.Tools.Exceptions;
using Ralvatix.Tools.Utilities;

namespace DataBase.Tools.Oracle
{
	public static class OracleDBHelper
	{
		public static OracleConnection OpenConnection(string connectionString)
		{
			Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");

			OracleConnection connection = new OracleConnection(connectionString);

			try
			{
				connection.Open();
			}
			catch(System.Data.Common.DbException ex)
			{
				// Closes the unopened connection before rethrowing; the message puts the
				// connection string in front of the driver's error text.
				connection.Close();
				throw new DBConnectionErrorException(string.Format("{0} Error:{1}", connectionString, ex.Message), ex);
			}
			catch (System.InvalidOperationException ex)
			{
				connection.Close();
				throw new DBConnectionErrorException(string.Format("{0} Error:{1}", connectionString, ex.Message), ex);									
			}

			return connection;	
		}
	}
}
