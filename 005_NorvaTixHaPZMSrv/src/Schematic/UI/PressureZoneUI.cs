/*
 * Wraps a zone's diagram node and applies outline colour, outline width and fill transparency to
 * the node as each one is set.
 */
using System.Drawing;
using Obvebex.MindFusion.Diagramming;
using Obvebex.MindFusion.Drawing;
using NorvaTix.HaPZMSrv.Schematic.Element;
using Pen = Obvebex.MindFusion.Drawing.Pen;
using SolidBrush = Obvebex.MindFusion.Drawing.SolidBrush;

namespace NorvaTix.HaPZMSrv.Schematic.UI
{
    public class PressureZoneUI
    {
        private int _transparentcy;
        /// <summary>
        /// Green and width 1 are the starting values, but they reach the node only when one of the
        /// setters below runs.
        /// </summary>
        Color _color = Color.Green;
        float _outlineWidth = 1;

        public ShapeNode ZoneNode { get; set; }
        public PressureZone Zone { get; set; }
        public int Index { get; set; }
        /// <summary>
        /// ZoneNode must be assigned before any of these setters is used, because each one writes
        /// to it directly. Each pen setter builds a new pen from both current values, so changing
        /// one keeps the other.
        /// </summary>
        public float OutlineWidth
        {
            get
            {
                return _outlineWidth;
            }
            set
            {
                _outlineWidth = value;
                ZoneNode.Pen = new Pen(_color, value);
            }
        }
        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
                ZoneNode.Pen = new Pen(value, _outlineWidth);
            }
        }
        /// <summary>
        /// Used as the alpha of a white fill brush. Color.FromArgb throws for values outside 0 to
        /// 255.
        /// </summary>
        public int Transparency
        {
            get
            {
                return _transparentcy;
            }

            set
            {
                _transparentcy = value;
                ZoneNode.Brush = new SolidBrush(Color.FromArgb(_transparentcy, Color.White));
            }
        }
    }
}
