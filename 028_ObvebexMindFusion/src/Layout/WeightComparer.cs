/*
 * Orders tree nodes by Weight according to the balance. LeftHeavy sorts by weight descending;
 * RightHeavy, Reversed and Custom sort ascending. Any other balance treats all nodes as equal.
 */
using System.Collections.Generic;


namespace Obvebex.MindFusion.Layout
{
	[Access(AccessType.Internal)]
	internal class WeightComparer : IComparer<TreeNode>
	{
		public WeightComparer(TreeLayoutBalance balance)
		{
			_balance = balance;
		}

		public int Compare(TreeNode x, TreeNode y)
		{
			// With weights 3 and 5, LeftHeavy returns a positive value, so the weight-5 node sorts
			// first.
			if (_balance == TreeLayoutBalance.LeftHeavy)
				return -Comparer<int>.Default.Compare(x.Weight, y.Weight);
			else if (_balance == TreeLayoutBalance.RightHeavy || _balance == TreeLayoutBalance.Reversed ||
				_balance == TreeLayoutBalance.Custom)
				return Comparer<int>.Default.Compare(x.Weight, y.Weight);
			return 0;
		}

		private TreeLayoutBalance _balance;
	}
}
