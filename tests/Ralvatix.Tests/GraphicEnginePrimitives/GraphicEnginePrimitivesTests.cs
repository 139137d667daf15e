using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tests.InterfaceProvider;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.HostFramework;
using Xunit;
using Rectangle = Ralvatix.GraphicEngine.Primitives.Rectangle;

namespace Ralvatix.Tests.GraphicEnginePrimitives
{
    [Collection("Shell")]
    public class GraphicEnginePrimitivesTests
    {
        private static readonly Guid RectangleId = new Guid("02F8CEFC-3FEB-4C1D-B898-03A0FDF36158");

        // The plug-in is started once, as the host does, with the shell's main frame up.
        internal static void StartPlugIn()
        {
            ShellUi.Run(delegate
            {
                Assert.NotNull(ShellUi.Frame);
                if (ManagerRegistrator.GetPrimitiveDescriptor(RectangleId).IsEmpty)
                {
                    new Ralvatix.GraphicEngine.Primitives.AssemblyInitializer().Initialize();
                }
            });
        }

        // Job 1: the initializer registers the toolbox descriptors with their shell commands, the image library
        // macro and the custom-serializer keys of the shapes.
        [Fact]
        public void PlugInRegistersToolboxCommandsMacroAndShapeKeys()
        {
            StartPlugIn();
            PrimitiveDescriptor descriptor = ManagerRegistrator.GetPrimitiveDescriptor(RectangleId);
            Assert.Equal(typeof(Rectangle), descriptor.type);
            Assert.True(descriptor.commandBar.isRadio);
            ShellUi.Run(delegate
            {
                Command command = Shell.Instance.GetCommand(RectangleId.ToString());
                Assert.NotNull(command);
                Assert.True(ManagerRegistrator.IsCommandRegister(command));
            });
            string expected = Path.Combine(HostConfiguration.Instance.GlobalSettingsPath,
                Path.Combine("ImageLibrary", HostConfiguration.Instance.Language));
            Assert.Equal(expected, PathMacroses.Macroses["%ImageLibrary%"]);

            var line = new StrightLine { BeginCap = CapStyle.Arrow, Width = 40, Height = 0 };
            var stream = new MemoryStream();
            new CustomSerializer().Serialize(stream, line);
            stream.Position = 0;
            var copy = new CustomSerializer().Deserialize<StrightLine>(stream);
            Assert.Equal(CapStyle.Arrow, copy.BeginCap);
            Assert.Equal(40f, copy.Width);
        }

        // Job 2: a shape created as the designer creates it keeps its own properties, draws its outline and fill,
        // and survives Clone and BinaryFormatter.
        [Fact]
        public void RoundRectKeepsItsRadiiAndDrawsItsRoundedFill()
        {
            var shape = (RoundRect)Activator.CreateInstance(typeof(RoundRect));
            shape.X = 5;
            shape.Y = 5;
            shape.SetWidthAndHeight(40, 30);
            shape.RoundRadiusX = 10;
            // Off a run-time host the shape counts as designed: an out-of-range radius is refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => shape.RoundRadiusY = 1500);
            Assert.Equal(20f, shape.RoundRadiusY);
            Assert.Equal(new System.Drawing.Rectangle(0, 0, 40, 30), System.Drawing.Rectangle.Round(shape.Shape.GetBounds()));

            using (var bitmap = new Bitmap(50, 40))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.TranslateTransform(shape.X, shape.Y);
                shape.Draw(g, null);
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(25, 20).ToArgb());
                Assert.Equal(0, bitmap.GetPixel(6, 6).A);   // the rounded corner stays empty
            }

            var clone = (RoundRect)shape.Clone();
            clone.RoundRadiusX = 2;
            Assert.Equal(10f, shape.RoundRadiusX);

            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, shape);
            stream.Position = 0;
            var copy = (RoundRect)formatter.Deserialize(stream);
            Assert.Equal(10f, copy.RoundRadiusX);
            Assert.Equal(40f, copy.Width);
            Assert.Equal(new System.Drawing.Rectangle(0, 0, 40, 30), System.Drawing.Rectangle.Round(copy.Shape.GetBounds()));
        }
    
        // Job 3: in the designer's form edit mode a polyline offers "add vertex" on its stroke and "delete vertex"
        // on a vertex only while more than two remain; the verbs insert at the hit segment and remove the vertex.
        [Fact]
        public void PolylineVerbsAddAndDeleteVerticesInFormEditMode()
        {
            var mimic = new Mnemoscheme();
            mimic.SetWidthAndHeight(400, 300);
            var host = new HostOnControlDesign(new System.Windows.Forms.Form(), new System.Windows.Forms.Panel(), false);
            host.Mnemoscheme = mimic;
            var line = new Polyline { X = 10, Y = 10 };
            line.SetWidthAndHeight(100, 50);
            mimic.Items.Add(line);
            var first = (PointF)line.VertexList[0];
            var middle = new PointF(50, 25);
            Assert.Empty(line.GetVerbByPoint(middle));   // scale mode: no vertex verbs

            host.EditMode = EditModes.FormEditMode;
            ArrayList onStroke = line.GetVerbByPoint(middle);
            Verb add = Assert.IsType<Verb>(Assert.Single(onStroke));
            Assert.Equal(add.Id, ((Verb)Assert.Single(line.GetVerbByPoint(first))).Id);   // two vertices: no delete
            Assert.True(line.DoVerb(add.Id, middle, null));
            Assert.Equal(new PointF[] { new PointF(0, 0), middle, new PointF(100, 50) }, line.VertexList.ToArray(typeof(PointF)));

            Verb delete = (Verb)Assert.Single(line.GetVerbByPoint(first));
            Assert.NotEqual(add.Id, delete.Id);
            Assert.True(line.DoVerb(delete.Id, first, null));
            Assert.Equal(2, line.VertexList.Count);
            host.Dispose();
        }
    }
}
