/*
 * Scans the map layers for element types 0 through 5 and keeps only features whose ID, read from
 * field index 2, is found by RecSeek in the node table or the link table. Each of the three
 * builder methods repeats this scan: for each type it fetches the layer's feature class, opens an
 * unfiltered cursor, and picks the node or link table by whether that type is a node element. The
 * kept features become coordinate lines in a text stream, a buffer geometry, or an OR-joined where
 * clause. The closing handler clears the map selection unless bDoing is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Mapping;

namespace NorvaTix.HaProtectSrv
{
    public partial class frmAddOnProtector : System.Windows.Forms.Form
    {
        /// <summary>
        /// When true, the closing handler returns early and leaves the map selection as it is;
        /// closing itself is not cancelled.
        /// </summary>
        private bool bDoing;

        /// <summary>
        /// Writes the vertices of every matching node and link feature to sw, then closes sw, so
        /// the caller must not use the writer afterwards.
        /// </summary>
        private void WriteNotifyPoints(Map pMap, IHaTable oTableANode, IHaTable oTableALink, ref RowCursor pFeatureCursor, StreamWriter sw)
        {
            HnField oData = new HnField();
            HnField oTo = new HnField();
            FeatureClass argpTable = null;

            // Element types 0 to 5 are all visited; a type whose table is not a FeatureClass gets
            // null from the as-cast and is skipped by the check below.
            for (int j = 0; j <= 5; j++)
            {
                argpTable = ((FeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, j)).GetTable() as ArcGIS.Core.Data.FeatureClass;
                if (argpTable is object)
                {
                    bool bNode = CHaBase.ModelSrv.IsNodeElm(j);
                    // The caller's cursor variable is overwritten with each new cursor and, after
                    // the using block, holds the last one in disposed state.
                    using (pFeatureCursor = argpTable.Search(null, false))
                    {
                        Feature pFeature = null;
                        while (pFeatureCursor.MoveNext())
                        {
                            using (pFeature = pFeatureCursor.Current as Feature)
                            {
                                {
                                    // The ID is read by position, so field index 2 of every one of
                                    // these layers must hold the element ID that the node and link
                                    // tables are keyed on.
                                    string sID = System.Convert.ToString(pFeature[2]);

                                    if (bNode == true)
                                    {
                                        // Node features are kept only when RecSeek finds their ID
                                        // in the node table; the rest are passed over with
                                        // continue.
                                        if (!oTableANode.RecSeek(sID, 1))
                                        {
                                            continue;
                                        }
                                        //写下节点信息
                                        var opt = (MapPoint)pFeature.GetShape();
                                        // Features without a shape are skipped, so no empty line
                                        // is written for them.
                                        if (opt == null)
                                            continue;
                                        // X and Y use double.ToString() with the current culture,
                                        // so the decimal separator follows the machine's regional
                                        // settings.
                                        sw.WriteLine(opt.X.ToString() + " " + opt.Y.ToString() + "\n");
                                    }
                                    else
                                    {
                                        if (!oTableALink.RecSeek(sID, 1))
                                        {
                                            continue;
                                        }
                                        //写下构建信息
                                        var oLine = (Polyline)pFeature.GetShape();
                                        if (oLine == null)
                                            continue;
                                        // Every vertex of the polyline is written on its own line,
                                        // with nothing separating one feature's vertices from the
                                        // next feature's.
                                        foreach (var gg in oLine.Points)
                                        {
                                            sw.WriteLine(gg.X.ToString() + " " + gg.Y.ToString() + "\n");
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The table is disposed after each element type, so each pass of the loop
                    // opens and releases its own table.
                    argpTable.Dispose();
                    argpTable = null;
                }
            }
            sw.Close();
        }
        /// <summary>
        /// Adds the matching node points and link polylines to pGeoList and buffers the whole list
        /// by rDistance, returning the single geometry the engine builds.
        /// </summary>
        private Geometry BuildNotifyBuffer(Map pMap, double rDistance, IHaTable oTableANode, IHaTable oTableALink, ref RowCursor pFeatureCursor, List<Geometry> pGeoList)
        {
            Geometry returnValue = default;
            returnValue = null;
            HnField oData = new HnField();
            HnField oTo = new HnField();



            FeatureClass argpTable = null;

            for (int j = 0; j <= 5; j++)
            {
                argpTable = ((FeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, j)).GetTable() as ArcGIS.Core.Data.FeatureClass;
                if (argpTable is object)
                {
                    bool bNode = CHaBase.ModelSrv.IsNodeElm(j);
                    using (pFeatureCursor = argpTable.Search(null, false))
                    {
                        Feature pFeature = null;
                        while (pFeatureCursor.MoveNext())
                        {
                            using (pFeature = pFeatureCursor.Current as Feature)
                            {
                                {
                                    string sID = System.Convert.ToString(pFeature[2]);

                                    if (bNode == true)
                                    {
                                        if (!oTableANode.RecSeek(sID, 1))
                                        {
                                            continue;
                                        }
                                        var opt = (MapPoint)pFeature.GetShape();
                                        if (opt == null)
                                            continue;
                                        // pGeoList is appended to and never cleared, so any
                                        // geometries the caller put in it beforehand are buffered
                                        // as well.
                                        pGeoList.Add(opt);
                                    }
                                    else
                                    {
                                        if (!oTableALink.RecSeek(sID, 1))
                                        {
                                            continue;
                                        }
                                        var oLine = (Polyline)pFeature.GetShape();
                                        // A link with no shape is left out, matching the skip for
                                        // null node points above.
                                        if (oLine != null)
                                        {
                                            pGeoList.Add(oLine);
                                        }
                                        
                                    }
                                }
                            }
                        }
                    }

                    argpTable.Dispose();
                    argpTable = null;
                }
            }

            // GeometryEngine's list overload buffers all collected geometries in one call;
            // rDistance is in the units of their spatial reference.
            returnValue = GeometryEngine.Instance.Buffer(pGeoList,rDistance);
            return returnValue;
        }
        /// <summary>
        /// Clearing the selection on close undoes any feature selection the form made on the map,
        /// but only when no work is in progress.
        /// </summary>
        private void frmAddOnProtector_FormClosing(object eventSender, FormClosingEventArgs eventArgs)
        {
            if (bDoing == true)
            {
                return;
            }
            CHaBase.MapSrv.ClearAllSelecteFeatures();
        }
        /// <summary>
        /// Returns an OR-joined equality clause on sSrechField for every ID of the requested kind
        /// (node or link) found in its table, or an empty string if the map is null or nothing
        /// matches.
        /// </summary>
        private string BuildNotifySearchClause(bool bIsNode, Map pMap, string sSrechField, IHaTable oTableANode, IHaTable oTableALink, ref RowCursor pFeatureCursor)
        {
            string returnValue = "";
            var m_pMap = pMap;
            FeatureClass argpTable = null;
            HnField oData = new HnField();
            HnField oTo = new HnField();
            string sSearchClause;
            sSearchClause = "";
            // With no map a message box is shown and the empty clause is returned, so callers must
            // treat an empty string as no filter built.
            if (m_pMap == null)
            {
                Interaction.MsgBox("Map is Empty");
                return sSearchClause;
            }
            // The field name is placed into the clause without quoting, so it must be a plain field name.
            for (int j = 0; j <= 5; j++)
            {
                // Only element types of the requested kind are scanned; because of this check the
                // bIsNode branch below always matches the type being read.
                if (bIsNode == CHaBase.ModelSrv.IsNodeElm(j))
                {
                    argpTable = ((FeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, j)).GetTable() as ArcGIS.Core.Data.FeatureClass;
                    if (argpTable is object)
                    {
                        using (pFeatureCursor = argpTable.Search(null, false))
                        {
                            Feature pFeature = null;
                            while (pFeatureCursor.MoveNext())
                            {
                                using (pFeature = pFeatureCursor.Current as Feature)
                                {
                                    {
                                        string sID = System.Convert.ToString(pFeature[2]);
                                        // Single quotes inside the ID are doubled so the value
                                        // stays inside its quoted literal; for IDs A1 and O'B the
                                        // clause becomes F='A1' or F='O''B'.
                                        string sQuotedID = (sID ?? "").Replace("'", "''");

                                        if (bIsNode == true)
                                        {
                                            if (!oTableANode.RecSeek(sID, 1))
                                            {
                                                continue;
                                            }
                                            // The first term has no leading " or "; each later
                                            // term is appended with one, so the clause grows by
                                            // one comparison per matching feature.
                                            if (sSearchClause.Length < 1)
                                            {
                                                sSearchClause = sSrechField + "='" + sQuotedID + "'";
                                            }
                                            else
                                            {
                                                sSearchClause = sSearchClause + " or " + sSrechField + "='" + sQuotedID + "'";
                                            }
                                        }
                                        else
                                        {
                                            if (!oTableALink.RecSeek(sID, 1))
                                            {
                                                continue;
                                            }
                                            if (sSearchClause.Length < 1)
                                            {
                                                sSearchClause = sSrechField + "='" + sQuotedID + "'";
                                            }
                                            else
                                            {
                                                sSearchClause = sSearchClause + " or " + sSrechField + "='" + sQuotedID + "'";
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        argpTable.Dispose();
                        argpTable = null;
                    }
                }
            }
            // The clause is unbounded in length: a layer with many matching features yields an
            // equally long chain of or terms.
            returnValue = sSearchClause;
            return returnValue;
        }
    }
}
