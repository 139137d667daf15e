/*
 * Starts the web worker executable under mono as a separate process. Its command-line settings
 * point it at a project served in this process, and WebWorkerClient then talks to it over TCP
 * remoting. The client waits for initialization, then asks for a handler under each of the site's
 * type codes and under an unknown one. It tries a wrong and then a right password hash and logs
 * off. The test checks the handler type names, the refusal, and that the worker exits with code 0;
 * a worker still running at the end is killed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.Tests.WebControl;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>
    /// The web worker (056) started as 053 starts it against a project served on loopback: the handlers its initializer
    /// registers under the site's type codes, and the end of the session.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WebWorkerTests : IDisposable
    {
        /// <summary>
        /// The test assembly's directory, where the worker executable is started from and run in.
        /// </summary>
        private static readonly string Bin = Path.GetDirectoryName(typeof(WebWorkerTests).Assembly.Location);
        private readonly string folder = Path.Combine(Path.GetTempPath(), "webworker2-" + Guid.NewGuid().ToString("N"));

        public WebWorkerTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void EveryHandlerAnswersUnderTheSiteTypeCode_AWrongHashIsRefused_LogoffEndsTheWorkerWithZero()
        {
            using (var served = new ServedProject(folder, true))
            {
                int port = ServedProject.FreePort();
                // ProcessPort is where the worker publishes DataRateWebControlProcess.rem, the
                // same port and name the client connects to; ServerURL points it at the served
                // project.
                string arguments = string.Format("/ProcessURI=\"DataRateWebControlProcess.rem\" /ProcessPort=\"{0}\" /ServerURL=\"{1}\" /DataExchangePeriod=\"1000\"" +
                    " /UserSessionLeasingTime=\"60000\" /WebRemoteControl=\"True\" /ProjectName=\"Plant\" /SessionId=\"{2}\" /CollectUnusedViews=\"False\"" +
                    " /RegistrationInfo=\"\" /RegistrationKey=\"\" /IsProtect=\"False\" /IsTrial=\"True\"", port, served.ServerUrl, Guid.NewGuid());
                var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "Ralvatix.SCADA.WebControlProcess.exe") + "\" " + arguments) { UseShellExecute = false, WorkingDirectory = Bin };
                // HOME points at the temp folder, so whatever the worker writes under the user's
                // home directory is removed by Dispose.
                info.EnvironmentVariables["HOME"] = folder;
                using (Process process = Process.Start(info))
                {
                    try
                    {
                        IDictionary<string, string> facts = HostRunner.InDomain<WebWorkerClient>(client => client.HandlersAndLogoff("tcp://localhost:" + port + "/DataRateWebControlProcess.rem"));
                        // The type codes of the site's handler classes (055 Code/*Handler).
                        Assert.Equal(("1C7A039B-C7D0-409c-96D6-7BC958C8233F ActiveAlarmsPresentationHandler|A2EA1254-EA5F-4dd5-9CFA-A7940F0BD182 AnalyticalChartHandler|" +
                            "08F3C2DE-0E90-44ef-BAF6-CFA6DBAFB6A3 AnalyticalChartParametersHandler|6BCB5F8F-FE12-40fe-9981-530C41CE01AD AnalyticalChartPresentationHandler|" +
                            "498C0FBF-1114-4350-98BB-3DF6897011BA DesktopServiceHandler|33465C70-DBD6-4db3-83A6-20E8B8529A43 EventsProtocolPresentationHandler|" +
                            "631377FA-CC97-40e4-9FE9-281785311CF2 MnemoschemePresentationHandler|CA22175B-C019-47C5-97A9-7C78F1F7BD9B ReportPresentationHandler|" +
                            "C35132DE-F78B-4e88-91D9-2C69E99F2B8B SoundServiceHandler").ToLowerInvariant(), facts["handlers"].ToLowerInvariant());
                        // A fresh random Guid matches no handler, and the worker must answer with
                        // null.
                        Assert.Equal("null", facts["unknown"]);
                        Assert.Equal("SecurityException|logged in", facts["wrongHash"] + "|" + facts["rightHash"]);
                        // Logoff alone must end the worker within 30 seconds, with a zero exit
                        // code.
                        Assert.True(process.WaitForExit(30000), "the worker did not end after Logoff");
                        Assert.Equal(0, process.ExitCode);
                    }
                    finally
                    {
                        // Kills a worker still alive after a failed assertion, so it does not
                        // outlive the test.
                        if (!process.HasExited)
                        {
                            process.Kill();
                            process.WaitForExit();
                        }
                    }
                }
            }
        }
    }

    public class WebWorkerClient : HostRunner
    {
        public string[] HandlersAndLogoff(string uri)
        {
            ChannelServices.RegisterChannel(new TcpClientChannel(), false);
            var worker = (IApplicationServerProcess)RemotingServices.Connect(typeof(IApplicationServerProcess), uri);
            // Polls every 500 ms until initialization is complete. Exceptions from a worker that
            // is not yet listening are swallowed for the first 120 tries, about a minute; after
            // that the filter fails and the exception propagates.
            for (int i = 0; ; i++, Thread.Sleep(500))
            {
                try
                {
                    if (worker.IsInitializationComplete)
                        break;
                }
                catch (Exception) when (i < 120)
                {
                }
            }
            string[] codes = { "1C7A039B-C7D0-409c-96D6-7BC958C8233F", "A2EA1254-EA5F-4dd5-9CFA-A7940F0BD182", "08F3C2DE-0E90-44ef-BAF6-CFA6DBAFB6A3",
                "6BCB5F8F-FE12-40fe-9981-530C41CE01AD", "498C0FBF-1114-4350-98BB-3DF6897011BA", "33465C70-DBD6-4db3-83A6-20E8B8529A43",
                "631377FA-CC97-40e4-9FE9-281785311CF2", "CA22175B-C019-47C5-97A9-7C78F1F7BD9B", "C35132DE-F78B-4e88-91D9-2C69E99F2B8B" };
            // Each entry is "code TypeName", joined by '|', in the same order as the expected
            // string the test compares case-insensitively.
            Fact("handlers", string.Join("|", codes.Select(code => code + " " + worker.GetServiceHandler(new Guid(code)).GetType().Name)));
            Fact("unknown", worker.GetServiceHandler(Guid.NewGuid()) == null ? "null" : "handler");
            // The served project's user operator/secret, signed in by the hash as 053's WebClientSession sends it.
            try
            {
                // A fresh session Guid each time; the wrong hash must throw, and the exception's
                // type name becomes the fact.
                worker.Login(Guid.NewGuid(), "operator", "127.0.0.1", Ralvatix.Tools.Security.SecurityHelper.HashPassword("wrong".ToCharArray()));
                Fact("wrongHash", "logged in");
            }
            catch (Exception e)
            {
                Fact("wrongHash", e.GetType().Name);
            }
            // Not guarded: if the right hash throws, the exception ends the client and fails the
            // test.
            worker.Login(Guid.NewGuid(), "operator", "127.0.0.1", Ralvatix.Tools.Security.SecurityHelper.HashPassword("secret".ToCharArray()));
            Fact("rightHash", "logged in");
            try
            {
                worker.Logoff("operator");
            }
            catch (Exception)
            {
                // The worker may end before its answer reaches this side.
            }
            return Facts;
        }
    }
}
