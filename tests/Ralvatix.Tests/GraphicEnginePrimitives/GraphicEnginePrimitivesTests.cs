using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Algorithms;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.GraphicEngine.Bindings;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.GraphicEngine.Primitives.Algorithms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Tests.InterfaceProvider;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Scripting.ScriptEditor;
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

        // The initializer registers the toolbox descriptors with their shell commands, the image library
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

        // A shape created as the designer creates it keeps its own properties, draws its outline and fill,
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

            // A big arc flattened to no height on the way (a handle dragged across) is sized again: its band stays a number.
            var arc = new BigArc();
            arc.SetWidthAndHeight(100, 0);
            arc.SetWidthAndHeight(100, 60);
            Assert.Equal(10f, arc.ArcWidthX);
            Assert.Equal(0f, arc.ArcWidthY);
        }
    
        // In the designer's form edit mode a polyline offers "add vertex" on its stroke and "delete vertex"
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

            // The polygon, the closed twin: its closing edge (last vertex back to the first) takes a vertex too.
            var polygon = new Polygon { X = 10, Y = 100 };
            polygon.SetWidthAndHeight(100, 50);
            mimic.Items.Add(polygon);
            var onClosingEdge = new PointF(0, 25);
            Verb addToPolygon = (Verb)Assert.Single(polygon.GetVerbByPoint(onClosingEdge));
            Assert.True(polygon.DoVerb(addToPolygon.Id, onClosingEdge, null));
            Assert.Equal(5, polygon.VertexList.Count);
            Assert.Equal(onClosingEdge, (PointF)polygon.VertexList[4]);

            // Zoomed out, the vertex handle covers more of the shape: "delete vertex" offered near a vertex removes it.
            host.Zoom = 0.5f;
            var zoomed = new Polyline { X = 10, Y = 200 };
            zoomed.SetWidthAndHeight(100, 50);
            mimic.Items.Add(zoomed);
            Assert.True(zoomed.DoVerb(add.Id, middle, null));
            var nearFirst = new PointF(5, 5);
            Assert.Equal(delete.Id, ((Verb)Assert.Single(zoomed.GetVerbByPoint(nearFirst))).Id);
            Assert.True(zoomed.DoVerb(delete.Id, nearFirst, null));
            Assert.Equal(2, zoomed.VertexList.Count);
            host.Dispose();
        }

        // The slider's script calls FunctionExpression; a drag moves the element along its path line,
        // clamped to the ends, and writes MinValue + L*(Max-Min)/length (mirrored for InverseScale) to the bound value.
        [Fact]
        public void SliderMovesAlongItsPathLineAndWritesTheScaledValue()
        {
            var mimic = new Mnemoscheme { Name = "Screen" };
            mimic.SetWidthAndHeight(400, 200);
            var path = new PathLine { Name = "Path", X = 10, Y = 50 };
            path.SetWidthAndHeight(200, 0);
            var knob = new Ellipse { Name = "Knob", X = 0, Y = 40 };
            knob.SetWidthAndHeight(20, 20);
            var tank = new Ellipse { Name = "Tank" };
            mimic.Items.Add(path);
            mimic.Items.Add(knob);
            mimic.Items.Add(tank);
            var binder = new PrimitivePropertyBinder(PrimitivePropertyLocator.Create(tank, "Width", mimic, Ralvatix.Tools.Binding.PathType.Absolute), new ExchangeStrategy());
            var argument = new Argument("Level", AttributeValue.TypeCode.Single);
            argument.BoundValue = binder.ConnectToBindManager(mimic);
            knob.ScriptModule.ArgumentEngine.Arguments.Add(argument);
            mimic.BindManager.Start();
            var slider = new AlgorithmSlider();
            var reaction = new Reaction { Name = "Slide" };
            knob.Reactions.Add(reaction);
            reaction.Algorithm = slider;
            slider.SliderInfo.PathInfo = new SliderPathInfo(path.Id, path.Name);
            slider.SliderInfo.NameForScript = "Level";
            slider.SliderInfo.MaxValue = 100;
            Assert.Contains("AlgorithmSlider.FunctionExpression(sender, e, _Level, Client as IScriptModuleClient, new Guid(\"" + slider.Id + "\"));", slider.GenerateScript());

            Action<int> drag = x => AlgorithmSlider.FunctionExpression(knob, new DraggingEventArgs { MousePosition = new Point(x, 90) }, argument.BoundValue, knob, slider.Id);
            drag(110);
            Assert.Equal(new PointF(110, 40), knob.Location);   // the centre on the line, 110 from its start
            Assert.Equal(55f, tank.Width);
            drag(500);
            Assert.Equal(200f, knob.X);   // clamped to the line's end
            Assert.Equal(100f, tank.Width);
            slider.SliderInfo.ScaleDirection = ScaleDirection.InverseScale;
            drag(110);
            Assert.Equal(45f, tank.Width);
            path.SetWidthAndHeight(0, 0);   // both ends of the path line at one point: MinValue (mirrored: 100), not NaN
            drag(110);
            Assert.Equal(100f, tank.Width);
            mimic.BindManager.Stop();
        }

        private static T Find<T>(Control control) where T : Control
        {
            if (control is T found)
                return found;
            foreach (Control child in control.Controls)
            {
                T inner = Find<T>(child);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        // The show-script helper finds the reaction by "<owner>.<category>.<name>" and opens
        // its user script in a document window of the shell, titled with the client's script path.
        [Fact]
        public void ShowScriptOpensTheReactionsUserScriptInTheShell()
        {
            ShellUi.Run(delegate
            {
                Assert.NotNull(ShellUi.Frame);
                var mimic = new Mnemoscheme { Name = "Screen" };
                var pump = new Ellipse { Name = "Pump" };
                mimic.Items.Add(pump);
                var reaction = new Reaction { Name = "Start" };
                pump.Reactions.Add(reaction);
                var script = new AlgorithmUserScript { Expression = "int started = 1;" };
                reaction.Algorithm = script;

                new PrimitiveShowScriptHelper().ShowScript(pump, "Screen.Pump.Other.Start");
                Assert.Null(Shell.Instance.GetWnd(pump));
                new PrimitiveShowScriptHelper().ShowScript(pump, "Screen.Pump.Reaction.Start");
                IWnd window = Shell.Instance.GetWnd(pump);
                Assert.NotNull(window);
                Assert.Equal(pump.GetPath(Ralvatix.Tools.Scripting.PathType.Full) + @"\" + script.DefaultName, window.Text);
                ScriptEditorControlEx editor = Find<ScriptEditorControlEx>(window.Control);
                Assert.Contains("int started = 1;", editor.ScriptCode);

                // Typed code is saved into the algorithm by the window's Save command.
                Find<TextBoxBase>(editor).Text = "int started = 2;";
                Guid saveId = new Guid("2061D971-095B-4610-8444-325FDA5F70D8");
                Command save = Shell.Instance.GetCommand(saveId.ToString())
                    ?? Shell.Instance.CreateCommand(ShellUi.CreateGroup(), new CommandInfo { GUID = saveId, Text = "Save" });
                ((ICommandSink)window.Editor).OnCommand(save);
                Assert.Equal("int started = 2;", script.Expression);
                window.Close();
            });
        }

        // The owner of a mimic as 047's presentation serves it: the project's files and its own file's path.
        private sealed class Project : IServiceProvider, IFileLoadService, IPathProvider
        {
            internal readonly List<string> Loaded = new List<string>();
            public string FullFileName => "/plant/project/Screen.mnm";
            public object GetService(Type serviceType) => serviceType == typeof(IFileLoadService) ? this : null;
            public bool IsFileExist(string fileName) => true;

            public byte[] LoadFile(string fileName)
            {
                Loaded.Add(fileName);
                using (var bitmap = new Bitmap(30, 20))
                using (var stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Png);
                    return stream.ToArray();
                }
            }
        }

        private sealed class FilesOnly : IServiceProvider
        {
            public object GetService(Type serviceType) => null;
        }

        // The picture loads through the owner's file service, its path is kept relative to the owner's file
        // (or refused as relative where there is none), %ImageLibrary% stays in the stored path, "size to image" takes
        // the picture's size, and BinaryBuffer carries the bytes through the custom serializer.
        [Fact]
        public void ImageLoadsThroughItsOwnerAndKeepsItsPathOrItsBytes()
        {
            StartPlugIn();
            var project = new Project();
            var mimic = new Mnemoscheme { Name = "Screen", MnemoschemeOwner = project };
            var image = new Ralvatix.GraphicEngine.Primitives.Image();
            mimic.Items.Add(image);
            image.FilePath = "/plant/project/pictures/pump.png";
            Assert.Equal(new[] { "/plant/project/pictures/pump.png" }, project.Loaded);
            Assert.Equal(ImageFilePathType.Relative, image.PathType);
            Assert.Equal("/plant/project/pictures/pump.png", image.FilePath);
            Assert.True(image.DoVerb(new Guid("16179F9A-0DC5-44EF-BBC1-D2B559067F61"), PointF.Empty, null));
            Assert.Equal(new SizeF(30, 20), image.Size);

            image.SaveMode = ImageSaveMode.BinaryBuffer;
            var stream = new MemoryStream();
            new CustomSerializer().Serialize(stream, image);
            stream.Position = 0;
            var copy = new CustomSerializer().Deserialize<Ralvatix.GraphicEngine.Primitives.Image>(stream);
            Assert.Equal(new Size(30, 20), copy.Bitmap.Size);   // no owner to load from: the bytes came along

            var other = new Mnemoscheme { Name = "Other", MnemoschemeOwner = new FilesOnly() };
            var library = new Ralvatix.GraphicEngine.Primitives.Image();
            other.Items.Add(library);
            library.FilePath = Path.Combine(PathMacroses.Macroses["%ImageLibrary%"], "valve.png");
            Assert.Throws<ArgumentException>(() => library.PathType = ImageFilePathType.Relative);
            var info = new SerializationInfo(typeof(Ralvatix.GraphicEngine.Primitives.Image), new FormatterConverter());
            library.GetObjectData(info, new StreamingContext());
            Assert.StartsWith("%ImageLibrary%", info.GetString("FilePath"));

            // An image on no owned scheme takes an absolute path as it is and refuses a relative one.
            var loose = new Ralvatix.GraphicEngine.Primitives.Image();
            loose.FilePath = "/plant/project/pictures/pump.png";
            Assert.Equal(ImageFilePathType.Absolute, loose.PathType);
            Assert.Throws<ArgumentException>(() => loose.PathType = ImageFilePathType.Relative);
        }

        // The text primitives' Text category (text, font, colour…) and the table's Data source category stand in a categorized property grid:
        // Mono's grid drops a category holding a row of the category's own name.
        [Fact]
        public void TextPrimitivesShowTheirTextCategoryInACategorizedPropertyGrid()
        {
            var categories = new List<string>();
            UiThread.Run(() =>
            {
                using (var form = new Form())
                {
                    var grid = new PropertyGrid { Dock = DockStyle.Fill };
                    form.Controls.Add(grid);
                    form.Show();
                    foreach (object primitive in new object[] { new TextString(), new RtfText() })
                    {
                        grid.SelectedObject = primitive;
                        GridItem root = grid.SelectedGridItem;
                        while (root.Parent != null)
                            root = root.Parent;
                        GridItem text = root.GridItems.Cast<GridItem>().FirstOrDefault(category => category.Label == "Text");
                        categories.Add(text == null ? "none" : text.GridItems.Count.ToString());
                    }
                }
            });

            Assert.Equal(new[] { "2", "6" }, categories);
            // The table's data source row stands apart from its category's name too (its list needs DevEnv's editor).
            PropertyDescriptor dataSource = TypeDescriptor.GetProperties(typeof(Ralvatix.GraphicEngine.Primitives.PrimitiveTable.Table))["DataSource"];
            Assert.NotEqual(dataSource.Category, dataSource.DisplayName);
        }

        // The interval factor is offered on the grid only for the Factor interval type, and the text wraps at
        // the primitive's width.
        [Fact]
        public void RichTextOffersItsFactorOnlyForFactorIntervalsAndWrapsAtItsWidth()
        {
            var text = new RtfText();
            Assert.Null(TypeDescriptor.GetProperties(text)["RtfTextIntervalFactor"]);
            text.RtfTextIntervalType = RtfTextIntervalType.Factor;
            Assert.NotNull(TypeDescriptor.GetProperties(text)["RtfTextIntervalFactor"]);

            text.TextColor = Color.Black;
            text.Text = "WWWW WWWW";
            Func<float, int> inkRows = width =>
            {
                text.SetWidthAndHeight(width, 100);
                using (var bitmap = new Bitmap(200, 100))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    text.Draw(g, null);
                    int rows = 0;
                    for (int y = 0; y < 100; y++)
                        for (int x = 0; x < 200; x++)
                            if (bitmap.GetPixel(x, y).A != 0)
                            {
                                rows = y;
                                break;
                            }
                    return rows;
                }
            };
            int narrow = inkRows(70), wide = inkRows(190);
            Assert.True(narrow > wide + 10, narrow + " " + wide);   // narrow: the second word goes to a line below
        }

        // Stands in for what a table's argument is bound to in the program (a query's result): it gives one DataTable.
        private sealed class QueryBinder : ObjectBinder
        {
            internal readonly DataTable Data;

            internal QueryBinder(Locator locator, DataTable data) : base(locator, new ExchangeStrategy())
            {
                Data = data;
            }

            public override BoundValue ConnectToBindManager(object context) => new Result(this);
            public override void DisconnectFromBindManager(object context) { }

            private sealed class Result : BoundValue
            {
                internal Result(QueryBinder binder) : base(binder) { }
                public override AttributeValue GetValue() => new AttributeValue((object)((QueryBinder)Binder).Data);
                public override void SetValue(AttributeValue value) { }
                protected override void AdviseToDataSource() { }
                protected override void UnadviseFromDataSource() { }
            }
        }

        // Leaving design mode binds the table's DataSource argument and reads its DataTable on a worker;
        // a column is mapped by its ColumnName, rows are shifted by DataSourceRecordIndex, an unspecified time comes
        // back as local time and a header row gives the column's name; design mode unbinds.
        [Fact]
        public void TableReadsItsBoundDataTableByColumnNameFromTheRecordIndex()
        {
            var mimic = new Mnemoscheme { Name = "Screen" };
            mimic.SetWidthAndHeight(400, 300);
            var table = new Ralvatix.GraphicEngine.Primitives.PrimitiveTable.Table();
            mimic.Items.Add(table);
            var data = new DataTable();
            data.Columns.Add("Time", typeof(DateTime));
            data.Columns.Add("Value", typeof(double));
            var time = new DateTime(2020, 5, 1, 12, 0, 0, DateTimeKind.Unspecified);
            data.Rows.Add(time, 1d);
            data.Rows.Add(time.AddHours(1), 2d);
            var binder = new QueryBinder(PrimitivePropertyLocator.Create(table, "Width", mimic, Ralvatix.Tools.Binding.PathType.Absolute), data);
            table.ScriptModule.ArgumentEngine.Arguments.Add(new ArgumentBuilder(new Argument("Rows", AttributeValue.TypeCode.Object)) { ObjectBinder = binder }.ToArgument());
            table.DataSource = "Rows";
            ((Ralvatix.GraphicEngine.Primitives.PrimitiveTable.TableColumn)table.Columns[0]).ColumnName = "Value";
            ((Ralvatix.GraphicEngine.Primitives.PrimitiveTable.TableColumn)table.Columns[1]).ColumnName = "Time";
            table.DataSourceRecordIndex = 1;

            table.DesignMode = false;
            DateTime until = DateTime.Now.AddSeconds(5);
            while (table.GetObjectFromDataSource(0, 0) == null && DateTime.Now < until)
                System.Threading.Thread.Sleep(10);
            Assert.Equal(2d, table.GetObjectFromDataSource(0, 0));
            var local = (DateTime)table.GetObjectFromDataSource(0, 1);
            Assert.Equal(DateTimeKind.Local, local.Kind);
            Assert.Equal(time.AddHours(1).ToLocalTime(), local);
            Assert.Null(table.GetObjectFromDataSource(1, 0));   // past the last record
            Assert.Equal("Value", table.GetObjectFromDataSource(-1, 0));

            // A click at run time selects the cell under it.
            var cell = new PointF(table.Columns[0].Width + 1, table.Rows[0].Height + 1);
            table.RaiseMouseLeftButtonDown(cell);
            Assert.Equal(1, table.SelectedRowNumber);
            Assert.Equal(1, table.SelectedColumnNumber);
            table.DesignMode = true;

            // Progress switched on in the designer and the designer entered again: none was made, none is disposed.
            table.ShowProgress = true;
            table.DesignMode = true;
        }

        // A table read back through the custom serializer, as a saved scheme's table is, keeps each row's cells in its
        // item list: a column's decimal count set afterwards reaches the cells of every row.
        [Fact]
        public void ReloadedTablesColumnDecimalCountReachesTheCellsOfEveryRow()
        {
            StartPlugIn();
            var stream = new MemoryStream();
            new CustomSerializer().Serialize(stream, new Ralvatix.GraphicEngine.Primitives.PrimitiveTable.Table());
            stream.Position = 0;
            var table = new CustomSerializer().Deserialize<Ralvatix.GraphicEngine.Primitives.PrimitiveTable.Table>(stream);

            ((Ralvatix.GraphicEngine.Primitives.PrimitiveTable.TableItem)table.Columns[1]).DecimalNumericCount = 2;
            Assert.Equal(new[] { 2, 2 }, table.Rows.Cast<Ralvatix.GraphicEngine.Primitives.PrimitiveTable.TableRow>()
                .Select(row => ((Ralvatix.GraphicEngine.Primitives.PrimitiveTable.TableItem)row.Cells[1]).DecimalNumericCount));
        }

        // A column and a row inserted in front, as the table's editor inserts them: the new cells belong to their row
        // and the cells behind move to the next column and row number, which drawing and row highlighting read.
        [Fact]
        public void CellsOfAColumnAndARowInsertedInFrontTakeTheirPlaces()
        {
            var table = new Ralvatix.GraphicEngine.Primitives.PrimitiveTable.Table();
            var row = (Ralvatix.GraphicEngine.Primitives.PrimitiveTable.TableRow)table.Rows[0];
            var cell = (Ralvatix.GraphicEngine.Primitives.PrimitiveTable.TableItem)row.Cells[0];
            Assert.Equal(0, cell.ColumnIndex);
            Assert.Equal(0, cell.RowIndex);
            table.Columns.Insert(0, new Ralvatix.GraphicEngine.Primitives.PrimitiveTable.TableColumn(table));
            table.Rows.Insert(0, new Ralvatix.GraphicEngine.Primitives.PrimitiveTable.TableRow(table));
            Assert.Equal(0, ((Ralvatix.GraphicEngine.Primitives.PrimitiveTable.TableItem)row.Cells[0]).ColumnIndex);
            Assert.Equal(1, cell.ColumnIndex);
            Assert.Equal(1, cell.RowIndex);
        }

        // In the designer a shape's property change is one undo step, and the shell's Undo command
        // restores it; an inserted vertex is undone the same way.
        [Fact]
        public void ShapeChangesAndVertexInsertsAreUndoneByTheShell()
        {
            ShellUi.Run(delegate
            {
                Assert.NotNull(ShellUi.Frame);
                IWnd wnd = Shell.Instance.CreateWnd(new WindowInfo { Text = "Mimic", WindowType = WindowType.Document, Control = new Panel(), Editor = new TestEditor() });
                wnd.Activate();
                Application.DoEvents();
                var mimic = new Mnemoscheme();
                mimic.SetWidthAndHeight(400, 300);
                var host = new HostOnControlDesign(new Form(), new Panel(), false) { Mnemoscheme = mimic };
                var shape = new RoundRect();
                shape.SetWidthAndHeight(40, 30);
                var line = new Polyline();
                line.SetWidthAndHeight(100, 50);
                mimic.Items.Add(shape);
                mimic.Items.Add(line);
                Guid undo = new Guid("E088255E-B248-4EA6-A254-FF15C60F196E");

                float radius = shape.RoundRadiusX;
                shape.RoundRadiusX = radius + 5;
                Shell.Instance.InvokeCommand(undo);
                Assert.Equal(radius, shape.RoundRadiusX);

                host.EditMode = EditModes.FormEditMode;
                var middle = new PointF(50, 25);
                Verb add = (Verb)Assert.Single(line.GetVerbByPoint(middle));
                Assert.True(line.DoVerb(add.Id, middle, null));
                Assert.Equal(3, line.VertexList.Count);
                Shell.Instance.InvokeCommand(undo);
                Assert.Equal(2, line.VertexList.Count);
                host.Dispose();
                wnd.Close();
            });
        }
            // A text string fills its glyphs, not its box: drawn on an empty bitmap, part of its box holds ink and
        // part stays clear.
        [Fact]
        public void TextStringDrawsItsTextNotASolidBox()
        {
            var text = new TextString { Text = "Hello" };
            using (var bitmap = new Bitmap(200, 100))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                text.Draw(g, null);
                System.Drawing.Rectangle box = System.Drawing.Rectangle.Round(text.GetBounds(false, false));
                int ink = 0;
                for (int y = box.Top; y < box.Bottom; y++)
                    for (int x = box.Left; x < box.Right; x++)
                        if (bitmap.GetPixel(x, y).A != 0)
                            ink++;
                Assert.InRange(ink * 100 / (box.Width * box.Height), 5, 60);
            }
        }

        // A line's hollow round cap is stroked as a ring round the line's end (a custom cap's fill path is not drawn
        // under Mono's libgdiplus, so the filled round cap shows no ring there).
        [Fact]
        public void StrightLinesHollowRoundCapIsARing()
        {
            var line = new StrightLine { BeginCap = CapStyle.HollowRound, BeginCapSize = CapSize.Large, LineWidth = 3 };
            line.SetWidthAndHeight(40, 0);
            using (var bitmap = new Bitmap(60, 40))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.TranslateTransform(10, 20);
                line.Draw(g, null);
                Assert.NotEqual(0, bitmap.GetPixel(20, 8).A);   // the ring above the line
                Assert.Equal(0, bitmap.GetPixel(20, 14).A);     // hollow inside
            }
        }

        // The Brush dialog of a rectangle's fill (its property's editor), its solid colour's palette dropped down and
        // a colour clicked: the palette takes the click (Mono's modal loop had disabled the palette's form, made visible before
        // the dialog) and the colour is the rectangle's fill.
        [Fact]
        public void ColourClickedInTheBrushDialogsPaletteIsTheRectanglesFill()
        {
            var rectangle = new Rectangle();
            PropertyDescriptor property = TypeDescriptor.GetProperties(rectangle)["FillBrush"];
            bool enabled = false;
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.OfType<Ralvatix.Tools.BrushXDialog.BrushXEditor>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                timer.Stop();
                var solid = (Ralvatix.Tools.UIBlocks.ColorXComboBox)form.Controls.Find("solidControl", true).Single();
                var popup = (Control)typeof(Ralvatix.Tools.UIBlocks.ColorXComboBox).GetField("m_standartColors", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(solid);
                solid.ShowDropDown(popup);
                Application.DoEvents();
                Control palette = popup.Controls.Find("ctrlStandardColor", true).Single();
                enabled = palette.Enabled;
                // A click on the second row's second cell (red), as the mouse sends it.
                int cell = palette.Width / 8, x = cell + cell / 2, y = cell + cell / 2;
                if (enabled)
                    foreach (int message in new[] { 0x201, 0x202 })
                    {
                        Message m = Message.Create(palette.Handle, message, (IntPtr)(message == 0x201 ? 1 : 0), (IntPtr)((y << 16) | x));
                        palette.WindowTarget.OnMessage(ref m);
                    }
                ((Button)form.Controls.Find("buttonOk", true).Single()).PerformClick();
            };
            timer.Start();
            property.SetValue(rectangle, ((System.Drawing.Design.UITypeEditor)property.GetEditor(typeof(System.Drawing.Design.UITypeEditor))).EditValue(null, null, rectangle.FillBrush));

            Assert.True(enabled);
            Assert.Equal(Color.Red.ToArgb(), rectangle.FillBrush.ForegroundColor.ToArgb());
        }
    }
}
