using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DateTimeTools;
using Ralvatix.Tools.Logging;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // Project save/load and remoting go through SerializationWrapper and the factories that
    // Ralvatix.Tools' AssemblyInitializer registers.
    // Log holds process-wide settings (size limit, folder): the tests that set them do not run in parallel.
    [Collection("Ralvatix.Tools.Log")]
    public class CustomSerializationTests
    {
        private static readonly object Sync = new object();

        private static void EnsureInitialized()
        {
            lock (Sync)
            {
                // The registrations may be made once per AppDomain; the host creates the log first.
                if (ObjectFactory.GetIdFromType(typeof(DateTimeInterval)) == null)
                {
                    if (Log.System == null)
                        Log.Create();
                    new AssemblyInitializer().Initialize();
                }
            }
        }

        [Fact]
        public void RegisteredObjectSurvivesWrapperAcrossBinaryFormatter_UnknownIdFails_OldTypeNameBindsToDummy()
        {
            EnsureInitialized();
            var interval = new DateTimeInterval(2, DateTimeUnit.Hour, DateTimeRounding.FromEnd, 30, DateTimeUnit.Minute);

            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, new SerializationWrapper(interval));
            stream.Position = 0;
            var copy = ((SerializationWrapper)new BinaryFormatter().Deserialize(stream)).GetObject<DateTimeInterval>();

            Assert.NotSame(interval, copy);
            Assert.Equal(interval, copy);
            Assert.Equal(DateTimeRounding.FromEnd, copy.IntervalRouding);

            var error = Assert.Throws<Exception>(() => ObjectFactory.Create("No.Such.Component", null));
            Assert.Contains("No.Such.Component", error.InnerException.Message);

            Assert.Equal(typeof(Dummy), Binder.Instance.BindToType("Ralvatix.Tools, Version=1.0.0.0", "Ralvatix.Tools.Security.SecurityToken"));
        }
    }
}
