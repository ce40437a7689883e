using System.Collections.Generic;
using Obvebex.MindFusion.Graphs;
using System.Collections;

namespace Obvebex.MindFusion.Layout
{
    public class FlowLayoutKeys : SimpleKeys
    {
		/// <summary>
		/// Hides the inherited constant of the same name with the same key string.
		/// </summary>
		public new const string SemiLevel = "SemiLevel";
        public new const string PossibleNodeLogic = "PossibleNodeLogic";

		/// <summary>
		/// Initializes a new instance of the <see cref="FlowLayoutKeys"/> class with
		/// default values.
		/// </summary>
		public FlowLayoutKeys() : base()
        {            
			// These two keys are removed from the set this layout reports as used.
			AllKeys.Remove(MainConnectorOrientation);
            AllKeys.Remove(ConnectorTypes);
        }
    }

    internal class FlowLayoutInfo
    {
        private float _levelOffset;
        private float _horizontalGroupOffset;
        private float _verticalGroupOffset;
        private float _hrzntlNodeDstnce;
        private float _vrtcllNodeDstnce;
        private ArrayList _usedKeys;
        private FlowLayoutRules _lRules;
		private float _laneDistance;

		/// <summary>
		/// Initializes a new instance of the <see cref="FlowLayoutInfo"/> class
		/// with default values.
		/// </summary>
		public FlowLayoutInfo()
        {
            // Defaults: 4 between levels, 25 and 50 between groups, 4 between nodes, and no lane
            // offset.
            _levelOffset = 4;
            _horizontalGroupOffset = 25;
            _verticalGroupOffset = 50;
			_hrzntlNodeDstnce = 4;
			_vrtcllNodeDstnce = 4;
			_laneDistance = 0;
            FlowLayoutKeys keys = new FlowLayoutKeys();
            // Shares the keys instance's list, so changes through UsedKeys alter that same list.
            _usedKeys = keys.AllKeys;
            _lRules = new FlowLayoutRules();
        }

		/// <summary>
		/// Gets or sets a value indicating how far from the right
		/// or the left border of a node flowchart links pass.
		/// </summary>
		public float LaneDistance
		{
			get { return _laneDistance; }
			set { _laneDistance = value; }
		}		

		public FlowLayoutRules FlowLayoutRules
        {
            get { return _lRules; }
            set { _lRules = value; }
        }

        public ArrayList UsedKeys
        {
            get { return _usedKeys; }
            set { _usedKeys = value; }
        }

        public float LevelOffset
        {
            get { return _levelOffset; }
            set { _levelOffset = value; }
        }

        public float HorizontalGroupOffset
        {
            get { return _horizontalGroupOffset; }
            set { _horizontalGroupOffset = value; }
        }

        public float VerticalGroupOffset
        {
            get { return _verticalGroupOffset; }
            set { _verticalGroupOffset = value; }
        }

        public float HorizontalNodeDistance
        {
            get { return _hrzntlNodeDstnce; }
            set { _hrzntlNodeDstnce = value; }
        }

        public float VerticalNodeDistance
        {
            get { return _vrtcllNodeDstnce; }
            set { _vrtcllNodeDstnce = value; }
        }
    }
}
