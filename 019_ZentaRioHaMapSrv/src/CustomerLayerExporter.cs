/*
 * Writes point features to a CSV with the columns id, x, y, z, elevation and parent_asset_id,
 * reusing AssetLayerExporter's ReprojectFeatureClass, GetAdditionalFieldInformation and
 * temporary-file naming. It follows the base export sequence: delete the old file, project on the
 * worker thread, write the header and one row per feature, then delete the _reproject shapefile
 * and return that delete's result. The ElevField and NearField keys of sAdditionalInfo choose
 * which attributes fill the last two columns.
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
    /// 将对应层中客户数据导出到指定的csv文件中
    /// </summary>
    public class CustomerLayerExporter : AssetLayerExporter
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
                    // Removing the old file first means a run that stops before writing, such as
                    // one with a missing layer, leaves no stale CSV.
                    File.Delete(sExportFile);
                }

                return await QueuedTask.Run(async () =>
                {
                    // 投影数据
                    FeatureClass pReprojectedFeatureClass = await ReprojectFeatureClass(sLayerFile, (int)nShapeType, sExportFile);
                    // A null feature class means the layer was not found, had no feature class or
                    // could not be projected; false is returned and no CSV is written.
                    if (pReprojectedFeatureClass == null)
                    {
                        return bOK;
                    }

                    // bOK becomes true once a feature class exists; the additional info is then
                    // parsed once for all rows, and with null sAdditionalInfo every row gets
                    // elevation 0 and an empty parent_asset_id.
                    bOK = true;

                    // 解析附属信息
                    IDictionary<string, string> pAdditonalInfo = GetAdditionalFieldInformation(sAdditionalInfo);

                    string sReprojectFilePath;
                    if (bOK)
                    {
                        // Both the feature class and the writer are disposed when this block ends,
                        // so the file is closed before the temporary shapefile is deleted.
                        using (pReprojectedFeatureClass)
                        using (var csvWriter = new StreamWriter(sExportFile))
                        {
                            // 1. 输出表头内容
                            csvWriter.WriteLine(sOutIDField + ",x,y,z,elevation,parent_asset_id");

                            // 2. 输出内容
                            // 2.1 判断能否输出（检查必须的字段在表中是否已经定义）
                            if (pReprojectedFeatureClass.GetDefinition().FindField(sIDField) < 0)
                            {
                                // A missing ID field ends the export with true and a file holding
                                // only the header.
                                return bOK;
                            }

                            // 2.2 检索内容，输出行
                            var pCursor = await CHaMapSelection.SearchFeatures(pReprojectedFeatureClass, false);
                            // A null cursor skips the loop and leaves the header-only file.
                            if (pCursor != null)
                            {
                                while (pCursor.MoveNext())
                                {
                                    // 目前输出的信息都包含了唯一性属性
                                    // 先取出，并写入
                                    Feature pFeat = pCursor.Current as Feature;

                                    // Each row is built in full and written with one call; with
                                    // ElevField elev and NearField pipe_id, feature A1 at (120.5,
                                    // 30.2) with no Z, elev 12.3 and pipe_id P7 gives
                                    // "A1",120.5,30.2,0,12.3,pipe#P7, and with no additional info
                                    // it gives "A1",120.5,30.2,0,0, with parent_asset_id empty.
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

                                    // 先确认是否有elevation标签，用来标识高程；z[高程]需要通过图层去求得，表格中，会在后面自动加上Z这个习惯性字段，如高程就是告知为ElevField , 
                                    // 此时，输出的表头，就该是 X Y ElevZ ElevField OtherField
                                    if (pAdditonalInfo.ContainsKey("ElevField") && pFeat.FindField(pAdditonalInfo["ElevField"]) != -1)
                                    {
                                        // E -- 这个实际上是elevation
                                        aoBuilder.Append(Convert.ToString(pFeat[pAdditonalInfo["ElevField"]], CultureInfo.InvariantCulture) + ",");
                                    }
                                    else
                                    {
                                        // 第4个位置的默认值为0
                                        aoBuilder.Append("0,");
                                    }

                                    // 查看是否有strvalue，用来记录服务信息，用来关联服务管线
                                    // 例如阀门那边，需要讲服务管额外的管的信息进行输出，以保证输出的结果，在后处理的时候，mapinfo可以知道，阀门关联的管的关系及信息
                                    if (pAdditonalInfo.ContainsKey("NearField") && pFeat.FindField(pAdditonalInfo["NearField"]) != -1)
                                    {
                                        // 服务的附加属性，字符串，但是导出后，由于字冠的问题，mapinfo会将此字符串进行忽略（因为被判定为了数字）
                                        // 所以在输出字符的时候，需要遵循mapinfo中输出字符的通行规范，即，需要添加诸如 "file#xx" 的标识符号，以方便mapinfo确认此字符串为字符
                                        aoBuilder.Append("pipe#" + pFeat[pAdditonalInfo["NearField"]].ToString());
                                    }

                                    #endregion

                                    // 写入文件
                                    csvWriter.Write(aoBuilder.ToString());
                                    // The row already has all its separators: a comma follows z,
                                    // the elevation branch always writes its own comma, and
                                    // parent_asset_id is last, so nothing trails it.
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
