/*
 * Orders graphs by the layers of the original vertices their vertex copies map to. The scan
 * returns at the first pair of vertices whose original layers differ.
 */
using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
	class OriginalLayerComparer : IComparer<Graph> 
	{
		/// <summary>
		/// Compares the specified graphs.
		/// </summary>
		/// <param name="x">The first graph.</param>
		/// <param name="y">The second graph.</param>
		public int Compare(Graph x, Graph y) 
		{
			if(x == y) return 0;
			foreach(Vertex v1 in x.Vertices) 
			{
				// The outer loop holds x's vertex fixed while y's vertices are scanned, so usually
				// only x's first vertex decides the result.
				Vertex orig1 = x.vertexCopyToOrigMap[v1];
				foreach(Vertex v2 in y.Vertices) 
				{
					Vertex orig2 = y.vertexCopyToOrigMap[v2];
					if(orig1.layer < orig2.layer) return -1; 
					if(orig1.layer > orig2.layer) return 1; 
				}
			}
			return 0;
		}
	}
}
