using System;
using System.Windows.Forms;
using System.Reflection;
using System.Windows.Forms.Design;
using Ralvatix.InterfaceProvider.Interfaces;

namespace Ralvatix.InterfaceProvider
{
	public class ShellPropertyGrid : System.Windows.Forms.PropertyGrid
	{
		private object[] m_selectedObjects = new object[0];

		public ShellPropertyGrid()
		{
			DrawFlatToolbar = true;
		}


		/// <summary>
		/// Hides the base property so that assigning null goes through ResetHack instead of plain
		/// clearing.
		/// </summary>
		public new object SelectedObject
		{
			get { return base.SelectedObject; }
			set
			{
				if ( value == null )
				{
					ResetHack();
				}
				else
				{
					SelectedObjects = new[] { value };
				}
			}
		}

		/// <summary>
		/// Mono's grid writes each row's property owner into the array it is given (a wrapper's rows give the wrapped
		/// object), and its Refresh shows that array again: it is handed a copy, and Refresh shows the objects again.
		/// </summary>
		public new object[] SelectedObjects
		{
			get { return base.SelectedObjects; }
			set
			{
				m_selectedObjects = value ?? new object[0];
				base.SelectedObjects = (object[])m_selectedObjects.Clone();
			}
		}

		public override void Refresh()
		{
			SelectedObjects = m_selectedObjects;
		}

		protected override void Dispose( bool disposing )
		{
			// The reset runs only when a handle exists, so the grid is not built up just to be
			// disposed, and never from the finalizer, whose thread must not draw.
			if ( disposing && IsHandleCreated )
			{
				ResetHack();
			}

			base.Dispose( disposing );
		}

		private class Mock
		{
			public int Property { get { return 0; } }
		}

		/// <summary>
		/// A throwaway object with one property is selected before null, so the grid rebuilds its
		/// view and drops what it showed before.
		/// </summary>
		private void ResetHack()
		{
			base.SelectedObject = new Mock();
			base.SelectedObject = null;
			m_selectedObjects = new object[0];
		}

		protected override void OnHandleCreated( EventArgs e )
		{
			base.OnHandleCreated( e );

			try
			{
				// Reads the private gridView field by reflection to give it a service provider
				// that supplies ShellUIService. If any member is missing or anything throws, the
				// default provider stays.
				FieldInfo gridViewFieldInfo = typeof( PropertyGrid ).GetField( "gridView", BindingFlags.NonPublic | BindingFlags.Instance );
				if ( gridViewFieldInfo == null )
					return;

				object gridView = gridViewFieldInfo.GetValue( this );
				if ( gridView == null )
					return;

				PropertyInfo serviceProviderPropertyInfo = gridView.GetType().GetProperty( "ServiceProvider" );
				if ( serviceProviderPropertyInfo == null )
					return;

				serviceProviderPropertyInfo.SetValue( gridView,
				                                      new PropertyGridServiceProvider(),
				                                      null );
			}
			catch ( Exception )
			{
				// suppress everything
			}

		}


	}


	class PropertyGridServiceProvider : IServiceProvider
	{
		#region IServiceProvider Members
		public Object GetService( Type serviceType )
		{
			// Only IUIService is served, with a new instance each call; every other request
			// returns null.
			if ( serviceType == typeof( IUIService ) )
				return new ShellUIService();

			return null;
		}
		#endregion
	} //end class PropertyGridServiceProvider
}
