/*
 * Serves a project in a separate AppDomain and edits it there so Tank gets a scheme S1 with one
 * clickable rectangle. It then drives the web worker against that project through a client that
 * reads the scheme's hot spots. AckSchemeServedRunner does the server side: it starts from
 * AlarmServedRunner's alarm project, builds the rectangle and its reaction in design mode, saves,
 * and returns the item and object ids. WebWorkerHotSpotClient asks the worker's mnemoscheme
 * handler for hot spots with those ids and records what it sees as string facts for the tests to
 * compare. The acknowledge test raises the alarm after sign-in and before the click.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ConditionManaging.Algorithms;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;
using Ralvatix.Tests.WebControl;
using Ralvatix.Tools;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>
    /// The web worker (056)'s live scheme: a rectangle on Tank's saved scheme whose click reaction acknowledges alarms
    /// comes back as a hot spot whose action is applied at once on a click; the site's click on it acknowledges Tank's
    /// raised alarm on the served project.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WebWorkerHotSpotTests : IDisposable
    {
        /// <summary>
        /// A fresh folder for each test instance, so tests never share files; the constructor
        /// creates it and Dispose removes it with everything inside.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "webhotspot-" + Guid.NewGuid().ToString("N"));

        public WebWorkerHotSpotTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AClickOnTheAcknowledgeHotSpotAcknowledgesTheAlarm()
        {
            int port = ServedProject.FreePort();
            // The served project lives in its own AppDomain, set up like this one, so it can be
            // unloaded after the test however the test ends.
            AppDomain served = AppDomain.CreateDomain("ServedHotSpot", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var server = (AckSchemeServedRunner)served.CreateInstanceAndUnwrap(typeof(AckSchemeServedRunner).Assembly.FullName, typeof(AckSchemeServedRunner).FullName);
                // ids[0] is the project item id and ids[1] is Tank's id, in the order
                // ServeWithAckScheme joins them with '|'.
                string[] ids = server.ServeWithAckScheme(folder, port).Split('|');
                string acked = null;
                IDictionary<string, string> facts = WebControlProcessTests.WithWorker<WebWorkerHotSpotClient>(folder, "tcp://localhost:" + port + "/" + Ralvatix.ObjectModel.Server.ProjectServer.RemotingId,
                    (client, uri, sessionId) =>
                    {
                        client.SignIn(uri);
                        // The alarm is raised only once the session is signed in, and RaiseAlarm
                        // also checks that it is not yet acknowledged, so a later Acked of "True"
                        // can only come from the click.
                        Assert.True(server.RaiseAlarm());
                        string[] found = client.ClickAck(sessionId, new Guid(ids[0]), new Guid(ids[1]));
                        // The worker acknowledges in the background: looked at while it still runs.
                        acked = server.Acked();
                        return found;
                    });

                // Three parts recorded by ClickAck: the primitive's short name, the action's type
                // name, and whether the action is a ClickApplyActionNow.
                Assert.Equal("Ack|ClickAckConditionWithoutComment|True", facts["hotSpot"]);
                Assert.Equal("True", acked);
            }
            finally
            {
                // Unloading stops what the served project started, even after a failed assertion.
                AppDomain.Unload(served);
            }
        }

        [Fact]
        public void AnInputFieldOnADoubleArgumentIsValidatedAsDouble()
        {
            int port = ServedProject.FreePort();
            AppDomain served = AppDomain.CreateDomain("ServedInputField", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var server = (AckSchemeServedRunner)served.CreateInstanceAndUnwrap(typeof(AckSchemeServedRunner).Assembly.FullName, typeof(AckSchemeServedRunner).FullName);
                string[] ids = server.ServeWithInputScheme(folder, port).Split('|');
                IDictionary<string, string> facts = WebControlProcessTests.WithWorker<WebWorkerHotSpotClient>(folder, "tcp://localhost:" + port + "/" + Ralvatix.ObjectModel.Server.ProjectServer.RemotingId,
                    (client, uri, sessionId) =>
                    {
                        client.SignIn(uri);
                        return client.InputHotSpot(sessionId, new Guid(ids[0]), new Guid(ids[1]));
                    });

                // Primitive "Input", its action type, and the TypeCode parameter taken from the
                // Double argument the field edits.
                Assert.Equal("Input|ClickInputValueAction|Double", facts["hotSpot"]);
            }
            finally
            {
                AppDomain.Unload(served);
            }
        }
    }

    /// <summary>AlarmServedRunner's project, stopped after its first run to give Tank a scheme S1 with a rectangle "Ack"
    /// whose left-click reaction acknowledges alarms (as the reactions editor makes it: the event cloned from the primitive's
    /// event types, the algorithm's defaults), saved, then run again with the alarm cleared.</summary>
    internal class AckSchemeServedRunner : AlarmServedRunner
    {
        /// <summary>
        /// Returns "itemId|tankId". The scheme is built between two runs of the project: design
        /// mode on, the wizard adds S1 under Tank, the rectangle and its reaction are attached, the
        /// scheme is saved, and design mode is turned off again.
        /// </summary>
        public string ServeWithAckScheme(string folder, int port)
        {
            Guid itemId = ServeWithAlarm(folder, port);
            Project.Instance.IsDesignMode = true;
            // The mnemoscheme wizard is picked by its type name from the presentation wizards;
            // First throws if no wizard has that name.
            var scheme = (MnemoSchemePresentation)WizardBase.GetWizards(NewPresentationWizard.WizardCategory).OfType<NewPresentationWizard>()
                .First(wizard => wizard.GetType().Name == "NewMnemoschemeWizard").AddItem("S1", Tank.StoredObject);
            scheme.Mnemoscheme.Width = 640;
            scheme.Mnemoscheme.Height = 480;
            var button = new Ralvatix.GraphicEngine.Primitives.Rectangle { Name = "Ack", X = 10, Y = 10, Width = 100, Height = 40 };
            scheme.Mnemoscheme.Items.Add(button);
            var reaction = new Reaction { Name = "Ack" };
            button.Reactions.Add(reaction);
            reaction.Algorithm = new AlarmAcknowledgementAlgorithm();
            // A clone of the rectangle's MouseLeftButtonUp event type; Single throws if the
            // rectangle has none or more than one.
            reaction.Events.Add((Event)button.EventTypes.Cast<Event>().Single(e => e.OwnerEventName == "MouseLeftButtonUp").Clone());
            scheme.Save();
            Project.Instance.IsDesignMode = false;
            // H 80 with Value 50 puts the level back in the cleared state that RaiseAlarm starts
            // from.
            Tank.DataAccess.SetValue("T1", "H", new AttributeValue(80f));
            Tank.DataAccess.SetValue("T1", "Value", new AttributeValue(50f));
            return itemId + "|" + Tank.Id;
        }

        /// <summary>The same project with a scheme S1 whose rectangle "Input" enters a value into its Double argument on a left click.</summary>
        public string ServeWithInputScheme(string folder, int port)
        {
            Guid itemId = ServeWithAlarm(folder, port);
            Project.Instance.IsDesignMode = true;
            var scheme = (MnemoSchemePresentation)WizardBase.GetWizards(NewPresentationWizard.WizardCategory).OfType<NewPresentationWizard>()
                .First(wizard => wizard.GetType().Name == "NewMnemoschemeWizard").AddItem("S1", Tank.StoredObject);
            scheme.Mnemoscheme.Width = 640;
            scheme.Mnemoscheme.Height = 480;
            var field = new Ralvatix.GraphicEngine.Primitives.Rectangle { Name = "Input", X = 10, Y = 10, Width = 100, Height = 40 };
            scheme.Mnemoscheme.Items.Add(field);
            var argument = new Ralvatix.Tools.Scripting.Arguments.Argument("Level", AttributeValue.TypeCode.Double);
            // The argument is added to the rectangle's own script module so that the input field
            // can name it by Id below.
            field.ScriptModule.ArgumentEngine.Arguments.Add(argument);
            var reaction = new Reaction { Name = "Input" };
            field.Reactions.Add(reaction);
            var input = new Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField.InputField();
            reaction.Algorithm = input;
            input.Settings.Value = argument.Id;
            input.Settings.CheckValue = true;
            reaction.Events.Add((Event)field.EventTypes.Cast<Event>().Single(e => e.OwnerEventName == "MouseLeftButtonUp").Clone());
            scheme.Save();
            Project.Instance.IsDesignMode = false;
            // The level values are left as ServeWithAlarm set them, since the input test never
            // raises the alarm.
            return itemId + "|" + Tank.Id;
        }

        /// <summary>
        /// True only when RaiseLevel succeeded and T1's Level condition is still unacknowledged.
        /// </summary>
        public bool RaiseAlarm()
        {
            return RaiseLevel() && !Tank.ConditionsAccess.GetCondition("T1", "Level").Acked;
        }
    }

    /// <summary>
    /// Worker, Fact and Facts come from WebWorkerAlarmClient; each method here records one
    /// "hotSpot" fact and returns all recorded facts.
    /// </summary>
    public class WebWorkerHotSpotClient : WebWorkerAlarmClient
    {

        public string[] ClickAck(string sessionId, Guid itemId, Guid objectId)
        {
            // The type code that WebWorkerTests maps to MnemoschemePresentationHandler.
            var handler = (IServerMnemoschemePresentationHandler)Worker.GetServiceHandler(new Guid("631377FA-CC97-40e4-9FE9-281785311CF2"));
            // The request names the session, project "Plant", the item, and Tank in the primary
            // tagged-object tree and scheme S1; the click below reuses it.
            var request = new RequestParams { UserName = "operator", SessionId = sessionId, ProjectName = "Plant", ProjectItemId = itemId,
                TreeId = TaggedObjectPrimaryTree.TreeId, ObjectId = objectId, PresentationName = "S1" };
            // Single: the scheme is expected to have exactly one hot spot, the rectangle, with
            // exactly one action.
            HotSpotBase hotSpot = handler.GetHotSpots(request).Single();
            Ralvatix.SCADA.WebControl.Lib.HotSpots.Action ack = hotSpot.Actions.Single();
            // PrimitiveFullName is dotted, so Split('.').Last() leaves the rectangle's own name,
            // "Ack".
            Fact("hotSpot", hotSpot.PrimitiveFullName.Split('.').Last() + "|" + ack.GetType().Name + "|" + (ack is ClickApplyActionNow));
            // The site's hot-spot click (MnemoschemePage's "Click" callback) with the action's primitive.
            handler.ApplyNowTypeActions(request, (string)ack.Parameters["PrimitiveFullName"]);
            return Facts;
        }

        public string[] InputHotSpot(string sessionId, Guid itemId, Guid objectId)
        {
            var handler = (IServerMnemoschemePresentationHandler)Worker.GetServiceHandler(new Guid("631377FA-CC97-40e4-9FE9-281785311CF2"));
            // The same request as ClickAck, but here the hot spot is only read and no action is
            // applied.
            HotSpotBase hotSpot = handler.GetHotSpots(new RequestParams { UserName = "operator", SessionId = sessionId, ProjectName = "Plant", ProjectItemId = itemId,
                TreeId = TaggedObjectPrimaryTree.TreeId, ObjectId = objectId, PresentationName = "S1" }).Single();
            Ralvatix.SCADA.WebControl.Lib.HotSpots.Action input = hotSpot.Actions.Single();
            // The validator type the site's input box checks the entered text with.
            Fact("hotSpot", hotSpot.PrimitiveFullName.Split('.').Last() + "|" + input.GetType().Name + "|" + input.Parameters["TypeCode"]);
            return Facts;
        }
    }
}
