/*
 * Serves a mnemoscheme over HTTP. For a request that MnemoschemePresentationHandler.IfRequestValid
 * accepts, it returns the rendered scheme as PNG bytes, or the scheme's parameter values as XML
 * when the Parameters query value is GET. Each parameter becomes one element named by
 * ParametersUtilities.GuidToName. Multi-value parameters are sent as a semicolon list of keys,
 * list-backed single values as row indices, dates in local time and booleans as 1 or 0. Any
 * exception while building the response is turned into a GIF showing the error text in red, sent
 * with status 503.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;

using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Web.SessionState;

using Ralvatix.SCADA.WebControl.Site.App_GlobalResources;
using Ralvatix.SCADA.WebControl.Lib.Parameters;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
	/// <summary>
	/// Обработчик мнемосхемы.
	/// </summary>
	public class MnemoschemeHandler : IHttpHandler, IRequiresSessionState
	{
		#region IHttpHandler implementation

		/// <summary>
		/// Получение значения, показывающего, может ли другой запрос использовать экземпляр IHttpHandler.
		/// </summary>
		public bool IsReusable
		{
			// True lets ASP.NET reuse one instance for many requests; the class has no instance
			// fields, so nothing carries over between them.
			get { return true; }
		}

		/// <summary>
		/// Метод, обеспечивающий интерфейс взаимодействия обработчика с HTTP-сервером.
		/// </summary>
		/// <param name="context"> Объект,  ссылающийся на текущий контекст страницы. </param>
		public void ProcessRequest(HttpContext context)
		{
			// A request that fails validation gets nothing written here and keeps the default
			// response.
			if (MnemoschemePresentationHandler.IfRequestValid(context.Request))
			{
				// Together these mark the response as not cacheable by the browser, proxies or the
				// server, so every poll for the image or the parameters reaches the handler.
				context.Response.Cache.SetNoStore();
				context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
				context.Response.Cache.SetNoServerCaching();
				context.Response.Cache.SetValidUntilExpires(true);
				context.Response.Cache.SetExpires(DateTime.MinValue);
				context.Response.Cache.SetRevalidation(HttpCacheRevalidation.AllCaches);
				context.Response.Cache.SetMaxAge(TimeSpan.Zero);

				try
				{
					MnemoschemePresentationHandler presentationHandler = MnemoschemePresentationHandler.Create(context);

					byte[] rezultByteArray;
					string contextType = @"image/png";
					// The comparison is exact and case-sensitive: only GET selects the XML branch,
					// and any other or missing value returns the image.
					if (context.Request[@"Parameters"] == @"GET")
					{
						// needUpdate is set by the presentation handler and decides in
						// ConvertWebParametersToXml whether unbound parameters are included.
						bool needUpdate;
						var list = presentationHandler.GetParameters(
							context.User.Identity.Name,
							context.Session.SessionID,
							out needUpdate);

						rezultByteArray = ConvertWebParametersToXml(list, needUpdate);
						contextType = @"text/xml";
					}
					else
					{
						rezultByteArray = presentationHandler.GetMnemosheme(context.User.Identity.Name, context.Session.SessionID);
					}

					context.Response.ContentType = contextType;
					context.Response.OutputStream.Write(rezultByteArray, 0, rezultByteArray.Length);
				}
				catch(Exception ex)
				{
					// Clear drops buffered headers and bytes, so the error image is not appended
					// to a partly written PNG or XML body.
					context.Response.Clear();

					var strMessage = Strings.Error + @": " + ex.Message;

					// The bitmap takes the measured text size: a message measuring 240 by 18
					// pixels gives a 240x18 image on a white background.
					var strSize = TextRenderer.MeasureText(strMessage, SystemInformation.MenuFont);
					using (Bitmap bitmap = new Bitmap(strSize.Width, strSize.Height))
					{
						using (var g = Graphics.FromImage(bitmap))
						{
							g.FillRectangle(Brushes.White, new Rectangle(new Point(0, 0), strSize));

							TextRenderer.DrawText(
								g,
								strMessage,
								SystemInformation.MenuFont,
								new Rectangle(new Point(0,0), strSize),
								Color.Red);
				
							context.Response.ContentType = @"image/gif";
							bitmap.Save(context.Response.OutputStream, ImageFormat.Gif);
						}
					}

					// Response.End stops the request. It is called inside the catch block, so the
					// exception it raises is not caught here.
					context.Response.StatusCode = 503;
					context.Response.StatusDescription = strMessage;
					context.Response.End();
				}
			}
		}

		#endregion IHttpHandler implementation

		/// <summary>
		/// Writes a root element with one child per reported parameter. Flush must run before
		/// ToArray, because ToArray is called while the writer is still open and its buffered
		/// output would otherwise be missing.
		/// </summary>
		private static byte[] ConvertWebParametersToXml(IEnumerable<IWebParameter> parametersCollection, 
			bool needUpdate)
		{
			using (var ms = new MemoryStream())
			{
				using (var writer = XmlWriter.Create(ms))
				{
					writer.WriteStartElement(@"root");

					foreach (var parameter in parametersCollection)
					{
						if (parameter.Value == null) 
							//если null, то дальше можно не рассматривать.
							continue;
						// When needUpdate is false, only bound parameters are sent. When it is
						// true, every parameter with a value is sent.
						if (!needUpdate && !parameter.IsBinded)
							continue;
						string name = ParametersUtilities.GuidToName(parameter.Id);
						if (parameter.IsMultivalue)
						{
							// Branch order matters: multi-value and list-backed parameters are
							// checked before the data type, so a date or boolean that has
							// AvailableValue set is sent as an index, not as a date or 1/0.
							writer.WriteElementString(name, GetCheckedValues(parameter));
						}
						else if (!parameter.IsMultivalue && parameter.AvailableValue != null)
						{
							// GetSelectedValue gives -1 when the value is not among the available
							// rows, and -1 is then sent as text.
							writer.WriteElementString(name, GetSelectedValue(parameter).ToString());
						}
						else if (parameter.DataType == typeof(System.DateTime))
						{
							writer.WriteElementString(name, 
								((DateTime)parameter.Value).ToLocalTime().ToString());
						}
						else if (parameter.DataType == typeof(bool))
						{
							writer.WriteElementString(name, (bool)parameter.Value ? @"1" : @"0");
						}
						else
						{
							writer.WriteElementString(name, parameter.Value.ToString());
						}
					}

					writer.WriteEndElement();
					writer.Flush();
					return ms.ToArray();
				}
			}
		}

		/// <summary>
		/// Column 0 of each row is the key and column 1 the value, both in the available list and
		/// in the selected DataTable, and the keys of pairs found in both are joined with "; ".
		/// Example: available {A:1, B:2, C:3} and selected {B:2, C:9} yield "B", because C's values
		/// differ. ToDictionary throws on a duplicate key in either table.
		/// </summary>
		private static string GetCheckedValues(IWebParameter parameter)
        {
			System.Collections.Generic.Dictionary<object, object> availableValue = parameter.AvailableValue.Rows.Cast<System.Data.DataRow>().
				ToDictionary(row => row.ItemArray[0], row => row.ItemArray[1]);
			System.Collections.Generic.Dictionary<object, object> value = ((System.Data.DataTable)parameter.Value).Rows.Cast<System.Data.DataRow>().
				ToDictionary(row => row.ItemArray[0], row => row.ItemArray[1]);
			
			IEnumerable<KeyValuePair<object, object>> checkedValue = availableValue.Intersect(value);

			StringBuilder sb = new StringBuilder();
			foreach (var item in checkedValue)
			{
				if (sb.Length > 0)
					sb.Append("; ");
				sb.Append(item.Key);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Returns the position of the parameter's value among column 1 of the available rows.
		/// Example: rows (x,10), (y,20), (z,30) with value 20 give 1. IndexOf uses Equals, so a
		/// boxed long 20 is not found among int values and gives -1.
		/// </summary>
		private static int GetSelectedValue(IWebParameter parameter)
        {
			List<object> values = new List<object>();
			foreach (var row in parameter.AvailableValue.Rows)
			{
				values.Add(((System.Data.DataRow)row).ItemArray[1]);
			}
			return values.IndexOf(parameter.Value);
		}
	}
}
