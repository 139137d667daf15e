/*
 * Contract for views that can open a given object's script for editing.
 */
using System;

namespace Ralvatix.Tools.ViewControllers
{
	public interface IScriptShown
	{
		void EditScript(object Object);
	}
}
