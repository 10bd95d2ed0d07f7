using System;
using System.Windows.Input;

namespace ZenneLix.classes.helpers
{
    /// <summary>
    /// Shows the wait cursor while it lives, as in using (new WaitCursor()) { ... }; disposing it
    /// restores the cursor that was set before.
    /// </summary>
    class WaitCursor : IDisposable
    {
        private readonly Cursor previous;

        public WaitCursor()
        {
            previous = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = previous;
        }
    }
}
