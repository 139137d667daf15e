using System;
using System.Collections.Generic;
using System.Data;
using Ralvatix.Tools.Utilities;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Events;
using Ralvatix.SCADA.WebControl.Process.Resources;

namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers
{
    /// <summary>
    /// <see cref="ApplicationServerServiceHandler"/> for presenting Events Protocol
    /// </summary>
    public sealed class EventsProtocolPresentationHandler : ApplicationServerServiceHandler,
                                                            IServerEventsProtocolHandler
    {
        #region IServerEventsProtocolHandler Members

        /// <summary>
        /// Returns default events columns names
        /// </summary>
        /// <param name="userName">The user name</param>
        /// <param name="sessionId">The user session ID</param>
        /// <param name="projectName">The project name</param>
        /// <returns>A collection of default events columns IDs</returns>
        public IEnumerable<string> GetDefaultEventsColumns(string userName, string sessionId, string projectName)
        {
            // Only the project name is checked up front; user name and session ID go on unchecked
            // to ApplicationService.GetInstance, which decides what to do with them.
            Constraints.ParameterNotNullOrEmpty(projectName, @"projectName");

            try
            {
                // Each call looks up the per-session application service and its
                // EventsProtocolManager again, so nothing is cached in this handler between
                // requests and the user's project and session are checked on every call.
                return ((EventsProtocolManager)ApplicationService.GetInstance(projectName, sessionId, userName).GetService(typeof(EventsProtocolManager))).GetAlarmsEntry(projectName, userName).GetDefaultEventsColumns();
            }
            catch (WebControlSessionExpiredException)
            {
                // Session expiry must reach the caller as its own type; if the general catch below
                // took it, it would be wrapped and the session would not be closed.
                throw; // retransmit for immediate session close
            }
            catch (SecurityException)
            {
                // Security errors pass through unwrapped for the same reason as session expiry;
                // this catch must stay above the general Exception catch.
                throw; // retransmit for immediate session close
            }
            catch (Exception ex)
            {
                // Any other failure is wrapped with the original exception as inner exception, so
                // the client gets one exception type while the cause is kept for logging.
                throw new WebControlException(Strings.OccurExceptionInAlarmProcessing, ex);
            }
        }

        /// <summary>
        /// Returns all available events columns names etc
        /// </summary>
        /// <param name="userName">The user name</param>
        /// <param name="sessionId">The user session ID</param>
        /// <param name="projectName">The project name</param>
        /// <returns>A collection of all available columns IDs</returns>
        public IEnumerable<string> GetAvailableEventsColumns(string userName, string sessionId, string projectName)
        {
            Constraints.ParameterNotNullOrEmpty(projectName, @"projectName");

            try
            {
                return ((EventsProtocolManager)ApplicationService.GetInstance(projectName, sessionId, userName).GetService(typeof(EventsProtocolManager))).GetAlarmsEntry(projectName, userName).GetAvailableEventsColumns();
            }
            catch (WebControlSessionExpiredException)
            {
                throw; // retransmit for immediate session close
            }
            catch (SecurityException)
            {
                throw; // retransmit for immediate session close
            }
            catch (Exception ex)
            {
                throw new WebControlException(Strings.OccurExceptionInAlarmProcessing, ex);
            }
        }

        /// <summary>
        /// Returns events data table for the specified parameters
        /// </summary>
        /// <param name="userName">The user name</param>
        /// <param name="sessionId">The user session ID</param>
        /// <param name="projectName">The project name</param>
        /// <param name="projectItemId">Project item ID</param>
        /// <param name="columns">Columns ids</param>
        /// <param name="filters">Event filters</param>
        /// <param name="filter">Event filter condition</param>
        /// <param name="startIndex">The events starting index</param>
        /// <param name="requestRowsCount">The requested events count</param>
        /// <returns>Filling data table</returns>
        public DataTable GetEventsTable(string userName, string sessionId, string projectName, Guid projectItemId, IEnumerable<string> columns, IEnumerable<EventFilterDescriptor> filters, EventFilterConditionDescriptorFromTimeCount filter, int startIndex, int requestRowsCount)
        {
            Constraints.ParameterNotNullOrEmpty(projectName, @"projectName");

            try
            {
                // Paging is not checked here: startIndex and requestRowsCount go through
                // unchanged, so a negative or out-of-range value is handled, or rejected, further
                // down.
                return
                    ((EventsProtocolManager)ApplicationService.GetInstance(projectName, sessionId, userName).GetService(typeof(EventsProtocolManager))).GetAlarmsEntry(projectName, userName).GetEventsTable(projectItemId, columns, filters, filter, startIndex, requestRowsCount);
            }
            catch (WebControlSessionExpiredException)
            {
                throw; // retransmit for immediate session close
            }
            catch (SecurityException)
            {
                throw; // retransmit for immediate session close
            }
            catch (Exception ex)
            {
                throw new WebControlException(Strings.OccurExceptionInAlarmProcessing, ex);
            }
        }

        /// <summary>
        /// Returns events count for the specified parameters
        /// </summary>
        /// <param name="userName">The user name</param>
        /// <param name="sessionId">The user session ID</param>
        /// <param name="projectName">The project name</param>
        /// <param name="projectItemId">Project item ID</param>
        /// <param name="filters">Event filters</param>
        /// <param name="filter">Event filter condition</param>
        /// <returns>Returns events count data</returns>
        public int GetEventsCount(string userName, string sessionId, string projectName, Guid projectItemId, IEnumerable<EventFilterDescriptor> filters, EventFilterConditionDescriptorFromTimeCount filter)
        {
            Constraints.ParameterNotNullOrEmpty(projectName, @"projectName");

            try
            {
                // Takes the same filters and condition as GetEventsTable, so a client can size its
                // pages to match the table it asks for with the same arguments.
                return
                    ((EventsProtocolManager)ApplicationService.GetInstance(projectName, sessionId, userName).GetService(typeof(EventsProtocolManager))).GetAlarmsEntry(projectName, userName).GetEventsCount(projectItemId, filters, filter);
            }
            catch (WebControlSessionExpiredException)
            {
                throw; // retransmit for immediate session close
            }
            catch (SecurityException)
            {
                throw; // retransmit for immediate session close
            }
            catch (Exception ex)
            {
                throw new WebControlException(Strings.OccurExceptionInAlarmProcessing, ex);
            }
        }

        /// <summary>
        /// Returns collection of event filters descriptors, which was registered in the specified project item
        /// </summary>
        /// <param name="userName">The user name</param>
        /// <param name="sessionId">The user session ID</param>
        /// <param name="projectName">The project name</param>
        /// <param name="projectItemId">The project item ID</param>
        /// <returns>The collection of filters</returns>
        public IEnumerable<EventFilterDescriptor> GetFilters(string userName, string sessionId, string projectName, Guid projectItemId)
        {
            Constraints.ParameterNotNullOrEmpty(projectName, @"projectName");

            try
            {
                // Returns the filters registered for the given project item; an unknown ID is
                // handled by the manager, not here.
                return
                    ((EventsProtocolManager)ApplicationService.GetInstance(projectName, sessionId, userName).GetService(typeof(EventsProtocolManager))).GetAlarmsEntry(projectName, userName).GetFilters(projectItemId);
            }
            catch (WebControlSessionExpiredException)
            {
                throw; // retransmit for immediate session close
            }
            catch (SecurityException)
            {
                throw; // retransmit for immediate session close
            }
            catch (Exception ex)
            {
                throw new WebControlException(Strings.OccurExceptionInAlarmProcessing, ex);
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Service assembly specialized processing type code
        /// </summary>
        protected override Guid ServiceTypeCode
        {
            // The same value as the static field, so the base class sees this handler under one
            // fixed type code that never changes between instances.
            get { return SPresentationTypeCode; }
        }
        #endregion
        #region Constants & Data

        /// <summary>
        /// Service assembly specialized processing type code
        /// </summary>
        internal readonly static Guid SPresentationTypeCode = new Guid(@"33465C70-DBD6-4db3-83A6-20E8B8529A43");
        #endregion
    }
}
