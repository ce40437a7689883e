using ArcGIS.Core.Data;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Core.Geoprocessing;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.HaTools;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ArcGIS.Core.CIM;

namespace ZentaRio.HaMapSrv
{
    public class CHaSpatialAnalysis
    {
        /// <summary>
        /// Calculates the distance between each feature in the input layer and the nearest feature in the near layer.
        /// </summary>
        /// <param name="inputLayer">An input feature layer</param>
        /// <param name="nearLayer">An near feature layer for measurement</param>
        /// <param name="dSearchRadius">This is an optional parameter if you are added. The search radius is the distance beyond which distances will not be calculated.
        /// If a near feature is not found within the search radius, the NEAR_DIST value will be -1 for that input feature.
        /// Default value is 0 and that means that this is unlimited</param>
        /// <param name="sUnit">Distance type. If unknown, enter unknown</param>
        /// <param name="fieldNames">the output fields of near layer </param>
        /// <returns>0 or None: Failed , 1 : Success</returns>
        public async static Task<bool> Near(string sInputLayer, string sNearLayer,
            double dSearchRadius = 0, string sUnit = "",
            IDictionary<string, string> fieldNames = null)
        {
            bool bRtn = false;
            bRtn = await QueuedTask.Run(async () =>
            {
                try
                {
                    // The parameters for the tool
                    var searchRadius = dSearchRadius == 0 ? "" : dSearchRadius.ToString() + " " + (string.IsNullOrEmpty(sUnit) ? "UNKNOWN" : sUnit);

                    string sField = string.Empty;
                    StringBuilder sSelLine = new StringBuilder();
                    if (fieldNames != null)
                    {
                        foreach(var i in fieldNames.Keys)
                        {
                            // Each entry becomes "key value;", and the final semicolon is trimmed,
                            // so {A: X, B: Y} gives "A X;B Y".
                            sSelLine.Append(i + " " + fieldNames[i] + ";");
                        }
                    }

                    if (sSelLine.Length > 0)
                        sField = sSelLine.ToString(0, sSelLine.Length - 1);

                    // Create the arguments for the tool
                    var parameters = Geoprocessing.MakeValueArray(sInputLayer, sNearLayer,
                        searchRadius, "NO_LOCATION", "NO_ANGLE", "PLANAR", sField);

                    var cts = new CancellationTokenSource();

                    // Run the tool
                    IGPResult result = await Geoprocessing.ExecuteToolAsync("Analysis.Near",
                        parameters, null, cts.Token, (an_event, o) => 
                        {
                            return;
                        },
                        GPExecuteToolFlags.AddOutputsToMap | GPExecuteToolFlags.AddToHistory);

                    // Only failures show the message box; successful runs return true silently.
                    if (result.IsFailed)
                    {

                        // Assemble the messages into a single string
                        Geoprocessing.ShowMessageBox(result.Messages, "GP Messages",
                            result.IsFailed ? GPMessageBoxStyle.Error : GPMessageBoxStyle.Default);
                        // Return it for use elsewhere
                        return false;
                    }
                        

                    return true;
                }
                catch (Exception e)
                {
                    CMsgSrv.SysMsg("Execute GeoProcessing tool error!\r\n" + e.Message,
                        CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Dialog,
                        MsgBoxStyle.Information, false, true, "GarsaLor Pro");
                    return false;
                }
            });

            return bRtn;
        }

        
        /// <summary>
        /// Builds a map from sOriginalField to sTargetField values of the model layer for nElmType,
        /// then writes the matching values into sLayerTextField of the external feature class,
        /// keyed by sInputLayerField.
        /// </summary>
        public async static Task<bool> UpdateFieldFromModel(string sInputLayer, string sInputLayerField,
            string sLayerTextField, esriGeometryType nShapeType, int nElmType, string sOriginalField,
            string sTargetField)
        {
            IDictionary<string, string> mapping = new Dictionary<string, string>();
            bool bRtn = await QueuedTask.Run(async () =>
            {
                FeatureLayer pInputLayer = CHaModelBaseSrv.Instance.GetLayerByElmType(MapView.Active.Map, nElmType) as FeatureLayer;
                if (pInputLayer == null)
                    return false;

                FeatureClass pInputFC = await CHaLayerSrv.GetFeatureClass(pInputLayer);
                if (pInputFC == null)
                    return false;

                RowCursor pCursor = await CHaMapSelection.SearchFeatures(pInputFC, false);
                if (pCursor != null)
                {
                    while (pCursor.MoveNext())
                    {
                        Feature pFeature = pCursor.Current as Feature;

                        string sNwd = CHaStrHandle.StrTrim(pFeature[sOriginalField]);
                        string sXId = CHaStrHandle.StrTrim(pFeature[sTargetField]);
                        // Dictionary.Add throws on a duplicate trimmed key, so duplicate original
                        // IDs in the model layer abort the whole update.
                        mapping.Add(sNwd, sXId);
                    }
                    pCursor.Dispose();
                }

                string sInputFeatureClass =  string.Empty;

                // 1. File type
                if (sInputLayer.EndsWith(".shp"))
                    sInputFeatureClass = "Shapefile Feature Class";
                else if (sInputLayer.Contains(".gdb"))
                    sInputFeatureClass = "File Geodatabase Feature Class";

                FeatureClass pShpFeatureClass = (FeatureClass)await CHaCommonMapUtl.GetITable(Path.GetDirectoryName(sInputLayer),
                    Path.GetFileNameWithoutExtension(sInputLayer), sInputFeatureClass);
                if (pShpFeatureClass == null)
                {
                    return false;
                }
                
                using (RowCursor pCursor2 = await CHaMapSelection.SearchFeatures(pShpFeatureClass, false))
                {
                    if (pCursor2 != null)
                    {
                        while (pCursor2.MoveNext())
                        {
                            Feature pFeature = pCursor2.Current as Feature;
                            // Missing either field fails the whole call, although features already
                            // stored stay changed.
                            if (pFeature.FindField(sInputLayerField) == -1 || pFeature.FindField(sLayerTextField) == -1)
                            {
                                return false;
                            }
                            // Null keys are skipped, and values are matched exactly, so keys padded
                            // with spaces in the file do not match the trimmed model keys.
                            if (pFeature[sInputLayerField] != null)
                            {
                                string sNode = pFeature[sInputLayerField].ToString();
                                if (mapping.ContainsKey(sNode))
                                {
                                    pFeature[sLayerTextField] = mapping[sNode];
                                    pFeature.Store();
                                }
                            }
                        }
                    }
                }

                return true;
            });

            return bRtn;
        }
    }
}
