/*
 * Defines two callbacks that receive a SimpleTypeUnion by reference, so the callee can change the
 * caller's value.
 */
using System;

namespace Ralvatix.PPD.PointManager
{
	/// <summary>
	/// Also takes a number and a pool number as Int32.
	/// </summary>
	public delegate void SetNumberValueDelegate(Int32 nNumber, 
												Int32 nPoolNumber,
                                                ref SimpleTypeUnion value);
    public delegate void SetValueDelegate(ref SimpleTypeUnion value);
}
