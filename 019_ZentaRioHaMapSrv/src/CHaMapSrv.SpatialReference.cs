/*
 * Finds the spatial reference for a project file. It splits the file name into a folder and a
 * name, then checks for a project database next to it and shows an error message if none is found,
 * but carries on either way. When bH2OMAP is true, it opens the Junction table in the database's
 * Map folder and reads the reference from that table. Otherwise it searches the active map, or a
 * newly created one, for a layer under the file's path. If that layer is a group, it uses the
 * group's first child.
 */
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.HaTools;
using Microsoft.VisualBasic;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ZentaRio.HaMapSrv
{
    /// <summary>
    /// Class CHaMapSrv.
    /// </summary>
    public partial class CHaMapSrv : CHaMapBaseSrv, IHaMapSrv
    {
        public async Task<SpatialReference> GetSpatialRefernce(String sFileName, bool bH2OMAP)
        {
            string sPath = "";
            string sTableName = "";
            CHaStrHandle oStrTools = new CHaStrHandle();
            CHaWinAPI oWinTools = new CHaWinAPI();

            //================================================================
            // check if the Database exists
            //================================================================

            oStrTools.SplitPath(sFileName, ref sPath, ref sTableName, false);

            string sDB = sPath + @"\" + sTableName + ".DB";

            // A missing database is only reported to the user. The code does not return here, so
            // the lookups below still run.
            if (oWinTools.FileExists(sDB) == false)
            {
                if (bH2OMAP == false)
                {
                    // With bH2OMAP false, a missing .DB file falls back to the .HNDB file of the
                    // same name. The error is shown only when both are missing.
                    sDB = sPath + @"\" + sTableName + ".HNDB";
                    if (oWinTools.FileExists(sDB) == false)
                    {
                        CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_FIND_ONET_PROJECT_DB_FOLDER,
                            CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.User, MsgBoxStyle.ApplicationModal, false, true, "");

                    }
                }
                else
                {
                    CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_FIND_OMAP_PROJECT_DB_FOLDER,
                        CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.User, MsgBoxStyle.ApplicationModal, false, true, "");
                }

            }


            if (bH2OMAP == true)
            {
                // Given folder P and name N from the split, the table is read from P\N.DB\Map.
                sPath = sPath + @"\" + sTableName + ".DB" + @"\Map";

                sTableName = "Junction";

            }
            else
            {
                // The full file name, not its folder, becomes the base of the layer URI built
                // below.
                sPath = sFileName;
                sTableName = "Point";
            }



            //================================================================
            // try to query a feature class to obtain the spatial reference
            //================================================================
            if (bH2OMAP == true)
            {
                FeatureClass pFeatToSpatialReference = (FeatureClass)await CHaCommonMapUtl.GetITable(sPath, sTableName, "Shapefile Feature Class", true);

                if (pFeatToSpatialReference != null)
                {
                    return await CHaLayerSrv.GetSpatialReference(pFeatToSpatialReference);
                }
                else
                {
                    // A null table means the lookup failed, and that failure is passed back as a
                    // null reference.
                    return null;
                }
            }


            //================================================================
            // Get the spatial reference directly from a layer
            //================================================================
            else
            {
                Map pMap;

                // With no active map view there is no map to search, so one is created with
                // CreateInfoMap.
                if (MapView.Active == null)
                {
                    pMap = await CreateInfoMap();
                }
                else
                {
                    pMap = MapView.Active.Map;
                }

                Uri uri = new Uri(sPath + @"\Polyline");


                // FindLayers has to run on the ArcGIS Pro worker thread, so it is wrapped in
                // QueuedTask.Run. FirstOrDefault yields null when no layer matches the URI.
                Layer oLayer = await QueuedTask.Run(() => { return pMap.FindLayers(uri).FirstOrDefault(); });

                //================================================================
                //For Network Links Group Layers
                //================================================================


                if (oLayer is CompositeLayer)
                {
                    CompositeLayer oGroupLayer = oLayer as CompositeLayer;
                    // A group with no children keeps the group layer itself, and that group is
                    // what gets passed on below.
                    if ((oGroupLayer.Layers.Count > 0))
                    {
                        oLayer = oGroupLayer.Layers[0];
                    }

                }
                return await CHaLayerSrv.GetSpatialReference(oLayer);
            }
        }
    }
}
