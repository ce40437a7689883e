/*
 * Gives scale marks their defaults, an interval of 2 and a light gray line color, plus two maps of
 * diagram shape nodes keyed by float value, one for lines and one for ticks.
 */
using Obvebex.MindFusion.Diagramming;
using System.Collections.Generic;
using System.Drawing;

namespace NorvaTix.HaPZMSrv.Schematic.Element
{
    public partial class ScaleMark
    {
        private float _interval = 2f;

        private IDictionary<float, ShapeNode> _scaleLines;

        private IDictionary<float, ShapeNode> _scaleTicks;

        private Color _lineColor = Color.LightGray;

        public float LineWidth { get; set; }


        /// <summary>
        /// Leaves both maps empty and non-null, so later additions need no null check.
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
    }
}
