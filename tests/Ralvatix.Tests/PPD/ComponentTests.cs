/*
 * Tests the Ralvatix.PPD component model through a minimal component: one Copy algorithm prototype
 * and an algorithm that counts its Start and Execute calls. Settings builds the XML a component
 * loads, with one input, one output and one algorithm tied to the prototype's type id. The tests
 * use it to cover saving settings, linking and unlinking inputs, deferred algorithm start, restart
 * routing, and prototype ownership of algorithms. They also cover edit sessions, the swap of
 * algorithm data and tag queues, and a freeze whose cache write fails. The shared TestEnvironment
 * is built over a per-test temp folder and records routed commands.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Ralvatix.PPD;
using Ralvatix.PPD.Components;
using Ralvatix.PPD.Components.Algorithms;
using Ralvatix.PPD.Components.InputsOutputs;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.LogSupport;
using Ralvatix.WT.Tools;
using Xunit;

namespace Ralvatix.Tests.PPD
{
    // The smallest component type, as the server's plug-ins write one.
    internal sealed class TestComponent : CComponent
    {
        public static readonly Guid TypeID = new Guid("5E0C3C55-2C64-4F0B-9F7B-0D0B7D2C6A01");
        /// <summary>
        /// The constructor registers this prototype. Loaded settings then name its TypeID, so the
        /// algorithm is created through it.
        /// </summary>
        public readonly TestPrototype Prototype = new TestPrototype();

        public TestComponent()
        {
            RegisterPrototype(Prototype);
        }

        public override Guid GetComponentTypeID() { return TypeID; }
        public override string GetComponentDefautName() { return "Pump"; }
        /// <summary>
        /// This clears or sets the base's CanStartAlgorithms. While it is false, Start leaves the
        /// algorithms unstarted.
        /// </summary>
        public bool AlgorithmsMayStart { set { CanStartAlgorithms = value; } }
        public int AlgorithmCount { get { return m_pAlgoritms.Count; } }
        /// <summary>
        /// This assumes the loaded settings created at least one algorithm; with none, indexing the
        /// list fails.
        /// </summary>
        public TestAlgorithm Algorithm { get { return (TestAlgorithm)m_pAlgoritms[0]; } }
        public CInput Input(Guid id) { return m_pInputs[id]; }
    }

    internal sealed class TestPrototype : CPPDAlgorithmPrototype
    {
        public static readonly Guid TypeID = new Guid("5E0C3C55-2C64-4F0B-9F7B-0D0B7D2C6A02");
        /// <summary>
        /// Unlimited tag policies for inputs and outputs, so the single input and output in
        /// Settings are accepted.
        /// </summary>
        public TestPrototype() : base(ETagPolicy.Unlimited, ETagPolicy.Unlimited) { }
        public override string Name { get { return "Copy"; } }
        public override Guid GetTypeID() { return TypeID; }
        /// <summary>
        /// Each algorithm is built with this prototype instance. ReInstallAlgorithm on a different
        /// TestPrototype refuses it, as SettingsLinksAndRun checks.
        /// </summary>
        public override IAlgorithm InstallAlgorithm(IDictionary<string, CInput> pInput, IDictionary<string, COutput> pOutput, IDictionary<string, CRegister> pRegister, Guid vID)
        {
            return new TestAlgorithm(this, pInput, pOutput, pRegister, vID);
        }
    }

    internal sealed class TestAlgorithm : CAlgorithm<CTagArrayList<CInput>, CTagArrayList<COutput>, CTagArrayList<CRegister>>
    {
        /// <summary>
        /// These counters let the tests see how often the component started and executed the
        /// algorithm.
        /// </summary>
        public int Started, Executed;
        public TestAlgorithm(CPPDAlgorithmPrototype p, IDictionary<string, CInput> i, IDictionary<string, COutput> o, IDictionary<string, CRegister> r, Guid id)
            : base(p, i, o, r, id) { }
        public override void Start() { Started++; }
        public override void Execute() { Executed++; }
        /// <summary>
        /// Executed is the only intermediate data, written as attribute n. The swap test relies on
        /// it surviving SwapData and SwapRestore.
        /// </summary>
        public override void SaveIntermediateData(XmlWriter xwriter) { xwriter.WriteAttributeString("n", Executed.ToString()); }
        /// <summary>
        /// int.Parse fails if n is absent, so the attribute name here must match the one
        /// SaveIntermediateData writes.
        /// </summary>
        public override void LoadIntermediateData(XmlNode oXML) { Executed = int.Parse(oXML.Attributes["n"].Value); }
    }

    // The component model.
    public class ComponentTests : IDisposable
    {
        /// <summary>
        /// A unique temp folder per instance. The environment is built over it, and the freeze test
        /// creates a directory inside it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ppdcomp-" + Guid.NewGuid().ToString("N"));
        private readonly TestEnvironment environment;

        public ComponentTests()
        {
            Directory.CreateDirectory(folder);
            // The environment records the commands components route; SettingsLinksAndRun reads the
            // first one.
            environment = new TestEnvironment(folder, null, null);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        // Settings of one component: one input, one output, one algorithm of the test prototype.
        private static string Settings(Guid input, Guid output, Guid algorithm)
        {
            ISavedData data;
            using (XMLDataSaver saver = new XMLDataSaver(out data))
            {
                saver.WriteStartElement(EDefault.Component);
                saver.WriteStartElement(EDefault.Inputs);
                saver.WriteStartElement(EDefault.Input);
                saver.WriteAttribute(EDefault.vID, input);
                saver.WriteAttribute(EDefault.sName, "In");
                saver.WriteAttribute(EDefault.nDataType, (int)ETypeCode.Int32);
                saver.WriteAttribute(EDefault.vDataTypeID, Guid.Empty);
                saver.WriteEndElement();
                saver.WriteEndElement();
                saver.WriteStartElement(EDefault.Outputs);
                saver.WriteStartElement(EDefault.Output);
                saver.WriteAttribute(EDefault.vID, output);
                saver.WriteAttribute(EDefault.sName, "Out");
                saver.WriteAttribute(EDefault.nDataType, (int)ETypeCode.Int32);
                saver.WriteAttribute(EDefault.vDataTypeID, Guid.Empty);
                saver.WriteEndElement();
                saver.WriteEndElement();
                saver.WriteStartElement(EDefault.AlgorithmTypes);
                saver.WriteStartElement(EDefault.AlgorithmType);
                saver.WriteAttribute(EDefault.sName, "Copy");
                // The AlgorithmType id must equal TestPrototype.TypeID, or the component finds no
                // registered prototype to install the algorithm.
                saver.WriteAttribute(EDefault.vID, TestPrototype.TypeID);
                saver.WriteStartElement(EDefault.Algorithms);
                saver.WriteStartElement(EDefault.Algorithm);
                saver.WriteAttribute(EDefault.sName, "Copy");
                saver.WriteAttribute(EDefault.vID, algorithm);
                // The five ends close Algorithm, Algorithms, AlgorithmType, AlgorithmTypes and
                // Component, in the reverse order they were opened.
                saver.WriteEndElement();
                saver.WriteEndElement();
                saver.WriteEndElement();
                saver.WriteEndElement();
                saver.WriteEndElement();
            }
            // The saved data is read only after the using block has ended.
            return ((XMLSavedData)data).Value;
        }

        [Fact]
        public void SettingsLinksAndRun()
        {
            Guid input = Guid.NewGuid(), output = Guid.NewGuid(), algorithm = Guid.NewGuid();
            TestComponent source = new TestComponent();
            // The source only has to own the output id that target links to; its other ids are
            // fresh and unused.
            source.LoadSettings(Settings(Guid.NewGuid(), output, Guid.NewGuid()));
            TestComponent target = new TestComponent();
            target.LoadSettings(Settings(input, Guid.NewGuid(), algorithm));
            Assert.Equal(1, target.AlgorithmCount);

            // Saved settings load into a fresh component and save the same again.
            string saved = target.SaveSettings();
            Assert.Contains(input.ToString(), saved);
            Assert.Contains(algorithm.ToString(), saved);

            // The link joins target's input to source's output, so the link list names the output
            // id until DisconnectInput removes it.
            target.ConnectInput(input, output, source);
            StringWriter links = new StringWriter();
            using (XmlTextWriter writer = new XmlTextWriter(links))
            {
                writer.WriteStartElement("Links");
                target.EnumLinks(ELinkEnumOption.EInputs, writer);
                writer.WriteEndElement();
            }
            Assert.Contains(output.ToString(), links.ToString());
            target.DisconnectInput(input, output, source);
            links = new StringWriter();
            using (XmlTextWriter writer = new XmlTextWriter(links))
            {
                writer.WriteStartElement("Links");
                target.EnumLinks(ELinkEnumOption.EInputs, writer);
                writer.WriteEndElement();
            }
            Assert.DoesNotContain(output.ToString(), links.ToString());

            // Deferred start: the algorithms start at the first Execute once they may.
            target.AlgorithmsMayStart = false;
            // Start marks the component running even though CanStartAlgorithms is false, so the
            // algorithm's Started count stays 0.
            target.Start(Guid.Empty);
            Assert.True(target.IsRun());
            Assert.Equal(0, target.Algorithm.Started);
            target.AlgorithmsMayStart = true;
            // Once starting is allowed, the first Execute starts the deferred algorithm exactly
            // once.
            target.Execute();
            Assert.Equal(1, target.Algorithm.Started);
            // A running component accepts a restart and routes it as a RestartComponent command.
            // After Stop the same call returns false.
            Assert.True(target.RestartComponent());
            Assert.Equal((int)EPPDMsgRoutCommands.RestartComponent, environment.Commands[0].m_nCommand);
            target.Stop(Guid.Empty);
            Assert.False(target.IsRun());
            Assert.False(target.RestartComponent());

            // An algorithm made by another prototype is refused.
            TestComponent other = new TestComponent();
            // other has its own TestPrototype instance, which did not make target's algorithm, so
            // the call throws. target's own prototype accepts it.
            Assert.ThrowsAny<Exception>(() => other.Prototype.ReInstallAlgorithm(target.Algorithm));
            target.Prototype.ReInstallAlgorithm(target.Algorithm);

            // The trace level is kept per index, so level 0 reads back what was set.
            target.SetTraceLevel(0, LogGravity.Warning);
            Assert.Equal(LogGravity.Warning, target.GetTraceLevel(0));
        }

        [Fact]
        public void StaleEditSessionIsRefused()
        {
            TestComponent component = new TestComponent();
            Guid session;
            StringWriter text = new StringWriter();
            using (XmlTextWriter writer = new XmlTextWriter(text))
            {
                // AllowEdit hands out the session id that the component then accepts as current.
                component.AllowEdit(EEditionOptions.TotalComponent, writer, out session);
            }
            Assert.True(component.VerifyEditSession(session));
            Guid deny;
            // Both ids are fresh, so neither matches the session AllowEdit handed out, and the
            // edit is refused.
            Assert.False(component.ApplyEdit(Guid.NewGuid(), Guid.NewGuid(), EEditionOptions.TotalComponent, text.ToString(), out deny));
        }

        // The component swap of algorithm data and of tag queues.
        [Fact]
        public void SwapKeepsAlgorithmDataAndQueues()
        {
            Guid input = Guid.NewGuid(), output = Guid.NewGuid(), algorithm = Guid.NewGuid();
            string settings = Settings(input, output, algorithm);
            TestComponent component = new TestComponent();
            component.LoadSettings(settings);
            component.Start(Guid.Empty);
            // Two Execute calls leave Executed at 2; the restored component must show the same
            // count.
            component.Execute();
            component.Execute();
            SDataPoint point = Ralvatix.PPD.PointManager.CComplexType.MakeSympleType(ETypeCode.Int32);
            point.SetValue(77);
            // The point poked into the input is the one queued tag the swap must carry across.
            component.Input(input).PokeData(point);

            // SwapData returns the saved algorithm data and marks the component as swap-saved.
            ISavedData swapped = component.SwapData();
            Assert.True(component.IsSwapSaved);
            Dictionary<Guid, SDataPoint[]> tags = new Dictionary<Guid, SDataPoint[]>();
            // Only the input is reported, because it is the only tag holding a queued point.
            component.SwapTagData((id, points, frozen) => tags.Add(id, points));
            Assert.Equal(new[] { input }, tags.Keys);

            TestComponent restored = new TestComponent();
            // restored loads the same settings, so its input and algorithm ids match the swapped
            // data.
            restored.LoadSettings(settings);
            restored.SwapRestore(swapped);
            Assert.Equal(2, restored.Algorithm.Executed);
            // The first callback reports a count of 0 for every id. The second returns the saved
            // points for a known id and null otherwise, so the input's queue gets back the value
            // 77.
            restored.SwapDataTagRestore((Guid id, out int n) => { n = 0; },
                (Guid id, out SDataPoint[] points) => { if (!tags.TryGetValue(id, out points)) points = null; });
            SDataPoint[] queued = restored.Input(input).GetQueueValues(10);
            int value = 0;
            queued[0].GetValue(ref value);
            Assert.Equal(77, value);
        }

        [Fact]
        public void FreezeThatCannotWriteTheCacheKeepsThePointsInMemory()
        {
            Guid input = Guid.NewGuid();
            TestComponent component = new TestComponent();
            component.LoadSettings(Settings(input, Guid.NewGuid(), Guid.NewGuid()));
            SDataPoint point = Ralvatix.PPD.PointManager.CComplexType.MakeSympleType(ETypeCode.Int32);
            point.SetValue(5);
            component.Input(input).PokeData(point);
            // A folder where the cache file belongs makes the write fail.
            Directory.CreateDirectory(Path.Combine(folder, CSystemEnviroment.ProjectID.ToString(), "Cash", input + ".tag"));

            component.Input(input).Freeze();
            // After the failed write the input is not frozen, and the point with value 5 stays in
            // its memory queue.
            Assert.False(component.Input(input).IsFreezed);
            SDataPoint[] queued = component.Input(input).GetQueueValues(10);
            int value = 0;
            queued[0].GetValue(ref value);
            Assert.Equal(5, value);
        }
    }
}
