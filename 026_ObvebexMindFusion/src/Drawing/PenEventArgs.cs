using System;
using SysDrawing = System.Drawing;

namespace Obvebex.MindFusion.Drawing
{
    /// <summary>
    /// Provides data for the <b>PenAdded</b>, <b>PenRemoved</b>, AND <b>PenChanged</b> events of a own pen collections (e.g. <see cref="PenCollection"/>).
    /// <b>PenEventArgs</b> extends the <see cref="EventArgs"/> class to pass additional information about 
    /// the event.
    /// </summary>
    public class PenEventArgs : EventArgs
    {
        private readonly Pen pen;

        /// <summary>
        /// The pen may be null. For PenChanged it is the newly assigned pen; for removals it is the
        /// pen being removed.
        /// </summary>
        public PenEventArgs(Pen pen)
        {
            this.pen = pen;
        }

        public Pen Pen{
            get{
                return this.pen;
            }
        }
    }
}
