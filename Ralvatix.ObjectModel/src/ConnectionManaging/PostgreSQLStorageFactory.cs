/*
 * Creates and checks PostgreSQL-backed history storage for a project item, reporting the outcome
 * as a localized message string rather than by throwing. Create runs two steps in order: a
 * database with its user, then the trend storage in it. It stops with the "not created" message at
 * the first step that fails or throws. Check passes the connection string to the storage utilities
 * and returns their message. The factory identifies itself by a fixed type id, exposed both
 * statically and through IStorageFactory.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConnectionManaging
{
    public sealed class PostgreSQLStorageFactory : IStorageFactory
    {
        /// <summary>
        /// This fixed id for the storage type is returned by both Id properties.
        /// </summary>
        public static readonly Guid TypeId = new Guid("{FA4F111D-F6BD-465A-A149-F7D49E14AA7D}");

        public string Check(StorageConnection connection, Guid projectItemId)
        {
            Constraints.CheckNotNull(connection, "connection");

            string message = string.Empty;
            

            // CheckStorage fills the message through its out parameter, and it is returned as is;
            // it starts empty.
            PostgreSQLStorageUtilities.CheckStorage(connection.ConnectionString, projectItemId, out message);

            return message;
        }

        public string Create(StorageConnection connection, KeyValuePair<string, string> superUserLoginPsw, Guid projectItemId)
        {
            Constraints.CheckNotNull(connection, "connection");
            Constraints.CheckNotNull(superUserLoginPsw, "superUserLoginPsw");

            try
            {
                // An empty connection string, login or password skips both steps and returns the
                // "not created" message.
                if (!string.IsNullOrEmpty(connection.ConnectionString) &&
                    !string.IsNullOrEmpty(superUserLoginPsw.Key) &&
                    !string.IsNullOrEmpty(superUserLoginPsw.Value))
                {

                    bool res1, res2;
                    try
                    {
                        // Storage exceptions from this step are logged and turned into the "not
                        // created" message; other exceptions fall to the outer catch.
                        res1 = PostgreSQLStorageUtilities.CreateStorageDataBaseWithUser(connection.ConnectionString, superUserLoginPsw);
                    }
                    catch (HistoryDataBaseStorageException exc)
                    {
                        ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, string.Format(Strings.CreateDataBaseProjectStorageError, exc.Message));
                        return string.Format(Strings.PostgreSQLStorageNotCreated, connection.Name);
                    }
                    if (res1)
                    {
                        try
                        {
                            // Runs only after the database step returned true, using the same
                            // superuser pair and the project item id.
                            res2 = PostgreSQLStorageUtilities.CreateTrendStorage(connection.ConnectionString, superUserLoginPsw, projectItemId);
                            // When CreateTrendStorage returns false without throwing, control
                            // falls through to the "not created" return below.
                            if (res1 && res2)
                            {
                                return string.Format(Strings.PostgreSQLStorageCreateSuccess, connection.Name);
                            }
                        }
                        catch (HistoryDataBaseStorageException exc)
                        {
                            ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, string.Format(Strings.CreateDataBaseProjectStorageError, exc.Message));
                            return string.Format(Strings.PostgreSQLStorageNotCreated, connection.Name);
                        }
                    }
                }
                else
                    return string.Format(Strings.PostgreSQLStorageNotCreated, connection.Name);


                // Reached when either creation step returns false without an exception; the caller
                // gets the "not created" message.
                return string.Format(Strings.PostgreSQLStorageNotCreated, connection.Name);
            }
            catch (Exception exce)
            {
                // Any other exception is logged with the same error text and also yields the "not
                // created" message.
                ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, string.Format(Strings.CreateDataBaseProjectStorageError, exce.Message));
                return string.Format(Strings.PostgreSQLStorageNotCreated, connection.Name);
            }
        }

        #region IStorageFactory Members

        Guid IStorageFactory.Id
        {
            // The explicit implementation forwards to the static Id, so callers with or without an
            // instance get the same value.
            get { return Id; }
        }

        public static Guid Id
        {
            get { return TypeId; }
        }

        #endregion
    }
}
