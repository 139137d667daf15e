/*
 * Switches to the wait cursor on construction and puts back the cursor that was current before on
 * Dispose, so a using block shows the wait cursor for its duration.
 */
namespace Ralvatix.Tools.UIBlocks
{
    using System;
    using System.Windows.Forms;

    public class AutoWaitCursor : IDisposable
    {
        private Cursor m_oldCursor;

        public AutoWaitCursor()
        {
            SetDefaultWaitCursor();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_oldCursor != null)
                {
                    Cursor.Current = m_oldCursor;
                    // Clearing the saved cursor means a second Dispose takes the else branch and
                    // sets the default cursor.
                    m_oldCursor = null;
                }
                else
                {
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        protected void SetDefaultWaitCursor()
        {
            m_oldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }
    }
}
