/*
 * Tests for hot-spot actions, which are passed through BinaryFormatter the way they would travel
 * over remoting. Navigation actions validate their parameters and then build the link the site
 * renders. Opening a view in a new window needs a handler registered for the view's type code. The
 * show-actions refuse an empty type code or a null project name.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Web;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;
using Xunit;

namespace Ralvatix.Tests.WebControlLib
{
    // Hot-spot actions come from the server over remoting and the site turns them into links.
    public class HotSpotActionsTests
    {
        /// <summary>
        /// Registered with SchemeHandler below and passed as the Type parameter, linking the window
        /// action to Scheme.aspx.
        /// </summary>
        private static readonly Guid ViewType = new Guid("11111111-2222-3333-4444-555555555555");

        // A view handler of the kind the site registers at start (Application_Start).
        public class SchemeHandler : PresentationHandler
        {
            public override Guid ServiceTypeCode { get { return ViewType; } }
            public override string ImageUrl { get { return "Images/Scheme.ico"; } }
            public override string PresentationPageName { get { return "Scheme.aspx"; } }
            /// <summary>
            /// Because the default is false, the built link ends with ShowToolBar=False.
            /// </summary>
            protected override bool ShowToolBarByDefault { get { return false; } }
            public override void SetValueParameters(string userName, string sessionId, string valueParameters) { }
            protected override void Initialize(HttpContext context) { base.Initialize(context); }
        }

        /// <summary>
        /// Serializes and deserializes a value, so an action that fails to survive the trip fails
        /// the test. Position is reset to 0 so Deserialize reads from the start.
        /// </summary>
        private static T RoundTrip<T>(T value)
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, value);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        [Fact]
        public void NavigationActionsBuildTheirLinks()
        {
            var desktopId = Guid.NewGuid();
            var toDesktop = new ClickNavigationToDesktopAction();
            toDesktop.Parameters["ProjectName"] = "Plant";
            toDesktop.Parameters["ToDesktopId"] = desktopId;
            // The action is round-tripped before the checks, so its parameters must survive
            // serialization.
            toDesktop = RoundTrip(toDesktop);
            Assert.Empty(toDesktop.ValidateAction());
            Assert.Equal("~/Desktop.ashx?DataSource=Plant&DesktopId=" + desktopId, toDesktop.GetNavigationUrl());
            Assert.Equal("_top", toDesktop.Target);

            // Without this registration, the window action has no handler for ViewType from which
            // to take Scheme.aspx.
            ClientSideServiceHandler.Register(ViewType, typeof(SchemeHandler));
            Guid item = Guid.NewGuid(), tree = Guid.NewGuid(), node = Guid.NewGuid();
            var window = new ClickNavigationOpenInNewWindowAction();
            window.Parameters["ProjectName"] = "Plant";
            window.Parameters["Name"] = "Boiler";
            window.Parameters["Type"] = ViewType;
            // Each missing required parameter produces one message, and its second word is the
            // parameter's name.
            Assert.Equal(new[] { "ProjectItemId", "TreeId", "ObjectId" },
                window.ValidateAction().Select(m => m.Split(' ')[1]));
            window.Parameters["ProjectItemId"] = item;
            window.Parameters["TreeId"] = tree;
            window.Parameters["ObjectId"] = node;
            window.Parameters["FromDesktopId"] = desktopId;
            window.Parameters["ValueParameters"] = "p=1";
            window = RoundTrip(window);
            Assert.Empty(window.ValidateAction());
            window.CheckAction();
            // FromDesktopId appears in the link as DesktopId. Parameters are appended in a fixed
            // order after "Scheme.aspx?&".
            Assert.Equal(string.Format("Scheme.aspx?&ProjectName=Plant&Name=Boiler&Type={0}&ProjectItemId={1}&TreeId={2}&ObjectId={3}&DesktopId={4}&ValueParameters=p=1&ShowToolBar=False",
                ViewType, item, tree, node, desktopId), window.GetNavigationUrl());
            Assert.Equal("_blank", window.Target);

            window.Parameters.Remove("ProjectName");
            // With ProjectName removed, CheckAction throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => window.CheckAction());
        }

        [Fact]
        public void ShowActionsNeedTheirCodes()
        {
            var alarms = RoundTrip(new ShowActiveAlarmsAction("Lamp", "Plant", ViewType));
            Assert.Equal("Lamp", alarms.PrimitiveName);
            Assert.Equal(ViewType, alarms.TypeCode);
            var events = RoundTrip(new ShowEventsProtocolAction("Lamp", "Plant", Guid.NewGuid(), ViewType));
            Assert.Equal("Plant", events.ProjectName);

            // Guid.Empty is refused as a type code, and also as the third argument of the events
            // action.
            Assert.Throws<ArgumentOutOfRangeException>(() => new ShowActiveAlarmsAction("Lamp", "Plant", Guid.Empty));
            Assert.Throws<ArgumentOutOfRangeException>(() => new ShowEventsProtocolAction("Lamp", "Plant", Guid.Empty, ViewType));
            Assert.Throws<ArgumentNullException>(() => new ShowEventsProtocolAction("Lamp", null, Guid.NewGuid(), ViewType));
        }
    }
}
