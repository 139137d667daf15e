/*
 * Parameterless callback that returns a Type.
 */
using System;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    public delegate Type GetValueTypeHandler();
}
