using System;
using Ralvatix.Tools.DataSources;
using System.Data;
using Ralvatix.Tools.Parameters;
using System.Net.Sockets;
using System.Runtime.Remoting;

namespace Ralvatix.ObjectModel.Server
{
    /// <summary>
    /// Descriptor whose schema comes from the server; its name, description, read-only flag,
    /// refresh period and refresh parameter are copied from the wrapped descriptor when it is
    /// built.
    /// </summary>
    internal sealed class DataSourceDescriptorProxy : DataSourceDescriptor
    {
        private readonly RemoteDataSourcesService m_dataSourceService;
        private readonly Guid m_projectItemId;
        private readonly Guid m_treeId;
        private readonly Guid m_nodeId;
        private readonly String m_presentationName;
        /// <summary>
        /// Last schema the server returned, handed back when a later query fails on the channel; it
        /// stays null until a query succeeds, so a channel failure before that yields null.
        /// </summary>
        private DataTable m_lastQuerySchema;

        public DataSourceDescriptorProxy(DataSourceDescriptor descriptor, Guid projectItemId, Guid treeId, Guid nodeId, String presentationName, RemoteDataSourcesService dataSourceService) :
            base( descriptor.Name, descriptor.Description, descriptor.IsReadOnly, descriptor.RefreshPeriod, descriptor.RefreshPeriodParameter )
        {
            m_dataSourceService = dataSourceService;
            
            Owner = descriptor.Owner;
            Id = descriptor.Id;
            m_projectItemId = projectItemId;
            m_treeId = treeId;
            m_nodeId = nodeId;
            m_presentationName = presentationName;
        }

        #region ITreeNode
        public override object Owner { get; set; }

        /// <summary>
        /// Always throws NotSupportedException; this proxy only serves schemas.
        /// </summary>
        public override DataSource CreateDataSource(IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region DataSourceDescriptor
        protected override DataTable QuerySchema(ParameterValuesCollection parameters, Boolean fullRefresh)
        {
            try
            {
                // Sets the host's configured language on the calling thread before the remote
                // call.
                Ralvatix.Tools.HostFramework.HostConfiguration.Instance.ApplyLanguageToThread();
                // The server looks up the schema by the descriptor's Name, while DataSourceProxy
                // addresses it by Id.
                var descriptor = m_dataSourceService.Server.QueryShema(m_projectItemId, m_treeId, m_nodeId,

                    m_presentationName, Name, fullRefresh);

                m_lastQuerySchema = descriptor;

                return descriptor;
            }
            catch (RemotingException ex)
            {
                // Channel failures are published and swallowed, so the caller gets the cached
                // schema instead of an exception.
                ProcessError(ex);

                return m_lastQuerySchema;
            }
            catch (SocketException ex)
            {
                ProcessError(ex);
                return m_lastQuerySchema;
            }
            catch (Exception ex)
            {
                // Any other exception is rethrown unchanged, and ProcessError publishes nothing
                // for it.
                ProcessError(ex);

                throw;
            }
        }

        public override void AcceptVisitor(Ralvatix.Tools.TreeWalking.Visitor visitor)
        {
            throw new NotSupportedException();
        }
        #endregion

        /// <summary>
        /// Publishes only RemotingException and SocketException; any other exception leaves no
        /// trace here.
        /// </summary>
        private void ProcessError(Exception e)
        {
            if (e is RemotingException || e is SocketException)
            {
                RemoteErrorPublisher.Publish(this, e);
            }
        }
    }

    internal sealed class DataSourceProxy : DataSource
    {
        /// <summary>
        /// Seconds during which remote calls are skipped after a failure.
        /// </summary>
        private const Int32 ExceptionTimeout = 15;

        private readonly RemoteDataSourcesService m_dataSourceService;
        private readonly Guid m_projectItemId;
        private readonly Guid m_treeId;
        private readonly Guid m_nodeId;
        private readonly String m_presentationName;
        /// <summary>
        /// UTC time of the last failure; MinValue until one occurs.
        /// </summary>
        private DateTime m_noDataSource;
        /// <summary>
        /// Last failure; while it is null, CheckErrorTimeout never skips a call.
        /// </summary>
        private Exception m_noDataSourceException;

        public DataSourceProxy(DataSourceDescriptor dataSourceDescriptor, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider, Guid projectItemId, Guid treeId, Guid nodeId, String presentationName, RemoteDataSourcesService dataSourceService) :
            base( dataSourceDescriptor, dataRuntimeProvider )
        {
            m_dataSourceService = dataSourceService;
            m_projectItemId = projectItemId;
            m_treeId = treeId;
            m_nodeId = nodeId;
            m_presentationName = presentationName;
            m_noDataSource = DateTime.MinValue;
        }

        #region DataSource
        protected override DataTable QueryData(ParameterValuesCollection parameters)
        {
            // Inside the back-off window the server is not contacted, and null is returned, as for
            // a channel failure.
            if ( CheckErrorTimeout() ) return null;

            try
            {
                Ralvatix.Tools.HostFramework.HostConfiguration.Instance.ApplyLanguageToThread();
                // A null parameter collection is sent as an empty array.
                return m_dataSourceService.Server.QueryTable(m_projectItemId, m_treeId, m_nodeId, m_presentationName, Id, parameters != null ? parameters.ToArray() : new ParameterValue[0] );
            }
            catch (RemotingException ex)
            {
                ProcessError(ex);

                return null;
            }
            catch (SocketException ex)
            {
                ProcessError(ex);

                return null;
            }
            catch (Exception e)
            {
                // Other exceptions also start the 15-second back-off before they are rethrown.
                ProcessError(e);
                throw;
            }
        }

        protected override void UpdateData(DataTable table, ParameterValuesCollection parameters)
        {
            if ( CheckErrorTimeout() ) return;

            try
            {
                // Switches the table to binary serialization before it is sent to the server.
                table.RemotingFormat = SerializationFormat.Binary;
                m_dataSourceService.Server.UpdateTable(m_projectItemId, m_treeId, m_nodeId, m_presentationName, Id, table, parameters != null ? parameters.ToArray() : new ParameterValue[0] );
            }
                catch (RemotingException ex)
            {
                ProcessError(ex);
            }
            catch (SocketException ex)
            {
                ProcessError(ex);
            }
            catch (Exception e)
            {
                ProcessError(e);
                throw;
            }
        }
        #endregion


        #region private
        private bool CheckErrorTimeout()
        {
            if ( m_noDataSourceException != null )
            {
                // Example: a failure recorded at 12:00:00 makes a call at 12:00:14 skip (14 < 15),
                // and a call at 12:00:15 goes through. Math.Abs also treats a failure time up to
                // 15 seconds in the future as recent. Once the window has passed, the stored
                // exception stays set but no longer blocks calls.
                if (Math.Abs(DateTime.UtcNow.Subtract(m_noDataSource).TotalSeconds) < ExceptionTimeout)
                {
                    return true;
                }
            }

            return false;
        }

        private void ProcessError(Exception e)
        {
            // Every exception, not only channel ones, restarts the back-off window.
            m_noDataSource = DateTime.UtcNow;
            m_noDataSourceException = e;

            if (e is SocketException || e is RemotingException)
            {
                RemoteErrorPublisher.Publish(this, e);
            }   
        }
        #endregion
    }
}
