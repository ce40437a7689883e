/*
 * Writes the features of one map layer to a CSV file, projecting them to WGS84 first when the
 * layer uses another spatial reference. ValidateSpatialReference checks, on the ArcGIS Pro worker
 * thread, that the layer found by path in the active map has a known spatial reference.
 * ExportToCSV deletes any old output, gets a feature class from ReprojectFeatureClass, writes a
 * header chosen by geometry type and one row per feature, then deletes the temporary _reproject
 * shapefile beside the export file. GetAdditionalFieldInformation parses the key-value string that
 * derived exporters use for their extra columns.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using ArcGIS.Core;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common.Core;

namespace ZentaRio.HaMapSrv
{
    /// <summary>
    /// 将资产图层输出到指定文件中的类
    /// </summary>
    public class AssetLayerExporter
    {
        /// <summary>
        /// 检查指定图层的坐标系统是否可用（非未知的）
        /// </summary>
        /// <param name="sLayerFile">图层shape路径，不带扩展名</param>
        public bool ValidateSpatialReference(string sLayerFile)
        {
            // QueuedTask.Run puts the map and layer calls on the ArcGIS Pro worker thread, and
            // .Result makes this method block the calling thread until the bool comes back.
            return QueuedTask.Run(async () => 
            {
                int nIndex = -1;
                Map pMap = MapView.Active?.Map;
                if (pMap == null)
                {
                    return false;
                }

                // The path is looked up as a point layer first and, if that gives -1, again as a
                // polygon layer; -1 from both lookups is taken as not found and returns false.
                nIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(MapView.Active.Map, sLayerFile, (int)esriGeometryType.esriGeometryPoint);
                if (nIndex == -1) nIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(MapView.Active.Map, sLayerFile, (int)esriGeometryType.esriGeometryPolygon);
                if (nIndex == -1)
                {
                    return false;
                }

                var pLyr = pMap.Layers[nIndex] as FeatureLayer;
                var spatialRef = pLyr.GetSpatialReference();
                // Both a missing spatial reference and one flagged IsUnknown fail the check; only
                // a defined coordinate system gives true.
                if (spatialRef == null || spatialRef.IsUnknown)
                {
                    return false;
                }

                return true;
            }).Result;
        }

        /// <summary>
        /// 将对应层数据导出到指定的csv文件中
        /// 如有一对对应关系需要额外的信息，可以在AdditionalInfo中进行定义：
        ///     举例，服务管网对应的阀门需要输出和服务关联的管线信息，因此需要额外定义：
        ///     字段ID : pipe_asset_id
        ///     用空格分隔字段与内容
        ///     每对字段用;分隔. 因此，定义方式为： "ElevField pipe_elev NearField pipe_asset_id"
        /// 比较特殊一点的，高程表示
        ///     因为坐标点可能是二维的，所以，z[高程]需要通过图层去求得，表格中，会在后面自动加上Z这个习惯性字段，如高程就是告知为ElevField , 此时，输出的表头，就该是 X Y ElevZ ElevField OtherField
        /// </summary>
        /// <param name="sExportFile">导出的csv文件的全路径</param>
        /// <param name="sLayerFile">输出的信息对应的图层的shp完整路径，不带扩展名，并，如果是geodatabase，格式为gdb\fcname</param>
        /// <param name="sIDField">导出信息中，表明要素唯一性或者业务编号的字段</param>
        /// <param name="nShapeType">shape类型.</param>
        /// <param name="sOutIDField">导出文件中，表明要素唯一性或者业务编号的字段的输出字段名</param>
        /// <param name="sAdditionalInfo">针对某些图层，根据不同的业务需要，可能需要额外的，和某些字段相关的附加信息.参见上面的综合资料表述</param>
        /// <returns>true/false</returns>
        public virtual async Task<bool> ExportToCSV(string sExportFile, string sLayerFile, string sIDField, esriGeometryType nShapeType, string sOutIDField = "asset_id", string sAdditionalInfo = null)
        {
            // 默认情况下，不需要输出其他信息，只需要输出id和图层自身的坐标信息，即可满足大部分对外输出的需求，
            // 但是对于有些图层，会存在复杂的关系，需要提供一些额外的细化的信息
            // 所以，需要额外的信息的定义，默认情况下，为空，但是，对于有些输出需要额外的信息的，在重载后的，具体不同图层在设置的时候，就会需要额外去定义

            bool bOK = false;
            
            // The catch below rethrows, so a failure in deleting, projecting, writing or cleaning
            // up reaches the caller as an exception rather than as false.
            try
            {
                // 如果输出文件已经存在，就删除文件，不然覆盖进去会报错
                // 具体覆盖的参数都是针对写入文件流的，所以，统一这里写文件的时候，先删除再说
                if (File.Exists(sExportFile))
                {
                    // The delete happens before the worker task starts, so an export that stops
                    // early, for example because the layer is not found, leaves no CSV behind
                    // instead of an old one.
                    File.Delete(sExportFile);
                }

                // All map, geodatabase and cursor work runs in one QueuedTask.Run, and the bool
                // the lambda returns is the method's result.
                return await QueuedTask.Run(async () => 
                {

                    // 投影数据
                    FeatureClass pReprojectedFeatureClass = await ReprojectFeatureClass(sLayerFile, (int)nShapeType, sExportFile);
                    // Null here covers no active map, a layer not found for this shape type, a
                    // layer without a feature class and a failed projection; each gives false with
                    // no CSV written.
                    if (pReprojectedFeatureClass == null)
                    {
                        return bOK;
                    }

                    // From here on bOK is true, so the early return for a missing ID field below
                    // reports true with a header-only file.
                    bOK = true;

                    string sReprojectFilePath;
                    // The writer uses StreamWriter's default UTF-8 encoding and is closed at the
                    // end of this using block, before the temporary shapefile is deleted.
                    using (var csvWriter = new StreamWriter(sExportFile))
                    {
                        // 1. 输出表头
                        switch (nShapeType)
                        {
                            // Points and polygons share the id,x,y,z header because polygons are
                            // written as their centroid; polylines get one bends column holding
                            // every vertex; any other type writes no header, and its rows hold
                            // only the id.
                            case esriGeometryType.esriGeometryPoint:
                            case esriGeometryType.esriGeometryPolygon:
                                csvWriter.WriteLine(sOutIDField + ",x,y,z");
                                break;
                            case esriGeometryType.esriGeometryPolyline:
                                csvWriter.WriteLine(sOutIDField + ",bends");
                                break;
                        }

                        #region 输出行内容

                        // 2. 判断能否输出（检查必须的字段在表中是否已经定义）
                        if (pReprojectedFeatureClass.GetDefinition().FindField(sIDField) < 0)
                        {
                            return bOK;
                        }

                        // 3. 检索内容，输出行
                        var pCursor = await CHaMapSelection.SearchFeatures(pReprojectedFeatureClass, false);
                        // A null cursor skips the loop and leaves only the header in the file.
                        if (pCursor != null)
                        {
                            while (pCursor.MoveNext())
                            {
                                // 目前输出的信息都包含了唯一性属性
                                // 先取出，并写入
                                Feature pFeat = pCursor.Current as Feature;
                                // The id is wrapped in quotes and embedded quotes are doubled,
                                // so an id that contains a quote keeps the CSV row intact.
                                csvWriter.Write("\"" + Convert.ToString(pFeat[sIDField]).Replace("\"", "\"\"") + "\"");

                                // 注意，输出csv，这里输出的兼容性问题比较大，需要严格遵循csv的语法和规范要求
                                // 读取对应的shape信息
                                var pGeo = pFeat.GetShape();

                                // 注意，此处unk存在表示高程的可能，但是这里不需要输出到内容里面
                                switch (nShapeType)
                                {

                                    case esriGeometryType.esriGeometryPoint:
                                        // The shape is cast to MapPoint and a NaN Z is written as
                                        // 0, so the z column is never empty; a point at X 120.5, Y
                                        // 30.2 without Z adds ,120.5,30.2,0 to the row.
                                        var pPoint = pFeat.GetShape() as MapPoint;
                                        // ToString uses the invariant culture, so a dot is always
                                        // the decimal separator and the numbers do not split into
                                        // extra columns.
                                        csvWriter.Write("," + pPoint.X.ToString(CultureInfo.InvariantCulture) + "," + pPoint.Y.ToString(CultureInfo.InvariantCulture) + "," +
                                            (double.IsNaN(pPoint.Z) ? 0.0 : pPoint.Z).ToString(CultureInfo.InvariantCulture));
                                        break;
                                    case esriGeometryType.esriGeometryPolyline:
                                        var pPolyline = pFeat.GetShape() as Polyline;
                                        // The vertices go into one quoted, brace-wrapped field of
                                        // alternating x and y values, so their commas stay inside
                                        // a single CSV column; vertices (1,2) and (3,4) become
                                        // "{1,2,3,4}".
                                        StringBuilder pBuilder = new StringBuilder("\"{");
                                        for (int i = 0; i < pPolyline.Points.Count; i++)
                                        {
                                            var pPt = pPolyline.Points[i];
                                            pBuilder.Append(pPt.X.ToString(CultureInfo.InvariantCulture) + "," + pPt.Y.ToString(CultureInfo.InvariantCulture) + ",");
                                        }
                                        // The builder starts with two characters, a quote and a
                                        // brace, so a length above 2 means at least one vertex was
                                        // added and its trailing comma is removed; a polyline
                                        // without vertices writes "{}".
                                        if (pBuilder.Length > 2)
                                        {
                                            pBuilder.Remove(pBuilder.Length - 1, 1);
                                        }
                                        pBuilder.Append("}\"");
                                        csvWriter.Write("," + pBuilder.ToString());
                                        break;
                                    case esriGeometryType.esriGeometryPolygon:
                                        // mapinfo中，会通过csv导出数据，并且会用到bounds属性，然后会对此属性产生严格要求，当前，目前就会提供比较特殊的导出需求
                                        // 所以这里，对polygon，就改为输出中心点
                                        var pPoly = pFeat.GetShape() as Polygon;
                                        // The polygon's centroid stands in for the whole shape and
                                        // is written in the same x,y,z layout as a point, with a
                                        // NaN Z written as 0.
                                        var pCenterPt = GeometryEngine.Instance.Centroid(pPoly);
                                        csvWriter.Write("," + pCenterPt.X.ToString(CultureInfo.InvariantCulture) + "," + pCenterPt.Y.ToString(CultureInfo.InvariantCulture) + "," +
                                            (double.IsNaN(pCenterPt.Z) ? 0.0 : pCenterPt.Z).ToString(CultureInfo.InvariantCulture));
                                        break;
                                }

                                csvWriter.WriteLine();
                            }
                        }

                        // The writer is flushed and the cursor released while still inside the
                        // using block, before the temporary shapefile is removed.
                        csvWriter.Flush();
                        if (pCursor != null)
                        {
                            pCursor.Dispose();
                        }
                        pCursor = null;

                        #endregion
                    }

                    // 4. 清除投影文件
                    sReprojectFilePath = Path.GetDirectoryName(sExportFile) + "\\" + Path.GetFileNameWithoutExtension(sExportFile) + "_reproject.shp";
                    // The path is rebuilt exactly as ReprojectFeatureClass builds it, so
                    // C:\out\pipes.csv gives C:\out\pipes_reproject.shp; it exists only when a
                    // projection ran, and its delete result replaces bOK, so a failed delete makes
                    // the method return false although the CSV was written.
                    if (File.Exists(sReprojectFilePath))
                    {
                        bOK = await CHaProGeoDBSrv.DeleteFeatureClass(sReprojectFilePath);
                    }

                    return bOK;
                }, TaskCreationOptions.None);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 解析额外的字段信息
        /// </summary>
        /// <param name="sInfo">字段信息</param>
        /// <returns></returns>
        protected IDictionary<string, string> GetAdditionalFieldInformation(string sInfo)
        {
            // Items are split on ';' and each item on a single space, and only items with exactly
            // two parts are kept; "ElevField pipe_elev;NearField pipe_asset_id" maps ElevField to
            // pipe_elev and NearField to pipe_asset_id, while in "ElevField pipe_elev; NearField
            // x" the space after ';' makes three parts and the second item is dropped.
            IDictionary<string, string> pResult = new Dictionary<string, string>();

            // 信息的宏观格式
            // 字段ID : pipe_asset_id
            // 用空格分隔字段与内容
            // 每对字段用;分隔
            // 定义方式为： ElevField pipe_elev NearField pipe_asset_id
            if (string.IsNullOrEmpty(sInfo))
            {
                // Null or empty input returns an empty dictionary, so callers can use ContainsKey
                // without a null check.
                return pResult;
            }

            string[] sStrSplitter = sInfo.Split(';');
            foreach (var sItem in sStrSplitter)
            {
                var sKeyValue = sItem.Split(' ');
                if (sKeyValue.Length == 2)
                {
                    // Dictionary.Add throws ArgumentException when the same key appears in two
                    // items.
                    pResult.Add(sKeyValue[0], sKeyValue[1]);
                }
            }

            return pResult;
        }

        /// <summary>
        /// 投影的临时图层
        /// </summary>
        /// <param name="sLayerFile"></param>
        /// <param name="nShapeType"></param>
        /// <param name="sExportFile"></param>
        /// <returns></returns>
        protected async Task<FeatureClass> ReprojectFeatureClass(string sLayerFile, int nShapeType, string sExportFile)
        {
            // Called from inside ExportToCSV's QueuedTask.Run, so the map and layer calls run on
            // the worker thread; every failure path returns null.
            FeatureClass pFeatCls = null;

            int nIndex = -1;
            Map pMap = MapView.Active?.Map;
            if (pMap == null)
            {
                return pFeatCls;
            }
            
            // Only the shape type passed by the caller is tried here, unlike
            // ValidateSpatialReference, which falls back from point to polygon.
            nIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(MapView.Active.Map, sLayerFile, nShapeType);
            if (nIndex == -1)
            {
                return pFeatCls;
            }

            var pLyr = pMap.Layers[nIndex] as FeatureLayer;
            // A layer at that index that is not a FeatureLayer, or one with no feature class,
            // gives null.
            if (pLyr == null || pLyr.GetFeatureClass() == null)
            {
                return pFeatCls;
            }

            // 先获取经纬度值
            string sReprojectFilePath = string.Empty;
            // A layer whose spatial reference is not null and not equal to SpatialReferences.WGS84
            // is projected into a temporary shapefile; otherwise, including when the reference is
            // null, the layer's own feature class is read unprojected.
            if (pLyr.GetSpatialReference() != null && pLyr.GetSpatialReference() != SpatialReferences.WGS84)
            {
                // .shp is added only to paths outside a file geodatabase, because the caller
                // passes shapefile paths without their extension and gdb\fcname paths need none.
                if (!sLayerFile.Contains(".gdb"))
                {
                    sLayerFile += ".shp";
                }

                // The temporary file sits beside the export file and takes its name:
                // C:\out\valves.csv gives C:\out\valves_reproject.shp, the same path ExportToCSV
                // deletes afterwards.
                sReprojectFilePath = Path.GetDirectoryName(sExportFile) + "\\" + Path.GetFileNameWithoutExtension(sExportFile) + "_reproject.shp";
                // A failed projection returns null, so ExportToCSV returns false without writing.
                if (!await CHaProGeoDBSrv.ProjectLayer(sLayerFile, sReprojectFilePath, SpatialReferences.WGS84))
                {
                    return pFeatCls;
                }

                // The projected shapefile is opened again from the export folder by its name
                // without extension, and the result is kept only if it is a FeatureClass.
                var pTable = await CHaCommonMapUtl.GetITable(Path.GetDirectoryName(sExportFile), Path.GetFileNameWithoutExtension(sExportFile) + "_reproject", "Shapefile Feature Class", true);
                pFeatCls = pTable as FeatureClass;
            }
            else
            {
                pFeatCls = pLyr.GetFeatureClass();
            }

            return pFeatCls;
        }
    }
}
