/*
 * Service entry point that opens a desktop for a session. It checks the arguments, resolves the
 * ApplicationService for the project, session and user, asks that service's DesktopsManager for
 * the desktop layout, and turns unexpected failures into WebControlException.
 */
namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers
{
    using System;
    using System.Reflection;
    using System.Windows.Forms;
    using Ralvatix.SCADA.Core.Desktops;
    using Ralvatix.SCADA.WebControl.Lib;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.Utilities;
    
    /// <summary>
    /// 桌面服务处理程序。
    /// </summary>
    public class DesktopServiceHandler : ApplicationServerServiceHandler, IDesktopServiceHandler
    {
        #region 字段

        /// <summary>
        /// Код класса сервиса.
        /// </summary>
        public static readonly Guid SServiceTypeCode = new Guid("498C0FBF-1114-4350-98BB-3DF6897011BA");
       
        #endregion
        #region Protected Properties

        /// <inheritdoc />
        protected override Guid ServiceTypeCode
        {
            get
            {
                return SServiceTypeCode;
            }
        }

        #endregion

        #region IDesktopServiceHandler Members

        /// <inheritdoc />
        public DesktopRegionInfo OpenDesktop(string userName, string sessionId, string projectName, Guid desctopId, string viewParametersValues)
        {
            Constraints.CheckNotNullOrEmpty(projectName, "projectName");
            Constraints.CheckNotNullOrEmpty(sessionId, "sessionId");
            Constraints.CheckNotNullOrEmpty(projectName, "projectName");
            try
            {
                // The desktop manager comes from the per-session service, so desktops are opened
                // with that service's User rather than the raw userName string.
                ApplicationService service = ApplicationService.GetInstance(projectName, sessionId, userName);
                DesktopsManager desktopManager = ((DesktopsManager)service.GetService(typeof(DesktopsManager)));
                // A null or empty viewParametersValues selects the overload without view
                // parameters.
                return string.IsNullOrEmpty(viewParametersValues) ? 
                    desktopManager.OpenDesktop(projectName, service.User, desctopId) : 
                    desktopManager.OpenDesktop(projectName, service.User, desctopId, viewParametersValues);
            }
            catch (WebControlSessionExpiredException)
            {
                // Session-expired and security exceptions pass through unchanged, so the caller
                // can still tell them apart.
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (TargetInvocationException ex)
            {
                // For a TargetInvocationException the inner exception is wrapped, which keeps the
                // real cause; the outer one is used if there is no inner exception.
                throw new WebControlException("Ошибка при получении рабочего стола!", ex.InnerException ?? ex);
            }
            catch (Exception ex)
            {
                throw new WebControlException("Ошибка при получении рабочего стола!", ex);
            }
        }

        /// <inheritdoc />
        public DesktopRegionInfo OpenDesktop(string userName, string sessionId, string projectName, Guid desctopId)
        {
            // Passing null makes the main overload open the desktop without view parameters.
            return OpenDesktop(userName, sessionId, projectName, desctopId, null);
        }
        #endregion        
    }
}
