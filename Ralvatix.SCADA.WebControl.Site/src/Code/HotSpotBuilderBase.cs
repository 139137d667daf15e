using System;
using System.Collections;
using System.Collections.Generic;

using CircleHotSpotServer = Ralvatix.SCADA.WebControl.Lib.HotSpots.CircleHotSpot;
using PolygonHotSpotServer = Ralvatix.SCADA.WebControl.Lib.HotSpots.PolygonHotSpot;
using RectangleHotSpotServer = Ralvatix.SCADA.WebControl.Lib.HotSpots.RectangleHotSpot;
using HotSpotBaseServer = Ralvatix.SCADA.WebControl.Lib.HotSpots.HotSpotBase;
using ActionServer = Ralvatix.SCADA.WebControl.Lib.HotSpots.Action;

using HotSpotClientServer = Ralvatix.SCADA.WebControl.Site.Controls.HotSpotClicked;

using System.Web.UI.WebControls;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Site.App_GlobalResources;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
	/// <summary>
	/// Базовый класс для всех производных классов построителей по типу HotSpotBaseServer.
	/// Для регистрации новых производных классов специлизированных строителей необходим вызов статического метода.
	/// <see cref="RegisterHotSpotBuilder"/>
	/// </summary> 
	public abstract class HotSpotBuilderBase
	{
		/// <summary>
		/// Maps an exact hot spot runtime type to the builder that handles it. Registering a second
		/// builder for the same type replaces the first.
		/// </summary>
		public static IDictionary s_hotSpotTypes = new Hashtable();

		/// <summary>
		/// Тип объекта класса HotSpotBaseServer, по которому надо производить построение.
		/// </summary>
		public abstract Type Type
		{
			get;
		}

		/// <summary>
		/// Абстрактный метод, определенный для производных классов.
		/// </summary>
		/// <param name="customHotSpot"> Объект класса HotSpotBaseServer, конкретизированный в производных классах.</param>
		/// <returns> Меняет контретный тип производного класса от класса HotSpot, разделяемого transfer-классом HotSpotBaseServer.</returns>
		protected abstract HotSpot Initialize(HotSpotBaseServer customHotSpot);

		/// <summary>
		/// Метод построения конкретного класса типа HotSpot по получаемому объекту customHotspot.
		/// </summary>
		/// <param name="ownerPage"> Объект класса Page, нужен для регистрации HotSpot на ownerPage.</param>	
		/// <param name="customHotSpot"> Объект класса HotSpotBaseServer, который должен быть конкретизирован на базе HotSpot.</param>
		/// <returns> Конкретный класс типа HotSpot.</returns>
		private HotSpot Build(System.Web.UI.Page ownerPage, HotSpotBaseServer customHotSpot)
		{
			// The derived Initialize builds the bare shape. The result is then wrapped in a
			// click-handling control and configured for the owner page.
			HotSpotClientServer hotSpotClient = new HotSpotClientServer(this.Initialize(customHotSpot));           
			HotSpotBuilder.ConfigureClickHotSpot(hotSpotClient, ownerPage, customHotSpot);

			return hotSpotClient;			
		}

		/// <summary>
		/// Метод заполнения словаря s_hotSpotTypes инициализированными объектами.
		/// </summary>
		/// <param name="builder"> Объект, производный от HotSpotBuilderBase.</param>
		public static void RegisterHotSpotBuilder(HotSpotBuilderBase builder)
		{
			if (builder == null)
			{
				throw new WebControlException(Strings.NotSetHotSpotBuilder);
			}

			s_hotSpotTypes[builder.Type] = builder;
		}

		/// <summary>
		/// Метод реализует реализацию паттерна "Factory method".
		/// </summary>
		/// <param name="ownerPage"> Объект класса Page.</param>
		/// <param name="customHotSpot"> Объект класса HotSpotBaseServer, получаемый из модели.</param>
		/// <returns>Конкретный класс типа HotSpot.</returns>
		public static HotSpot Create(System.Web.UI.Page ownerPage, HotSpotBaseServer customHotSpot)
		{
			if (customHotSpot == null)
			{
				throw new WebControlException(Strings.NotSetHostSpot);
			}

			// Lookup is by exact runtime type. A subclass of a registered type finds no builder
			// and ends in the exception below.
			HotSpotBuilderBase searchBuilder = s_hotSpotTypes[customHotSpot.GetType()] as HotSpotBuilderBase;

			if (searchBuilder != null)
			{
				return searchBuilder.Build(ownerPage, customHotSpot);
			}

			// The message is formatted with the hot spot object itself, that is, its ToString
			// result.
			throw new WebControlException(string.Format(Strings.ThereIsNoAccordingToTypeOfHotSpot, customHotSpot));
		}

		/// <summary>
		/// Cвойство с действиями, которые производятся при возникновении определенного события.
		/// </summary>
		public IEnumerable<ActionServer> Actions
		{
			// Set by the derived Initialize on every build. A registered builder is reused, so
			// this holds the actions of the most recently built hot spot.
			get;
			set;
		}
	}
}
