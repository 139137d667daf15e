/*
 * Internal contract to get, set and watch a typed, disposable value.
 */
using System;

namespace Ralvatix.Tools.Parameters
{
	internal interface ICommonValue<T>: IDisposable
	{
		T GetValue();

		void SetValue(T value);

		event EventHandler ValueChanged;
	}
}
