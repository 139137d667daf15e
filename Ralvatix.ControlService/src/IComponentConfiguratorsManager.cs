/*
 * Declares a single lookup that hands back, through an out array, the component editors for a type
 * and environment.
 */
using System;
using Ralvatix.TDS.Tools;

namespace Ralvatix.ControlService
{
    /// <summary>
    /// Для управления компонентами
    /// </summary>
    public interface IComponentConfiguratorsManager
    {
        void FindComponentEditors(Guid vType, string sEnvironment, out SComponentEditor[] sEditor);
    }
}
