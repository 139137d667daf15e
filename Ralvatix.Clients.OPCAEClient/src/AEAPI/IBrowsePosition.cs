/*
 * Describes a position in an area browse: whether areas or sources are listed, the area ID, and
 * the enumerator over results.
 */
namespace Ralvatix.Clients.OPCAEClient.AEAPI
{
	#region Using Directives

	using System;
	using System.Runtime;
	using System.Runtime.InteropServices;

	#endregion

	public enum OPCAEBrowseType
	{
		Area = 1,
		Source = 2
	}

	public interface IBrowsePosition : IDisposable, ICloneable
	{
		OPCAEBrowseType BrowseType { get; }
		string AreaID { get; }
		UCOMIEnumString Enumerator { get; }
	}
}
