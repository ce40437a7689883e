/*
 * Shows criticality analysis results as feature layers in the focus map and suggests symbol
 * classes for them. UpdateMap takes a CriticalityTheme from the settings and works on the
 * QueuedTask. It places a "Hydraulic Reference" group just below "Map Theme" and replaces the
 * layer for the theme's element type. The new layer is built from a feature class in the project's
 * "Reference" file geodatabase, then AddRenderer runs, then AddLabel. GetClassBreakArray and
 * GetUniqueValueArray read that same feature class to propose equal-interval breaks or distinct
 * values, and RemoveAllDisplay clears the group. Failures come back as false, null or an empty
 * array rather than as exceptions.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Core.Geoprocessing;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using static Obvebex.HaSrvReg.CHaBase;
using Obvebex.HaTools;
using ZentaRio.HaMapSrv.MapDisplay.UI.Models;
using ZentaRio.HaMapSrv.Services;
using ZentaRio.HaMapSrv.CriticalityAnalysis.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Documents;
using System.Windows.Media;
using static Obvebex.DataAccess.DBConst;
using DevExpress.Mvvm.Native;

namespace ZentaRio.HaMapSrv.MapDisplay.Strategies
{
    /// <summary>
    /// Specialises StandardMapDisplay for criticality feature classes, reading its theme from the
    /// inherited _settingDict and overriding map update, removal and class computation.
    /// </summary>
    public class CriticalityMapDisplay: StandardMapDisplay
    {
        /// <summary>
        /// Passes the settings to the base class and adds no state of its own.
        /// </summary>
        public CriticalityMapDisplay(IDictionary<string, object> setting) : base(setting)
        {

        }

        /// <summary>
        /// Update the geometry of the critical object.
        /// </summary>
        public async override Task<bool> UpdateMap()
        {
            // The "theme" entry must hold a CriticalityTheme; any other value, or none, ends the
            // update with false before the map is touched.
            if (!_settingDict.ContainsKey("theme") || _settingDict["theme"] is not CriticalityTheme)
                return false;
            CriticalityTheme theme = _settingDict["theme"] as CriticalityTheme;

            // Without a focus map there is nothing to draw into, so the update reports false.
            var map = CHaMapSrv.Instance.GetFocusMap();
            if (map is null)
                return false;

            try
            {

                // Layer, renderer and geodatabase calls run inside QueuedTask.Run, and the
                // lambda's bool becomes the method's result.
                bool ret = await QueuedTask.Run(async () =>
                {
                    // Find the insert position of new result layer group
                    var mapThemeGroup = CHaLayerSrv.GetGroupLayer(map, sGroupLayerName: "Map Theme", 0, null);
                    // The result group goes just below the "Map Theme" group. If that group sits
                    // at top-level index 2, insertPos is 3; if it is missing, or not found among
                    // the top-level layers (IndexOf gives -1), insertPos is 0, the top.
                    var insertPos = mapThemeGroup is null ? 0 : map.Layers.IndexOf(mapThemeGroup) + 1;

                    // Find the result layer group, make it if it does not exist
                    var groupLayer = CHaLayerSrv.GetGroupLayer(map, sGroupLayerName: "Hydraulic Reference", insertPos, null, createNew: true);
                    if (groupLayer is null)
                        return false;
                    // Expanding the group keeps the refreshed layer visible in the contents pane.
                    groupLayer.SetExpanded(true);

                    // Only element types 2, 3 and 0 have a layer name; any other value gives null
                    // and the update returns false.
                    string? layerName = theme.ElementType switch
                    {
                        2 => "System Valve",
                        3 => "Pipe Segment",
                        0 => "Isolation Area",
                        _ => null,
                    };

                    if (string.IsNullOrEmpty(layerName))
                        return false;


                    // remove Exist geo-layer
                    var existFeatLayer = groupLayer.GetLayersAsFlattenedList()
                        .FirstOrDefault(l => l.Name.ToUpper() == layerName.ToUpper())
                        as FeatureLayer;
                    if (existFeatLayer is not null)
                    {
                        map.RemoveLayer(existFeatLayer);
                        existFeatLayer = null;
                    }

                    // Add a new geo-layer
                    string featClsName = CHaSrvCriticalityAnalysis.Instance.GetCriticalityFeatureClassName(theme.ElementType);
                    // The geodatabase is the "Reference" database under the project database path
                    // plus "\Map". Both it and the feature class are disposed once the layer
                    // exists, because the layer is created from the path.
                    using (var geodatabase = await CHaProGeoDBSrv.GetFileGeodatabase(CHaPrjSrv.GetPrjDBPath() + "\\Map", "Reference"))
                    using (var featClss = geodatabase.OpenDataset<FeatureClass>(featClsName))
                    {
                        string path = featClss?.GetPath().LocalPath;
                        // If the feature class could not be opened, path is null and the Uri
                        // constructor throws; the outer catch turns that into false.
                        var url = new Uri(path);
                        var layerType = theme.ElementType;

                        // Add FeatureLayer to Map
                        existFeatLayer = LayerFactory.Instance.CreateLayer(url, groupLayer, layerType, layerName) as FeatureLayer;
                    }


                    // Using uniqueValue or gradual color to render the geo-layer
                    bool isRender = await AddRenderer(theme, existFeatLayer);
                    if (isRender)
                    {

                        if (theme.IsShowLabel)
                        {
                            await AddLabel(theme, existFeatLayer);
                        }
                    }
                    else
                        return false;

                    return true;
                });

                return ret;
            }
            catch (Exception ex)
            {
                // Any exception from the geodatabase or layer work, including one thrown inside
                // the queued lambda, ends as false.
                return false;   
            }
        }

        /// <summary>
        /// Add a graduated color or unique value renderer to the criticality feature layer
        /// </summary>
        private async Task<bool> AddRenderer(CriticalityTheme theme, FeatureLayer geoFeatureLayer)
        {
            // A theme without breakers cannot define any class, so nothing is rendered.
            if (theme?.Breakers is null || theme.Breakers.Count()==0)
                return false;

            if (geoFeatureLayer is null)
                return false;

            XDBFieldType dataType = theme.DataFormat;
            string fldName = theme.Field;

            if (string.IsNullOrEmpty(fldName))
                return false;

            // Element type 2 uses DefaultSymbol(4) and every other type DefaultSymbol(5). This
            // symbol is the base for each class symbol and, for unique values, the fallback
            // symbol.
            var defaultSymbol = CHaSrvRendererBase.Instance.DefaultSymbol(theme.ElementType == 2 ? 4 : 5);

            // Gradual color  
            if (dataType == XDBFieldType.DB_FIELD_TYPE_INTEGER || dataType == XDBFieldType.DB_FIELD_TYPE_DECIMAL)
            {
                // Integer and decimal fields get graduated colours; every other data format falls
                // through to unique values.
                List<CIMClassBreak> cimClassBrks = new List<CIMClassBreak>();
                for (int ix = 0; ix < theme.Breakers.Count(); ix++)
                {
                    var cimBreak = new CIMClassBreak();
                    // Every class but the one at BreaksCount-1 ends at its breaker's value, and
                    // that last one is open-ended. Breaks "10", "20", "30" with BreaksCount 3 give
                    // upper bounds 10, 20 and double.MaxValue.
                    cimBreak.UpperBound = ix == theme.BreaksCount - 1 ? double.MaxValue : Convert.ToDouble(theme.Breakers[ix].Break);

                    var size = theme.Breakers[ix].Size;
                    // The colour string is parsed by the WPF ColorConverter and passed to
                    // SetSymbol as an OLE colour, which orders bytes BGR, so opaque red becomes
                    // 255.
                    var mediaColor = (Color)ColorConverter.ConvertFromString(theme.Breakers[ix].Color);
                    var drawingColor = System.Drawing.Color.FromArgb(mediaColor.A, mediaColor.R, mediaColor.G, mediaColor.B);
                    var symbol = await CHaRenderer.SetSymbol(defaultSymbol!, size, System.Drawing.ColorTranslator.ToOle(drawingColor));
                    cimBreak.Symbol = symbol.MakeSymbolReference();

                    cimBreak.Label = theme.Breakers[ix].Label;
                    cimClassBrks.Add(cimBreak);
                }

                // An Arcade expression reads the field value, so the renderer classifies on the
                // field named in the theme.
                string expression = "$feature['" + fldName + "']";
                var cimExpressInf = new CIMExpressionInfo()
                {
                    Expression = expression,
                    Title = fldName,
                    ReturnType = ExpressionReturnType.Numeric

                };
                // MinimumBreak of double.MinValue leaves the first class open below, so with the
                // open last class every numeric value lands in some class. The heading falls back
                // to the field name.
                var cimClassRenderer = new CIMClassBreaksRenderer()
                {
                    
                    ClassBreakType = ClassBreakType.GraduatedColor,
                    ClassificationMethod = ClassificationMethod.NaturalBreaks,
                    Heading = string.IsNullOrEmpty(theme.Heading)? fldName : theme.Heading,
                    MinimumBreak = double.MinValue,
                    Breaks = cimClassBrks.ToArray(),
                    ValueExpressionInfo = cimExpressInf

                };
                geoFeatureLayer.SetRenderer(cimClassRenderer);

            }
            else
            {
                // unique value
                List<CIMUniqueValueClass> vClsLst = new List<CIMUniqueValueClass>();
                // This loop runs to BreaksCount rather than to the breaker count, so Breakers must
                // hold at least BreaksCount entries.
                for (int i = 0; i <= theme.BreaksCount - 1; i++)
                {
                    // The default symbol's size is read and then replaced by the breaker's own
                    // size.
                    var size = defaultSymbol.GetSize();
                    size = theme.Breakers[i].Size;
                    var mediaColor = (Color)ColorConverter.ConvertFromString(theme.Breakers[i].Color);
                    var drawingColor = System.Drawing.Color.FromArgb(mediaColor.A, mediaColor.R, mediaColor.G, mediaColor.B);

                    var symbol = await CHaRenderer.SetSymbol(defaultSymbol!, size, System.Drawing.ColorTranslator.ToOle(drawingColor));
                    // 定义一个唯一值样式
                    var uniqVals = new List<CIMUniqueValue>();
                    var uniqVal = new CIMUniqueValue();
                    // The breaker value is trimmed before it becomes the match value, so stray
                    // whitespace in the theme does not stop a match.
                    uniqVal.FieldValues = new string[] { CHaStrHandle.StrTrim(theme.Breakers[i].Break) };
                    uniqVals.Add(uniqVal);

                    var valCls = new CIMUniqueValueClass()
                    {
                        Values = uniqVals.ToArray(),
                        Label = theme.Breakers[i].Label,
                        Visible = true, Editable = true,
                        Symbol = new CIMSymbolReference() { Symbol = symbol }
                    };

                    vClsLst.Add(valCls);
                }

                // With UseDefaultSymbol set, features whose value matches no class are still drawn
                // with the default symbol under "All other values".
                var cimUniqueVal = new CIMUniqueValueRenderer()
                {
                    Fields = new string[] { theme.Field },
                    Groups = new CIMUniqueValueGroup[] {
                    new CIMUniqueValueGroup
                    {
                        Heading = string.IsNullOrEmpty(theme.Heading)? theme.Field: theme.Heading,
                        Classes = vClsLst.ToArray()
                    } },
                    UseDefaultSymbol = true,
                    DefaultLabel = "All other values",
                    DefaultSymbol = new CIMSymbolReference { Symbol = defaultSymbol },

                };

                string expression = "$feature['" + fldName + "']";

                var valExpress = new CIMExpressionInfo()
                {
                    Expression = expression,
                    Title = fldName


                };

                // The Arcade expression is attached alongside Fields, both pointing at the theme
                // field.
                cimUniqueVal.ValueExpressionInfo = valExpress;
                geoFeatureLayer?.SetRenderer(cimUniqueVal);
            }

            return true;

        }


        /// <summary>
        /// Add label to the layer
        /// </summary>
        private async Task<bool> AddLabel(CriticalityTheme theme, FeatureLayer geoFeatureLayer)
        {


            // Labelling needs both a theme and a layer and a field name; otherwise it reports
            // false.
            if (theme is null || geoFeatureLayer is null)
                return false;

            if (string.IsNullOrEmpty(theme.Field))
                return false;

            // javascript formatting, toFixed rounds to the nearest 
            var cimFeatLayer = geoFeatureLayer.GetDefinition() as CIMFeatureLayer;
            // Only the first label class of the layer's CIM definition is rewritten; a layer with
            // none gets no labels and false.
            var labelClss = cimFeatLayer.LabelClasses.ToList()!;

            var cimLabelCls = labelClss.FirstOrDefault();
            if (cimLabelCls is null)
                return false;

            // DecimalPlacement is nullable, so null fails the ">= 0" test just as a negative value
            // does, and the system default decimal places are used instead.
            int placement = theme.DecimalPlacement >= 0 ? theme.DecimalPlacement.Value : Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetSysLong((int)syscall.SYSCALL_GET_SYSTEM_DPLACE);

            string field = theme.Field;
            // Missing prefix or suffix become empty strings so the expression text never contains
            // "None".
            var surfix = theme.Surfix == null ? "" : theme.Surfix;
            var prefix = theme.Prefix == null ? "" : theme.Prefix;
            string expression = string.Empty;
            if (theme.DataFormat == XDBFieldType.DB_FIELD_TYPE_DECIMAL)
            {
                // For decimal fields a Python FindLabel function blanks null values and formats
                // the rest to the chosen decimals. With placement 2, prefix "Q=", suffix " L/s"
                // and value 3.14159 the label is "Q=3.14 L/s".
                expression = "def FindLabel([" + field + "]):\r\n" +
                             "  if [" + field + "] is None:\r\n" +
                             "    return ''\r\n" +
                             "  else:\r\n" +
                             "    num = \'{:." + placement.ToString() + "f}\'.format(float([" + field + "]))\r\n" +
                             "    return \'" + prefix + "\' + num +  \'" + surfix + "\'";
            }
            else
            {
                // Other formats join prefix, raw field value and suffix with no formatting.
                expression = $"def FindLabel([{field}]):\r\n" +
                             $"  return '{prefix}' + [{field}] + '{surfix}'";
            }

            cimLabelCls.Expression = expression;
            cimLabelCls.ExpressionEngine = LabelExpressionEngine.Python;
            // The edited class is written back into the definition, which is then applied to the
            // layer before labels are switched on.
            cimFeatLayer.LabelClasses = labelClss.ToArray();

            geoFeatureLayer.SetDefinition(cimFeatLayer);
            geoFeatureLayer.SetLabelVisibility(true);



            return true;
        }

        /// <summary>
        /// Clears every criticality layer from the active view's map, which may differ from the
        /// focus map used by UpdateMap.
        /// </summary>
        public async override Task RemoveAllDisplay()
        {
            Map map = MapView.Active?.Map ;
            if (map is null)
                return;


            await QueuedTask.Run(() =>
            {
                // remove Exist group-layer
                var displayGroupLayer = CHaLayerSrv.GetGroupLayer(map, sGroupLayerName: "Hydraulic Reference", createNew: true);
                if (displayGroupLayer is null)
                    return;

                // remove Layers
                displayGroupLayer
                    .GetLayersAsFlattenedList().ToList()
                    .ForEach(l =>
                    {
                        displayGroupLayer.RemoveLayer(l);
                        l = null;
                    });


                // remove group-layer
                map?.RemoveLayer(displayGroupLayer);
            });
        }

        public async override Task<bool> RemoveDisplay(int elmType)
        {
            // Defers to the base class's removal for this element type.
            return await base.RemoveDisplay(elmType);
        }


        /// <summary>
        /// Proposes equal-interval upper bounds between the field's minimum and maximum in the
        /// criticality feature class.
        /// </summary>
        public async override Task<double[]> GetClassBreakArray(int elemType, int category, string field, int breakCount)
        {
            double[] breaks = null;

            // A break count below 1 returns null; an empty feature class or a missing field
            // returns an empty array.
            if (breakCount < 1)
                return breaks;

            string featClsName = CHaSrvCriticalityAnalysis.Instance.GetCriticalityFeatureClassName(elemType);

            double min = 0;
            double max = 0;
            try
            {
                return await QueuedTask.Run(async () =>
                {
                    bool isFloadDataType = false;
                    int dplace;
                    using var geodatabase = await CHaProGeoDBSrv.GetFileGeodatabase(CHaPrjSrv.GetPrjDBPath() + "\\Map", "Reference");
                    using var featClss = geodatabase.OpenDataset<FeatureClass>(featClsName);
                    using var featClassDef = featClss.GetDefinition();
                    if (featClss.GetCount() == 0 || featClassDef.FindField(field) < 0)
                    {
                        return new double[0];
                    }

                    IReadOnlyList<Field> fields = featClassDef.GetFields();

                    var fld = fields.First(f => f.Name.ToUpper() == field.ToUpper());
                    // Integer and small-integer fields round their breaks to whole numbers; every
                    // other type uses the system decimal places.
                    isFloadDataType = fld.FieldType== ArcGIS.Core.Data.FieldType.Integer || fld.FieldType == ArcGIS.Core.Data.FieldType.SmallInteger;

                    var statsDesc = new StatisticsDescription(fld, new List<StatisticsFunction>() { StatisticsFunction.Maximum, StatisticsFunction.Minimum });
                    var tableStatsDesc = new TableStatisticsDescription(new List<StatisticsDescription>() { statsDesc });
                    // One statistics pass gives both the minimum and the maximum of the field.
                    var tableStatsRes = featClss.CalculateStatistics(tableStatsDesc).First();
                    if (tableStatsRes != null)
                    {
                        min = tableStatsRes.StatisticsResults.First().Min;
                        max = tableStatsRes.StatisticsResults.First().Max;
                    }

                    dplace = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetSysLong((int)syscall.SYSCALL_GET_SYSTEM_DPLACE);
                    breaks = new double[breakCount];
                    for (int i = 0; i < breakCount; i++)
                    {
                        // Each bound is min + (i+1)·(max−min)/breakCount, so the last equals max.
                        // With min 0, max 100 and 4 breaks this yields 25, 50, 75, 100.
                        breaks[i] = Math.Round(min + (i + 1) * (max - min) / breakCount, isFloadDataType? 0:dplace);
                    }
                    return breaks;
                });

            }
            catch (Exception ex)
            {
                // On an exception the caller gets breaks, which is null unless the array was
                // already allocated.
                return breaks;
            }
        }

       
        /// <summary>
        /// Collects the field's distinct non-empty values as strings, in the order the cursor
        /// returns them. It blocks the caller until the queued work finishes, because it reads
        /// .Result.
        /// </summary>
        public override object[] GetUniqueValueArray(int elemType, int category, string field, XDBFieldType dataType)
        {
            IList<string> valList;

            object[] breaks = null;
            string featClsName = CHaSrvCriticalityAnalysis.Instance.GetCriticalityFeatureClassName(elemType);
            try
            {
                CHaStrHandle strHandle = new CHaStrHandle();
                valList = new List<string>();

                return QueuedTask.Run<object[]>(async () =>
                {
                    using var geodatabase = await CHaProGeoDBSrv.GetFileGeodatabase(CHaPrjSrv.GetPrjDBPath() + "\\Map", "Reference");
                    using var featClss = geodatabase.OpenDataset<FeatureClass>(featClsName);
                    using var featClassDef = featClss.GetDefinition();
                    // A field the feature class lacks yields null, since breaks is still unset.
                    if (featClassDef.FindField(field) < 0)
                    {
                        return breaks;
                    }
                    
                    // The query asks the database for distinct, non-null values of the field in
                    // the feature class.
                    var queryDef = new QueryDef
                    {
                        Tables = featClsName,
                        WhereClause = field + " IS NOT NULL",   // Where conditions 
                        SubFields = "DISTINCT " + field         // The fields to be extracted
                    };

                    // Query Row
                    using RowCursor valCursor = geodatabase.Evaluate(queryDef, false);
                    {
                        // Traverse the result set and write attribute values to the array
                        while (valCursor.MoveNext())
                        {
                            var val = valCursor.Current[field];
                            if (val is not null)
                            {
                                string strVal = val.ToString() ?? "";

                                // Values that are empty after ToString are skipped, and a string
                                // already collected is not added twice.
                                if (!string.IsNullOrEmpty(strVal) && !valList.Contains(strVal))
                                {
                                    valList.Add(strVal);

                                }
                            }
                        }
                    }


                    // Create an array of specified size
                    breaks = new object[valList.Count];

                    // assignment
                    for (int i = 0; i < valList.Count; i++)
                    {
                        breaks[i] = valList[i];
                    }

                    return breaks;

                }).Result;
            }
            catch (Exception ex)
            {
                // Failures, which .Result surfaces as an AggregateException, come back as null
                // unless the array was already built.
                return breaks;
            }
        }

   
    }
}
