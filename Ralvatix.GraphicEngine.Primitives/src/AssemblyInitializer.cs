/*
 * Registers the primitives library with the host at startup: Initialize, found through the
 * Initializer attribute, runs five registration steps in turn. They add UI primitives, the slider
 * algorithm, the %ImageLibrary% path macro, one name-to-type-and-factory entry for each primitive,
 * and script hooks for Primitive and for user algorithm scripts.
 */
using System.IO;
using System.Drawing;
using System.IO.Compression;

using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;

using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting.BrowseScripts;

using Ralvatix.GraphicEngine.Algorithms;
using Ralvatix.GraphicEngine.Primitives.Algorithms;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;

namespace Ralvatix.GraphicEngine.Primitives
{
	/// <summary>
	/// Автозапускаемый класс, обеспечивающий инициализацию библиотеки графических примитивов.
	/// </summary>
	[Initializer]
	public class AssemblyInitializer : IInitializable
	{
		#region Реализация интерфейса Ralvatix.Tools.IInitializable
		/// <summary>
		/// Инициализация.
		/// </summary>
		public void Initialize()
		{
            UIPrimitivesRegistrator.Register();
			AlgorithmsRegistry.Register(new Algorithms.AlgorithmSlider());
            RegisterPathMacroses();
            RegisterPrimitives();
            RegisterScriptClients();
		}
        #endregion Реализация интерфейса Ralvatix.Tools.IInitializable

        /// <summary>
        /// Attaches a single show-script helper instance to the Primitive type, then registers
        /// AlgorithmUserScript with the algorithm script registrator.
        /// </summary>
        private static void RegisterScriptClients()
        {
            PrimitiveShowScriptHelper primitiveShowScriptHelper = new PrimitiveShowScriptHelper();
            ScriptClientRegistrator.RegisterType(typeof(Primitive), primitiveShowScriptHelper);
            Ralvatix.Tools.Scripting.Algorithms.AlgorithmScriptRegistrator.RegisterType(typeof(AlgorithmUserScript));
        }

        private static void RegisterPathMacroses()
        {
            // Points the macro at a language-specific folder under the global settings path; for
            // example, settings path D:\Cfg with language ru gives D:\Cfg\ImageLibrary\ru.
            PathMacroses.Macroses["%ImageLibrary%"] = Path.Combine(HostConfiguration.Instance.GlobalSettingsPath, Path.Combine("ImageLibrary", HostConfiguration.Instance.Language));            
        }

        private static void RegisterPrimitives()
        {
            // Each entry ties a stream name to a type and its static Create factory; Arc.Create
            // reads a version number, accepts only 1, throws NotImplementedException for any
            // other, and then runs OnDeserialization.
            ObjectFactory.Register("Arc", typeof(Arc), Arc.Create);
            ObjectFactory.Register("BigArc", typeof(BigArc), BigArc.Create);
            ObjectFactory.Register("Ellipse", typeof(Ellipse), Ellipse.Create);
            // Image and Rectangle bind to types of this namespace, which C# prefers over the
            // System.Drawing types imported above.
            ObjectFactory.Register("Image", typeof(Image), Image.Create);
            ObjectFactory.Register("PathLine", typeof(PathLine), PathLine.Create);
            ObjectFactory.Register("Polygon", typeof(Polygon), Polygon.Create);
            ObjectFactory.Register("Polyline", typeof(Polyline), Polyline.Create);
            ObjectFactory.Register("Rectangle", typeof(Rectangle), Rectangle.Create);
            ObjectFactory.Register("RoundRect", typeof(RoundRect), RoundRect.Create);
            ObjectFactory.Register("RtfText", typeof(RtfText), RtfText.Create);
            ObjectFactory.Register("Sector", typeof(Sector), Sector.Create);
            ObjectFactory.Register("Segment", typeof(Segment), Segment.Create);
            ObjectFactory.Register("StrightLine", typeof(StrightLine), StrightLine.Create);
            ObjectFactory.Register("TextString", typeof(TextString), TextString.Create);
            ObjectFactory.Register("VolumeRectangle", typeof(VolumeRectangle), VolumeRectangle.Create);
            ObjectFactory.Register("Table", typeof(Table), Table.Create);
        }
    }
}
