/*
 * Keeps DevEnv to one running process per user by way of .NET Remoting over IPC. The first process
 * calls Initialize, which opens a named IPC server channel and publishes a singleton
 * CommandLineReceiver. A later process calls SendCommandLine, which connects to that same port and
 * object URI and passes its arguments to SendCommandLineCore. SendCommandLineCore runs in the
 * first process and queues the command line onto the main window's UI thread. The port name and
 * object URI must match on both sides.
 */
using Ralvatix.ObjectModel;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.InterfaceProvider;
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Windows.Forms;

namespace Ralvatix.SCADA.Devenv
{
    /// <summary>
    /// Метод Initialize инициализует IPC-канал. Метод SendCommandLine отправляет
    /// командную строку в уже запущенный DevEnv.
    /// </summary>
    /// <remarks>
    /// http://www.codeproject.com/KB/IPC/ipcbetweenprocessesprt2.aspx
    /// </remarks>
	class CommandLineReceiver : MarshalByRefObject
    {
        public static void Initialize()
        {
            try
            {
                IDictionary properties = new Hashtable();
                properties["portName"] = "Ralvatix.SCADA.Devenv.CommandLineReceiver";
                using (WindowsIdentity currentUser = WindowsIdentity.GetCurrent())
                {
                    // Setting authorizedGroup to the current account limits which users may
                    // connect to the channel.
                    properties["authorizedGroup"] = currentUser.Name;
                }
                BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
                // The Low filter level restricts which types the server will deserialize from
                // incoming calls.
                serverProvider.TypeFilterLevel = TypeFilterLevel.Low;
                IpcChannel channel = new IpcChannel(properties, null, serverProvider);
                ChannelServices.RegisterChannel(channel, false);
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(CommandLineReceiver), "CommandLineReceiver.rem",
                    WellKnownObjectMode.Singleton);
            }
            catch (Exception ex)
            {
                // Registration failures are only logged, so a process whose Initialize failed
                // simply does not receive forwarded command lines.
                ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
        }

		/// <returns>если отправка командной строки
		/// не прошла успешно, метод возвращает false.</returns>
		public static bool SendCommandLine(string[] commandLine)
        {
            try
            {
                IpcChannel channel = new IpcChannel();
                // The client channel is registered only when no channel named "ipc" exists, which
                // avoids a second registration of that name in the same process.
                if (ChannelServices.GetChannel("ipc") == null)
                {
                    ChannelServices.RegisterChannel(channel, false);
                }
                CommandLineReceiver receiver = (CommandLineReceiver)Activator.GetObject(
                    typeof(CommandLineReceiver), "ipc://Ralvatix.SCADA.Devenv.CommandLineReceiver/CommandLineReceiver.rem");
                receiver.SendCommandLineCore(commandLine);
            }
            catch (Exception ex)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                // Any failure, such as no listening instance, is logged and reported as false
                // rather than thrown.
                return false;
            }

            return true;
        }

        public void SendCommandLineCore(string[] commandLine)
        {
            Form mainFrame = Shell.Instance.MainFrame;
            if (mainFrame != null)
            {
                // The call arrives on a remoting thread, so BeginInvoke moves the work to the UI
                // thread and returns at once without waiting for ProcessCommandLine; with no main
                // frame the command line is dropped.
                mainFrame.BeginInvoke((SimpleAction)
                    (delegate 
                        { 
                            DevEnvApplication.Instance.ProcessCommandLine(commandLine);
                        }));
            }
        }
    }
}
