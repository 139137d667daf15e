/*
 * Tab page that edits a selected object, with Commit to apply the edits.
 */
using System;

namespace Ralvatix.Tools
{
    public interface IPropertyTabPage
    {
        Object SelectedObject { get; set; }
        void Commit();
    }
}
