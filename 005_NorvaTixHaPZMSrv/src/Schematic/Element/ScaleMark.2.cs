using Obvebex.MindFusion.Diagramming;
using System.Collections.Generic;
using System.Drawing;

namespace NorvaTix.HaPZMSrv.Schematic.Element
{
    /// <summary>
    /// Horizontal elevation guides for the schematic, keyed by elevation value. The interval
    /// defaults to 2.
    /// </summary>
    public class ScaleMark
    {
        private float _interval = 2f;

        public float MinElevation { get; set; }

        public float MaxElevation { get; set; }

        private IDictionary<float, ShapeNode> _scaleLines;
        public IDictionary<float, ShapeNode> ScaleLines
        {
            get { return _scaleLines; }
        }

        private IDictionary<float, ShapeNode> _scaleTicks;
        public IDictionary<float, ShapeNode> ScaleTicks
        {
            get { return _scaleTicks; }
        }

        private Color _lineColor = Color.LightGray;
        public Color LineColor
        {
            get { return _lineColor; }
            set { _lineColor = value; }
        }

        public float LineWidth { get; set; }

        public float Interval
        {
            get { return _interval; }
            set { _interval = value; }
        }

        /// <summary>
        /// Fields are always null at construction, so only the allocation branches run; the Clear
        /// branches are never taken here.
        /// </summary>
        public ScaleMark()
        {
            if (null == _scaleLines)
            {
                _scaleLines = new Dictionary<float, ShapeNode>();
            }
            else
            {
                _scaleLines.Clear();
            }
            
            if (null == _scaleTicks)
            {
                _scaleTicks = new Dictionary<float, ShapeNode>();
            }
            else
            {
                _scaleTicks.Clear();
            }
        }

        /// <summary>
        /// Chains to the default constructor so both dictionaries exist before the range is set.
        /// Nothing checks that min is no greater than max.
        /// </summary>
        public ScaleMark(float min, float max) : this()
        {
            MinElevation = min;
            MaxElevation = max;
        }
    }
}
