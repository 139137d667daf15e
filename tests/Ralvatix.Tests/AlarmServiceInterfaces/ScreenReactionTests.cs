/*
 * Checks how the events protocol and alarm log reactions treat their inputs, using a stub script
 * module client whose services and algorithms all come back null. The first test expects
 * ArgumentNullException for an empty algorithm id, or for an owner object that is not an
 * IServiceProvider. It expects no exception when the algorithm id is simply unknown. The second
 * test expects OpenWindow to return null when no events module answers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Algorithms;
using Xunit;

namespace Ralvatix.Tests.AlarmServiceInterfaces
{
    // The screen reactions that open the events protocol or the alarm log, before 020 installs its helper.
    public class ScreenReactionTests
    {
        // The script module client of a screen item: its owner serves the alarm manager (none here) and the
        // algorithms of the item (none with the asked id).
        private class Client : IAlgorithmBasedScriptModuleClient, IServiceProvider
        {
            /// <summary>
            /// Chooses whether OwnerObject returns this client or a plain object. The client is an
            /// IServiceProvider that answers null to every service; the plain object offers no
            /// services at all.
            /// </summary>
            private readonly bool ownerIsServiceProvider;
            public Client(bool ownerIsServiceProvider) { this.ownerIsServiceProvider = ownerIsServiceProvider; }
            public object OwnerObject { get { return this.ownerIsServiceProvider ? this : new object(); } }
            public object GetService(Type serviceType) { return null; }
            public Algorithm GetAlgorithm(Guid id) { return null; }
            public object Context { get { return null; } }
            public ScriptModule ScriptModule { get { return null; } }
            public bool NoScriptInvoke { get { return false; } }
            public string GetPath(PathType type) { return null; }
            public object GetEventSourceInstance(string itemName) { return null; }
            public void OnArgumentsChanged() { }
            public bool IsLibraryStatus() { return false; }
            public event PropertyChangedEventHandler IsReadOnlyChanged { add { } remove { } }
            public bool IsReadOnly { get { return true; } }
            public bool GetPropertyReadOnlyState(string propertyName) { return true; }
        }

        [Fact]
        public void EmptyAlgorithmOrOwnerWithoutServicesIsRefused_UnknownAlgorithmOpensNothing()
        {
            Assert.Throws<ArgumentNullException>(() => AlgorithmEventsProtocol.FunctionExpression(new Client(true), Guid.Empty));
            Assert.Throws<ArgumentNullException>(() => AlgorithmAlarmLog.FunctionExpression(new Client(false), Guid.NewGuid()));
            // With a service-providing owner and a fresh id, GetAlgorithm returns null, and both
            // reactions are expected to return quietly without throwing.
            AlgorithmEventsProtocol.FunctionExpression(new Client(true), Guid.NewGuid());
            AlgorithmAlarmLog.FunctionExpression(new Client(true), Guid.NewGuid());
        }

        [Fact]
        public void WithoutTheEventsModuleNoWindowOpens()
        {
            // A log is created only when no log folder is set yet, so a log that is already there
            // is kept.
            if (Log.LogFileFolder == null) Log.Create();
            Assert.Null(AlgorithmHelper.OpenWindow(null, new List<FilterInfo>(), false, new List<FilterParametersInfo>(), null));
        }
    }
}
