using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.NotificationManaging.NotificationSound;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.Tests.WebControl;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Scripting.Arguments;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>
    /// The web worker (056)'s alarm sound: a sound notification with its own WAV file on the alarm's object, bound to the
    /// alarm's condition by its argument; when the alarm is raised while a user's web session is open, the worker's sound
    /// handler gives that WAV.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WebWorkerSoundTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "websound-" + Guid.NewGuid().ToString("N"));

        public WebWorkerSoundTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ActiveAlarmWithASoundGivesItsWav()
        {
            int port = ServedProject.FreePort();
            string wav = Path.Combine(folder, "alarm.wav");
            File.WriteAllBytes(wav, new byte[] { (byte)'R', (byte)'I', (byte)'F', (byte)'F', 4, 0, 0, 0, (byte)'W', (byte)'A', (byte)'V', (byte)'E' });
            AppDomain served = AppDomain.CreateDomain("ServedSound", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var server = (SoundServedRunner)served.CreateInstanceAndUnwrap(typeof(SoundServedRunner).Assembly.FullName, typeof(SoundServedRunner).FullName);
                Guid itemId = server.ServeWithSound(folder, port, wav);
                IDictionary<string, string> facts = WebControlProcessTests.WithWorker<WebWorkerSoundClient>(folder, "tcp://localhost:" + port + "/" + Ralvatix.ObjectModel.Server.ProjectServer.RemotingId,
                    (client, uri, sessionId) =>
                    {
                        // The alarm comes while the user's web session is open.
                        client.SignIn(uri);
                        Assert.True(server.RaiseAlarm());
                        return client.Sound(sessionId, itemId);
                    });

                Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(wav)), facts["wav"]);
            }
            finally
            {
                AppDomain.Unload(served);
            }
        }
    }

    /// <summary>AlarmServedRunner's project, stopped after its first run to add a sound to Tank's level alarm (as the
    /// sound wizard and its editor make it, the condition bound by an argument), then run again with the alarm cleared.</summary>
    internal class SoundServedRunner : AlarmServedRunner
    {
        public Guid ServeWithSound(string folder, int port, string wav)
        {
            Guid itemId = ServeWithAlarm(folder, port);
            Project.Instance.IsDesignMode = true;
            var sound = (NotificationSound)WizardBase.GetWizards(NewNotificationWizard.WizardCategory).OfType<NewNotificationSoundWizard>().Single()
                .AddItem("Beep", Tank.StoredObject);
            // The editor's "file" choice: this sound rather than the one of the alarm's severity.
            sound.FromSeverityDictionary = false;
            sound.FileNameSound = wav;
            sound.ArgumentEngine.Arguments.Add(new ArgumentBuilder(new Argument("Alarm", AttributeValue.TypeCode.Object))
            {
                ObjectBinder = new AlarmConditionBinder(AlarmConditionLocator.Load(Tank.StoredObject.TagDescriptors["T1"], "Level", Tank, PathType.Absolute), new ExchangeStrategy())
            }.ToArgument());
            Project.Instance.IsDesignMode = false;
            Tank.DataAccess.SetValue("T1", "H", new AttributeValue(80f));
            Tank.DataAccess.SetValue("T1", "Value", new AttributeValue(50f));
            return itemId;
        }

        public bool RaiseAlarm()
        {
            return RaiseLevel();
        }
    }

    public class WebWorkerSoundClient : WebWorkerAlarmClient
    {

        public string[] Sound(string sessionId, Guid itemId)
        {
            var sounds = (IServerSoundHandler)Worker.GetServiceHandler(new Guid("C35132DE-F78B-4e88-91D9-2C69E99F2B8B"));
            // The site's sound page asks for the item's sound as it polls.
            byte[] wav = null;
            for (int i = 0; i < 50 && wav == null; i++, Thread.Sleep(100))
                wav = sounds.GetSound("operator", sessionId, "Plant", itemId);
            Fact("wav", wav == null ? "none" : Convert.ToBase64String(wav));
            return Facts;
        }
    }
}
