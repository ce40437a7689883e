/*
 * Applies thematic rendering and labels to map layers from a settings dictionary keyed by layer
 * name. UpdateMap finds the active map, then handles each entry in turn. For each one it matches
 * the element type, joins the element's DBF table to its feature class on MOID = ID, and calls
 * AddRenderer and then AddLabel. AddRenderer sets a MOTYPE display filter and picks a renderer by
 * data type: class breaks for Float fields, unique values for the rest. Both renderers take their
 * value expression from ConfigureRenderExpression, which can turn MOTYPE codes into the break
 * constants. All CIM definition reads and writes run inside QueuedTask.Run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.Common.Interfaces;
using static Obvebex.DataAccess.DBConst;
using static Obvebex.HaSrvReg.CHaBase;
using Obvebex.HaTools;
using ZentaRio.HaServices;
using Microsoft.VisualBasic;
using Map = ArcGIS.Desktop.Mapping.Map;

namespace ZentaRio.HaMapSrv.MapDisplay.Strategies;

/// <summary>
/// Map display strategy that hands the settings to LegacyMapDisplay and also keeps its own
/// reference, which UpdateMap walks.
/// </summary>
public class LegacyMapDisplayGeoProcessing : LegacyMapDisplay
{
    #region Private Fields

    /// <summary>
    /// Keys are layer names. Each value must be an IDictionary&lt;string, object&gt; (it is cast
    /// directly) holding "renderSetting", "dataBag" and "textSymbol" entries.
    /// </summary>
    private IDictionary<string, object> _settingDict;

    #endregion Private Fields

    #region Public Constructors

    /// <summary>
    /// The same dictionary instance goes to the base class and into _settingDict, so entries are
    /// shared, not copied.
    /// </summary>
    public LegacyMapDisplayGeoProcessing(IDictionary<string, object> setting) : base(setting)
    {
        _settingDict = setting;
    }

    #endregion Public Constructors

    #region Public Methods

    /// <summary>
    /// Returns false when no application or map can be found, or when a join table, the table
    /// itself or the joined field is missing for an entry. That early return also stops the entries
    /// after it. Otherwise it returns true, even if every entry was skipped by a continue.
    /// </summary>
    public override async Task<bool> UpdateMap()
    {
        bool returnValue = false;

        returnValue = false;
        // Without the host application there is no map to render, so the method stops at once.
        IHaApplication pBase = CHaMapBaseSrv.Instance.AoApp;
        if (pBase == null)
        {
            return (false);
        };

        // The focus map comes first. If it is null, the first open map pane's map is used, and the
        // method stops only when neither exists.
        Map pActiveMap = pBase.FocusMap;
        if (pActiveMap == null)
        {
            IMapPane pane = FrameworkApplication.Panes.OfType<IMapPane>().FirstOrDefault();
            if (pane == null || pane.MapView == null || pane.MapView.Map == null)
            {
                return (returnValue);
            }
            else
            {
                pActiveMap = pane.MapView.Map;
            }
        };

        // The loop variable is the layer-name key, and it is used as a name in the lines below.
        foreach (var _ in _settingDict.Keys)
        {
            int nElmType = -1;
            // Starts at -1, so a layer name that gives no type fails the 0–5 range check below.
            nElmType = CHaModelSrv.Instance.GetElmTypeFromLayerName(_);
            var oDict = (IDictionary<string, object>)_settingDict[_];
            // Entries missing either key are skipped without a message. So are entries whose
            // values fail the as-casts at the next two lines.
            if (oDict.ContainsKey("renderSetting") && oDict.ContainsKey("dataBag"))
            {
                var oRenderSetting = oDict["renderSetting"] as CHaRenderSetting;
                var datBag = oDict["dataBag"] as CHaDataBag;
                if (oRenderSetting != null && datBag != null)
                {
                    // Only element types 0 through 5 are rendered. For example, a type of 6 or -1
                    // moves on to the next entry.
                    if (nElmType < 0 || nElmType > 5)
                    {
                        continue;
                    }

                    // The setting must belong to the same element type as its key's layer. A
                    // mismatch skips the entry instead of rendering the wrong layer.
                    if (nElmType != oRenderSetting.m_nElmType)
                    {
                        continue;
                    }

                    FeatureLayer pGeoFeatureLayer = null;
                    // The data bag is indexed by the render setting's field name. The breaker it
                    // returns supplies the field name, data type, breaks, sizes, colors and labels
                    // used in the steps below.
                    CHaDataBreaker oDataBreaker = (CHaDataBreaker)datBag.Item(oRenderSetting.m_sField);
                    if (oDataBreaker == null)
                    {
                        continue;
                    }
                    // The layer is looked up by element type in the resolved map, not by the
                    // settings key.
                    Layer pLayer = CHaModelBaseSrv.Instance.GetLayerByElmType(pActiveMap, nElmType);

                    if (pLayer == null)
                    {
                        continue;
                    }
                    // This is a direct cast, so a layer that is not a FeatureLayer throws here
                    // instead of giving null.
                    pGeoFeatureLayer = (FeatureLayer)pLayer;
                    if (pGeoFeatureLayer == null)
                    {
                        return returnValue;
                    }

                    int joinTableType;
                    // Source type 1 always joins the runtime table. Other sources are decided by
                    // the field name.
                    if (oRenderSetting.m_nSrcType == 1)// 來自海象solver runtime join
                    {
                        joinTableType = (int)CHaXDBSrv.HYDTableInfo.HYARUNTIME;
                    }
                    else
                    {
                        // IndexOf(...) + 1 > 0 is the same as the substring being present. A field
                        // such as "HYD_PRESSURE" or "DEMAND" uses the HYD table, and "DIAMETER"
                        // uses the GIS table.
                        if (oRenderSetting.m_sField.IndexOf("HYD") + 1 > 0 || oRenderSetting.m_sField.IndexOf("DEMAND") + 1 > 0)
                        {
                            joinTableType = (int)CHaXDBSrv.HYDTableInfo.HYD;
                        }
                        else
                        {
                            joinTableType = (int)CHaXDBSrv.HYDTableInfo.GIS;
                        }
                    }

                    // A negative table-info index ends the whole update with false, so later
                    // entries are not processed.
                    int nJoinTableInfo = CHaXDBSrv.Instance.GetJoinTableInfo(joinTableType, nElmType);
                    if (nJoinTableInfo < 0)
                    {
                        return (returnValue);
                    }
                    // The table name is used at the DBF path step below to build the full path of
                    // the table to join.
                    string sJoinTableName = CHaXDBSrv.Instance.GetTableNameByTableInfo(nJoinTableInfo); // Join Table || WaterElement_h, HydImpedance_h ...
                    CHaStrHandle h = new CHaStrHandle();
                    // The field name is passed through AfterFirstToken with "." only when a dot
                    // appears after the first character. An unqualified name is used as it is.
                    string sField = oDataBreaker.name;
                    if(oDataBreaker.name.IndexOf('.') > 0)
                    {
                        sField = h.AfterFirstToken(sField, ".");
                    }
                    // The table is opened only to confirm that the joined field exists. It is
                    // reset and released on every path before the join.
                    Obvebex.DataAccess.XDBTable m = CHaXDBSrv.Instance.OpenTableEx(nJoinTableInfo, -999, -999);
                    if (m == null)
                    {
                        return returnValue;
                    }
                    // A missing field aborts the update with false, because the join and renderer
                    // would otherwise point at a column that is not there.
                    int nJoinFieldPos = m.FindField(sField);
                    if (nJoinFieldPos < 0)
                    {
                        m.Reset();
                        m = null;
                        return returnValue;
                    }
                    m.Reset(); m = null;
                    // Join Table Exist
                    string sJoinTableFullPath = CHaPrjSrv.GetPrjDBPath() + "\\" + sJoinTableName + ".DBF"; // HYD/WaterElement_h.DBF, HYD/HydImpedance_h.DBF fullpath
                    // This indexer throws if the entry has no "textSymbol" key. A null value is
                    // allowed and falls back to the layer's own text symbol.
                    var pTxtSym = oDict["textSymbol"] as CIMSymbol;
                    if (pTxtSym == null)
                    {
                        // Reads the symbol from the layer before the renderer changes it.
                        pTxtSym = await CHaSrvRendererBase.Instance.GetLayerTextSymbolEx(pGeoFeatureLayer);
                    }
                    // outputFeatureClassName : WaterElement
                    string outputFeatureClassName = CHaModelBaseSrv.Instance.ElmType2LayerName(nElmType);
                    // The table name is upper-cased. If it matches the feature class name, "_h" is
                    // added so the joined field qualifiers can be told apart. For example, "PIPE"
                    // joined onto "Pipe" becomes "PIPE_h", and that name is also passed to
                    // AddRenderer for its expressions.
                    string sJoinTableName2 = Path.GetFileNameWithoutExtension(sJoinTableFullPath).ToUpper();
                    if (sJoinTableName2.Equals(outputFeatureClassName.ToUpper()))
                    {
                        sJoinTableName2 += "_h";
                    }

                    //join the new subtype table with the geodatabase
                    await CHaFeatureTblSrv.JoinGeodatabaseTable(outputFeatureClassName, "MOID",
                                                                        sJoinTableFullPath, sJoinTableName2, "ID");

                    // Add Renderer
                    if (await AddRenderer(oRenderSetting, pGeoFeatureLayer, oDataBreaker, sJoinTableName2))
                    {
                        // Labels are changed only when AddRenderer reports success. When it fails,
                        // the layer's current labels are left as they are.
                        if (oRenderSetting.m_bShowLabel)
                        {
                            if (pTxtSym == null)
                            {
                                // Both the stored symbol and the layer's symbol may be missing, so
                                // a default text symbol is built as a last resort.
                                pTxtSym = SymbolFactory.Instance.ConstructTextSymbol();
                            }
                            await AddLabel(oRenderSetting, pGeoFeatureLayer, oDataBreaker, pTxtSym);
                        }
                        else
                        {
                            // Turning visibility off keeps the label classes unchanged, so a later
                            // run can turn them back on.
                            await QueuedTask.Run(() => pGeoFeatureLayer.SetLabelVisibility(false));
                        }
                    }
                    // The redraw runs whether or not rendering succeeded. It uses MapView.Active,
                    // which may differ from the map resolved earlier.
                    await QueuedTask.Run(() =>
                    {
                        MapView.Active.Invalidate(pLayer, MapView.Active.Extent);
                    });
                }
            }
        }


        // Reaching here means no step aborted, even if some entries were skipped.
        return true;
    }
    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Sets the MOTYPE display filter and then calls the renderer for the field's data type. It
    /// returns true once that renderer returns, even if the renderer caught and ignored its own
    /// exception. Exceptions raised here are logged, and the method returns false.
    /// </summary>
    private async Task<bool> AddRenderer(CHaRenderSetting oSetting, FeatureLayer oGeoFeatureLayer, CHaDataBreaker oDataBreaker, string sJoinTableName = "")
    {
        bool returnValue = false;
        try
        {
            int nElmType = oSetting.m_nElmType;
            if (oDataBreaker == null)
            {
                return returnValue;
            }

            if (oGeoFeatureLayer == null)
            {
                return returnValue;
            }

            // The breaker's DataType decides the renderer: Float uses class breaks, and every
            // other type uses unique values.
            XDBFieldType nDataType = (XDBFieldType)oDataBreaker.DataType;
            // This element-type symbol is the base that each class symbol is derived from. Without
            // it, no renderer is built.
            var pSym = CHaMapSrv.Instance.SrvRenderer.DefaultSymbol(nElmType);
            if (pSym == null)
            {
                return returnValue;
            }

            CHaStrHandle s = new CHaStrHandle();
            string sField = oDataBreaker.name;
            // Only GIS-sourced fields have their qualifier passed through AfterFirstToken. Other
            // sources keep the breaker name as it is.
            if (oSetting.m_nSrcType == (int)CHaXDBSrv.HYDTableInfo.GIS)
            {
                sField = s.AfterFirstToken(sField, ".");
            }

            // When inactive elements are hidden, features with MOTYPE 2 are filtered out of the
            // display.
            if (!CHaMapSrv.Instance.SrvRenderer.m_bShowInactive)
            {
                await QueuedTask.Run(async () =>
                    {
                        string typeFldName = string.Empty;
                        // On a joined feature class, MOTYPE must be qualified with the original
                        // class name, so that name is read here. If the feature class is null, the
                        // layer's data source is reset instead, and the plain name "MOTYPE" is
                        // used.
                        using (var pFeatCls = oGeoFeatureLayer.GetFeatureClass())
                        {
                            if (pFeatCls == null)
                            {
                                CHaMapBaseSrv.Instance.ResetElmLayerDataSource(oGeoFeatureLayer, CHaModelBaseSrv.Instance.LayerName2IDType(oGeoFeatureLayer.Name));
                            }
                            if (pFeatCls != null && pFeatCls.IsJoinedTable())
                            {
                                using (FeatureClass pOrgFeatCls = await CHaLayerSrv.GetOriginalFeatureClass(pFeatCls))
                                {
                                    typeFldName = pOrgFeatCls.GetName();
                                }
                            }
                        }

                        // 新增 definition query 條件過濾器，只 ACTIVE 與 DEMAND
                        CIMFeatureLayer lyrDefn = ((Layer)oGeoFeatureLayer).GetDefinition() as CIMFeatureLayer;

                        // Only the first display filter is created or overwritten. Any other
                        // filters already in the array stay as they are.
                        lyrDefn.EnableDisplayFilters = true;
                        CIMDisplayFilter searchFilter;
                        if (lyrDefn.DisplayFilters == null || lyrDefn.DisplayFilters.Length == 0)
                        {
                            searchFilter = new CIMDisplayFilter();
                            lyrDefn.DisplayFilters = new[] { searchFilter };
                        }
                        else
                        {
                            searchFilter = lyrDefn.DisplayFilters[0];
                        }
                        // Example: an original class "WaterElement" gives the clause
                        // "WaterElement.MOTYPE <> 2", and an unjoined layer gives "MOTYPE <> 2".
                        if (typeFldName.Length > 0)
                        {
                            typeFldName += ".MOTYPE";
                        }
                        else
                        {
                            typeFldName = "MOTYPE";
                        }
                        searchFilter.WhereClause = typeFldName + " <> 2";
                        (oGeoFeatureLayer).SetDefinition(lyrDefn);
                    });
            }
            else
            {

                // When inactive elements are shown, display filters are turned off, but the stored
                // filters stay in the definition.
                await QueuedTask.Run(() =>
                {
                    CIMFeatureLayer pCIMFeatureLayer = ((Layer)oGeoFeatureLayer).GetDefinition() as CIMFeatureLayer;
                    pCIMFeatureLayer.EnableDisplayFilters = false;
                    oGeoFeatureLayer.SetDefinition(pCIMFeatureLayer);
                });
            }

            // For Float fields, exceptions from building the class breaks are ignored here, so
            // AddRenderer still goes on to report success.
            if (nDataType == XDBFieldType.Float)
            {

                try
                {
                    await CBManualBreaks(oGeoFeatureLayer, oDataBreaker, sField, pSym, sJoinTableName);
                }
                catch (Exception e1)
                {
                }
            }
            else
            {
                // Unique-value rendering runs outside the inner try, so its failures come back
                // through the outer handler.
                await CBManualUniqeValueRenderer(oGeoFeatureLayer, oDataBreaker, sField, pSym, sJoinTableName);
            }

            returnValue = true;
            return (returnValue);
        }
        catch (Exception ex)
        {
            CMsgSrv.SysMsg("AddRenderer: " + ex.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.HTALOG, MsgBoxStyle.Information, false, true, "");
        }

        return (returnValue);
    }

    /// <summary>
    /// Virtual so that a subclass can change labeling. Everything runs on one QueuedTask. It
    /// returns false when the runtime join DBF is missing or an exception occurs, and in those
    /// cases the label classes may be left unchanged.
    /// </summary>
    protected virtual async Task<bool> AddLabel(CHaRenderSetting oSetting, FeatureLayer oGeoFeatureLayer, CHaDataBreaker oDataBreaker, CIMSymbol pTxtSym)
    {
        return await QueuedTask.Run(() =>
        {
            bool returnValue = false;

            try
            {
                returnValue = false;

                XDBFieldType nDataType = (XDBFieldType)oDataBreaker.DataType;

                string sExpRightArg = oDataBreaker.name;

                // Only the first label class is edited. If the layer has none, l is null and the
                // exception is logged.
                CIMFeatureLayer lyrDefn = ((Layer)oGeoFeatureLayer).GetDefinition() as CIMFeatureLayer;
                List<CIMLabelClass> labelClassList = lyrDefn.LabelClasses.ToList();
                CIMLabelClass l = labelClassList.FirstOrDefault();
                if (pTxtSym != null)
                {
                    l.TextSymbol = pTxtSym.MakeSymbolReference();
                }

                // The system decimal-place setting becomes FormatNumber's digit count in the Float
                // expressions.
                int dotNumber = SysCallSrv.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace);

                string surfix = "";
                string prefix = "";

                // Despite its name, joinTableType holds the runtime table-info index. Its path,
                // without an extension, is checked on disk and used to qualify HYD field names.
                int joinTableType = CHaXDBSrv.Instance.GetJoinTableInfo((int)CHaXDBSrv.HYDTableInfo.HYARUNTIME, oSetting.m_nElmType);
                string joinTableName = CHaXDBSrv.Instance.GetTablePath(joinTableType);

                // GIS fields always get the breaker's suffix. Other sources get it only when the
                // breaker's Unit flag is set.
                if (oSetting.m_nSrcType == (int)CHaXDBSrv.HYDTableInfo.GIS)
                {
                    surfix = oDataBreaker.Surfix;
                }
                else
                {
                    if (oDataBreaker.Unit)
                    {
                        surfix = oDataBreaker.Surfix;
                    }
                }

                prefix = oDataBreaker.Prefix;

                // Labeling needs the runtime DBF. If it is missing, the method returns before any
                // label class is changed.
                if (!File.Exists(joinTableName + ".DBF"))
                {
                    return false;
                }

                // HYD-sourced field names are qualified with the runtime table's file name. For
                // example, a path ending in "Junction" and the field "PRESSURE" give
                // "Junction.PRESSURE".
                if (oSetting.m_nSrcType == (int)CHaXDBSrv.HYDTableInfo.HYD)// 來自海象solver runtime join
                {
                    sExpRightArg = Path.GetFileNameWithoutExtension(joinTableName) + "." + sExpRightArg;
                }

                // The check is case-insensitive, but Replace changes every dot in the original
                // string. So "JUNCTION.PRESSURE" becomes "JUNCTION_H.PRESSURE", matching the "_h"
                // suffix given to joined tables.
                if (sExpRightArg.ToUpper().Contains("JUNCTION.") || sExpRightArg.ToUpper().Contains("PIPE.") ||
                        sExpRightArg.ToUpper().Contains("PUMP.") || sExpRightArg.ToUpper().Contains("TANK.") ||
                        sExpRightArg.ToUpper().Contains("VALVE."))
                {
                    sExpRightArg = sExpRightArg.Replace(".", "_H.");
                }

                string sExpression;

                // Float labels use a VBScript FindLabel function. A null value makes no label.
                // Otherwise the label is prefix, the number formatted to dotNumber decimals, then
                // suffix. For example, prefix "P=", suffix " m", dotNumber 2 and the value 12.3456
                // give "P=12.35 m".
                if (nDataType == XDBFieldType.Float)
                {
                    l.ExpressionEngine = LabelExpressionEngine.VBScript;

                    // In domain-only mode the function also takes the layer-qualified MOTYPE. It
                    // exits, so no label is drawn, unless MOTYPE is 1.
                    if (CHaMapSrv.Instance.SrvRenderer.m_bRenderDomainOnly)
                    {
                        sExpression = "Function FindLabel ([" + sExpRightArg + "],[" + oGeoFeatureLayer.Name + ".MOTYPE])" + Environment.NewLine;
                        sExpression = sExpression + "If IsNull([" + sExpRightArg + "]) or [" + oGeoFeatureLayer.Name + ".MOTYPE]<>1 then Exit Function" + Environment.NewLine;
                        sExpression = sExpression + "FindLabel =\"" + prefix + "\" &  FormatNumber([" + sExpRightArg + "]," + dotNumber.ToString() + ") & \"" + surfix + "\"" + Environment.NewLine;
                        sExpression += "End Function";
                    }
                    else
                    {
                        sExpression = "Function FindLabel ([" + sExpRightArg + "])" + Environment.NewLine;
                        sExpression = sExpression + "If IsNull([" + sExpRightArg + "]) then Exit Function" + Environment.NewLine;
                        sExpression = sExpression + "FindLabel =\"" + prefix + "\" &  FormatNumber([" + sExpRightArg + "]," + dotNumber.ToString() + ") & \"" + surfix + "\"" + Environment.NewLine;
                        sExpression += "End Function";
                    }
                    l.Expression = sExpression;
                }
                else
                {
                    l.ExpressionEngine = LabelExpressionEngine.VBScript;

                    // Non-Float values are shown unformatted, without prefix or suffix. The plain
                    // case is just the bracketed field name, and the domain-only case adds the
                    // same MOTYPE = 1 check.
                    if (CHaMapSrv.Instance.SrvRenderer.m_bRenderDomainOnly)
                    {
                        sExpression = "Function FindLabel ([" + sExpRightArg + "],[" + oGeoFeatureLayer.Name + ".MOTYPE])" + Environment.NewLine;
                        sExpression = sExpression + "If [" + oGeoFeatureLayer.Name + ".MOTYPE]<>1 then Exit Function" + Environment.NewLine;
                        sExpression = sExpression + "FindLabel = [" + sExpRightArg + "]" + Environment.NewLine;
                        sExpression += "End Function";
                    }
                    else
                    {
                        sExpression = "[" + sExpRightArg + "]";
                    }

                    l.Expression = sExpression;
                }

                var mapDefn = ArcGIS.Desktop.Mapping.MapView.Active.Map.GetDefinition();

                var mapDefn2 = mapDefn.GeneralPlacementProperties;

                // Element types 5 and above take line placement, and lower types take point
                // placement. The same split is repeated for Maplex placement further down.
                if (oSetting.m_nElmType >= 5)
                {
                    CIMStandardLineLabelPosition lineLabelPosition = new CIMStandardLineLabelPosition();

                    lineLabelPosition.Above = false;
                    lineLabelPosition.Parallel = true;

                    // Options are 0 on the line, 1 above and 2 below. Any other value keeps the
                    // parallel, not-above defaults.
                    switch (oSetting.m_nLinePlaceOption)
                    {
                        case 0:
                            lineLabelPosition.OnTop = true;
                            break;

                        case 1:
                            lineLabelPosition.Above = true;
                            break;

                        case 2:
                            lineLabelPosition.Below = true;
                            break;

                        default:
                            break;
                    }

                    // The offset applies to line labels only. Point labels get no offset from the
                    // setting.
                    l.StandardLabelPlacementProperties.LineLabelPosition = lineLabelPosition;

                    l.StandardLabelPlacementProperties.LineOffset = oSetting.m_nYOffSet;
                }
                else
                {
                    // Every priority is first zeroed, and then only the chosen position is set to
                    // 1, so labels go in that one spot. An option outside 0–7 leaves all
                    // priorities at zero.
                    var placement = new CIMStandardPointPlacementPriorities();

                    placement.AboveCenter = 0;
                    placement.AboveLeft = 0;
                    placement.AboveRight = 0;
                    placement.BelowCenter = 0;
                    placement.BelowLeft = 0;
                    placement.BelowRight = 0;
                    placement.CenterLeft = 0;
                    placement.CenterRight = 0;

                    switch (oSetting.m_nPointPlaceOption)
                    {
                        case 0:
                            placement.AboveLeft = 1;
                            break;

                        case 1:
                            placement.AboveCenter = 1;
                            break;

                        case 2:
                            placement.AboveRight = 1;
                            break;

                        case 3:
                            placement.CenterRight = 1;
                            break;

                        case 4:
                            placement.BelowRight = 1;
                            break;

                        case 5:
                            placement.BelowCenter = 1;
                            break;

                        case 6:
                            placement.BelowLeft = 1;
                            break;

                        case 7:
                            placement.CenterLeft = 1;
                            break;

                        default:
                            break;
                    }

                    l.StandardLabelPlacementProperties.PointPlacementPriorities = placement;
                    l.StandardLabelPlacementProperties.PointPlacementMethod = StandardPointPlacementMethod.AroundPoint;
                }

                // One label per feature, so a multipart feature does not get repeated labels.
                l.StandardLabelPlacementProperties.NumLabelsOption = StandardNumLabelsOption.OneLabelPerFeature;

                //total labeling
                l.MaplexLabelPlacementProperties.ThinDuplicateLabels = false;

                // Maplex gets the same option codes. Line option 0 centres the label on the line,
                // and 1 and 2 offset it above or below, using m_nYOffSet as the primary offset.
                if (oSetting.m_nElmType >= 5)
                {
                    switch (oSetting.m_nLinePlaceOption)
                    {
                        case 0:
                            l.MaplexLabelPlacementProperties.LinePlacementMethod = MaplexLinePlacementMethod.CenteredStraightOnLine;
                            l.MaplexLabelPlacementProperties.ConstrainOffset = MaplexConstrainOffset.NoConstraint;
                            break;

                        case 1:
                            l.MaplexLabelPlacementProperties.LinePlacementMethod = MaplexLinePlacementMethod.OffsetStraightFromLine;
                            l.MaplexLabelPlacementProperties.ConstrainOffset = MaplexConstrainOffset.AboveLine;
                            break;

                        case 2:
                            l.MaplexLabelPlacementProperties.LinePlacementMethod = MaplexLinePlacementMethod.OffsetStraightFromLine;
                            l.MaplexLabelPlacementProperties.ConstrainOffset = MaplexConstrainOffset.BelowLine;
                            break;

                        default:
                            break;
                    }

                    l.MaplexLabelPlacementProperties.PrimaryOffset = oSetting.m_nYOffSet;
                }
                else
                {
                    // Point options 0–7 run clockwise from northwest through north, east and south
                    // to west, matching the Standard priorities set above.
                    switch (oSetting.m_nPointPlaceOption)
                    {
                        case 0:
                            l.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.NorthwestOfPoint;
                            break;

                        case 1:
                            l.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.NorthOfPoint;
                            break;

                        case 2:
                            l.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.NortheastOfPoint;
                            break;

                        case 3:
                            l.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.EastOfPoint;
                            break;

                        case 4:
                            l.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.SoutheastOfPoint;
                            break;

                        case 5:
                            l.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.SouthOfPoint;
                            break;

                        case 6:
                            l.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.SouthwestOfPoint;
                            break;

                        case 7:
                            l.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.WestOfPoint;
                            break;

                        default:
                            break;
                    }
                }

                // The edited label class is written back as an array, and SetDefinition applies
                // the whole layer definition together with the labels.
                lyrDefn.LabelClasses = labelClassList.ToArray();
                oGeoFeatureLayer.SetDefinition(lyrDefn);

                oGeoFeatureLayer.SetLabelVisibility(true);

                returnValue = true;
                return (returnValue);
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg("AddLabel: " + e.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.HTALOG, MsgBoxStyle.Information, false, true, "");
            }

            return (returnValue);
        });
    }
    /// <summary>
    /// Builds a class-breaks renderer from the breaker's numeric breaks, then adds Active and,
    /// optionally, Inactive classes on top. Any exception is caught and ignored, and the layer
    /// keeps its current renderer.
    /// </summary>
    private async Task CBManualBreaks(FeatureLayer featureLayer, CHaDataBreaker oDataBreaker, string sField, CIMSymbol pSym, string sJoinTableName = "")
    {
        await QueuedTask.Run(async () =>
                                {
                                    try
                                    {
                                        // https://pro.arcgis.com/en/pro-app/latest/sdk/concepts/snippets/developer-guide-renderers-controlling-and-modifying-renderers.htm#ESRI_SECTION1_EF6F734AECD74E04B4856FFFAE01EFE1
                                        // Define the renderer breaks
                                        List<CIMClassBreak> listClassBreaks = new List<CIMClassBreak>();
                                        // Counts the breaker labels that name statuses rather than
                                        // numeric classes. This decides how many of the breaker's
                                        // trailing entries are left out of the numeric loop.
                                        int nDomainCount = oDataBreaker.BreakLabel.Where(l => l.ToUpper() == "ACTIVE" || l.ToUpper() == "DOMAIN" || l.ToUpper() == "INACTIVE").Count();
                                        int nRealCount = 0;

                                        if (nDomainCount > 0)
                                        {
                                            // With status labels present, the last one or two
                                            // breaker entries are dropped. For example, a break
                                            // count of 7 with inactive shown gives 5 numeric
                                            // classes, and with inactive hidden it gives 6.
                                            nRealCount = CHaMapSrv.Instance.SrvRenderer.m_bShowInactive ? oDataBreaker.GetBreakCount() - 2 : oDataBreaker.GetBreakCount() - 1;
                                        }
                                        else
                                        {
                                            nRealCount = oDataBreaker.GetBreakCount();
                                        }

                                        CIMClassBreak pCIMClassBreak;

                                        for (int i = 0; i < nRealCount; i++)
                                        {
                                            pCIMClassBreak = new CIMClassBreak();
                                            // The last numeric class is always capped at
                                            // DOMAIN_BREAK - 1, whatever its stored break, so the
                                            // Active class can start right above it. When only one
                                            // class exists, i == 0 is checked first, so it keeps
                                            // Break[0].
                                            if (i == 0)
                                            { pCIMClassBreak.UpperBound = (double)((object[])oDataBreaker.Break)[i]; }
                                            else if (i == nRealCount - 1) { pCIMClassBreak.UpperBound = DOMAIN_BREAK - 1; } // Domain
                                            else { pCIMClassBreak.UpperBound = (double)((object[])oDataBreaker.Break)[i]; }
                                            // Sizes, colors and labels are indexed by the same i
                                            // as the breaks, so the breaker arrays must be at
                                            // least nRealCount long.
                                            double pSize = oDataBreaker.Size[i];
                                            CIMSymbol pNewSymbol = await Obvebex.Common.Core.CHaRenderer.SetSymbol(pSym, pSize, oDataBreaker.Color[i]);
                                            pCIMClassBreak.Symbol = pNewSymbol.MakeSymbolReference();
                                            pCIMClassBreak.Label = oDataBreaker.BreakLabel[i];
                                            listClassBreaks.Add(pCIMClassBreak);
                                        }

                                        CIMClassBreak pDomainCIMClassBreak = null;
                                        CIMClassBreak pInactiveCIMClassBreak = null;

                                        // Status classes are added only when the layer name maps
                                        // to an element type, because their default symbols depend
                                        // on it.
                                        int nElmType = CHaModelBaseSrv.Instance.LayerName2IDType(featureLayer.Name);
                                        if (nElmType >= 0)
                                        {
                                            // With inactive shown, Active ends at DOMAIN_BREAK and
                                            // Inactive at MAX_BREAK. Expression values equal to
                                            // DOMAIN_BREAK therefore fall into Active, just above
                                            // the last numeric class. Without inactive, one Active
                                            // class reaches MAX_BREAK.
                                            if (CHaMapSrv.Instance.SrvRenderer.m_bShowInactive)
                                            {
                                                pDomainCIMClassBreak = new CIMClassBreak();
                                                pDomainCIMClassBreak.UpperBound = DOMAIN_BREAK;
                                                pCIMClassBreak = pDomainCIMClassBreak;
                                                pCIMClassBreak.Symbol = new CIMSymbolReference() { Symbol = await CHaMapSrv.Instance.SrvRenderer.GetDefaultSymbol(nElmType, (int)CHaXDBSrv.XGeoElmStatus.Active) };
                                                pDomainCIMClassBreak.Label = "Active";
                                                listClassBreaks.Add(pDomainCIMClassBreak);

                                                pInactiveCIMClassBreak = new CIMClassBreak();
                                                pInactiveCIMClassBreak.UpperBound = MAX_BREAK;
                                                pCIMClassBreak = pInactiveCIMClassBreak;
                                                pCIMClassBreak.Symbol = new CIMSymbolReference() { Symbol = await CHaMapSrv.Instance.SrvRenderer.GetDefaultSymbol(nElmType, (int)CHaXDBSrv.XGeoElmStatus.Inactive) };
                                                pInactiveCIMClassBreak.Label = "Inactive";
                                                listClassBreaks.Add(pInactiveCIMClassBreak);
                                            }
                                            else
                                            {
                                                pDomainCIMClassBreak = new CIMClassBreak();
                                                pDomainCIMClassBreak.UpperBound = MAX_BREAK;
                                                pCIMClassBreak = pDomainCIMClassBreak;
                                                pCIMClassBreak.Symbol = new CIMSymbolReference() { Symbol = await CHaMapSrv.Instance.SrvRenderer.GetDefaultSymbol(nElmType, (int)CHaXDBSrv.XGeoElmStatus.Active) };
                                                pDomainCIMClassBreak.Label = "Active";
                                                listClassBreaks.Add(pDomainCIMClassBreak);
                                            }
                                        }

                                        string sExpRightArg = ConfigureRenderExpression(featureLayer, sJoinTableName, sField);

                                        // The expression is declared Numeric because class breaks
                                        // compare values against the double upper bounds.
                                        CIMExpressionInfo valueExpressionInfo = new CIMExpressionInfo() { Expression = sExpRightArg, Title = sField, ReturnType = ArcGIS.Core.CIM.ExpressionReturnType.Numeric };

                                        // The Quantile method is set, but the breaks listed here
                                        // are explicit. MIN_BREAK is the lower edge of the first
                                        // class, and the heading falls back to the field name.
                                        CIMClassBreaksRenderer pRenderer = new CIMClassBreaksRenderer()
                                        {
                                            ClassBreakType = ClassBreakType.GraduatedColor,
                                            ClassificationMethod = ClassificationMethod.Quantile,
                                            Heading = string.IsNullOrEmpty(oDataBreaker.Heading) ? sField : oDataBreaker.Heading,

                                            MinimumBreak = MIN_BREAK,
                                            Breaks = listClassBreaks.ToArray(),
                                            ValueExpressionInfo = valueExpressionInfo
                                        };

                                        featureLayer.SetRenderer(pRenderer);
                                    }
                                    catch (Exception e)
                                    { }
                                });

        return;
    }

    /// <summary>
    /// Builds one unique-value class per breaker entry, matched on the trimmed Break2 value as a
    /// string. Values with no matching class are drawn with the base symbol under "All other
    /// values". Exceptions are caught and ignored.
    /// </summary>
    private async Task CBManualUniqeValueRenderer(FeatureLayer featureLayer, CHaDataBreaker oDataBreaker, string sField, CIMSymbol pSym, string sJoinTableName = "")
    {
        await QueuedTask.Run(async () =>
                                {
                                    try
                                    {
                                        var classList = new List<CIMUniqueValueClass>();

                                        int nCount = oDataBreaker.GetBreakCount();
                                        for (int i = 0; i < nCount; i++)
                                        {
                                            // The GetSize result is replaced straight away by the
                                            // breaker's size, and the symbol is rebuilt from the
                                            // size and color at index i.
                                            double size = pSym.GetSize();
                                            size = oDataBreaker.Size[i + 1 - 1];
                                            CIMSymbol pNewSymbol = await Obvebex.Common.Core.CHaRenderer.SetSymbol(pSym, size, oDataBreaker.Color[i + 1 - 1]);

                                            //Create a value for each case
                                            var values = new List<CIMUniqueValue>();
                                            values.Add(new CIMUniqueValue()
                                            {
                                                FieldValues = new string[] { CHaStrHandle.StrTrim(((object[])oDataBreaker.Break2)[i]) }
                                            });

                                            //Create a new Unique value class with your label and symbol
                                            classList.Add(new CIMUniqueValueClass()
                                            {
                                                Values = values.ToArray(),
                                                Label = oDataBreaker.BreakLabel[i + 1 - 1],
                                                Visible = true,
                                                Editable = true,
                                                //Create a new symbol reference with your new symbol
                                                Symbol = new CIMSymbolReference() { Symbol = pNewSymbol }
                                            });
                                        }

                                        // Fields holds the full breaker name, while the value
                                        // expression set further down uses the possibly stripped
                                        // sField and join qualifier.
                                        var renderer = new CIMUniqueValueRenderer
                                        {
                                            Fields = new string[] { oDataBreaker.name }
                                        };

                                        // Break2, BreakLabel, Size and Color are all read at index
                                        // i, so each array must hold at least GetBreakCount()
                                        // entries.
                                        var group = new CIMUniqueValueGroup();
                                        // Even if we do not have a header, something needs to be set, otherwise the default will be applied, which will disable the field chooser control
                                        group.Heading = string.IsNullOrEmpty(oDataBreaker.Heading) ? oDataBreaker.name : oDataBreaker.Heading;
                                        group.Classes = classList.ToArray();
                                        renderer.Groups = new CIMUniqueValueGroup[] { group };

                                        renderer.UseDefaultSymbol = true;
                                        renderer.DefaultLabel = "All other values";
                                        renderer.DefaultSymbol = new CIMSymbolReference() { Symbol = pSym };

                                        string sExpRightArg = ConfigureRenderExpression(featureLayer, sJoinTableName, sField);
                                        CIMExpressionInfo valueExpressionInfo = new CIMExpressionInfo() { Expression = sExpRightArg, Title = sField };
                                        renderer.ValueExpressionInfo = valueExpressionInfo;

                                        featureLayer?.SetRenderer(renderer);
                                    }
                                    catch (Exception e)
                                    { }
                                });

    }


    #endregion Private Methods

    /// <summary>
    /// Builds the Arcade value expression shared by both renderers. With no join table name it
    /// returns just the bare field, for example "$feature['FLOW']".
    /// </summary>
    private string ConfigureRenderExpression(FeatureLayer featureLayer, string sJoinTableName, string sField)
    {

        string sExpRightArg = "$feature['" + sField + "']";
        if (string.IsNullOrEmpty(sJoinTableName))
        {
            return sExpRightArg;
        }

        // Domain-only mode gives the joined value only for MOTYPE 1, ACTIVE_BREAK for 0 and
        // INACTIVE_BREAK for 2. Any other MOTYPE returns no value. MOTYPE is qualified with the
        // layer name, for example "$feature['Pipe.MOTYPE']".
        if (CHaMapSrv.Instance.SrvRenderer.m_bRenderDomainOnly)
        {
            sExpRightArg = "var motype = $feature['" + featureLayer.Name + ".MOTYPE']; "
            + "\r\nvar field = $feature['" + sJoinTableName + "." + sField + "']; "
            + "\r\nif (motype == 1) { return field; } "
            + "\r\n else if (motype == 0) { return " + ACTIVE_BREAK.ToString() + "; } "
            + "\r\nelse if (motype == 2) { return " + INACTIVE_BREAK.ToString() + "; }";
        }
        else
        {
            // Highlight mode does the opposite: MOTYPE 1 becomes DOMAIN_BREAK, 2 becomes
            // INACTIVE_BREAK, and everything else keeps the field value. With class breaks,
            // DOMAIN_BREAK lands in the Active class.
            if (CHaMapSrv.Instance.SrvRenderer.m_bHighlightDomain)
            {
                sExpRightArg = "var motype = $feature['" + featureLayer.Name + ".MOTYPE']; "
                    + "\r\nvar field = $feature['" + sJoinTableName + "." + sField + "']; "
                    + "\r\nif (motype == 1) { return " + DOMAIN_BREAK.ToString() + "; } "
                    + "\r\nelse if (motype == 2) { return " + INACTIVE_BREAK.ToString() + "; } "
                    + "\r\nelse { return field; }";
            }
            else
            {
                // Without either mode the joined field is read directly. For example, join
                // "PIPE_h" and field "FLOW" give "$feature['PIPE_h.FLOW']".
                sExpRightArg = "$feature['" + sJoinTableName + "." + sField + "']";
            }
        }

        return sExpRightArg;
    }

}
