/*
 * Static helpers that turn pipe features into a weighted spanning-tree graph and pick the valves
 * to close around a hydrant pipe. AddPipesToSpanningTree reads each pipe's end-node IDs and length
 * from two record tables, then adds nodes and a link to a shared tree and hashtable.
 * CollectHydrantPipeValves keeps valves by comparing their distances to two pipe geometries.
 * SplitHydrantPipe cuts a pipe at the hydrant point.
 */
using System.Collections;
using System.Windows.Forms;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;

using Obvebex.DataAccess;
using Obvebex.Common.Core;
using Obvebex.Common;
using Obvebex.Common.Graph;
using Obvebex.HaTools;

namespace NorvaTix.HaUDFSrv
{
    internal partial class frmUDFSequence : Form
    {
        /// <summary>
        /// The caller must pass the cursor's current feature, not null, to process it; the loop
        /// stops once the cursor's Current is null. The one oFld buffer is reused for every fetched
        /// field.
        /// </summary>
        private static void AddPipesToSpanningTree(RowCursor pFeatureCursor, Feature pFeature, XDBTable oTableLink, XDBTable oTablePipeHyd, HnField oFld, int nFromFld, int nToFld, int nLengthFld, CHnSpanningTree pSpanningTree, ref Hashtable pHashtable)
        {
            while (pFeature != null)
            {
                string sID = (string)pFeature[2];
                if (oTableLink.RecSeek(sID, 1))
                {
                    oTableLink.FetchField(nFromFld, oFld, false);
                    string sFromID = CHaStrHandle.StrTrim(oFld.Value);
                    oTableLink.FetchField(nToFld, oFld, false);
                    string sToID = CHaStrHandle.StrTrim(oFld.Value);
                    // A pipe is skipped when either end ID is empty after trimming, or when it has
                    // no record in either table.
                    if (!string.IsNullOrEmpty(sFromID) && !string.IsNullOrEmpty(sToID) && oTablePipeHyd.RecSeek(sID, 1))
                    {
                        oTablePipeHyd.FetchField(nLengthFld, oFld, false);
                        double rLength = CHaStrHandle.Obj2Dbl(oFld.Value);
                        // Both ends go through the same ref hashtable, so pipes sharing an end ID
                        // get the same node index.
                        int nFromNodeIndex = pSpanningTree.AddHashNode(ref pHashtable, sFromID);
                        int nToNodeIndex = pSpanningTree.AddHashNode(ref pHashtable, sToID);
                        // The link's weight is the pipe length parsed from the hydraulic table.
                        pSpanningTree.AddLink3(sID, nFromNodeIndex, nToNodeIndex, 0, rLength);
                    }
                }
                pFeatureCursor.MoveNext();
                pFeature = (Feature)pFeatureCursor.Current;
            }
        }

        /// <summary>
        /// The cursor is advanced before the first read, so pass it before it has been moved to any
        /// row.
        /// </summary>
        private static bool CollectHydrantPipeValves(RowCursor pValveFeatureCursor, string sFirstNodeID, string sHydrantPipeFromID, Geometry pPipe1, Geometry pPipe2, HnStrList oCloseValveList, int nValveIDFieldIndex, bool bHydrantPipeClosed)
        {
            pValveFeatureCursor.MoveNext();
            Feature pValveFeature = (Feature)pValveFeatureCursor.Current;
            while (pValveFeature != null)
            {
                Geometry pValveGeo = pValveFeature.GetShape();
                // When the IDs match, a valve is kept if it is nearer pPipe1. Otherwise it is kept
                // if it is nearer pPipe2. A valve at equal distance from both is never kept.
                if (sFirstNodeID == sHydrantPipeFromID)
                {
                    if (CHaCommonMapUtl.GetDistance(pValveGeo, pPipe1, false) < CHaCommonMapUtl.GetDistance(pValveGeo, pPipe2, false))
                    {
                        oCloseValveList.Add(CHaStrHandle.StrTrim(pValveFeature[nValveIDFieldIndex]), "");
                        bHydrantPipeClosed = true;
                    }
                }
                else if (CHaCommonMapUtl.GetDistance(pValveGeo, pPipe1, false) > CHaCommonMapUtl.GetDistance(pValveGeo, pPipe2, false))
                {
                    oCloseValveList.Add(CHaStrHandle.StrTrim(pValveFeature[nValveIDFieldIndex]), "");
                    bHydrantPipeClosed = true;
                }
                pValveFeatureCursor.MoveNext();
                pValveFeature = (Feature)pValveFeatureCursor.Current;
            }
            // This is the incoming flag, or true if any valve was added.
            return bHydrantPipeClosed;
        }

        private static bool SplitHydrantPipe(Geometry pHydrantPipeGeo, Geometry pHydrantGeo, ref Polyline pSeg1, ref Polyline pSeg2)
        {
            // pHydrantGeo must be a MapPoint or the cast throws. The two pieces are returned
            // through pSeg1 and pSeg2.
            return CHaGeometry.SplitLineWithPoint(pHydrantPipeGeo, (MapPoint)pHydrantGeo, ref pSeg1, ref pSeg2, true);
        }
    }
}
