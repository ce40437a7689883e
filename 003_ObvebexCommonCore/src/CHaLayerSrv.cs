/*
 * Adds, finds and removes feature layers in an ArcGIS Pro map, and wraps many ArcGIS data-access
 * calls (fields, counts, cursors, definitions, renderers, labels) so they run on the QueuedTask
 * worker thread. Layer lookups walk either the map's top-level layers or its flattened layer list,
 * and match a layer by the file path that CHaModelBaseSrv.Instance.GetFeatureLayerFileName
 * reports, by its name, or by its shape type. Many helpers follow GetJoin().GetOriginTable() until
 * the table is no longer joined, so callers get the origin feature class and its fields instead of
 * the joined view. A few synchronous helpers block on QueuedTask.Run(...).Result when called off
 * the worker and do the work directly when already on it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Obvebex.Common.Core.Properties;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;

using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;

using Microsoft.VisualBasic;
using System.Drawing.Drawing2D;
using System;

namespace Obvebex.Common.Core
{
    public partial class CHaLayerSrv : CHaBase
    {
        /// <summary>
        /// Removes the first top-level feature layer whose reported file name equals sPath + "\" +
        /// sLayerName, ignoring case. Layers inside group layers are not visited.
        /// </summary>
        public static async Task DeleteLayerFromMap(Map pMap, string sPath, string sLayerName)
        {
            await QueuedTask.Run(async () =>
            {
                int I = 0;
                Layer pLayer = null;
                // The loop reads pMap.Layers.Count on every pass, but it stops right after a
                // removal, so the shifted indices are never walked.
                while (I <= pMap.Layers.Count - 1)
                {
                    pLayer = pMap.Layers[I];
                    if (pLayer is FeatureLayer)
                    {
                        // Both sides are upper-cased, so "C:\Data\Roads.shp" matches
                        // "c:\data\ROADS.SHP". Separators are not normalised here, so a path
                        // stored with "/" does not match.
                        if ((await CHaModelBaseSrv.Instance.GetFeatureLayerFileName((FeatureLayer)pLayer, false)).ToUpper() == Strings.UCase(sPath + @"\" + sLayerName))
                        {
                            pMap.RemoveLayer(pLayer);
                            // Only one matching layer is removed, even when several refer to the
                            // same file.
                            break;
                        }
                    }

                    I += 1;
                }

                return;
            });
        }

        /// <summary>
        /// Synchronous overload that matches by layer title and shape type (point by default)
        /// through GetFeatureLayerByLayerTitle. It searches the map's top level, or only the direct
        /// children of pGroupLayer when one is given. Returns true only when a layer was found and
        /// removed.
        /// </summary>
        public static bool DeleteLayerFromMap(Map pMap, GroupLayer pGroupLayer, string sLayerName, esriGeometryType geomType = esriGeometryType.esriGeometryPoint)
        {
            if (pMap is null)
            {
                return false;
            }

            var pFeatureLayer = GetFeatureLayerByLayerTitle(pMap, sLayerName, pGroupLayer, geomType);
            if (pFeatureLayer is not null)
            {
                pMap.RemoveLayer(pFeatureLayer);
                pFeatureLayer = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Searches the flattened list, so feature layers nested in group layers are found as well.
        /// It returns the first one whose file name matches sFullFilename exactly once separators
        /// are normalised, so "C:/data/roads.shp" matches "C:\data\roads.shp".
        /// </summary>
        public static async Task<Layer?> GetMapLayerByName(Map pMap, string sFullFilename, esriGeometryType nGeoType = esriGeometryType.esriGeometryNull)
        {
            IEnumerable<FeatureLayer> cLayers;
            // esriGeometryNull means any shape type is accepted. The filename comparison below is
            // case-sensitive, unlike the index lookups; the separators of either path may lean either way.
            if (nGeoType != esriGeometryType.esriGeometryNull)
                cLayers = pMap.GetLayersAsFlattenedList().OfType<FeatureLayer>()
                    .Where(fl => fl.ShapeType == nGeoType);
            else
                cLayers = pMap.GetLayersAsFlattenedList().OfType<FeatureLayer>();

            // Each file-name lookup is awaited in turn, and the loop returns on the first match
            // without checking the rest.
            foreach (var pLayer in cLayers)
                if ((await CHaModelBaseSrv.Instance.GetFeatureLayerFileName(pLayer, false)).Replace('/', '\\') == sFullFilename.Replace('/', '\\'))
                    return pLayer;

            return null;
        }

        /// <summary>
        /// Looks one level deep only: the map's top-level layers, or the direct children of
        /// pCompositeLayer when it is not null. A layer matches when it is a feature layer of the
        /// requested shape type and its name equals sLayerTitle ignoring case. A null map or an
        /// empty title gives null.
        /// </summary>
        public static FeatureLayer? GetFeatureLayerByLayerTitle(Map pMap, string sLayerTitle, CompositeLayer pCompositeLayer, esriGeometryType esriGeometryType = esriGeometryType.esriGeometryPoint)
        {

            if (pMap is null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(sLayerTitle))
            {
                return null;
            }

            // The count comes from the same container that the loop indexes, so the bounds always
            // fit the chosen list.
            int nLayers;
            if (pCompositeLayer is null)
                nLayers = pMap.Layers.Count;
            else
                nLayers = pCompositeLayer.Layers.Count;

            for (int I = 0, loopTo = nLayers - 1; I <= loopTo; I++)
            {
                Layer pLayer;
                if (pCompositeLayer is null)
                    pLayer = pMap.Layers[I];
                else
                    pLayer = pCompositeLayer.Layers[I];

                if (pLayer is FeatureLayer)
                {
                    var pFeatureLayer = (FeatureLayer)pLayer;
                    if (pFeatureLayer.ShapeType == esriGeometryType)
                    {
                        if (pLayer.Name.ToUpper() == sLayerTitle.ToUpper())
                        {
                            return pFeatureLayer;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Feature type 1 makes AddFeatureLayer append ".shp", so sFileName is passed without its
        /// extension.
        /// </summary>
        public static async Task<bool> AddShapeFile(Map pMap, string sPath, string sFileName, int nMapIndex = -1, short transparency = 0)
        {
            return await AddFeatureLayer(1, pMap, sPath, sFileName, nMapIndex, transparency);
        }

        /// <summary>
        /// The search covers the whole flattened list, so a group layer with this name is returned
        /// from any depth, whatever pParentGroupLayer is. Only when none exists and createNew is
        /// true is a new one made, inside pParentGroupLayer or else the map, at nMapIndex. With
        /// createNew false and no match, the result is null.
        /// </summary>
        public static GroupLayer? GetGroupLayer(Map pMap, string sGroupLayerName, int nMapIndex = 0, GroupLayer? pParentGroupLayer = null, bool createNew = true)
        {

            if (pMap is null)
            {
                return null;
            }

            GroupLayer pGroupLayer = null;

            // Names are compared after upper-casing, so "Network" finds a group called "NETWORK".
            var cGroupLayers = pMap.GetLayersAsFlattenedList().OfType<GroupLayer>()
                .Where(gl => gl.Name.ToUpper() == sGroupLayerName.ToUpper());

            if (cGroupLayers.Count() > 0)
                return cGroupLayers.First();

            if (createNew)
            {
                // LayerFactory calls run on the worker. From any other thread the call is queued
                // and the caller blocks on Result. On the worker the factory is called directly.
                if (!QueuedTask.OnWorker)
                    return QueuedTask.Run(() =>
                    {
                        ILayerContainerEdit host = pParentGroupLayer is not null ? pParentGroupLayer : pMap;
                        return LayerFactory.Instance.CreateGroupLayer(host, nMapIndex, sGroupLayerName);

                    }).Result;
                else
                {
                    ILayerContainerEdit host = pParentGroupLayer is not null ? pParentGroupLayer : pMap;
                    pGroupLayer = LayerFactory.Instance.CreateGroupLayer(host, nMapIndex, sGroupLayerName);
                }
            }

            return pGroupLayer;
        }

        /// <summary>
        /// Picks the feature type passed to AddFeatureLayer. A positive nFeatureType is used as
        /// given. Otherwise a path ending in ".gdb" (any case) gives 3, and any other path gives 2.
        /// For example, "C:\prj\Map\Map.gdb" gives 3 and "C:\prj\Map\Map.mdb" gives 2.
        /// </summary>
        public static async Task<bool> AddGeoDBLayer(Map pMap, string sPath, string sLayerName, int nMapIndex = -1, int nFeatureType = -1, short nTransparency = 0, GroupLayer? pGroupLayer = null, string sLayerTitle = "")
        {
            if (nFeatureType > 0)
            {
                return await AddFeatureLayer(nFeatureType, pMap, sPath, sLayerName, nMapIndex, nTransparency, pGroupLayer, sLayerTitle);
            }

            // Substring(sPath.Length - 4) needs sPath to be at least four characters long, or it
            // throws.
            if ((sPath.Substring(sPath.Length - 4).ToUpper() ?? "") == ".GDB")
            {
                return await AddFeatureLayer(3, pMap, sPath, sLayerName, nMapIndex, nTransparency, pGroupLayer, sLayerTitle);
            }

            return await AddFeatureLayer(2, pMap, sPath, sLayerName, nMapIndex, nTransparency, pGroupLayer, sLayerTitle);
        }

        /// <summary>
        /// Builds the data source path as sPath + "\" + sLayerName, and adds ".shp" only for type
        /// 1. Any other type keeps the name as given, for example a feature class name inside a
        /// geodatabase folder. The layer is created in pGroupLayer when one is given, otherwise in
        /// the map, with sLayerTitle as its name, and then its transparency is set.
        /// </summary>
        public static async Task<bool> AddFeatureLayer(int nFeatureType, Map pMap, string sPath, string sLayerName, int nMapIndex, short nTransparency = 0, GroupLayer? pGroupLayer = null, string sLayerTitle = "")
        {
            return await QueuedTask.Run(() =>
            {
                string sFullFilename;
                sFullFilename = sPath + @"\" + sLayerName;
                if (nFeatureType == 1)
                {
                    sFullFilename += ".shp";
                }

                // System.Uri accepts only an absolute path here, so a relative sPath throws at
                // this point and faults the returned task.
                System.Uri pURI = new(sFullFilename);
                Layer? pMapLayer = null;

                if (pGroupLayer is not null)
                {
                    pMapLayer = LayerFactory.Instance.CreateLayer(pURI, pGroupLayer, nMapIndex, sLayerTitle);
                }
                else
                {
                    pMapLayer = LayerFactory.Instance.CreateLayer(pURI, pMap, nMapIndex, sLayerTitle);
                }

                pMapLayer.SetTransparency(nTransparency);

                return true;
            });
        }

        /// <summary>
        /// Returns the top-level index of the first feature layer whose file name matches sPath +
        /// "\" + sLayerName, ignoring case and separator direction, or -1 when none matches. A
        /// non-negative nGeoType also requires the layer's shape type, as an int, to equal it.
        /// </summary>
        public static async Task<int> GetLayerPathMapIndex(Map pMap, string sPath, string sLayerName, int nGeoType = -1)
        {
            int returnValue = 0;

            // -1 is the "not found" result. It stays unless the loop finds a match.
            returnValue = -1;

            int I = 0;
            Layer? pLayer = null;
            while (I <= pMap.Layers.Count - 1)
            {
                pLayer = pMap.Layers[I];
                if (pLayer is not null)
                {
                    if (pLayer is FeatureLayer)
                    {
                        string fileName = await CHaModelBaseSrv.Instance.GetFeatureLayerFileName((FeatureLayer)pLayer, false);
                        // A layer of another shape type gets its file name blanked. That never
                        // matches, because the target always contains at least the "\" separator.
                        if (nGeoType > -1)
                        {
                            var cLayer = (FeatureLayer)pLayer;
                            if (cLayer is not null)
                            {
                                if (nGeoType != (int)cLayer.ShapeType)
                                {
                                    fileName = "";
                                }
                            }
                        }

                        // The separators of either path may lean either way (a path the project keeps, one the host gives).
                        if (fileName.Replace('/', '\\').ToUpper() == Strings.UCase((sPath + @"\" + sLayerName).Replace('/', '\\')))
                        {
                            returnValue = I;
                            break;
                        }
                    }
                }

                I += 1;
            }

            return returnValue;
        }

        /// <summary>
        /// Like GetLayerPathMapIndex but takes one full file name. Here only nGeoType values above
        /// 0 filter by shape type, and a non-empty sLayerTitle must also equal the layer name,
        /// ignoring case. Returns the top-level index or -1. Exceptions are reported through
        /// CMsgSrv.SysMsg instead of being thrown.
        /// </summary>
        public static async Task<int> GetLayerPathMapIndexEx(Map pMap, string sFullFilename, int nGeoType = -1, string sLayerTitle = "")
        {
            int returnValue = 0;
            try
            {
                // An empty file name cannot match any layer, so it returns -1 before walking the
                // map.
                if (sFullFilename.Length < 1)
                {
                    returnValue = -1;
                    return returnValue;
                }

                FeatureClass pFeatureClass = null;
                returnValue = -1;
                int I = 0;
                Layer? pLayer = null;

                while (I <= pMap.Layers.Count - 1)
                {
                    pLayer = pMap.Layers[I];
                    if (pLayer is not null)
                    {
                        if (pLayer is FeatureLayer)
                        {
                            string sName = sName = await CHaModelBaseSrv.Instance.GetFeatureLayerFileName((FeatureLayer)pLayer, false);
                            if (nGeoType > 0)
                            {
                                var pFeatureLayer = (FeatureLayer)pLayer;
                                // The feature class is opened on the worker before the shape check
                                // runs.
                                await QueuedTask.Run(() =>
                                {
                                    pFeatureClass = pFeatureLayer.GetFeatureClass();
                                });
                                if (pFeatureClass is not null)
                                {
                                    if (nGeoType != (int)pFeatureLayer.ShapeType)
                                    {
                                        sName = "";
                                    }
                                }
                            }

                            // A title mismatch blanks the name, so the path comparison below fails
                            // for this layer.
                            if (sLayerTitle.Length > 0)
                            {
                                if (Strings.UCase(sLayerTitle) != Strings.UCase(pLayer.Name))
                                {
                                    sName = "";
                                }
                            }

                            // The separators of either path may lean either way (a path the project keeps, one the host gives).
                            if (sName.Replace('/', '\\').ToUpper() == sFullFilename.Replace('/', '\\').ToUpper())
                            {
                                returnValue = I;
                                break;
                            }
                        }
                    }

                    I += 1;
                }

                return returnValue;
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg(Resources.STR_Could_not_get_map_index_for_layer + sFullFilename + "'. " + e.ToString(), CHaMsgInfo.MsgType._Exception);
            }

            return returnValue;
        }

        /// <summary>
        /// Fills the combo box with the polygon feature layers at the top level of the focus map,
        /// leaving out any whose file path contains the project's base map database. Each entry is
        /// the full path when bFullPath is true, otherwise the layer name. When the map is null,
        /// the combo box is left unchanged.
        /// </summary>
        public static async Task PopulatePolyLyr(System.Windows.Forms.ComboBox oCmbo, bool bFullPath)
        {
            Map pMap;
            pMap = CHaMapBaseSrv.Instance.GetAoFocusMap();
            if (pMap is null)
            {
                return;
            }

            CHaStrHandle stringHandle = new();
            oCmbo.Items.Clear();
            List<string> sItems = new();
            int nLyrCount = pMap.Layers.Count;
            string sBaseDBPath;
            // The base database is Map.gdb under the project database path when that exists,
            // otherwise Map.mdb. It is upper-cased so it can be compared with the upper-cased
            // layer path.
            if (new CHaWinAPI().FileExists(CHaPrjSrv.GetPrjDBPath() + @"\Map\Map.gdb"))
            {
                sBaseDBPath = Strings.UCase(CHaPrjSrv.GetPrjDBPath() + @"\Map\Map.gdb");
            }
            else
            {
                sBaseDBPath = Strings.UCase(CHaPrjSrv.GetPrjDBPath() + @"\Map\Map.mdb");
            }

            // Layers are read on the worker and the names gathered into sItems. The combo box is
            // only touched after the task, back on the calling thread.
            await QueuedTask.Run(async () =>
            {
                for (int I = 0, loopTo = nLyrCount - 1; I <= loopTo; I++)
                {
                    var pLayer = pMap.Layers[I];
                    if (pLayer is not null)
                    {
                        if (pLayer is FeatureLayer)
                        {
                            var pFeatureLayer = (FeatureLayer)pLayer;
                            var pFeatureClass = pFeatureLayer.GetFeatureClass();
                            if (pFeatureClass is not null)
                            {
                                if (pFeatureLayer.ShapeType == esriGeometryType.esriGeometryPolygon)
                                {
                                    string sFile = await CHaModelBaseSrv.Instance.GetFeatureLayerFileName(pFeatureLayer, false);
                                    {
                                        // IndexOf returns -1 when the text is absent, so "+ 1 < 1"
                                        // holds only when sBaseDBPath does not occur in sFile. The
                                        // comparison upper-cases sFile to match the upper-cased
                                        // base path.
                                        if (sFile.ToUpper().IndexOf(sBaseDBPath) + 1 < 1)
                                        {
                                            if (bFullPath)
                                            {
                                                sItems.Add(sFile);
                                            }
                                            else
                                            {
                                                sItems.Add(pFeatureLayer.Name);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return;
            });
            oCmbo.Items.AddRange(sItems.ToArray());
            // The first entry is selected only when at least one layer qualified.
            if (oCmbo.Items.Count > 0)
            {
                oCmbo.SelectedIndex = 0;
            }

            return;
        }

        public static void PopulatePointLyr(System.Windows.Forms.ComboBox oCmbo, bool bFullPath)
        {
        }

        /// <summary>
        /// Passes the layer that ModelSrv.GetLayerByElmType returns for each element type 0 through
        /// 5 to the single-layer overload.
        /// </summary>
        public static void CollapseLayer(Map pMap)
        {
            for (int I = 0, loopTo = 5; I <= loopTo; I++)
                CollapseLayer(ModelSrv.GetLayerByElmType(pMap, I));
        }

        public static void CollapseLayer(Layer pLayer)
        {
            if (pLayer is null)
            {
                return;
            }
        }

        /// <summary>
        /// FindLayer with recursive set to true also searches inside group layers. When no layer
        /// has this URI, nothing is removed.
        /// </summary>
        public static async Task RemoveLayer(Map pMap, string sUrl)
        {
            await QueuedTask.Run(() =>
            {
                Layer pMapLayer = pMap.FindLayer(sUrl, true);
                if (pMapLayer is not null)
                {
                    pMap.RemoveLayer(pMapLayer);
                }

                return;
            });
        }

        /// <summary>
        /// Joins are unwound first, so the fields are those of the origin table, not the combined
        /// field list of the joined view.
        /// </summary>
        public static Task<IReadOnlyList<Field>> GetFields(FeatureLayer pFeatureLayer)
        {
            return QueuedTask.Run( () =>
            {
                Table? table = pFeatureLayer.GetFeatureClass();
                while (table.IsJoinedTable())
                {
                    table = table.GetJoin().GetOriginTable();
                }
                return table.GetDefinition().GetFields();
            });
        }

        public static Task<IReadOnlyList<Field>> GetFields(Feature pFeature)
            => QueuedTask.Run(() =>  pFeature.GetFields() );

        /// <summary>
        /// A null feature class gives a null spatial reference, not an exception.
        /// </summary>
        public static Task<SpatialReference> GetSpatialReference(FeatureClass pFeatureClass)
            =>  QueuedTask.Run(() =>
                {
                    if (pFeatureClass is null) return null;
                    return pFeatureClass.GetDefinition().GetSpatialReference();
                });

        /// <summary>
        /// A null layer gives null.
        /// </summary>
        public static Task<SpatialReference> GetSpatialReference(Layer pLayer)
            => QueuedTask.Run(() =>
                {
                    if (pLayer is null) return null;
                    return pLayer.GetSpatialReference();
                });

        /// <summary>
        /// Same join unwinding as the FeatureLayer overload, for any table.
        /// </summary>
        public static Task<IReadOnlyList<Field>> GetFields(Table pTable)
        {
            return QueuedTask.Run(() =>
            {
                Table table = pTable;
                while (table.IsJoinedTable())
                {
                    table = table.GetJoin().GetOriginTable();
                }
                return table.GetDefinition().GetFields();
            });
        }

        public static Task<IReadOnlyList<Field>> GetFields(FeatureClassDefinition pDefinition)
            => QueuedTask.Run(() => pDefinition.GetFields());
        /// <summary>
        /// The count includes every field of the feature, such as the object ID and shape fields.
        /// </summary>
        public static Task<int> GetFieldCount(Feature pFeature)
            => QueuedTask.Run(() => pFeature.GetFields().Count);

        public static Task<long> GetObjectID(Feature pFeature)
            => QueuedTask.Run(() => pFeature.GetObjectID());

        /// <summary>
        /// Returns null when the layer has no feature class. Otherwise joins are unwound, and the
        /// cast to FeatureClass throws if the origin table is not a feature class.
        /// </summary>
        public static Task<FeatureClass?> GetFeatureClass(FeatureLayer pFeatureLayer)
        {
            return QueuedTask.Run(() =>
            {
                Table? pTable = pFeatureLayer.GetFeatureClass();
                if (pTable == null) return null;
                while (pTable.IsJoinedTable())
                {
                    pTable = pTable.GetJoin().GetOriginTable();
                }
                return (FeatureClass)pTable;
            });
        }

        /// <summary>
        /// The task yields null for a null input. A class that is not joined is returned as is,
        /// because the loop does not run.
        /// </summary>
        public static Task<FeatureClass?> GetOriginalFeatureClass(FeatureClass pFeatureClass)
        {
            return QueuedTask.Run(() =>
            {
                if (pFeatureClass is null) return null;
                Table table = pFeatureClass;
                while (table.IsJoinedTable())
                {
                    table = table.GetJoin().GetOriginTable();
                }
                return (FeatureClass)table;
            });
        }

        /// <summary>
        /// Synchronous form. Off the worker it calls itself inside QueuedTask.Run and blocks on
        /// Result. On the worker it unwinds the joins itself. Any exception on the way is reported
        /// through CMsgSrv.SysMsg and gives null.
        /// </summary>
        public static FeatureClass? GetOriginalFeatureClass2(FeatureClass pFeatureClass)
        {
            if (pFeatureClass is null) return null;

            if (!QueuedTask.OnWorker)
            {
                return QueuedTask.Run(() => GetOriginalFeatureClass2(pFeatureClass)).Result;
            }

            Table table = pFeatureClass;
            try
            {
                while (table.IsJoinedTable())
                {
                    table = table.GetJoin().GetOriginTable();
                }
                return (FeatureClass)table;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType._Exception);
            }
            return null;
        }

        /// <summary>
        /// Gives the definition of the origin feature class, so joined fields are not part of it. A
        /// null input gives null.
        /// </summary>
        public static Task<FeatureClassDefinition> GetFeatureClassDefinition(FeatureClass pFeatureClass)
            => QueuedTask.Run(() =>
                {
                    if (pFeatureClass is null) return null;
                    Table table = pFeatureClass;
                    while (table.IsJoinedTable())
                    {
                        table = table.GetJoin().GetOriginTable();
                    }
                    return ((FeatureClass)table).GetDefinition();
                });

        /// <summary>
        /// Reads the feature table part of the layer's CIM definition, where display settings such
        /// as the display field live.
        /// </summary>
        public static Task<CIMDisplayTable> GetDisplayTable(FeatureLayer featureLayer)
            => QueuedTask.Run(() => (featureLayer.GetDefinition() as CIMBasicFeatureLayer).FeatureTable);

        public static Task<RowCursor> Search(FeatureLayer pFeatureLayer, SpatialQueryFilter pQuery = null)
            => QueuedTask.Run(() => pFeatureLayer.Search(pQuery, null, null, null));
       

        /// <summary>
        /// Off the worker it calls itself inside QueuedTask.Run and returns that task. On the
        /// worker it works synchronously and returns an already completed task. A null, empty or
        /// whitespace expression removes the active definition query.
        /// </summary>
        public static Task SetDefinitionExpression(FeatureLayer pFeatureLayer, string sExpression)
        {
            if (!QueuedTask.OnWorker)
                return QueuedTask.Run( () => SetDefinitionExpression(pFeatureLayer, sExpression));

            if (string.IsNullOrWhiteSpace(sExpression))
                pFeatureLayer.RemoveActiveDefinitionQuery();
            else
            {
                // A query named "GarsaLor Pro" is replaced rather than added again, so at most
                // one query with that name exists. The new one is made active.
                if (pFeatureLayer.DefinitionQueries.Any(q => "GarsaLor Pro" == q.Name))
                    pFeatureLayer.RemoveDefinitionQueries(new[] { "GarsaLor Pro" });
                // Passing true makes the inserted query the active one.
                pFeatureLayer.InsertDefinitionQuery(new DefinitionQuery("GarsaLor Pro", sExpression), true);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The lambda returns a Task, so QueuedTask.Run unwraps it. The origin feature class is
        /// handed to the FeatureClass overload, which unwinds again (now without any loop passes)
        /// and reads its definition. A null layer or a missing feature class gives null.
        /// </summary>
        public static Task<FeatureClassDefinition?> GetFeatureClassDefinition(FeatureLayer pFeatureLayer)
            => QueuedTask.Run(() =>
            {
                if(pFeatureLayer is null) return Task.FromResult<FeatureClassDefinition>(null);

                if (pFeatureLayer.GetFeatureClass() is null)
                    return Task.FromResult<FeatureClassDefinition>(null);

                var pTable = pFeatureLayer.GetFeatureClass();
                if (pTable == null) return Task.FromResult<FeatureClassDefinition>(null);
                while (pTable.IsJoinedTable())
                {
                    pTable = pTable.GetJoin().GetOriginTable();
                }
                return GetFeatureClassDefinition(pTable);

            });

        public static Task<Geometry> GetShape(Feature pFeature)
            => QueuedTask.Run(() =>  pFeature.GetShape());

        /// <summary>
        /// Goes through GetFeatureClass, so a joined layer reports its origin class's shape type.
        /// GeometryType.Unknown is returned when there is no feature class.
        /// </summary>
        public static Task<GeometryType> GetShapeType(FeatureLayer pFeatureLayer)
            => QueuedTask.Run( async () =>
                {
                    var pFeatureClass = await GetFeatureClass(pFeatureLayer);
                    if (pFeatureClass is null) return GeometryType.Unknown;
                    return pFeatureClass.GetDefinition().GetShapeType();
                });

        public static Task<GeometryType> GetShapeType(FeatureClass pFeatureClass)
            => QueuedTask.Run(() => pFeatureClass.GetDefinition().GetShapeType());

        /// <summary>
        /// Null when the layer gives no selection object. Passing false asks for a non-recycling
        /// cursor, so every row it yields is a separate object.
        /// </summary>
        public static Task<RowCursor> GetSelectionCursor(FeatureLayer pFeatureLayer)
            => QueuedTask.Run(() =>
                {
                    var pSelection = pFeatureLayer.GetSelection();
                    if (pSelection is null) return null;
                    return pSelection.Search(null, false);
                });

        public static Task<CIMBaseLayer> GetLayerDefinition(FeatureLayer pFeatureLayer)
            => QueuedTask.Run(() => pFeatureLayer.GetDefinition());

        public static Task<Envelope> QueryLayerExtent(FeatureLayer pFeatureLayer)
            => QueuedTask.Run(() => pFeatureLayer.QueryExtent());

        /// <summary>
        /// Exceptions raised by GetDataConnection travel in the returned task. The catch only sees
        /// ones raised while the task is being queued, and then returns null instead of a task.
        /// </summary>
        public static Task<CIMDataConnection> GetLayerDataConnection(FeatureLayer pFeatureLayer)
        {
            try
            {
                return QueuedTask.Run(() => pFeatureLayer.GetDataConnection());
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Advances the cursor once and returns its current row, or null when the cursor is empty.
        /// The cursor stays on that row, so a later MoveNext yields the second row. With a
        /// recycling cursor, that later MoveNext reuses the returned row object.
        /// </summary>
        public static Task<Row?> GetFirstRow(RowCursor pCursor)
        {
            return QueuedTask.Run(() =>
            {
                if (!pCursor.MoveNext())
                {
                    return null;
                }

                return pCursor.Current;
            });
        }

        public static Task<RowBuffer> CreateRowBuffer(FeatureClass pFeatureClass)
            => QueuedTask.Run(() => pFeatureClass.CreateRowBuffer());

        /// <summary>
        /// Recycling is on by default, so each MoveNext reuses one row object, and callers must
        /// read values before advancing.
        /// </summary>
        public static Task<RowCursor> TableSearch(FeatureClass pFeatureClass, QueryFilter? pQueryFilter = null, bool bUseRecycleCursor = true)
            => QueuedTask.Run(() => pFeatureClass.Search(pQueryFilter, bUseRecycleCursor));

        public static Task<RowCursor> TableSearch(FeatureLayer pFeatureLayer, QueryFilter pQueryFilter = null)
            => QueuedTask.Run(() => pFeatureLayer.Search(pQueryFilter));



        /// <summary>
        /// False both when there is no selection object and when the selection is empty.
        /// </summary>
        public static Task<bool> HasSelection(FeatureLayer pFeatureLayer)
            => QueuedTask.Run(() =>
                {
                    var pSelection = pFeatureLayer.GetSelection();
                    if (pSelection is null) return false;
                    return pSelection.GetCount() > 0;
                });

        /// <summary>
        /// The long count from GetCount is narrowed to int by an unchecked cast.
        /// </summary>
        public static Task<int> GetCount(FeatureClass pFeatureClass, QueryFilter? pQueryFilter = null) => QueuedTask.Run(() => (int)pFeatureClass.GetCount(pQueryFilter));

        public static Task<int> GetCount(FeatureClass pFeatureClass) => QueuedTask.Run(() => (int)pFeatureClass.GetCount());

        /// <summary>
        /// Deletes through a where clause on the object ID field. For a field named OBJECTID the
        /// clause is "OBJECTID&gt;=0", which matches every row whose object ID is zero or more.
        /// </summary>
        public static Task DeleteAllRows(FeatureClass pFeatureClass) => QueuedTask.Run(() =>
            {
                string objectIdField = pFeatureClass.GetDefinition().GetObjectIDField();
                var queryFilter = new QueryFilter();
                queryFilter.WhereClause = objectIdField + ">=0";
                pFeatureClass.DeleteRows(queryFilter);
            });

        public static Task<int> GetCount(Table pTable) => QueuedTask.Run( () => (int)pTable.GetCount());

        /// <summary>
        /// FindField returns the field's index, or -1 when the definition has no such field.
        /// </summary>
        public static Task<int> FindField(FeatureClass pFeatureClass, string sField)
            => QueuedTask.Run(() => pFeatureClass.GetDefinition().FindField(sField));

        /// <summary>
        /// A null feature also gives -1, the same as a field that is not found.
        /// </summary>
        public static Task<int> FindField(Feature pFeature, string sField)
            => QueuedTask.Run(() => pFeature is not null ? pFeature.FindField(sField) : -1);

        /// <summary>
        /// Opens the folder sShapeFilePath as a shapefile datastore and opens sShapeFileName in it
        /// as a feature class. Unlike the overload below, it runs on the calling thread.
        /// </summary>
        public static FeatureClass? OpenShapefile(string sShapeFilePath, string sShapeFileName)
        {
            var shapeFilePath = new Uri(sShapeFilePath);

            var fileSystemConnectionPath = new FileSystemConnectionPath(shapeFilePath, FileSystemDatastoreType.Shapefile);

            var fileSystemDatastore = new FileSystemDatastore(fileSystemConnectionPath);

            var shapefileFeatureClass = fileSystemDatastore.OpenDataset<FeatureClass>(sShapeFileName);
            return shapefileFeatureClass;
        }

        /// <summary>
        /// Splits the full path into folder and file name parts with CHaStrHandle.SplitPath, then
        /// opens the file from that folder on the worker.
        /// </summary>
        public static Task<FeatureClass> OpenShapefile(string sShapeFileFullPath)
            => QueuedTask.Run(() =>{
                    CHaStrHandle stringHandle = new();
                    string sFilePath = "";
                    string sFilename = "";
                    stringHandle.SplitPath(sShapeFileFullPath, ref sFilePath, ref sFilename, false);
                    var shapeFilePath = new Uri(sFilePath);

                    var fileSystemConnectionPath = new FileSystemConnectionPath(shapeFilePath, FileSystemDatastoreType.Shapefile);

                    var fileSystemDatastore = new FileSystemDatastore(fileSystemConnectionPath);

                    var shapefileFeatureClass = fileSystemDatastore.OpenDataset<FeatureClass>(sFilename);
                    return shapefileFeatureClass;
                });

        /// <summary>
        /// Keeps the layer's current simple renderer, if it has one, so that only its symbol
        /// changes. Any other renderer type is replaced by a new simple renderer.
        /// </summary>
        public static Task CreateSimpleRenderer(FeatureLayer pFeatureLayer, CIMSymbol pSymbol)
        => QueuedTask.Run(() =>
            {
                if (!(pFeatureLayer.GetRenderer() is CIMSimpleRenderer pSimpleRenderer))
                {
                    pSimpleRenderer = new CIMSimpleRenderer();
                }

                pSimpleRenderer.Symbol = pSymbol.MakeSymbolReference();
                pFeatureLayer.SetRenderer(pSimpleRenderer);
            });

        /// <summary>
        /// Sets the first label class to a VBScript expression for sLabelField and makes it the
        /// display field. It then writes the definition back and turns labels on. A null layer, or
        /// a layer without label classes, is left unchanged.
        /// </summary>
        public static Task LabelField(FeatureLayer pFeatureLayer, string sLabelField)
        => QueuedTask.Run(() =>
            {
                if (pFeatureLayer is null)
                    return;

                var cimFeatureDefinition = pFeatureLayer.GetDefinition() as CIMFeatureLayer;
                List<CIMLabelClass> labelClasses = cimFeatureDefinition.LabelClasses.ToList();

                if (labelClasses.Count == 0)
                    return;

                var labelClass = labelClasses.FirstOrDefault();
                labelClass.ExpressionEngine = LabelExpressionEngine.VBScript;
                // On a joined layer the field reference is prefixed with the layer's string form
                // and a dot. For a layer that is not joined it is simply "[FieldName]".
                if (pFeatureLayer.GetFeatureClass().IsJoinedTable())
                    labelClass.Expression = "[" + pFeatureLayer?.ToString() + "." + sLabelField + "]";
                else
                    labelClass.Expression = "[" + sLabelField + "]";

                // The edited label classes and feature table are written back into the CIM
                // definition, and only SetDefinition applies them to the layer.
                cimFeatureDefinition.LabelClasses = labelClasses.ToArray();
                var featureTable = cimFeatureDefinition.FeatureTable;
                featureTable.DisplayField = sLabelField;
                cimFeatureDefinition.FeatureTable = featureTable;

                pFeatureLayer.SetDefinition(cimFeatureDefinition);
                pFeatureLayer.SetLabelVisibility(true);
            });

        public static Task DisableLabel(FeatureLayer pFeatureLayer)
            => QueuedTask.Run(() =>
                    pFeatureLayer.SetLabelVisibility(false)
                );

        /// <summary>
        /// Redraws the layer in the active map view only. When no view is active, or the layer is
        /// null, nothing happens.
        /// </summary>
        public static Task RefreshLayer(FeatureLayer pFeatureLayer, Envelope? extent = null)
            => QueuedTask.Run(() =>
                {
                    if (pFeatureLayer is null) return;
                    if (MapView.Active is null) return;
                    MapView.Active.Invalidate(pFeatureLayer, extent);
                });

    }

}
