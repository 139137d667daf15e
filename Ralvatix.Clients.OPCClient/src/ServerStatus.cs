/*
 * Holds one snapshot of a server's status: vendor and product text, a ServerState value, status
 * text and three timestamps, each starting at DateTime.MinValue until assigned. Clone gives a
 * shallow copy.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;

namespace Ralvatix.Clients.OPCClient
{
	[Serializable]
	public class ServerStatus : System.ICloneable
	{
		public string VendorInfo { get; set; }
		public string ProductVersion { get; set; }
		public ServerState ServerState { get; set; }
		public string StatusInfo { get; set; }

		private DateTime m_startTime = DateTime.MinValue;
		public DateTime StartTime {
			get { return m_startTime; }
			set { m_startTime = value; }
		}

		private DateTime m_currentTime = DateTime.MinValue;
		public DateTime CurrentTime {
			get { return m_currentTime; }
			set { m_currentTime = value; }
		}

		private DateTime m_lastUpdateTime = DateTime.MinValue;
		public DateTime LastUpdateTime {
			get { return m_lastUpdateTime; }
			set { m_lastUpdateTime = value; }
		}

		#region ICloneable Members

		/// <summary>
		/// MemberwiseClone copies every field, so assigning a property on the copy leaves the
		/// original unchanged.
		/// </summary>
		public virtual object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion
	}		// ServerStatus

}
