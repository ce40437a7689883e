/*
 * Builds Thiessen (Voronoi) polygons around network junctions and writes them to a shapefile that
 * is then added to the focus map. CreateThiessen collects the user's choices from frmThiessen,
 * resolves a boundary, creates the output shapefile and passes a junction cursor per boundary to
 * CreateThiessenEx. CreateThiessenEx writes one polygon for a single junction and otherwise goes
 * through CalThiessenVertex, then CalThiessenPolygon. CalThiessenVertex writes the junction
 * coordinates to a temporary text file, calls the native Hx_AddOnThiessen routine and reads the
 * cell vertices back into the shared CHaThiessenPolygonsInfo. CalThiessenPolygon turns each cell
 * into a feature in one edit operation; GetConvexHull reads an optional hull file and buffers it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServices;
using Microsoft.VisualBasic;

namespace NorvaTix.HaAllocSrv
{
    /// <summary>
    /// Stateless holder of static methods; the only data shared between steps is the
    /// CHaThiessenPolygonsInfo passed from CreateThiessenEx into the two Cal methods.
    /// </summary>
    internal sealed class mdlThiessenPolygon
    {
        /// <summary>
        /// Native routine that takes an input point file, an output file and an optional hull file
        /// path (an empty string when no hull is wanted); CalThiessenVertex treats a return of zero
        /// as failure.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("HnALCSvr.dll", EntryPoint = "Hx_AddOnThiessen", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern byte Hx_AddOnThiessen(string sInternalCode, int nCmdType, string sInputFile, string sOutputFile, string sConvexHull);
        /// <summary>
        /// Entry point for the command. It gives up silently when there is no allocation info, when
        /// the selection service is active or when there is no focus map.
        /// </summary>
        public static async void CreateThiessen()
        {
            CHaAllocInfo pAllocInfo = mdlHaAllocSrv.GetAllocInfo();
            if (pAllocInfo == null) return;
            if (CHaMapBaseSrv.Instance.SelectSrvActive()) return;
            var pMap = CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap == null) return;

            double fPercentage = 0.0;
            // Saved so the wait cursor set later can be restored after the try/catch, whatever the
            // outcome.
            var nMouse = Cursor.Current;
            try
            {
                bool bConvexHull = false;
                var frm = new frmThiessen();
                // A failed Init or a cancelled dialog (m_bOk false) ends the command before
                // anything is created.
                if (!await frm.Init(pAllocInfo)) return;
                frm.ShowDialog();
                if (!frm.m_bOk) return;

                var oJunctionLayer = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBaseJctElm);
                CHaThiessenPolygon.ThieesenMethod nBoundryOpt = frm.m_nBoundryOpt;

                ArcGIS.Core.Geometry.Geometry oBoundry;
                // Convex-hull mode takes the full extent of the junction layer as a rectangle and
                // enlarges it by a buffer; only this mode sets fPercentage, so only here does
                // CalThiessenVertex ask the native routine for a hull file.
                if (nBoundryOpt == CHaThiessenPolygon.ThieesenMethod.ThieesenMethodConvexHull)
                {
                    bConvexHull = true;
                    fPercentage = frm.m_rPercentage;

                    var oEnvelope = await CHaLayerSrv.QueryLayerExtent(oJunctionLayer);
                    oBoundry = await CHaGeometry.Envelop2Polygon(oEnvelope);
                    if (oBoundry != null)
                    {
                        // The buffer distance is the percentage of the mean side length: for an
                        // extent of 1000 by 600 and 10 percent, (1000 + 600) * 10 / 200 = 80 map
                        // units.
                        var oBranchBuffer = await CHaCommonMapUtl.GetBuffer(oBoundry,
                            ((oBoundry.Extent.Width + oBoundry.Extent.Height) * fPercentage / 200.0));
                        oBoundry = oBranchBuffer;
                    }
                }
                else
                {
                    oBoundry = frm.m_pBoundry;
                    if (oBoundry is ArcGIS.Core.Geometry.Polygon boundaryPoly)
                    {
                        // A negative area marks a ring with reversed orientation, which is what
                        // ReversePolygonPath is for.
                        if (boundaryPoly.Area < 0.0)
                        {
                            await ReversePolygonPath((ArcGIS.Core.Geometry.Polygon)oBoundry);
                        }
                    }
                }

                var pBoundryFeatureCursor = frm.m_pFeatureCursor;
                var sShapeFile = frm.m_sFile;
                var bDomain = frm.m_bDomain;
                var bJntID = frm.m_bJntID;

                Cursor.Current = Cursors.WaitCursor;

                if (sShapeFile.Length > 0)
                {
                    // IndexOf plus one below 1 means "not found", so a name with neither a drive
                    // colon nor a leading UNC "\\" is treated as relative and placed under the
                    // project location.
                    if (sShapeFile.IndexOf(":") + 1 < 1 && (sShapeFile.IndexOf("\\\\") + 1) < 1)
                    {
                        sShapeFile = CHaPrjSrv.GetPrjOriLocation() + "\\" + sShapeFile;
                    }

                    // When ".SHP" appears in the upper-cased name, the last four characters are
                    // dropped, so later code can append ".shp" itself without doubling it.
                    if (sShapeFile.ToUpper().IndexOf(".SHP") + 1 > 0)
                    {
                        sShapeFile = sShapeFile.Substring(0, sShapeFile.Length - 4);
                    }
                }

                FeatureClass pThnFeatureClass = null;
                RowCursor pFeatureCursor = null;

                // oAPI is used only for the file-existence checks before each shapefile is
                // recreated.
                var oAPI = new CHaWinAPI();

                // Layer and polygon selection modes give a cursor of boundary features; each
                // boundary is processed separately, but every result goes into the same output
                // shapefile.
                if (nBoundryOpt == CHaThiessenPolygon.ThieesenMethod.ThieesenMethodSelectLayer ||
                    nBoundryOpt == CHaThiessenPolygon.ThieesenMethod.ThieesenMethodSelectPolygon)
                {
                    if (pBoundryFeatureCursor is null) return;
                    // Cursor iteration, shapefile creation and spatial searches must run on the
                    // ArcGIS Pro worker thread, so the whole loop runs inside QueuedTask.Run.
                    await QueuedTask.Run(async () =>
                    {
                        if (!pBoundryFeatureCursor.MoveNext()) return;
                        if (!(pBoundryFeatureCursor.Current is Feature pBoundryFeature)) return;

                        // An existing shapefile of the same name is deleted first, so each run
                        // replaces the previous result rather than adding to it.
                        if (oAPI.FileExists(sShapeFile))
                        {
                            await CHaProGeoDBSrv.DeleteFeatureClass(sShapeFile);
                        }

                        // The output gets the fields HX_JNTID and HX_USAGE; HX_JNTID is later
                        // filled with junction IDs when bJntID is set.
                        if (await mdlHaAllocSrv.CreatePolyLayer(sShapeFile + ".shp", "HX_JNTID", "HX_USAGE"))
                        {
                            pThnFeatureClass = await CHaLayerSrv.OpenShapefile(sShapeFile + ".shp");
                        }

                        if (pThnFeatureClass is null)
                        {
                            CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_CREATE_SHAPEFILE, (CHaMsgInfo.MsgType)8, CHaMsgInfo.MsgPlace.Both,
                                MsgBoxStyle.ApplicationModal, false, true);
                            return;
                        }

                        while (pBoundryFeature is not null)
                        {
                            oBoundry = pBoundryFeature.GetShape();

                            var pFeatureLayer = oJunctionLayer;
                            var pFeatureClass = await CHaLayerSrv.GetFeatureClass(pFeatureLayer);
                            // Contains keeps only junctions inside the current boundary; the count
                            // is taken with the same relation so that it matches what the cursor
                            // will return.
                            pFeatureCursor = await CHaMapSelection.SpatialSearchFeaturesEx(pFeatureClass,
                                oBoundry, SpatialRelationship.Contains, false, "", false, 3);
                            var nJntTotal = await CHaMapSelection.SpatialSearchFeaturesCount(pFeatureClass,
                                oBoundry, SpatialRelationship.Contains, "");
                            await CreateThiessenEx(pThnFeatureClass, oBoundry, pFeatureCursor, nJntTotal,
                                fPercentage, bJntID, bDomain);

                            // The next boundary feature is fetched after each one is handled; a
                            // false MoveNext sets the feature to null and ends the while loop.
                            if (pBoundryFeatureCursor.MoveNext())
                            {
                                pBoundryFeature = (Feature)pBoundryFeatureCursor.Current;
                            }
                            else
                            {
                                pBoundryFeature = null;
                            }
                        }
                    });

                    // The shapefile is added to the map once, after every boundary has been
                    // processed, and the map is refreshed only if that succeeds.
                    if (await mdlHaAllocSrv.AddShapeFile(pMap, sShapeFile + ".shp"))
                    {
                        CHaCommonMapUtl.RefreshMap(0, null);
                    }
                }
                else
                {
                    // Polygon and convex-hull modes need a boundary; a null one (for example, no
                    // polygon drawn in the dialog) is reported and the command stops.
                    if (oBoundry is null)
                    {
                        CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_SPECIFY_POLYGON, (CHaMsgInfo.MsgType)8, CHaMsgInfo.MsgPlace.Both,
                            MsgBoxStyle.ApplicationModal, false, true);
                        return;
                    }

                    if (oAPI.FileExists(sShapeFile))
                    {
                        await CHaProGeoDBSrv.DeleteFeatureClass(sShapeFile);
                    }

                    if (await mdlHaAllocSrv.CreatePolyLayer(sShapeFile + ".shp", "HX_JNTID", "HX_USAGE"))
                    {
                        pThnFeatureClass = await CHaLayerSrv.OpenShapefile(sShapeFile + ".shp");
                    }

                    if (pThnFeatureClass is null)
                    {
                        CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_CREATE_SHAPEFILE, (CHaMsgInfo.MsgType)8, CHaMsgInfo.MsgPlace.Both,
                            MsgBoxStyle.ApplicationModal, false, true);
                        return;
                    }

                    var pFeatureLayer = oJunctionLayer;
                    var pFeatureClass = await CHaLayerSrv.GetFeatureClass(pFeatureLayer);

                    int nJntTotal;
                    // In convex-hull mode the boundary was derived from the junction layer's own
                    // extent, so every junction is taken with an attribute search instead of a
                    // spatial one.
                    if (bConvexHull)
                    {
                        pFeatureCursor = await CHaLayerSrv.TableSearch(pFeatureClass, null, false);
                        nJntTotal = await CHaLayerSrv.GetCount(pFeatureClass, null);
                    }
                    else
                    {
                        pFeatureCursor = await CHaMapSelection.SpatialSearchFeaturesEx(pFeatureClass, oBoundry,
                            SpatialRelationship.Contains, false, "", false, 3);
                        nJntTotal = await CHaMapSelection.SpatialSearchFeaturesCount(pFeatureClass, oBoundry,
                            SpatialRelationship.Contains, "");
                    }

                    // The map layer is added only when CreateThiessenEx reports success, so a
                    // failed run leaves the shapefile on disk without adding it to the map.
                    await QueuedTask.Run(async () =>
                    {
                        if (await CreateThiessenEx(pThnFeatureClass, oBoundry, pFeatureCursor, nJntTotal,
                                fPercentage, bJntID, bDomain))
                        {
                            await mdlHaAllocSrv.AddShapeFile(pMap, sShapeFile + ".shp");
                        }
                    });

                    pFeatureCursor?.Dispose();
                    pFeatureClass?.Dispose();
                }

                // Saves the edits made by the edit operations in CreateThiessenEx and
                // CalThiessenPolygon before the success message is shown.
                await Project.Current.SaveEditsAsync();

                pThnFeatureClass?.Dispose();
                pBoundryFeatureCursor?.Dispose();
                frm.m_pFeatureCursor?.Dispose();

                CMsgSrv.SysMsg("Create Thiessen Polygon finished. Result saved to " + sShapeFile + ".shp", (CHaMsgInfo.MsgType)8, CHaMsgInfo.MsgPlace.Both,
                    MsgBoxStyle.ApplicationModal, false, true);
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Create Thiessen: " + ex.Message, (CHaMsgInfo.MsgType)8, CHaMsgInfo.MsgPlace.Both,
                    MsgBoxStyle.ApplicationModal, false, true);
            }

            Cursor.Current = nMouse;
            // Information.Err is the Visual Basic runtime error state; a nonzero number produces a
            // second message after the cursor has been restored.
            if (Information.Err().Number != 0)
            {
                CMsgSrv.SysMsg("Create Thiessen: " + Information.Err().Description, (CHaMsgInfo.MsgType)8, CHaMsgInfo.MsgPlace.Both,
                    MsgBoxStyle.ApplicationModal, false, true);
            }
        }

        /// <summary>
        /// Builds a copy of the polygon with its ring orientation reversed on the worker thread and
        /// returns it as the task's result.
        /// </summary>
        private static Task ReversePolygonPath(ArcGIS.Core.Geometry.Polygon pPolygon)
        {
            return QueuedTask.Run(() =>
            {
                var oBuilder = new PolygonBuilderEx((ArcGIS.Core.Geometry.Polygon)pPolygon);
                oBuilder.ReverseOrientation();
                return oBuilder.ToGeometry();
            });
        }

        /// <summary>
        /// Turns one boundary and its junction cursor into polygons in pThnFeatureClass. It returns
        /// false for a null cursor, for no junctions, or when any step throws, because all
        /// exceptions are swallowed.
        /// </summary>
        public static async Task<bool> CreateThiessenEx(FeatureClass pThnFeatureClass, ArcGIS.Core.Geometry.Geometry oBoundry,
            RowCursor pFeatureCursor, int nJntTotal, double rPercentage, bool bJntID, bool bDomain)
        {
            var returnValue = false;

            try
            {
                returnValue = false;
                if (pFeatureCursor is null) return returnValue;
                if (nJntTotal < 1)
                {
                    CMsgSrv.SysMsg(Properties.Resources.STR_AT_LEAST_JUNCTION_SHOULD_HAVE_BEEN, (CHaMsgInfo.MsgType)8, CHaMsgInfo.MsgPlace.Both,
                        MsgBoxStyle.ApplicationModal, false, true);
                    return returnValue;
                }

                // With a single junction its cell is the whole boundary, so the boundary polygon
                // is written as is; the native routine is called only for two or more junctions.
                if (nJntTotal == 1)
                {
                    pFeatureCursor.MoveNext();
                    if (pFeatureCursor.Current is Feature feature)
                    {
                        if (oBoundry is ArcGIS.Core.Geometry.Polygon pPoly)
                        {
                            var edit = new EditOperation();
                            edit.Callback(context =>
                            {
                                using var buffer = pThnFeatureClass.CreateRowBuffer();
                                buffer[pThnFeatureClass.GetDefinition().GetShapeField()] = pPoly;
                                if (bJntID)
                                {
                                    int nJntFld = buffer.FindField("HX_JNTID");
                                    if (nJntFld >= 0)
                                    {
                                        // The junction ID is read from field index 2 here and in
                                        // CalThiessenVertex, so both depend on that position in
                                        // the junction layer's schema.
                                        buffer[nJntFld] = feature[2];
                                    }
                                }
                                using var row = pThnFeatureClass.CreateRow(buffer);
                                context.Invalidate(row);
                            }, pThnFeatureClass);

                            // Success is returned only when the edit operation runs; on failure
                            // its error message is written to the console.
                            if (edit.Execute())
                            {
                                returnValue = true;
                            }
                            else
                            {
                                Console.WriteLine(edit.ErrorMessage);
                            }
                        }
                    }

                    return returnValue;
                }

                // Three extra slots hold the corners of the enclosing triangle at indices 0 to 2;
                // the junctions start at index 3, so 5 junctions need 8 entries.
                CHaThiessenPolygon[] oThiessen = new CHaThiessenPolygon[nJntTotal + 3];
                for (int idx = 0; idx < oThiessen.Length; idx++)
                {
                    oThiessen[idx] = new CHaThiessenPolygon();
                }

                var pThiessenInfo = new CHaThiessenPolygonsInfo
                {
                    m_oThiessen = oThiessen,
                    m_nJntCount = nJntTotal,
                    m_oBoundary = oBoundry
                };

                // CalThiessenPolygon runs only when the vertices were computed; true is returned
                // even if its own edit fails, since that method reports errors by itself.
                if (await CalThiessenVertex(pThiessenInfo, pFeatureCursor, rPercentage, bJntID, bDomain))
                {
                    CalThiessenPolygon(pThnFeatureClass, pThiessenInfo, nJntTotal, bJntID);
                    returnValue = true;
                }

                for (int idx = 0; idx < nJntTotal + 2; idx++)
                {
                    oThiessen[idx] = null;
                }
            }
            catch
            {
                // Ignore
            }

            return returnValue;
        }

        /// <summary>
        /// Writes the triangle corners and the accepted junctions to a temporary file, runs the
        /// native routine and stores the returned vertices per entry in pThiessenInfo. It returns
        /// true only after the output file has been read completely; temporary files and tables are
        /// released in finally.
        /// </summary>
        public static async Task<bool> CalThiessenVertex(CHaThiessenPolygonsInfo pThiessenInfo, RowCursor pFeatureCursor,
            double rPercentage, bool bJntID, bool bDomain)
        {
            var returnValue = false;
            var sInputFile = "";
            var sOutputFile = "";

            var oStr = new CHaStrHandle();
            var oAPI = new CHaWinAPI();
            XDBTable oDMNodeTable = null;
            XDBTable oANodeTable = null;

            bool bConvexHull = false;
            string sConvextHull = "";

            if (pFeatureCursor is null) return returnValue;

            if (pThiessenInfo.m_oBoundary is null) return returnValue;

            Feature pFeature = null;
            await QueuedTask.Run(() =>
            {
                // The first row is read before the tables are opened; an empty cursor leaves
                // Current without a feature and the method returns false.
                pFeatureCursor.MoveNext();
                pFeature = (Feature)pFeatureCursor.Current;
            });

            if (pFeature is null) return returnValue;

            string sJctID;

            try
            {
                // With bDomain set, each junction must also exist in the domain node table; an
                // unopenable table fails the whole calculation.
                if (bDomain)
                {
                    oDMNodeTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoDMNode);
                    if (oDMNodeTable is null)
                    {
                        return false;
                    }
                }

                // When the facility domain is not the full network, only junctions found in the
                // active node table are used.
                if (!CHaFacilityDomainSrv.Instance.IsFullNetwork())
                {
                    oANodeTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoANode);
                    if (oANodeTable is null)
                    {
                        return false;
                    }
                }

                MapPoint opt = null;

                // Invariant culture with no group separator, so "N11" gives plain text such as
                // 12345.5 → "12345.50000000000" whatever the user's regional settings are.
                var ni = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo
                    .InvariantCulture.NumberFormat.Clone();
                ni.NumberGroupSeparator = "";

                sJctID = "";

                bConvexHull = false;

                var envelope = pThiessenInfo.m_oBoundary.Extent;
                var oCenter = MapPointBuilderEx.CreateMapPoint(0.5 * (envelope.XMax + envelope.XMin),
                    0.5 * (envelope.YMax + envelope.YMin), null);

                // Half the extent diagonal is the radius of a circle around the centre that holds
                // the whole boundary; for a 30 by 40 extent it is 25.
                double rHalfDiag = 0.5 * Math.Sqrt(envelope.Width * envelope.Width + envelope.Height * envelope.Height);

                // The three points form an equilateral triangle whose inscribed circle is that
                // circle: each corner lies 2r from the centre, at (0, 2r) and (±r√3, −r), so every
                // junction falls inside the triangle.
                var oTop = MapPointBuilderEx.CreateMapPoint(oCenter.X, oCenter.Y + rHalfDiag * 2, null);
                var oLeft = MapPointBuilderEx.CreateMapPoint(oCenter.X - rHalfDiag * Math.Sqrt(3), oCenter.Y - rHalfDiag, null);
                var oRight = MapPointBuilderEx.CreateMapPoint(oCenter.X + rHalfDiag * Math.Sqrt(3), oCenter.Y - rHalfDiag, null);

                // Resets all m_nJntCount + 3 entries, so vertex lists from an earlier use of the
                // array do not carry over.
                for (int nJnt = 0; nJnt <= pThiessenInfo.m_nJntCount + 2; nJnt++)
                {
                    pThiessenInfo.m_oThiessen[nJnt] = new CHaThiessenPolygon();
                }

                pThiessenInfo.m_oThiessen[0].m_pJnt = oTop;
                pThiessenInfo.m_oThiessen[1].m_pJnt = oLeft;
                pThiessenInfo.m_oThiessen[2].m_pJnt = oRight;

                sInputFile = oAPI.GetTempFile();
                var nCounter = 3;
                await QueuedTask.Run(() =>
                {
                    // The triangle corners go first and the accepted junctions follow in order, so
                    // the line order of the file matches the array indices from 0 up.
                    var nPosIn = Microsoft.VisualBasic.FileSystem.FreeFile();
                    Microsoft.VisualBasic.FileSystem.FileOpen(nPosIn, sInputFile, OpenMode.Output, OpenAccess.Default, OpenShare.Default);
                    Microsoft.VisualBasic.FileSystem.PrintLine(nPosIn, oTop.X.ToString("N11", ni) + " " + oTop.Y.ToString("N11", ni) + "\n");
                    Microsoft.VisualBasic.FileSystem.PrintLine(nPosIn, oLeft.X.ToString("N11", ni) + " " + oLeft.Y.ToString("N11", ni) + "\n");
                    Microsoft.VisualBasic.FileSystem.PrintLine(nPosIn, oRight.X.ToString("N11", ni) + " " + oRight.Y.ToString("N11", ni) + "\n");
                    while (pFeature is not null)
                    {
                        opt = (MapPoint)pFeature.GetShape();

                        // A junction is skipped when it has no point or fails the node-table
                        // checks; nCounter advances only for accepted ones, so array slots and
                        // file lines stay aligned.
                        bool bOk = opt is not null;
                        if (bOk)
                        {
                            sJctID = CHaStrHandle.Obj2Str(pFeature[2]);
                            if (oANodeTable is not null)
                            {
                                bOk = oANodeTable.RecSeek(sJctID);
                            }

                            if (bOk && bDomain)
                            {
                                bOk = oDMNodeTable.RecSeek(sJctID);
                            }
                        }
                        if (bOk)
                        {
                            pThiessenInfo.m_oThiessen[nCounter].m_pJnt = MapPointBuilderEx.CreateMapPoint(opt.X, opt.Y, null);

                            if (bJntID)
                            {
                                pThiessenInfo.m_oThiessen[nCounter].m_sJntID = sJctID;
                            }

                            Microsoft.VisualBasic.FileSystem.PrintLine(nPosIn, opt.X.ToString("N11", ni) + " " + opt.Y.ToString("N11", ni) + "\n");
                            nCounter++;
                        }
                        pFeatureCursor.MoveNext();
                        pFeature = (Feature)pFeatureCursor.Current;
                    }

                    Microsoft.VisualBasic.FileSystem.FileClose(nPosIn);
                });
                // The count is reset to the junctions actually written; for example 10 candidates
                // with 2 rejected leave nCounter at 11 and m_nJntCount at 8.
                pThiessenInfo.m_nJntCount = nCounter - 3;

                sOutputFile = oAPI.GetTempFile();

                // A positive percentage asks the native routine for a hull file as well; with
                // zero, an empty path is passed and no hull is read.
                bConvexHull = rPercentage > 0.0;

                if (bConvexHull)
                {
                    sConvextHull = oAPI.GetTempFile();
                }
                else
                {
                    sConvextHull = "";
                }

                if (Hx_AddOnThiessen("INTERNAL_CODE_PLACEHOLDER", 0, sInputFile, sOutputFile, sConvextHull) == 0)
                {
                    return returnValue;
                }

                // The hull read back, buffered by the same percentage, becomes the boundary used
                // when the polygons are built.
                if (bConvexHull)
                {
                    var oBoundry1 = await GetConvexHull(sConvextHull, rPercentage);
                    pThiessenInfo.m_oBoundary = oBoundry1;
                }

                var nPos = Microsoft.VisualBasic.FileSystem.FreeFile();
                Microsoft.VisualBasic.FileSystem.FileOpen(nPos, sOutputFile, OpenMode.Input, OpenAccess.Default, OpenShare.Default);

                // Only lines whose first token is "v" are used, in the form "v index x y"; for
                // example "v 5 100.0 200.0" adds the point (100, 200) to entry 5.
                while (!Microsoft.VisualBasic.FileSystem.EOF(nPos))
                {
                    var sLine = Microsoft.VisualBasic.FileSystem.LineInput(nPos);
                    if (sLine.Length > 0)
                    {
                        var sTmp = oStr.GetFirstToken(sLine, " ");

                        if (sTmp == "v")
                        {
                            sLine = oStr.AfterFirstToken(sLine, " ");

                            sTmp = oStr.GetFirstToken(sLine, " ");

                            if (sTmp.Length > 0)
                            {
                                int vertex = oStr.Str2Lng(sTmp);
                                sLine = oStr.AfterFirstToken(sLine, " ");

                                sTmp = oStr.GetFirstToken(sLine, " ");
                                double x = oStr.Str2Dbl(sTmp);

                                sLine = oStr.AfterFirstToken(sLine, " ");
                                sTmp = oStr.GetFirstToken(sLine, " ");
                                var y = oStr.Str2Dbl(sTmp);

                                opt = MapPointBuilderEx.CreateMapPoint(x, y, null);
                                // The index is used directly as the array position, which matches
                                // the order the points were written, so triangle corners get
                                // indices 0 to 2.
                                pThiessenInfo.m_oThiessen[vertex].m_pVertex.Add(opt);
                            }
                        }
                    }
                }

                Microsoft.VisualBasic.FileSystem.FileClose(nPos);
                returnValue = true;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Calculate Thiessen Vertices: " + ex.ToString(), (CHaMsgInfo.MsgType)8, CHaMsgInfo.MsgPlace.Both, MsgBoxStyle.ApplicationModal,
                    false, true);
            }
            finally
            {
                // Runs on success, failure and early return alike: tables are reset and each
                // temporary file that was created is deleted.
                oDMNodeTable?.Reset();
                oDMNodeTable = null;

                oANodeTable?.Reset();
                oANodeTable = null;

                if (sInputFile != "" && oAPI.FileExists(sInputFile))
                {
                    Microsoft.VisualBasic.FileSystem.Kill(sInputFile);
                }

                if (sOutputFile != "" && oAPI.FileExists(sOutputFile))
                {
                    Microsoft.VisualBasic.FileSystem.Kill(sOutputFile);
                }

                if (bConvexHull && oAPI.FileExists(sConvextHull))
                {
                    Microsoft.VisualBasic.FileSystem.Kill(sConvextHull);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Adds one feature per junction entry (indices 3 to nJntCount + 2) in a single edit
        /// operation, so the cells of the enclosing triangle corners are never written.
        /// </summary>
        private static void CalThiessenPolygon(FeatureClass pThnFeatureClass, CHaThiessenPolygonsInfo pThiessenInfo, int nJntCount,
            bool bJntID)
        {
            try
            {
                if (pThnFeatureClass is null) return;

                int nJntIDFld = -1;
                string sShapeField = "";

                sShapeField = pThnFeatureClass.GetDefinition().GetShapeField();
                // FindField returns a negative value when HX_JNTID is missing; the ID is then left
                // out instead of causing an error.
                nJntIDFld = pThnFeatureClass.GetDefinition().FindField("HX_JNTID");

                CHaProgressBarSrv.Instance.InitProBar(Properties.Resources.STR_CREATING_THIESSEN_POLYGONS, 0, nJntCount, 0, 0, 100);

                var edit = new EditOperation();
                edit.Callback(
                    (EditOperation.IEditContext context) =>
                    {
                        for (int nJnt = 3; nJnt <= nJntCount + 2; nJnt++)
                        {
                            // The edit callback is synchronous, so each entry's polygon task is
                            // waited on in place; entries that produce no polygon are skipped.
                            var oPoly = (ArcGIS.Core.Geometry.Polygon)pThiessenInfo.m_oThiessen[nJnt].GetPolygon(pThiessenInfo.m_oBoundary).GetAwaiter().GetResult();
                            if (oPoly == null) continue;
                            using var oBuffer = pThnFeatureClass.CreateRowBuffer();
                            oBuffer[sShapeField] = oPoly;

                            if (bJntID && nJntIDFld >= 0)
                            {
                                oBuffer[nJntIDFld] = pThiessenInfo.m_oThiessen[nJnt].m_sJntID;
                            }

                            using var row = pThnFeatureClass.CreateRow(oBuffer);
                            context.Invalidate(row);
                        }
                    }, pThnFeatureClass);

                if (!edit.Execute())
                {
                    string _ = edit.ErrorMessage;
                }
                // The progress bar is reset only on the normal path; an exception goes straight to
                // the message.
                CHaProgressBarSrv.Instance.ResetProBar();
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Calculate Thiessen Polygon: " + ex.ToString(), (CHaMsgInfo.MsgType)8, CHaMsgInfo.MsgPlace.Both,
                    MsgBoxStyle.ApplicationModal, false, true);
            }
        }

        /// <summary>
        /// Reads "x y" lines from the hull file written by the native routine into points and
        /// builds a polygon from them. It returns null when fewer than three points were read,
        /// because no polygon can be formed from them.
        /// </summary>
        public static async Task<ArcGIS.Core.Geometry.Polygon> GetConvexHull(string sFile, double rBufferPercentage)
        {
            ArcGIS.Core.Geometry.Polygon returnValue = null;

            var oPts = new List<MapPoint>();

            int nPos = Microsoft.VisualBasic.FileSystem.FreeFile();
            Microsoft.VisualBasic.FileSystem.FileOpen(nPos, sFile, OpenMode.Input, OpenAccess.Default, OpenShare.Default);

            var oStr = new CHaStrHandle();

            while (!Microsoft.VisualBasic.FileSystem.EOF(nPos))
            {
                var sLine = Microsoft.VisualBasic.FileSystem.LineInput(nPos);

                if (sLine.Length > 0)
                {
                    var sTmp = oStr.GetFirstToken(sLine, " ");

                    double x = oStr.Str2Dbl(sTmp);

                    sLine = oStr.AfterFirstToken(sLine, " ");
                    sTmp = oStr.GetFirstToken(sLine, " ");

                    var y = oStr.Str2Dbl(sTmp);
                    var oPt = MapPointBuilderEx.CreateMapPoint(x, y, null);

                    oPts.Add(oPt);
                }
            }

            Microsoft.VisualBasic.FileSystem.FileClose(nPos);

            ArcGIS.Core.Geometry.Polygon oPoly = null;

            if (oPts.Count >= 3)
            {
                await QueuedTask.Run(async () =>
                {
                    oPoly = PolygonBuilderEx.CreatePolygon(oPts);
                    // The buffer uses the same rule as CreateThiessen: for a hull of 400 by 200
                    // and 5 percent, (400 + 200) * 5 / 200 = 15 map units.
                    var oBranchBuffer = await CHaCommonMapUtl.GetBuffer(oPoly,
                        ((rBufferPercentage) * (oPoly.Extent.Width + oPoly.Extent.Height)) / 200.0);
                    oPoly = (ArcGIS.Core.Geometry.Polygon)oBranchBuffer;
                });
                returnValue = (ArcGIS.Core.Geometry.Polygon)oPoly;
            }

            return returnValue;
        }
    }
}
