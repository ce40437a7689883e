/*
 * Writes point features to a CSV with the columns id, x, y, z, status, state and parent_asset_id,
 * reusing AssetLayerExporter's projection, parsing and temporary-file naming. The sequence is the
 * base export's: delete the old file, project on the worker thread, write a header and one row per
 * feature, then delete the _reproject shapefile and return that delete's result. The StatusField,
 * StateField and NearField keys of sAdditionalInfo choose which attributes fill the last three
 * columns, and each column keeps its place when its key is absent.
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
    /// 将对应层中服务管网数据导出到指定的csv文件中
    /// </summary>
    public class ServiceValveLayerExporter : AssetLayerExporter
    {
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
        public async override Task<bool> ExportToCSV(string sExportFile, string sLayerFile, string sIDField, esriGeometryType nShapeType, string sOutIDField = "asset_id", string sAdditionalInfo = null)
        {
            // 默认情况下，不需要输出其他信息，只需要输出id和图层自身的坐标信息，即可满足大部分对外输出的需求，
            // 但是对于有些图层，会存在复杂的关系，需要提供一些额外的细化的信息
            // 所以，需要额外的信息的定义，默认情况下，为空，但是，对于有些输出需要额外的信息的，在重载后的，具体不同图层在设置的时候，就会需要额外去定义

            bool bOK = false;

            try
            {
                // 如果输出文件已经存在，就删除文件，不然覆盖进去会报错
                // 具体覆盖的参数都是针对写入文件流的，所以，统一这里写文件的时候，先删除再说
                if (File.Exists(sExportFile))
                {
                    File.Delete(sExportFile);
                }

                // Unlike the base class, the additional info is parsed before projecting, inside
                // the same worker-thread lambda; null or empty info gives an empty dictionary and
                // leaves status, state and parent_asset_id empty in every row.
                return await QueuedTask.Run(async () =>
                {
                    // 服务管，额外需要输出 服务连接 和其他属性字段

                    // 解析附属信息
                    IDictionary<string, string> pAdditonalInfo = GetAdditionalFieldInformation(sAdditionalInfo);

                    // 投影数据
                    FeatureClass pReprojectedFeatureClass = await ReprojectFeatureClass(sLayerFile, (int)nShapeType, sExportFile);
                    // A null feature class means the layer was not found, had no feature class or
                    // could not be projected; false is returned and no CSV is written.
                    if (pReprojectedFeatureClass == null)
                    {
                        return bOK;
                    }

                    bOK = true;

                    string sReprojectFilePath;
                    if (bOK)
                    {
                        // The feature class and the writer are disposed when this block ends, so
                        // the file is closed before the temporary shapefile is deleted.
                        using (pReprojectedFeatureClass)
                        using (var csvWriter = new StreamWriter(sExportFile))
                        {
                            // 1. 输出表头内容
                            // 服务管的管与管直接的连线，还需要包含额外的字段
                            csvWriter.WriteLine(sOutIDField + ",x,y,z,status,state,parent_asset_id");

                            // 2. 输出内容
                            // 2.1 判断能否输出（检查必须的字段在表中是否已经定义）
                            if (pReprojectedFeatureClass == null)
                            {
                                return false;
                            }

                            if (pReprojectedFeatureClass.GetDefinition().FindField(sIDField) < 0)
                            {
                                // A missing ID field ends the export with false and a header-only
                                // file, while CustomerLayerExporter returns true in the same case.
                                return false;
                            }

                            // 2.2 检索内容，输出行
                            var pCursor = await CHaMapSelection.SearchFeatures(pReprojectedFeatureClass, false);
                            // A null cursor skips the loop and leaves only the header.
                            if (pCursor != null)
                            {
                                while (pCursor.MoveNext())
                                {
                                    // 目前输出的信息都包含了唯一性属性
                                    // 先取出，并写入
                                    Feature pFeat = pCursor.Current as Feature;

                                    // Each row is built in full and written at once; feature V1 at
                                    // (120.5, 30.2) with no Z, status S, state T and related pipe
                                    // P7 gives "V1",120.5,30.2,0,S,T,pipe#P7, and with no
                                    // additional info it gives "V1",120.5,30.2,0,,, which still
                                    // has seven columns.
                                    StringBuilder aoBuilder = new StringBuilder();

                                    // The id is wrapped in quotes with inner quotes doubled, so an
                                    // id holding commas or quotes stays in one column.
                                    aoBuilder.Append("\"" + Convert.ToString(pFeat[sIDField]).Replace("\"", "\"\"") + "\"");

                                    // 遵循易于mapinfo识别的规则，对标签进行输出
                                    // 写入 x,y,z值
                                    var pPoint = pFeat.GetShape() as MapPoint;
                                    // x
                                    aoBuilder.Append(",").Append(pPoint.X.ToString(CultureInfo.InvariantCulture));
                                    // y
                                    aoBuilder.Append(",").Append(pPoint.Y.ToString(CultureInfo.InvariantCulture));
                                    // z -- 在mapinfo中，z是标签
                                    aoBuilder.Append(",").Append((double.IsNaN(pPoint.Z) ? 0.0 : pPoint.Z).ToString(CultureInfo.InvariantCulture)).Append(",");

                                    #region 如果还需要输出额外的信息

                                    // 状态
                                    if (pAdditonalInfo.ContainsKey("StatusField") && pFeat.FindField(pAdditonalInfo["StatusField"]) != -1)
                                    {
                                        // The attribute named by StatusField is written through
                                        // ToString, followed by its separator.
                                        aoBuilder.Append(pFeat[pAdditonalInfo["StatusField"]].ToString() + ",");
                                    }
                                    else
                                    {
                                        // When StatusField is not given or is not a field of the
                                        // feature, only the comma is written, so the status column
                                        // stays empty and state and parent_asset_id keep their
                                        // positions.
                                        aoBuilder.Append(",");
                                    }

                                    // 状态
                                    if (pAdditonalInfo.ContainsKey("StateField") && pFeat.FindField(pAdditonalInfo["StateField"]) != -1)
                                    {
                                        aoBuilder.Append(pFeat[pAdditonalInfo["StateField"]].ToString() + ",");
                                    }
                                    else
                                    {
                                        // The state column follows the same rule: its comma is
                                        // written whether or not StateField matches.
                                        aoBuilder.Append(",");
                                    }

                                    // 关联管子
                                    if (pAdditonalInfo.ContainsKey("NearField") && pFeat.FindField(pAdditonalInfo["NearField"]) != -1)
                                    {
                                        // The related pipe value gets a pipe# prefix; without a
                                        // matching NearField nothing is added and the row ends at
                                        // the comma after the state column.
                                        aoBuilder.Append("pipe#" + pFeat[pAdditonalInfo["NearField"]].ToString());
                                    }

                                    #endregion

                                    // 写入文件
                                    csvWriter.Write(aoBuilder.ToString());
                                    csvWriter.WriteLine();
                                }
                            }
                            // Flushing and releasing the cursor happen inside the using block,
                            // before the file closes.
                            csvWriter.Flush();
                            if (pCursor != null)
                            {
                                pCursor.Dispose();
                            }
                            pCursor = null;
                        }
                    }

                    // 删除投影文件
                    sReprojectFilePath = Path.GetDirectoryName(sExportFile) + "\\" + Path.GetFileNameWithoutExtension(sExportFile) + "_reproject.shp";
                    // The temporary shapefile exists only if a projection ran; its delete result
                    // becomes the return value, so a failed delete reports false even after a
                    // complete CSV.
                    if (File.Exists(sReprojectFilePath))
                    {
                        bOK = await CHaProGeoDBSrv.DeleteFeatureClass(sReprojectFilePath);
                    }

                    return bOK;
                }, TaskCreationOptions.None);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
