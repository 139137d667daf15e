/*
 * Turns server-side hot spot models (circle, polygon, rectangle) into ASP.NET ImageMap hot spots.
 * Each builder's Type names the model class it handles. Once an instance is passed to
 * HotSpotBuilderBase.RegisterHotSpotBuilder, HotSpotBuilderBase.Create picks it by the model's
 * exact runtime type and calls Initialize through Build, which wraps the returned shape for click
 * handling. Initialize copies the geometry and stores the model's Actions on the builder itself,
 * so a registered builder keeps the actions of the last hot spot it built.
 */
using System;

using Ralvatix.SCADA.WebControl.Lib;

using CircleHotSpotServer = Ralvatix.SCADA.WebControl.Lib.HotSpots.CircleHotSpot;
using PolygonHotSpotServer = Ralvatix.SCADA.WebControl.Lib.HotSpots.PolygonHotSpot;
using RectangleHotSpotServer = Ralvatix.SCADA.WebControl.Lib.HotSpots.RectangleHotSpot;
using HotSpotBaseServer = Ralvatix.SCADA.WebControl.Lib.HotSpots.HotSpotBase;

using System.Web.UI.WebControls;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
	public class CircleHotSpotBuilder : HotSpotBuilderBase
	{
		/// <summary>
		/// This is the key RegisterHotSpotBuilder stores the builder under, and Create compares it
		/// with GetType() of the model, so a subclass of the circle model needs its own registered
		/// builder.
		/// </summary>
		public override Type Type
		{
			get
			{
				return typeof(CircleHotSpotServer);
			}
		}	

		protected override System.Web.UI.WebControls.HotSpot Initialize(Lib.HotSpots.HotSpotBase customHotSpot)
		{     
			System.Web.UI.WebControls.CircleHotSpot ourCircleHotSpot = new System.Web.UI.WebControls.CircleHotSpot();
			CircleHotSpotServer circleHotSpot = customHotSpot as CircleHotSpotServer;
			
			// The cast fails only if Initialize gets another model type. The shape is then
			// returned with its default geometry, but Actions are still copied.
			if (circleHotSpot != null)
			{
				ourCircleHotSpot.Radius = circleHotSpot.Radius;

				ourCircleHotSpot.X = circleHotSpot.X;
				ourCircleHotSpot.Y = circleHotSpot.Y;
			}

			Actions = customHotSpot.Actions;

			return ourCircleHotSpot;
		}
	}

	public class PolygonHotSpotBuilder : HotSpotBuilderBase
	{
		public override Type Type
		{
			get
			{
				return typeof(PolygonHotSpotServer);
			}
		}

		protected override System.Web.UI.WebControls.HotSpot Initialize(Lib.HotSpots.HotSpotBase customHotSpot)
		{
			PolygonHotSpotServer polygonHotSpot = customHotSpot as PolygonHotSpotServer;

			System.Web.UI.WebControls.PolygonHotSpot ourPolygonHotSpot = new System.Web.UI.WebControls.PolygonHotSpot();

			if(polygonHotSpot != null)
			{
				// The coordinate string is passed on unchanged, so it must already be the
				// comma-separated x,y list that PolygonHotSpot expects.
				ourPolygonHotSpot.Coordinates = polygonHotSpot.Coordinates;
			}

			Actions = customHotSpot.Actions;

			return ourPolygonHotSpot;
		}
	}

	public class RectangleHotSpotBuilder : HotSpotBuilderBase
	{
		public override Type Type
		{
			get
			{
				return typeof(RectangleHotSpotServer);
			}
		}

		protected override System.Web.UI.WebControls.HotSpot Initialize(Lib.HotSpots.HotSpotBase customHotSpot)
		{   
			RectangleHotSpotServer rectangleHotSpot = customHotSpot as RectangleHotSpotServer;
			System.Web.UI.WebControls.RectangleHotSpot ourRectangleHotSpot = new System.Web.UI.WebControls.RectangleHotSpot();
			
			if (rectangleHotSpot != null)
			{
				ourRectangleHotSpot.Bottom = rectangleHotSpot.Bottom;
				ourRectangleHotSpot.Top = rectangleHotSpot.Top;
				ourRectangleHotSpot.Left = rectangleHotSpot.Left;
				ourRectangleHotSpot.Right = rectangleHotSpot.Right;
			}

			Actions = customHotSpot.Actions;

			return ourRectangleHotSpot;
		}
	}
}
