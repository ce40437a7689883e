/*
 * Exports the model elements of one element type to a CSV of asset_id, x, y and z, where z is
 * filled from the ELEVATION field of a matching hydraulic table rather than from the geometry.
 * ValidateSpatialReference resolves the layer from the element type through CHaModelBaseSrv and
 * checks its spatial reference on the ArcGIS Pro worker thread. ExportToCSV opens the table for
 * the element type, locates the layer in the project's Map.gdb, projects it through
 * ReprojectFeatureClass when needed, writes a row only for features whose MOID has a record in the
 * table, and deletes the temporary _reproject shapefile. The table is reset in a finally block on
 * every exit, and any exception becomes false.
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
using Obvebex.HaTools;
using Obvebex.DataAccess;

namespace ZentaRio.HaMapSrv
{
    /// <summary>
    /// 将对应层导出到指定文件中的类
    /// 实际上，模型中的图层，信息一般都是从数据库中读取的，而且这些数据，一般会有一些业务逻辑，而且相关数据表格等，有其中之间的乱七八糟的关联关系
    /// 以当前最大的压力管线举例，制定某类管的输出，需要对管子进行分段，还需要去别的很多表中查询很多信息，所以，当前情况下，直接通过数据库制定输出，相对有难度。
    /// 压力管的要求，目前仍然通过图层数据溯及数据库信息来定制化处理，从实际表现来看，通过此方式，处理速度最快，达到了毫秒级别！（而通过之前写入wb表，最高速度需要几百秒）
    /// </summary>
    public class ModelLayerExporter
    {
        /// <summary>
        /// 检查指定图层的坐标系统是否可用（非未知的）
        /// </summary>
        /// <param name="nElmType">要素类型</param>
        public bool ValidateSpatialReference(int nElmType)
        {
            // 这个怎么处理，仍然可以溯及图层
            FeatureLayer pLyr = CHaModelBaseSrv.Instance.GetLayerByElmType(MapView.Active?.Map, nElmType) as FeatureLayer;
            // The layer comes from the element type, not a path; the lookup receives null when
            // there is no active map, and a null or non-feature result returns false before any
            // queued work.
            if (pLyr == null)
            {
                return false;
            }

            // Only the spatial reference read runs in QueuedTask.Run, and .Result blocks the
            // caller until that bool is ready.
            return QueuedTask.Run(() =>
            {
                var pSpatialRef = pLyr.GetSpatialReference();
                // 这里会显示图层地理坐标系统是否为合法值，并不是缺失值，截至当前所遇问题，具体点说，就是图层gcs为非法值，那么，文件再次导入进去，就会出现null的问题！
                // 所以，检查的对象，应该是非法/合法
                if (pSpatialRef == null || pSpatialRef.IsUnknown)
                {
                    return false;
                }

                return true;
            }).Result;
        }

        /// <summary>
        /// 将对应层数据导出到指定的csv文件中
        /// 如有一对对应关系需要额外的信息，可以在AdditionalInfo中进行定义，参见AssetLayerExporter中详细解释
        /// 如果输出与图层相关的额外的附属信息，如i3中的高程，i4中的服务编号，那么只能通过数据表进行检索这个图层的数据，所以对应的数据表就变得很重要，为此，CHaXDBSrv创建了好几个可以定制表ID的方法接口，其中，
        /// CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.GlobalEnum.TableInfo.TableInfoStatus, -999, -999);中，第一个参数就是table的ID号，第二个和第三个是不使用的索引键值和索引键类型的
        /// </summary>
        /// <param name="sExportFile">导出的csv文件的全路径</param>
        /// <param name="nElmType">要素类型</param>
        /// <param name="sAdditionalInfo">针对某些图层，根据不同的业务需要，可能需要额外的，和某些字段相关的附加信息.参见上面的综合资料表述</param>
        /// <returns>true/false</returns>
        public virtual async Task<bool> ExportToCSV(string sExportFile, int nElmType, string sAdditionalInfo = null)
        {
            // 可能附属信息存储在其他数据表中，因此，需要额外去检索数据，这个表格检索的时候很重要，本方法中，对各个类型层的表，都进行了打开的操作
            XDBTable pTable = null;
            string sLayerFile = string.Empty;

            bool bOK = false;

            try
            {
                // 如果输出文件已经存在，就删除文件，不然覆盖进去会报错
                // 具体覆盖的参数都是针对写入文件流的，所以，统一这里写文件的时候，先删除再说
                if (File.Exists(sExportFile))
                {
                    File.Delete(sExportFile);
                }

                // Only element types 1, 2, 3 and 4 open a table, each its own hydraulic table; any
                // other value leaves pTable null and the export returns false before the map is
                // touched.
                switch (nElmType)
                {
                    case 1:
                        pTable = CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.GlobalEnum.TableInfo.TableInfoTankHyd, -999, -999);
                        break;
                    case 4:
                        pTable = CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.GlobalEnum.TableInfo.TableInfoValveHyd, -999, -999);
                        break;
                    case 2:
                        pTable = CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.GlobalEnum.TableInfo.TableInfoResHyd, -999, -999);
                        break;
                    case 3:
                        pTable = CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.GlobalEnum.TableInfo.TableInfoPumpHyd, -999, -999);
                        break;
                }

                if (pTable == null)
                {
                    return false;
                }

                // The table opened outside the task is read inside it; the awaited task finishes
                // before the finally block resets the table.
                return await QueuedTask.Run(async () => 
                {
                    // 特殊情况下，统一读取点，需要读取线，因为插入泵站的时候，会将管线转化为点
                    sLayerFile = CHaPrjSrv.GetPrjDBPath() + "\\Map\\Map.gdb\\" + CHaModelBaseSrv.Instance.ElmType2LayerName(nElmType);
                    // 投影
                    FeatureClass pReprojectedFeatureClass = await ReprojectFeatureClass(sLayerFile, (nElmType == 5 ? (int)esriGeometryType.esriGeometryPolyline : (int)esriGeometryType.esriGeometryPoint), sExportFile);

                    // The layer path is the project's Map.gdb folder plus the layer name for this
                    // element type, so ReprojectFeatureClass adds no .shp suffix; a null result
                    // means the layer was not found, had no feature class or could not be
                    // projected.
                    if (pReprojectedFeatureClass == null)
                    {
                        return bOK;
                    }

                    // bOK is true once a feature class exists and is later replaced only by the
                    // result of the temporary shapefile delete.
                    bOK = true;

                    string sReprojectFilePath;
                    // The feature class and the writer are both disposed when this block ends,
                    // before the temporary shapefile is deleted.
                    using (pReprojectedFeatureClass)
                    using (var csvWriter = new StreamWriter(sExportFile))
                    {
                        // 1. 输出表头内容，固定的内容，都是id和坐标，如特殊情况，由子类进行重载
                        csvWriter.WriteLine("asset_id,x,y,z");


                        // 2. 输出内容
                        // 注意，类型为2的话，是线型的系统图层输出的内容（当前情景中）
                        // 默认情况下，图层中的信息，如点有25个属性，线型有31个属性，这些信息，绝大多数情况下，都无需进行输出，需要在此去掉
                        var pCursor = await CHaMapSelection.SearchFeatures(pReprojectedFeatureClass, "MOTYPE <> 2");
                        // The query "MOTYPE <> 2" leaves out features whose MOTYPE is 2 and, under
                        // SQL comparison rules, those whose MOTYPE is null; a null cursor gives a
                        // header-only file.
                        if (pCursor != null)
                        {
                            while (pCursor.MoveNext())
                            {
                                Feature pFeat = pCursor.Current as Feature;

                                // The MOID attribute, passed through CHaStrHandle.StrTrim, is both
                                // the table lookup key and the asset_id written to the file,
                                // without quotes.
                                string sID = CHaStrHandle.StrTrim(pFeat["MOID"]);

                                // 通过ID值查找对应的表内容 
                                StringBuilder aoBuilder = new StringBuilder();
                                HnRecord hnRecord = new HnRecord();
                                // SeekRecord fills hnRecord for the key; a feature with no record
                                // is skipped, so the CSV holds only elements present in both the
                                // layer and the table.
                                if (pTable.SeekRecord(sID, hnRecord, DBConst.XDBRecAccept.XDBRecAcceptNormal, true) == false)
                                {
                                    // 看看目的地是否在数据表中存在
                                    continue;
                                }
                                else
                                {
                                    // 如果存在，就输出id
                                    aoBuilder.Append(sID + ",");
                                }
                                
                                // 输出坐标
                                var pPoint = pFeat.GetShape() as MapPoint;
                                // x and y each carry a trailing comma and the elevation follows
                                // with none, so MOID J12 at (120.5, 30.2) with ELEVATION 15 gives
                                // J12,120.5,30.2,15.
                                aoBuilder.Append(pPoint.X.ToString(CultureInfo.InvariantCulture) + ",");
                                aoBuilder.Append(pPoint.Y.ToString(CultureInfo.InvariantCulture) + ",");
                                
                                int nIndex = hnRecord.FindField("ELEVATION", 1);
                                // Only an index above 0 writes a value; otherwise the row ends at
                                // the comma after y and the z column is empty.
                                if (nIndex > 0)
                                {
                                    aoBuilder.Append(CHaStrHandle.StrTrim(Convert.ToString(hnRecord.Item(nIndex).Value, CultureInfo.InvariantCulture)));
                                }

                                csvWriter.Write(aoBuilder.ToString());
                                csvWriter.WriteLine();
                            }
                        }
                        
                        // The cursor is released inside the using block, before the writer closes
                        // and the temporary shapefile is deleted.
                        if (pCursor != null)
                        {
                            pCursor.Dispose();
                        }
                        pCursor = null;
                    }

                    // 清除投影文件
                    sReprojectFilePath = Path.GetDirectoryName(sExportFile) + "\\" + Path.GetFileNameWithoutExtension(sExportFile) + "_reproject.shp";
                    // The delete result becomes the return value, so a failed delete makes the
                    // export return false even when rows were written.
                    if (File.Exists(sReprojectFilePath))
                    {
                        bOK = await CHaProGeoDBSrv.DeleteFeatureClass(sReprojectFilePath);
                    }

                    return bOK;
                }, TaskCreationOptions.None);
            }
            catch(Exception)
            {
                // Any exception, from the file delete through the cleanup, comes back as false
                // instead of being thrown, unlike the asset exporters, which rethrow.
                return false;
            }
            finally
            {
                // The finally block runs on every exit, including the early false when no table
                // opened, and resets only a table that was opened.
                if (pTable != null)
                {
                    pTable.Reset();
                }

                pTable = null;
            }
        }
        
        /// <summary>
        /// 如果有额外的信息输出，可以参见AssetLayerExporter中的解析
        /// </summary>
        /// <param name="sInfo"></param>
        /// <returns></returns>
        protected IDictionary<string, string> GetAdditionalFieldInformation(string sInfo)
        {
            // Parses the same format as AssetLayerExporter: ';' between items, one space inside
            // each, and only two-part items kept; null or empty input gives an empty dictionary,
            // and a repeated key makes Add throw ArgumentException.
            IDictionary<string, string> pResult = new Dictionary<string, string>();

            if (string.IsNullOrEmpty(sInfo))
            {
                return pResult;
            }

            string[] sStrSplitter = sInfo.Split(';');
            foreach (var sItem in sStrSplitter)
            {
                var sKeyValue = sItem.Split(' ');
                if (sKeyValue.Length == 2)
                {
                    pResult.Add(sKeyValue[0], sKeyValue[1]);
                }
            }

            return pResult;
        }

        /// <summary>
        /// 获取并投影临时图层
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

            nIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(MapView.Active.Map, sLayerFile, nShapeType);
            if (nIndex == -1)
            {
                return pFeatCls;
            }

            var pLyr = pMap.Layers[nIndex] as FeatureLayer;
            if (pLyr == null || pLyr.GetFeatureClass() == null)
            {
                return pFeatCls;
            }

            // 先获取经纬度值
            string sReprojectFilePath = string.Empty;
            // Same rule as in AssetLayerExporter: a non-null reference not equal to
            // SpatialReferences.WGS84 is projected into <export name>_reproject.shp beside the
            // export file; otherwise the layer's own feature class is used.
            if (pLyr.GetSpatialReference() != null && pLyr.GetSpatialReference() != SpatialReferences.WGS84)
            {
                // Map.gdb paths built by ExportToCSV contain .gdb, so this suffix is not added to
                // them.
                if (!sLayerFile.Contains(".gdb"))
                {
                    sLayerFile += ".shp";
                }

                sReprojectFilePath = Path.GetDirectoryName(sExportFile) + "\\" + Path.GetFileNameWithoutExtension(sExportFile) + "_reproject.shp";
                // A failed projection returns null and the export stops with false.
                if (!await CHaProGeoDBSrv.ProjectLayer(sLayerFile, sReprojectFilePath, SpatialReferences.WGS84))
                {
                    return pFeatCls;
                }

                // The projected shapefile is reopened from the export folder by name, and the
                // result is kept only if it is a FeatureClass.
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
