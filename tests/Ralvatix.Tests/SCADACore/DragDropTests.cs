/*
 * Runs scheme scenarios, a tag drop and Play-mode clicks, in a separate application domain and
 * checks the facts they report. Each fact calls HostRunner.InDomain with DragDropHostRunner,
 * passing the temporary folder and the name of one of the runner's two scenario methods. The
 * runner records named string facts, or an "error" fact, and the test asserts them once the domain
 * returns. Both scenarios open the scheme's control on the UI thread through InSchemeControl, find
 * the surface that accepts drops, and call the handlers a user's actions would reach.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Algorithms;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers.Trees;
using Xunit;

namespace Ralvatix.Tests.SCADACore
{
    /// <summary>
    /// A tag dragged from the project tree (its data object, as 058's tree packs it) and dropped on an
    /// open scheme in design mode. Mono's drag and drop cannot be driven, so the diagram surface gets the
    /// DragOver and DragDrop the system would send it; a click on the scheme in Play goes to the same surface.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DragDropTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own folder under the temp
        /// path; Dispose deletes it with its contents.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "scada-" + Guid.NewGuid().ToString("N"));

        public DragDropTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TagDroppedOnASchemeBecomesATextBoundToIt_ShowsItsValueInPlay_KeptByCopyPasteAndAfterSaveAndReopen()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<DragDropHostRunner>(runner => runner.Run(folder, "Drop"));
            string error;
            // A failure inside the domain comes back as an "error" fact. Asserting its absence
            // first shows that message instead of a missing-key error on the lookups below.
            Assert.False(facts.TryGetValue("error", out error), error);

            Assert.Equal("Copy", facts["effect"]);
            Assert.Equal("RtfText:T1_Value", facts["primitives"]);
            Assert.Equal("T1", facts["boundTo"]);
            Assert.Equal("True", facts["atDropPoint"]);
            Assert.Equal("T1_Value->T1", facts["pasted"]);
            Assert.Equal("41.5", facts["atPlay"]);
            Assert.Equal("42.5", facts["inPlay"]);
            // The set is sorted and joined, so this string means both kinds of event were seen
            // only on the scheme's thread. One from another thread would add an "... on another"
            // entry.
            Assert.Equal("invalidated on scheme's thread, text on scheme's thread", facts["threads"]);
            Assert.Equal("True", facts["stopped"]);
            Assert.Equal("RtfText:T1_Value->T1", facts["afterReopen"]);
        }

        [Fact]
        public void AClickOnAPrimitiveInPlayRunsTheReactionsOnEachButtonEventItOffersOncePerClick_AndNotInDesignMode()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<DragDropHostRunner>(runner => runner.Run(folder, "Click"));
            string error;
            Assert.False(facts.TryGetValue("error", out error), error);

            // The offered names are sorted, which puts DoubleClick first.
            Assert.Equal("DoubleClick;MouseLeftButtonDown;MouseLeftButtonUp;MouseRightButtonDown;MouseRightButtonUp", facts["offered"]);
            Assert.Equal("Text;MouseLeftButtonDown;MouseLeftButtonUp", facts["inPlay"]);
            // The clicks in design mode must leave the text exactly as the first Play step left
            // it.
            Assert.Equal(facts["inPlay"], facts["inDesign"]);
            // In the second Play, each button event appends its name once, in the order sent: left
            // down and up, right down and up, then the double click. The mouse move adds nothing.
            Assert.Equal(facts["inPlay"] + ";MouseLeftButtonDown;MouseLeftButtonUp;MouseRightButtonDown;MouseRightButtonUp;DoubleClick", facts["playAgain"]);
        }
    }

    /// <summary>
    /// Runs the scenarios inside the test domain on top of SCADACoreHostRunner, whose CreateOwner,
    /// AddScheme, Open and Fact are used here. Each outcome is recorded through Fact for the test
    /// to read back.
    /// </summary>
    public class DragDropHostRunner : SCADACoreHostRunner
    {
        private void Drop(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node;
            // The returned tagged object owns both the tag and the scheme. The project item and
            // tree node are kept for setting the tag's value and for reopening.
            ITaggedObject owner = CreateOwner(file, out item, out node);
            // A library holds the tag type, Analog, with one Double attribute, Value, defaulting
            // to 0.0; T1 is then declared with that type.
            LocalProjectItem library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
            Project.Instance.ProjectItems.Add(library);
            var type = new TagDescriptorType();
            type.AttributeDescriptors.Add(new AttributeDescriptor("Value", "Value", AttributeValue.TypeCode.Double, 0.0));
            var typeNode = new TagDescriptorTypeTreeNode("Analog", type);
            library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(typeNode);
            owner.TagDescriptors.Add(new TagDescriptor("T1", typeNode.StoredObject));
            MnemoSchemePresentation scheme = AddScheme(owner, "S1");
            var dragged = new ClipboardBoundObjectCollection();
            dragged.Add(owner.TagDescriptors["T1"]);

            InSchemeControl(scheme, (control, target) =>
            {
                // DragEventArgs carries screen coordinates. The text's location is later compared
                // with the same surface point (40, 30) converted to host units.
                Point screen = target.PointToScreen(new Point(40, 30));
                var args = new DragEventArgs(ClipboardBoundObjectFactory.Pack(dragged), 0, screen.X, screen.Y,
                    DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link, DragDropEffects.None);
                // OnDragOver and OnDragDrop are protected on Control, so both are invoked by
                // reflection with one args object, and the effect DragOver chose can be read
                // afterwards.
                Action<string> send = name => typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new object[] { args });
                send("OnDragOver");
                Fact("effect", args.Effect);
                // The tag's attributes are offered in the binding wizard: Value is ticked.
                ModalDriver.Run(() => send("OnDragDrop"), ModalDriver.On("AttributeAndConditionBinderQuickWizardForm", form =>
                {
                    ((Ralvatix.ObjectModel.Binding.Design.AttributeSelectorControl)ModalDriver.Find(form, "AttributeSelectorControl")).SelectAttributes(new[] { "Value" });
                    ModalDriver.Field<Button>(form, "m_OKButton").PerformClick();
                }));

                Mnemoscheme mnemoscheme = ((MnemoschemePresentationControl)control).Mnemoscheme;
                Fact("primitives", string.Join(",", mnemoscheme.Items.Select(p => p.GetType().Name + ":" +
                    string.Join("+", p.ArgumentEngine.Arguments.Cast<Ralvatix.Tools.Scripting.Arguments.Argument>().Select(a => a.Name)))));
                Primitive text = mnemoscheme.Items[0];
                var argument = text.ArgumentEngine.Arguments.Cast<Ralvatix.Tools.Scripting.Arguments.Argument>().Single();
                // The locator resolves the object the argument is bound to. The fact records its
                // name for a tag descriptor, otherwise the object itself.
                object bound = argument.ObjectBinder.Locator.Find(text);
                Fact("boundTo", bound is TagDescriptor ? ((TagDescriptor)bound).Name : bound);
                Fact("atDropPoint", text.Location == mnemoscheme.Host.ScreenToHost(new PointF(40, 30)));
                // Edit / Copy, Edit / Paste of the text: the copy keeps its argument bound to the tag.
                var host = (HostOnControlDesign)mnemoscheme.Host;
                host.Select(text, SelectModes.New);
                host.Selection_Copy();
                host.Selection_Paste();
                // The paste appends, so the copy is at index 1. It is removed again, leaving Items
                // with only the dropped text for Play, the save and the reopen check.
                Primitive pasted = mnemoscheme.Items[1];
                Fact("pasted", string.Join(",", pasted.ArgumentEngine.Arguments.Cast<Ralvatix.Tools.Scripting.Arguments.Argument>()
                    .Select(a => a.Name + "->" + ((TagDescriptor)a.ObjectBinder.Locator.Find(pasted)).Name)));
                mnemoscheme.Items.Remove(pasted);
                // Play: the text's animation shows the tag's value, the one it holds when Play starts and each new one; Stop ends its script.
                // Both reach the text on other threads (the scripts start on pool threads; a tag changes on its own, the emulator's
                // timer or an OPC client's): the text takes them, and its surface is invalidated, on the scheme's thread.
                CopyProductAssembliesForScripts();
                var shown = (Ralvatix.GraphicEngine.Primitives.RtfText)text;
                Func<string, string> wait = value =>
                {
                    // Polls for up to ten seconds, pumping messages every 20 ms so updates posted
                    // to this thread can run. It returns whatever text is shown at the end, so a
                    // timeout surfaces as a wrong value in the fact.
                    for (DateTime end = DateTime.UtcNow.AddSeconds(10); shown.Text != value && DateTime.UtcNow < end; Thread.Sleep(20))
                        Application.DoEvents();
                    return shown.Text;
                };
                // InSchemeControl runs this callback on the scheme's UI thread, so the current
                // thread id is the reference that labels each event.
                int schemeThread = Thread.CurrentThread.ManagedThreadId;
                var threads = new SortedSet<string>();
                Func<string, string> on = what => what + " on " + (Thread.CurrentThread.ManagedThreadId == schemeThread ? "scheme's thread" : "another");
                text.PropertyChanged += (sender, e) => threads.Add(on("text"));
                target.Invalidated += (sender, e) => threads.Add(on("invalidated"));
                ((ITaggedObjectTreeNode)node).DataAccess.SetValue("T1", "Value", new AttributeValue(41.5));
                Project.Instance.IsDesignMode = false;
                Fact("atPlay", wait("41.5"));
                // The second value is set from a new thread and joined, so the change starts off
                // the scheme's thread and must still reach the text there.
                var worker = new Thread(() => ((ITaggedObjectTreeNode)node).DataAccess.SetValue("T1", "Value", new AttributeValue(42.5)));
                worker.Start();
                worker.Join();
                Fact("inPlay", wait("42.5"));
                Fact("threads", string.Join(", ", threads));
                Project.Instance.IsDesignMode = true;
                Fact("stopped", !mnemoscheme.ScriptAssembly.IsRunning);
            });
            // The scheme and project are saved and the project disposed before Open, so the check
            // after reopening sees what was stored.
            scheme.Save();
            Project.Instance.Save();
            Project.Instance.Dispose();

            Open(file);
            // The reopened owner is found by the project item's Id and the tagged-object tree's
            // first root child, then the scheme by its name S1.
            ObjectTreeNode reopened = (ObjectTreeNode)Project.Instance.ProjectItems[item.Id].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes[0];
            Primitive again = ((MnemoSchemePresentation)((TaggedObjectHolderTreeNode)reopened).StoredObject.Presentations["S1"]).Mnemoscheme.Items[0];
            var kept = again.ArgumentEngine.Arguments.Cast<Ralvatix.Tools.Scripting.Arguments.Argument>().Single();
            object boundAgain = kept.ObjectBinder.Locator.Find(again);
            Fact("afterReopen", again.GetType().Name + ":" + kept.Name + "->" + (boundAgain is TagDescriptor ? ((TagDescriptor)boundAgain).Name : boundAgain));
        }

        /// <summary>
        /// A text with a reaction on each button event it offers (taken as the reactions' designer takes it), adding the
        /// event's name to the primitive it is raised on; the clicks go to the scheme's surface in Play and in design.
        /// </summary>
        private void Click(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node;
            MnemoSchemePresentation scheme = AddScheme(CreateOwner(file, out item, out node), "S1");
            InSchemeControl(scheme, (control, target) =>
            {
                Mnemoscheme mnemoscheme = ((MnemoschemePresentationControl)control).Mnemoscheme;
                // The text is placed at surface point (20, 20) and sized 120 by 40; the mouse
                // events below are sent at (40, 35).
                var text = new Ralvatix.GraphicEngine.Primitives.RtfText { Location = mnemoscheme.Host.ScreenToHost(new PointF(20, 20)), Size = new SizeF(120, 40) };
                mnemoscheme.Items.Add(text);
                // From the text's event types, key events are dropped and names ending in Click,
                // Down or Up are kept, then sorted; the test expects five.
                List<string> offered = text.EventTypes.Cast<Event>().Select(e => e.OwnerEventName)
                    .Where(name => !name.StartsWith("Key") && new[] { "Click", "Down", "Up" }.Any(name.EndsWith)).OrderBy(name => name).ToList();
                Fact("offered", string.Join(";", offered));
                foreach (string name in offered)
                {
                    // Each reaction's script appends ";" and the event name to the text of the
                    // primitive that raised it, so the text logs every reaction run in order.
                    var reaction = new Reaction { Name = name, Algorithm = new AlgorithmUserScript { Expression = "((Ralvatix.GraphicEngine.Primitives.RtfText)sender).Text += \";" + name + "\";" } };
                    reaction.Events.Add((Event)text.EventTypes.Cast<Event>().First(e => e.OwnerEventName == name).Clone());
                    text.Reactions.Add(reaction);
                }
                // Calls the surface's protected mouse handlers by reflection, one per name in
                // order, each at (40, 35) with a click count of one.
                Action<MouseButtons, string[]> send = (button, names) =>
                {
                    foreach (string name in names)
                        typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new object[] { new MouseEventArgs(button, 1, 40, 35, 0) });
                };
                CopyProductAssembliesForScripts();
                // Play, design, then Play again. Each step records the text after its clicks, so
                // each fact builds on the one before.
                foreach (string step in new[] { "inPlay", "inDesign", "playAgain" })
                {
                    Project.Instance.IsDesignMode = step == "inDesign";
                    send(MouseButtons.Left, new[] { "OnMouseDown", "OnMouseUp" });
                    if (step == "playAgain")
                    {
                        send(MouseButtons.Right, new[] { "OnMouseDown", "OnMouseUp" });
                        send(MouseButtons.Left, new[] { "OnMouseMove", "OnDoubleClick" });
                    }
                    Fact(step, text.Text);
                }
                // Design mode is restored before the scheme control and frame are disposed.
                Project.Instance.IsDesignMode = true;
            });
        }

        /// <summary>Opens the scheme in its control on the UI thread and hands the control and its diagram surface (the
        /// control that takes drops and clicks) to <paramref name="use"/>.</summary>
        private static void InSchemeControl(MnemoSchemePresentation scheme, Action<Control, Control> use)
        {
            // The shell's main frame and the scheme's control are created and disposed around the
            // callback, and OpenPresentation loads the scheme before the surface is searched.
            UiThread.Run(() =>
            {
                using (Form frame = Ralvatix.InterfaceProvider.Shell.Instance.CreateMainFrame("Scheme test"))
                using (var control = (Control)scheme.CreateControl(null))
                {
                    ((IPresentationControl)control).OpenPresentation(scheme);
                    Func<Control, Control> surface = null;
                    // The surface is the first control with AllowDrop set, searched depth-first
                    // from the scheme control itself; null if none has it. The delegate is
                    // declared null first so the lambda can call itself.
                    surface = parent => parent.AllowDrop ? parent : parent.Controls.Cast<Control>().Select(surface).FirstOrDefault(c => c != null);
                    use(control, surface(control));
                }
            });
        }

        /// <summary>The script compiler finds the product's assemblies in the local settings folder.</summary>
        private static void CopyProductAssembliesForScripts()
        {
            // The folder is created first because File.Copy does not create directories. Each
            // Ralvatix.*.dll beside the tests is copied with overwrite, so repeated runs replace
            // earlier copies.
            Directory.CreateDirectory(Ralvatix.Tools.HostFramework.HostConfiguration.Instance.LocalSettingsPath);
            foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Ralvatix.*.dll"))
                File.Copy(dll, Path.Combine(Ralvatix.Tools.HostFramework.HostConfiguration.Instance.LocalSettingsPath, Path.GetFileName(dll)), true);
        }
    }
}
