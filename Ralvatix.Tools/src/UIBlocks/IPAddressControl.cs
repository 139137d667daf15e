/*
 * A combo box that takes an IP address or computer name, marks bad input with an error provider,
 * and raises IPAddressChanged when a valid value is committed. A value assigned before Load is
 * only stored; Control_Load copies it into the combo box and sets the loaded flag, after which
 * assignments update the text directly. Each edit is checked against a lenient pattern, while
 * leaving the box or picking an item applies the strict pattern and only then updates IPAddress.
 * The drop-down list is filled on first opening with computer names from the WinNT directory
 * provider.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.DirectoryServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UIBlocks
{
	public class IPAddressControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Lenient pattern used while typing: a dotted address with the last octet optional, a
		/// shorter dotted prefix, a single octet, a name of word characters, hyphens and spaces, or
		/// at most one word character.
		/// </summary>
		private static readonly string pattern = @"(?:25[0-5]|1\d\d|[1-9]\d|\d)\.(?:25[0-5]|1\d\d|[1-9]\d|\d)\.(?:25[0-5]|1\d\d|[1-9]\d|\d)\.(?:25[0-5]|1\d\d|[1-9]\d|\d)?|(?:25[0-5]|1\d\d|[1-9]\d|\d)\.(?:25[0-5]|1\d\d|[1-9]\d|\d)\.(?:25[0-5]|1\d\d|[1-9]\d|\d)?|(?:25[0-5]|1\d\d|[1-9]\d|\d)\.(?:25[0-5]|1\d\d|[1-9]\d|\d)?|(?:25[0-5]|1\d\d|[1-9]\d|\d)|\w[\w- ]*|\w?";
		/// <summary>
		/// Strict pattern for committed values: a full four-octet address or a name starting with a
		/// word character.
		/// </summary>
		private static readonly string strongPattern = @"(?:25[0-5]|1\d\d|[1-9]\d|\d)\.(?:25[0-5]|1\d\d|[1-9]\d|\d)\.(?:25[0-5]|1\d\d|[1-9]\d|\d)\.(?:25[0-5]|1\d\d|[1-9]\d|\d)|\w[\w-_ ]*";
		/// <summary>
		/// Shared by every instance and created by the first Load.
		/// </summary>
		private static RegexVerifier verifier = null;
		private bool loaded = false;
		private string ipAddress = "";
		private System.Windows.Forms.ComboBox cmbIPAddress;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.ComponentModel.IContainer components;

		public IPAddressControl()
		{
			InitializeComponent();
		}

		public string IPAddress
		{
			get{ return ipAddress; }
			set
			{
				// Before Load the combo text would be overwritten by Control_Load anyway, so only
				// the field is set.
				if(!loaded)
				{
					ipAddress = value;
					return;
				}
				
				// Setting the value in code never raises IPAddressChanged; only Leave and
				// SelectedIndexChanged do.
				if(ipAddress != value)
				{
					ipAddress = value;
					cmbIPAddress.Text = ipAddress;
				}
			}
		}

		public event System.EventHandler IPAddressChanged;

		protected void OnIPAddressChanged(System.EventArgs args)
		{
			if(IPAddressChanged != null)
				IPAddressChanged(this, args);
		}

		private void Control_Load(object sender, System.EventArgs e)
		{
			// Locking the static pattern string guards the one-time creation of the shared
			// verifier.
			lock(pattern)
			{
				if(verifier == null)
				{verifier = new RegexVerifier(pattern,strongPattern);}
			}
			cmbIPAddress.Text = ipAddress;

			loaded = true;
		}

		private void cmbIPAddress_TextUpdate(object sender, System.EventArgs e)
		{
			string strText = cmbIPAddress.Text.Trim();
			// Relies on Control_Load having created the verifier first.
			if(verifier.Verify(strText))
				errorProvider.SetError(this,"");
			else
				errorProvider.SetError(this,IPAddressControl_Strings.InputError);
		}

		private void cmbIPAddress_Leave(object sender, System.EventArgs e)
		{
			string strText = cmbIPAddress.Text.Trim();
			// On failure ipAddress keeps its last committed value and only the error icon changes.
			if(verifier.StrongVerify(strText))
			{
				errorProvider.SetError(this,"");
				ipAddress = strText;
				this.OnIPAddressChanged(System.EventArgs.Empty);
			}
			else
				errorProvider.SetError(this,"Enter IP address or computer name");
		}

		private void cmbIPAddress_DropDown(object sender, System.EventArgs e)
		{
			// The list is built only while empty, so it is not refreshed on later openings.
			if(cmbIPAddress.Items.Count == 0)
			{
				using(DirectoryEntry root = new DirectoryEntry("WinNT:"))
				foreach(System.DirectoryServices.DirectoryEntry rootChild in root.Children)
				using(rootChild)
				using(DirectoryEntry rootDomain = new System.DirectoryServices.DirectoryEntry(rootChild.Path))
				{
					// Limits enumeration to entries of the computer schema class, so only computer
					// names are added.
					DirectoryEntries rootDomainChildren = rootDomain.Children;
					rootDomainChildren.SchemaFilter.Add("computer");
				    
					foreach(DirectoryEntry rootDomainChild in rootDomainChildren)
					using(rootDomainChild)
					{
						cmbIPAddress.Items.Add(rootDomainChild.Name);
					}
				}
			}
		}

		private void cmbIPAddress_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string strText = cmbIPAddress.Text.Trim();
			// Same commit rule as Leave, applied when an item is picked from the list.
			if(verifier.StrongVerify(strText))
			{
				errorProvider.SetError(this,"");
				ipAddress = strText;
				this.OnIPAddressChanged(System.EventArgs.Empty);
			}
			else
				errorProvider.SetError(this,"Enter IP address or computer name");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.cmbIPAddress = new System.Windows.Forms.ComboBox();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// cmbIPAddress
			// 
			this.cmbIPAddress.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cmbIPAddress.FormattingEnabled = true;
			this.cmbIPAddress.Location = new System.Drawing.Point(0, 0);
			this.cmbIPAddress.MaxDropDownItems = 16;
			this.cmbIPAddress.Name = "cmbIPAddress";
			this.cmbIPAddress.Size = new System.Drawing.Size(45, 21);
			this.cmbIPAddress.TabIndex = 0;
			this.cmbIPAddress.Leave += new System.EventHandler(this.cmbIPAddress_Leave);
			this.cmbIPAddress.SelectedIndexChanged += new System.EventHandler(this.cmbIPAddress_SelectedIndexChanged);
			this.cmbIPAddress.TextUpdate += new System.EventHandler(this.cmbIPAddress_TextUpdate);
			this.cmbIPAddress.DropDown += new System.EventHandler(this.cmbIPAddress_DropDown);
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// IPAddressControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cmbIPAddress);
			this.Name = "IPAddressControl";
			this.Size = new System.Drawing.Size(45, 21);
			this.Load += new System.EventHandler(this.Control_Load);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
