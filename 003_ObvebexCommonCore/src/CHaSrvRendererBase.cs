/*
 * Builds ArcGIS Pro renderers and labels for network element layers, and saves or loads their
 * display options in an INI file. UpdateMapOld joins a result DBF to an element layer on MOID =
 * ID. AddRenderer then hides MOTYPE 2 features when inactive ones are off and hands off to
 * CBManualBreaks for double fields or to CBManualUniqeValueRenderer otherwise, after which
 * AddLabel writes a VBScript label. Both renderers read values through ConfigureRenderExpression,
 * whose MOTYPE sentinels land in fixed Active and Inactive classes. Public option fields are the
 * state these steps share, and a separate Flow Direction layer draws arrows from a joined
 * DIRECTION field.
 */
using System;
using System.Collections.Generic;
using Obvebex.HaSrvReg;
using Obvebex.Common.Core.Classes;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Framework.Contracts;
using MapView = ArcGIS.Desktop.Mapping.MapView;
using System.Linq;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using System.Threading.Tasks;
using Obvebex.Common.Interfaces;
using System.Drawing;
using System.IO;
using System.Text;
using Microsoft.VisualBasic;
using ArcGIS.Core.Internal.CIM;
using static Obvebex.Common.Core.CHaMapBaseSrv;


namespace Obvebex.Common.Core
{
    /// <summary>
    /// Rendering options live in public fields that the methods below read from this instance, or
    /// from a passed renderer in IDLabeling, so they must be set before a render call. Layer and
    /// CIM edits are wrapped in QueuedTask.Run because ArcGIS Pro only allows layer definitions to
    /// be read and written on its main CIM thread.
    /// </summary>
    public class CHaSrvRendererBase : CHaBase
    {
        //class 인스턴스를 공유 접속변수로 처리
        private static CHaSrvRendererBase m_Instance = null;

        /// <summary>
        /// Both arrays are indexed by element type value, and the accessors below index them
        /// directly, so an unallocated array or an out-of-range type throws. GetDefaultSymbol,
        /// AddRenderer and the colour and size helpers all start from the m_pDefaultSymbol entries.
        /// </summary>
        protected CIMUniqueValueRenderer[] m_pDefaultRenderer;
        protected CIMSymbol[] m_pDefaultSymbol;

        /*** Labeling INFO ***/
        protected CIMSymbol m_pNodeTxtSymbol = null;
        protected CIMSymbol m_pPipeTxtSymbol = null;

        /*** Renderer Option ***/
        public CHaRenderSetting[] m_RenderSetting;
        public int m_nElmType;
        public int m_nSrcType = 0;
        public int m_nRendererMethod = 0; //    0 = Single Symbol, 1 = Graduated Color
        public int m_nFromColor = 0;
        public int m_nToColor = 0;
        public double m_rFromSymSize = 0;
        public double m_rToSymSize = 0;
        public string m_sField;

        public bool m_bShowFlowDirection = false;
        public bool m_bApplyFlowDirectionDomain = false;
        public bool m_bShowLabel = false;
        public int m_nLinePlaceOption = (int)CHaConstData.RENDER_LABEL_LINE_OPTION.ON_TOP;
        public int m_nPointPlaceOption;
        /// <summary>
        /// Used as both the Standard LineOffset and the Maplex PrimaryOffset for line labels when
        /// IDLabelingEx is given this instance as the renderer.
        /// </summary>
        public double m_nYOffSet = 0.0;
        public int m_nClass = 0;

        /// <summary>
        /// m_nDomainColor and m_nInactiveColor hold OLE colour integers; GetDefaultSymbol decodes
        /// them with ColorTranslator.FromOle, so 255 is pure red and 16711680 is pure blue.
        /// </summary>
        public int m_nDomainColor = 0; // Active Color
        public int m_nHighlightColor = 0;
        public int m_nInactiveColor = 0;

        /// <summary>
        /// When true, CBManualBreaks reserves two trailing breaks (Active and Inactive) and
        /// AddRenderer switches display filters off. When false, only one trailing Active break is
        /// reserved and a display filter hides MOTYPE 2 features.
        /// </summary>
        public bool m_bShowInactive = false;

        /// <summary>
        /// Read by ConfigureRenderExpression, where it makes MOTYPE 1 features return DOMAIN_BREAK
        /// instead of their field value, so they draw with the Active class symbol rather than a
        /// data class.
        /// </summary>
        public bool m_bHighlightDomain = false;
        public bool m_bHighLighInactive = false;

        //Element Highlighting Config
        public int m_nPointHighlightingSymbol = 0;
        public int m_nPointHighlightingColor = 0;
        public double m_rPointHighlightingSize = 0;
        public int m_nLineHighlightingColor = 0;
        public int m_nPolyHighLightingColor = 0;
        /// <summary>
        /// Flow arrow glyph size. SetFlowDirectionRenderers rounds it with Convert.ToInt32, which
        /// rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        public double m_rSymSizeArrow = 0;

        /// <summary>
        /// Changes three outputs: the Arcade value expression, the VBScript label expression (only
        /// MOTYPE 1 is labelled), and the flow layer's definition expression (MOTYPE = 1).
        /// </summary>
        public bool m_bRenderDomainOnly = false;

        public bool m_bShowStatusSymbol = false;
        public int m_nStatusColor = 0;

        /*** FLOW ANIMATION RENDERING VARIABLE ***/
        public Boolean FlowAniOn { get; set; }
        public int FlowAniBreakCount { get; set; }
        public double[] FlowAniCutOffFlow { get; set; }
        public double[] FlowAniSymbolSize { get; set; }
        public int[] FlowAniColor { get; set; }
        public double FlowAniSpacingDistance { get; set; }
        public double FlowAniDelayTime { get; set; }
        /// <summary>
        /// FlowAni Active Only
        /// </summary>
        public Boolean FlowAniDomain { get; set; }

        /// <summary>
        /// Sentinel values shared by CBManualBreaks and ConfigureRenderExpression. ACTIVE_BREAK and
        /// DOMAIN_BREAK are both 9999999.0, so either one lands in the class whose upper bound is
        /// DOMAIN_BREAK. INACTIVE_BREAK, 10000000.0, is above that but below MAX_BREAK, so it lands
        /// in the last class. Data classes end at DOMAIN_BREAK - 1.0 = 9999998.0 and start above
        /// MIN_BREAK, so field values must lie between -999999 and 9999998 to be classed as data.
        /// </summary>
        public readonly double MIN_BREAK = -999999.0;
        public readonly double MAX_BREAK = 99999999.0;
        public readonly double DOMAIN_BREAK = 9999999.0;
        public readonly double ACTIVE_BREAK = 9999999.0;
        public readonly double INACTIVE_BREAK = 10000000.0;

        public static CHaSrvRendererBase Instance { get => m_Instance; set => m_Instance = value; }

        /// <summary>
        /// The getters return the stored entry as is, which may be null. The setters store the
        /// passed reference, so later changes to that CIM object show through in the stored entry.
        /// </summary>
        public CIMUniqueValueRenderer DefaultRenderer(int nIndex) { return m_pDefaultRenderer[nIndex]; }
        public void SetDefaultRenderer(int nIndex, CIMUniqueValueRenderer Value) { m_pDefaultRenderer[nIndex] = Value; }
        public CIMSymbol DefaultSymbol(int nElmType) { return m_pDefaultSymbol[nElmType]; }
        public void SetDefaultSymbol(int nElmType, CIMSymbol Value) { m_pDefaultSymbol[nElmType] = Value; }

        /// <summary>
        /// Returns 0 for an empty slot, which is also the OLE value of black, so a caller cannot
        /// tell an empty slot from a black symbol.
        /// </summary>
        public int GetDefaultSymbolColor(int nElmType)
        {
            int nColor = 0;

            var psym = m_pDefaultSymbol[nElmType];

            if (psym != null)
            {
                nColor = GetSymbolColor(psym);
            }

            return nColor;
        }

        /// <summary>
        /// Returns 0 when the slot for the element type is empty, otherwise the size reported by
        /// GetSymbolSize.
        /// </summary>
        public double GetDefaultSymbolSize(int nElmType)
        {
            double result = 0;

            var psym = m_pDefaultSymbol[nElmType];

            if (psym != null)
            {
                result = GetSymbolSize(psym);
            }

            return result;
        }

        /// <summary>
        /// Expects the symbol's colour to be a CIMRGBColor. Its channels are packed as an OLE
        /// colour with red in the low byte, so (255, 128, 0) gives 255 + 128 * 256 = 33023; any
        /// transparency is dropped.
        /// </summary>
        public static int GetSymbolColor(CIMSymbol pSymbol)
        {
            var color = pSymbol.GetColor() as CIMRGBColor;

            System.Drawing.Color colorRGB = System.Drawing.Color.FromArgb((int)color.R, (int)color.G, (int)color.B);

            return ColorTranslator.ToOle(colorRGB);
        }


        /// <summary>
        /// Gives 0 for a null symbol, otherwise the size the Pro symbol extension reports for it.
        /// </summary>
        public static double GetSymbolSize(CIMSymbol pSymbol)
        {
            double result = 0;

            if (pSymbol is null)
                return result;

            result = pSymbol.GetSize();

            return result;
        }

        /// <summary>
        /// 아이템별 심볼 초기화
        /// </summary>
        /// <param name="nElmType"></param>
        /// <param name="nSymbolType">0=기본심볼,1=활성심볼,2=비활성심볼</param>
        /// <returns></returns>
        public async Task<CIMSymbol> GetDefaultSymbol(int nElmType, int nSymbolType)
        {
            // Works on the symbol returned by CHaRenderer.CopySymbol rather than on the stored
            // entry. For DOMAIN or INACTIVE it then passes a settings dictionary to
            // CHaRenderer.SetSymbol. The state colour has alpha 100, which is fully opaque on the
            // CIM 0 to 100 scale. CBManualBreaks calls this for its fixed Active and Inactive
            // classes.
            CIMSymbol pSymbol = null;

            await QueuedTask.Run(async () =>
            {
                CIMColor pColor = null;

                // Only DOMAIN and INACTIVE choose a colour; any other non-default type leaves
                // pColor null, and that null is still passed on as the Color setting.
                if (nSymbolType == (int)CHaConstData.COLOR_TYPE.DOMAIN)
                {
                    var DColor = ColorTranslator.FromOle(m_nDomainColor);

                    pColor = CIMColor.CreateRGBColor(DColor.R, DColor.G, DColor.B, 100.0);
                }
                else if (nSymbolType == (int)CHaConstData.COLOR_TYPE.INACTIVE)
                {
                    var DColor = ColorTranslator.FromOle(m_nInactiveColor);

                    pColor = CIMColor.CreateRGBColor(DColor.R, DColor.G, DColor.B, 100.0);
                }

                pSymbol = await CHaRenderer.CopySymbol(m_pDefaultSymbol[nElmType]);

                // DEFAULT_COLOR returns the plain copy with no settings applied.
                if (nSymbolType != (int)CHaConstData.COLOR_TYPE.DEFAULT_COLOR)
                {
                    Dictionary<string, object> dictSetting = new Dictionary<string, object>();

                    dictSetting.Add("Color", pColor);

                    switch (nElmType)
                    {
                        // Pumps take the state colour as their outline, with an opaque white fill
                        // and a 0.3 outline width. Valves do the same, except that in DOMAIN state
                        // the fill is white at alpha 70. Junctions and pipes get only the Color
                        // setting.
                        case (int)CHaConstData.ELEMENT_TYPE.PUMP:
                        case (int)CHaConstData.ELEMENT_TYPE.FPUMP:
                            dictSetting.Add("VecOutlineColor", pColor);
                            dictSetting.Add("VecOutlineFillColor", ColorFactory.Instance.WhiteRGB);
                            dictSetting.Add("VecOutlineWidth", 0.3);
                            break;

                        case (int)CHaConstData.ELEMENT_TYPE.VALVE:
                        case (int)CHaConstData.ELEMENT_TYPE.VALVE_BREAKER:
                            dictSetting.Add("VecOutlineColor", pColor);

                            if (nSymbolType == (int)CHaConstData.COLOR_TYPE.DOMAIN)
                                dictSetting.Add("VecOutlineFillColor", CIMColor.CreateRGBColor(255, 255, 255, 70));
                            else
                                dictSetting.Add("VecOutlineFillColor", ColorFactory.Instance.WhiteRGB);

                            dictSetting.Add("VecOutlineWidth", 0.3);

                            break;
                        case (int)CHaConstData.ELEMENT_TYPE.JUNCTION:
                            break;
                        case (int)CHaConstData.ELEMENT_TYPE.PIPE:
                            break;
                    }

                    await CHaRenderer.SetSymbol(pSymbol, dictSetting);
                }




            });

            return pSymbol;
        }
        /// <summary>
        /// 모든 객체의 라벨심볼을 지우고 반영한다.
        /// </summary>
        /// 
        public void ClearLabeling()
        {
            // Queues the node layers first without a refresh, then the pipe layer with a refresh.
            // QueuedTask runs queued work in order, so the single map refresh comes after both
            // groups are hidden.
            ClearLabels(true, false);
            ClearLabels(false, true);
        }
        /// <summary>
        /// 지정 객체의 라벨심볼을 지우고 반영 할것인지 대한 옵션
        /// </summary>
        /// <param name="bIsNode"></param>
        /// <param name="bRefresh"></param>
        public void ClearLabels(bool bIsNode, bool bRefresh)
        {

            // The queued work is not awaited, so the method returns before labels are hidden. The
            // node loop walks every type value from JUNCTION to PUMP, which relies on the node
            // types being numbered contiguously in that range, and it expects each one to resolve
            // to a FeatureLayer.
            QueuedTask.Run(() =>
            {
                Map pMap = MapSrv.GetAoFocusMap();

                if (pMap is null) return;

                if(bIsNode)
                {
                    for (int nElmType = (int)CHaConstData.ELEMENT_TYPE.JUNCTION; nElmType <= (int)CHaConstData.ELEMENT_TYPE.PUMP; nElmType++)
                    {
                        var pLayer = CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, nElmType) as FeatureLayer;
                        pLayer.SetLabelVisibility(false);
                    }
                }
                else
                {
                    // The pipe loop covers the single value PIPE, the same range IDLabeling uses.
                    for (int nElmType = (int)CHaConstData.ELEMENT_TYPE.PIPE; nElmType <= (int)CHaConstData.ELEMENT_TYPE.PIPE; nElmType++)
                    {
                        var pLayer = CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, nElmType) as FeatureLayer;
                        pLayer.SetLabelVisibility(false);
                    }
                }

                if (bRefresh)
                    CHaCommonMapUtl.RefreshMap();
            });
        }

        public void SetLayerTextSymbol(FeatureLayer pGeoLayer, CIMTextSymbol pTextSym)
        {
            
        }

        /// <summary>
        /// 해당 레이어의 라벨심볼을 가져온다.
        /// </summary>
        /// <param name="pMap"></param>
        /// <param name="sShapeFilePath"></param>
        /// <param name="sName"></param>
        /// <returns></returns>
        public async Task<CIMSymbol> GetLayerTextSymbol(Map pMap, string sShapeFilePath, string sName)
        {
            // Resolves the layer by data path and name through CHaLayerSrv.GetLayerPathMapIndex
            // and returns null for a negative index. The index is applied to pMap.Layers, so it
            // refers to the map's top-level layers; the symbol itself comes from
            // GetLayerTextSymbolEx.
            CIMSymbol pCIMSymbol = null;

            int nMapLayerIdx = await CHaLayerSrv.GetLayerPathMapIndex(pMap, sShapeFilePath, sName);

            if (nMapLayerIdx < 0) return pCIMSymbol;

            FeatureLayer pGeoFeatureLayer = pMap.Layers[nMapLayerIdx] as FeatureLayer;

            pCIMSymbol = await GetLayerTextSymbolEx(pGeoFeatureLayer);

            return pCIMSymbol;
        }

        /// <summary>
        /// 해당 레이어의 라벨심볼을 가져온다.
        /// </summary>
        /// <param name="pGeoLayer"></param>
        /// <returns></returns>
        public async Task<CIMSymbol> GetLayerTextSymbolEx(FeatureLayer pGeoLayer)
        {
            if (pGeoLayer is null) return null;


            // Returns the text symbol of the first label class in the layer's CIM definition, so
            // the layer is expected to have at least one label class.
            return await QueuedTask.Run(() =>
            {
                var layerDefinition = pGeoLayer.GetDefinition() as CIMFeatureLayer;
                List<CIMLabelClass> labelClasses = layerDefinition.LabelClasses.ToList();
                // Find a valid label class
                CIMLabelClass labelClass = labelClasses.FirstOrDefault();
                return labelClass.TextSymbol.Symbol;
            });


        }


        /// <summary>
        /// 해당 원소의 라벨을 대치한다.
        /// </summary>
        /// <param name="bIsNode"></param>
        /// <param name="oRenderer"></param>
        /// <param name="pSym"></param>
        public void IDLabeling(bool bIsNode, CHaSrvRendererBase oRenderer, CIMSymbol pSym)
        {
            // Applies pSym, and the placement options of oRenderer rather than this instance, to
            // the first label class of each node layer or of the pipe layer. bOk would stop the
            // loop after a false result, but IDLabelingEx always returns true, so every layer is
            // visited and RefreshMapEx runs whenever a focus map exists.
            Map pMap = MapSrv.GetAoFocusMap();

            if (pMap is null) return;

            bool bOk = true;


            if (bIsNode)
            {
                bOk = true;

                for (int nElmType = (int)CHaConstData.ELEMENT_TYPE.JUNCTION; nElmType <= (int)CHaConstData.ELEMENT_TYPE.PUMP; nElmType++)
                {
                    if (bOk)
                        bOk = IDLabelingEx(pMap, nElmType, oRenderer, pSym);
                }

            }
            else
            {
                for (int nElmType = (int)CHaConstData.ELEMENT_TYPE.PIPE; nElmType <= (int)CHaConstData.ELEMENT_TYPE.PIPE; nElmType++)
                {
                    if (bOk)
                        bOk = IDLabelingEx(pMap, nElmType, oRenderer, pSym);
                }
            }

            if (bOk)
                CHaCommonMapUtl.RefreshMapEx(false);
        }
        /// <summary>
        /// 라벨심볼을 대치한다
        /// </summary>
        /// <param name="pMap"></param>
        /// <param name="nElmType"></param>
        /// <param name="oRenderer"></param>
        /// <param name="pSym"></param>
        protected bool IDLabelingEx(Map pMap, int nElmType, CHaSrvRendererBase oRenderer, CIMSymbol pSym)
        {
            // Queues the label changes and returns true right away without awaiting them, so the
            // result does not reflect whether they were applied. The layer for nElmType and its
            // first label class are expected to exist.
            QueuedTask.Run(() =>
            {
                FeatureLayer pLayer = ModelSrv.GetLayerByElmType(pMap, nElmType) as FeatureLayer;

                CIMFeatureLayer pGeoFeatureLayerDef = pLayer.GetDefinition() as CIMFeatureLayer;

                // Get all the label classes from the layer definition.
                // A feature can have more than one label class 
                List<CIMLabelClass> labelClasses = pGeoFeatureLayerDef.LabelClasses.ToList();
                // Find a valid label class
                CIMLabelClass pLabelClass = labelClasses.FirstOrDefault();


                // Edits the first label class in place. The list holds the same objects as the
                // definition, and the array is written back and committed with SetDefinition at
                // the end.
                pLabelClass.TextSymbol.Symbol = pSym;
                pLabelClass.StandardLabelPlacementProperties.NumLabelsOption = ArcGIS.Core.CIM.StandardNumLabelsOption.OneLabelPerFeature;

                // IsNodeElm decides between line and point placement here, while AddLabel makes
                // the same choice by comparing the element type with PIPE.
                if (!ModelSrv.IsNodeElm(nElmType))
                {
                    // Above starts false and one flag is set from the option; a value outside
                    // ON_TOP, ABOVE and BELOW leaves the position as constructed.
                    CIMStandardLineLabelPosition linelabel = new CIMStandardLineLabelPosition();
                    linelabel.Above = false;
                    switch (oRenderer.m_nLinePlaceOption)
                    {
                        case (int)CHaConstData.RENDER_LABEL_LINE_OPTION.ON_TOP:
                            linelabel.OnTop = true;
                            break;

                        case (int)CHaConstData.RENDER_LABEL_LINE_OPTION.ABOVE:
                            linelabel.Above = true;
                            break;

                        case (int)CHaConstData.RENDER_LABEL_LINE_OPTION.BELOW:
                            linelabel.Below = true;
                            break;
                    }

                    pLabelClass.StandardLabelPlacementProperties.LineLabelPosition = linelabel;
                    pLabelClass.StandardLabelPlacementProperties.LineOffset = oRenderer.m_nYOffSet;

                    m_pNodeTxtSymbol = pSym;
                }
                else
                {
                    // A priority of 0 turns a position off in the Standard label engine, so
                    // zeroing all eight and setting one to 1 leaves a single allowed position
                    // around the point.
                    CIMStandardPointPlacementPriorities pointPriorities = new CIMStandardPointPlacementPriorities();

                    // RLPO_CENTER_CENTER, RLPO_NONE 처리가 미흡한 상태임(Node 에서는)

                    pointPriorities.AboveCenter = 0;
                    pointPriorities.AboveLeft = 0;
                    pointPriorities.AboveRight = 0;
                    pointPriorities.BelowCenter = 0;
                    pointPriorities.BelowLeft = 0;
                    pointPriorities.BelowRight = 0;
                    pointPriorities.CenterLeft = 0;
                    pointPriorities.CenterRight = 0;

                    switch (oRenderer.m_nPointPlaceOption)
                    {
                        case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_ABOVE_LEFT:
                            pointPriorities.AboveLeft = 1;
                            break;
                        case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_ABOVE_CENTER:
                            pointPriorities.AboveCenter = 1;
                            break;
                        case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_ABOVE_RIGHT:
                            pointPriorities.AboveRight = 1;
                            break;
                        case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_CENTER_RIGHT:
                            pointPriorities.CenterRight = 1;
                            break;
                        case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_BELOW_RIGHT:
                            pointPriorities.BelowRight = 1;
                            break;
                        case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_BELOW_CENTER:
                            pointPriorities.BelowCenter = 1;
                            break;
                        case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_BELOW_LEFT:
                            pointPriorities.BelowLeft = 1;
                            break;
                        case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_CENTER_LEFT:
                            pointPriorities.CenterLeft = 1;
                            break;
                    }
                    pLabelClass.StandardLabelPlacementProperties.PointPlacementPriorities = pointPriorities;
                    pLabelClass.StandardLabelPlacementProperties.PointPlacementMethod = ArcGIS.Core.CIM.StandardPointPlacementMethod.AroundPoint;

                    m_pPipeTxtSymbol = pSym;
                }

                // Standard and Maplex placement properties are both written so the chosen
                // placement holds whichever label engine the map uses. ThinDuplicateLabels set to
                // false stops Maplex from removing labels that repeat the same text.
                pLabelClass.MaplexLabelPlacementProperties.ThinDuplicateLabels = false;

                if (!ModelSrv.IsNodeElm(nElmType))
                {
                    // ON_TOP places labels straight along the line with no side constraint. ABOVE
                    // and BELOW use the centred perpendicular method held to one side, and
                    // PrimaryOffset takes the same Y offset as the Standard LineOffset.
                    switch (oRenderer.m_nLinePlaceOption)
                    {
                        case (int)CHaConstData.RENDER_LABEL_LINE_OPTION.ON_TOP:
                            pLabelClass.MaplexLabelPlacementProperties.LinePlacementMethod = MaplexLinePlacementMethod.OffsetStraightFromLine;
                            pLabelClass.MaplexLabelPlacementProperties.ConstrainOffset = MaplexConstrainOffset.NoConstraint;
                            break;
                        case (int)CHaConstData.RENDER_LABEL_LINE_OPTION.ABOVE:
                            pLabelClass.MaplexLabelPlacementProperties.LinePlacementMethod = MaplexLinePlacementMethod.CenteredPerpendicularOnLine;
                            pLabelClass.MaplexLabelPlacementProperties.ConstrainOffset = MaplexConstrainOffset.AboveLine;
                            break;
                        case (int)CHaConstData.RENDER_LABEL_LINE_OPTION.BELOW:
                            pLabelClass.MaplexLabelPlacementProperties.LinePlacementMethod = MaplexLinePlacementMethod.CenteredPerpendicularOnLine;
                            pLabelClass.MaplexLabelPlacementProperties.ConstrainOffset = MaplexConstrainOffset.BelowLine;
                            break;
                    }

                    pLabelClass.MaplexLabelPlacementProperties.PrimaryOffset = oRenderer.m_nYOffSet;
                }
                else
                {
                    // Maps each of the eight point options to the matching compass position, for
                    // example above left to NorthWest and below right to SouthEast. Any other
                    // value keeps the class's current Maplex method.
                    switch (oRenderer.m_nPointPlaceOption)
                    {
                        case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_ABOVE_LEFT:
                            pLabelClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.NorthWestOfPoint;
                            break;
                        case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_ABOVE_CENTER:
                            pLabelClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.NorthOfPoint;
                            break;
                        case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_ABOVE_RIGHT:
                            pLabelClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.NorthEastOfPoint;
                            break;
                        case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_CENTER_RIGHT:
                            pLabelClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.EastOfPoint;
                            break;
                        case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_BELOW_RIGHT:
                            pLabelClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.SouthEastOfPoint;
                            break;
                        case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_BELOW_CENTER:
                            pLabelClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.SouthOfPoint;
                            break;
                        case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_BELOW_LEFT:
                            pLabelClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.SouthWestOfPoint;
                            break;
                        case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_CENTER_LEFT:
                            pLabelClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.WestOfPoint;
                            break;
                    }
                }

                // Writing the list back and calling SetDefinition commits the edits;
                // SetLabelVisibility(true) then turns labels on even if ClearLabels had hidden
                // them.
                pGeoFeatureLayerDef.LabelClasses = labelClasses.ToArray();
                pLayer.SetDefinition(pGeoFeatureLayerDef);
                pLayer.SetLabelVisibility(true);

            });

            return true;
        }

        public void ResetRenderFields(bool bAddField)
        {

        }

        public void DrawMapGraph(Geometry pGeometry, CIMSymbol pSymbol, Map pMap)
        {



        }

        public void DrawMapGraph(Geometry pGeometry, CIMSymbol pSymbol, MapView pDisplay)
        {

        }

        public void DrawMapGraph2(Geometry pGeometry, CIMSymbol pSymbol, Map pMap)
        {
        }

        
        /// <summary>
        /// Looks up a named colour ramp in the project's "ArcGIS Colors" style and returns null if
        /// that style is not in the project or the search finds nothing. Style searches must run on
        /// the Pro main CIM thread, so call this inside QueuedTask.Run.
        /// </summary>
        public static CIMColorRamp GetColorRamp()
        {
            // Get the first style with the name "ArcGIS Colors"
            StyleProjectItem style = Project.Current.GetItems<StyleProjectItem>().FirstOrDefault(s => s.Name == "ArcGIS Colors");
            if (style == null)
                return null;

            // Search the style for color ramps with the search criteria "Heat Map 4 - Semitransparent"
            var items = StyleHelper.SearchColorRamps(style, "Heat Map 4 - Semitransparent");
            if (items == null || items.Count == 0)
                return null;

            // return the first match
            return items[0].ColorRamp;
        }

        /// <summary>
        /// Returns the name of the first visible field whose type passes IsNumericFieldType, or
        /// null when none does; numeric types other than the four listed there are skipped.
        /// </summary>
        public static string GetNumericField(FeatureLayer featureLayer)
        {
            //get the numeric field names
            return featureLayer.GetFieldDescriptions().FirstOrDefault(f => IsNumericFieldType(f.Type) && f.IsVisible)?.Name;
        }
        /// <summary>
        /// This method and GetDefinitionExpression below read from the CIM feature table of the
        /// layer definition. Both assume the definition is a CIMBasicFeatureLayer and should be
        /// called on the main CIM thread.
        /// </summary>
        public static string GetDisplayField(FeatureLayer featureLayer)
        {
            var def = featureLayer.GetDefinition() as CIMBasicFeatureLayer;
            var displayTable = def.FeatureTable;
            return displayTable.DisplayField;
        }
        public static string GetDefinitionExpression(FeatureLayer featureLayer)
        {
            var def = featureLayer.GetDefinition() as CIMBasicFeatureLayer;
            var displayTable = def.FeatureTable;
            return displayTable.DefinitionExpression;
        }
        public static bool IsNumericFieldType(FieldType type) =>
            type == FieldType.Double ||
            type == FieldType.Integer ||
            type == FieldType.Single ||
            type == FieldType.SmallInteger;

        /// <summary>
        /// Scans every row, since the where clause 1 = 1 matches all rows, and tracks the min and
        /// max after Convert.ToInt64, which rounds doubles to the nearest integer with halves to
        /// even. Values 3.0, 7.6 and 5.0 give ("3", "8"), and a layer with no rows gives ("-1",
        /// "-1").
        /// </summary>
        public static Tuple<string, string> GetFieldMinMax(FeatureLayer featureLayer, string fieldName)
        {
            var fields = featureLayer.GetTable().GetDefinition().GetFields();

            var queryFilter = new ArcGIS.Core.Data.QueryFilter() { WhereClause = "1 = 1" };

            using (var rowCursor = featureLayer.Search(queryFilter))
            {
                long fldVal = -1;
                long minVal = -1;
                long maxVal = -1;
                while (rowCursor.MoveNext())
                {
                    fldVal = Convert.ToInt64(rowCursor.Current[fieldName]);
                    if ((minVal > fldVal) || (minVal == -1))
                        minVal = fldVal;
                    if ((maxVal < fldVal) || (maxVal == -1))
                        maxVal = fldVal;
                }

                return new Tuple<string, string>(minVal.ToString(), maxVal.ToString());
            }
        }

        public async Task<bool> UpdateMapOld(CHaRenderSetting oSetting, CHaDataBag oDataBag, CIMSymbol pTxtSym)
        {
            // Main render path for one element type. It finds the focus map and the element layer,
            // picks and checks the join table, joins its DBF, then renders and labels. Returns
            // false when the setting, data bag, breaker for m_sField, map, layer or join table is
            // missing. Once the join and renderer steps have run it returns true, whatever
            // AddRenderer reported.
            bool bResult = false;
            bResult = false;

            if (oDataBag is null || oSetting is null) return false;
            if (string.IsNullOrEmpty(oSetting.m_sField)) return false;

            CHaDataBreaker oDataBreaker = oDataBag.Item(oSetting.m_sField) as CHaDataBreaker;

            if (oDataBreaker is null) return false;

            IHaApplication pApp = CHaMapBaseSrv.Instance.AoApp;

            if (pApp is null) return bResult;

            Map pMap = pApp.FocusMap;

            if (pMap is null) return bResult;

            int nElmType = oSetting.m_nElmType;
            Layer pLayer = CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, nElmType);

            if (pLayer is null) return bResult;


            FeatureLayer pGeoFeatureLayer = pLayer as FeatureLayer;

            if (pGeoFeatureLayer is null) return bResult;
            int nJoinTableType = 0;

            // Picks the join table kind: 2 for VARIABLE_SRC settings, 1 for fields whose name
            // contains HYD or DEMAND anywhere (IndexOf + 1 > 0 is the same as IndexOf >= 0), and 0
            // otherwise. The kind and the element type together select the table through
            // GetJoinTableInfo.
            if (oSetting.m_nSrcType == (int)CHaConstData.DATASRC.VARIABLE_SRC)
                nJoinTableType = 2;
            else if (oSetting.m_sField.IndexOf("HYD") + 1 > 0 || oSetting.m_sField.IndexOf("DEMAND") + 1 > 0)
                nJoinTableType = 1;

            int nJoinTableInfo = CHaXDBSrv.Instance.GetJoinTableInfo(nJoinTableType, nElmType);
            if (nJoinTableInfo < 0) return bResult;

            string tablename = CHaXDBSrv.Instance.GetTableNameByTableInfo(nJoinTableInfo);

            CHaStrHandle strHandle = new CHaStrHandle();

            //Join table's Fieldname
            string strfieldname = oDataBreaker.name;

            // A breaker name with a dot after its first character is reduced with AfterFirstToken
            // on "." before the field lookup; a name that starts with a dot is kept whole.
            if (oDataBreaker.name.IndexOf('.') > 0) strfieldname = strHandle.AfterFirstToken(strfieldname, ".");

            XDBTable table = CHaXDBSrv.Instance.OpenTableEx(nJoinTableInfo);

            if (table is null) return bResult;

            // The table is opened only to confirm that the field exists, and it is Reset and
            // released on both paths before the join.
            if (table.FindField(strfieldname) < 0)
            {
                table.Reset();
                table = null;
                return bResult;
            }

            table.Reset();
            table = null;

            // The DBF path is the project database folder plus the table name, so a table named T
            // gives <PrjDB>\T.DBF.
            string sJoinTableFullPath = CHaPrjSrv.GetPrjDBPath() + "\\" + tablename + ".DBF";

            // When no text symbol is passed, the layer's current label symbol is used. A default
            // text symbol is constructed later only if labels are shown and both are null.
            if (pTxtSym is null)
                pTxtSym = await GetLayerTextSymbolEx(pGeoFeatureLayer);

            string strLayerName = CHaModelBaseSrv.Instance.ElmType2LayerName(nElmType);
            string strJoinName = Path.GetFileNameWithoutExtension(sJoinTableFullPath).ToUpper();
            // If the join name equals the layer name, ignoring case, it gets an "_h" suffix, so
            // joined fields are qualified as NAME_h.FIELD; AddLabel rewrites
            // element-name-qualified fields with "_H." to match.
            if (strJoinName.Equals(strLayerName.ToUpper())) strJoinName = strJoinName + "_h";

            // Joins the DBF to the layer by matching the layer's MOID to the table's ID. The join
            // name becomes the qualifier that ConfigureRenderExpression puts in front of the
            // field.
            await CHaFeatureTblSrv.JoinGeodatabaseTable(strLayerName, "MOID", sJoinTableFullPath, strJoinName, "ID");

            bResult = await AddRenderer(oSetting, pGeoFeatureLayer, oDataBreaker, strJoinName);

            if (bResult)
            {
                if (oSetting.m_bShowLabel)
                {
                    if (pTxtSym is null)
                    {
                        pTxtSym = SymbolFactory.Instance.ConstructTextSymbol();
                    }

                    await AddLabel(oSetting, pGeoFeatureLayer, oDataBreaker, pTxtSym);
                }
                else
                {
                    await QueuedTask.Run(() =>
                    {
                        pGeoFeatureLayer.SetLabelVisibility(false);
                    });
                }
            }

            // Redraws the layer across the active view's current extent so the new renderer shows
            // up.
            await QueuedTask.Run(() =>
            {
                MapView.Active.Invalidate(pLayer, MapView.Active.Extent);
            });

            return true;
        }
        
        public async Task HideFlowDirectionLayer(Map pMap)
        {
            // The flow layer is identified by the Pipe feature class of the project's Map.gdb
            // together with the name "Flow Direction". Hiding keeps the layer and its join so
            // UpdateFlowDirectionLayer can reuse it, while RemoveFlowDirectionLayer below drops it
            // from the map.
            string sPrjDB = CHaPrjSrv.GetPrjDBPath();

            FeatureLayer pFeatureLayer = await CHaModelBaseSrv.Instance.GetFeatueLayerByFileName(pMap, sPrjDB + @"\Map\Map.gdb\Pipe", "Flow Direction");

            if (!(pFeatureLayer is null))
            {
                await QueuedTask.Run(() =>
                {
                    pFeatureLayer.SetVisibility(false);
                });
            }
        }


        public async Task RemoveFlowDirectionLayer(Map pMap)
        {
            string sPrjDB = CHaPrjSrv.GetPrjDBPath();

            FeatureLayer pFeatureLayer = await CHaModelBaseSrv.Instance.GetFeatueLayerByFileName(pMap, sPrjDB + @"\Map\Map.gdb\Pipe", "Flow Direction");

            if (!(pFeatureLayer is null))
            {
                await QueuedTask.Run(() =>
                {
                    pMap.RemoveLayer(pFeatureLayer);
                });
            }
        }

        protected async Task SynchronizeFlowDirectionData()
        {
            // Uses join table kind 2, the kind UpdateMapOld picks for VARIABLE_SRC, with element
            // type value 5, and returns quietly when no such table is registered. The join name is
            // the upper-case file name, with no "_h" suffix.
            int flowDirTblIndex = CHaXDBSrv.Instance.GetJoinTableInfo(2, 5);

            if (flowDirTblIndex < 0) return;

            string tablename = CHaXDBSrv.Instance.GetTableNameByTableInfo(flowDirTblIndex);

            string sJoinTableFullPath = CHaPrjSrv.GetPrjDBPath() + "\\" + tablename + ".DBF";

            string sJoinTableName = Path.GetFileNameWithoutExtension(sJoinTableFullPath).ToUpper();

            // Works on the active map view's map, so an active map view is required.
            await this.UpdateFlowDirectionLayer(MapView.Active.Map, sJoinTableFullPath, sJoinTableName);
        }

        protected async Task UpdateFlowDirectionLayer(Map pMap, string sJoinTablePath, string sJoinTableName)
        {
            string sPrjDB = CHaPrjSrv.GetPrjDBPath();

            //Flow Direction Layer
            FeatureLayer pFeatureLayer = await CHaModelBaseSrv.Instance.GetFeatueLayerByFileName(pMap, sPrjDB + @"\Map\Map.gdb\Pipe", "Flow Direction");


            // When the map has no flow layer, a feature layer is created from the Pipe class of
            // the project's file geodatabase at index 0, so it draws above the other layers. It is
            // named "Flow Direction" so the lookups above find it next time.
            if (pFeatureLayer is null)
            {
                await QueuedTask.Run(async () =>
                {
                    using (var dataStore = new Geodatabase(new FileGeodatabaseConnectionPath(new Uri(sPrjDB + @"\Map\Map.gdb"))))
                    {
                        using (var dbTable = dataStore.OpenDataset<FeatureClass>("Pipe"))
                        {
                            var flParams = new FeatureLayerCreationParams(dbTable)
                            {
                                MapMemberIndex = 0
                            };
                            pFeatureLayer = LayerFactory.Instance.CreateLayer<FeatureLayer>(flParams, MapView.Active.Map);
                            pFeatureLayer.SetName("Flow Direction");
                        }

                    }
                });
            }

            if (pFeatureLayer is null) return;

            // The renderer is replaced only when the join succeeds; the layer is made visible
            // either way, which also undoes HideFlowDirectionLayer.
            if (await CHaFeatureTblSrv.JoinGeodatabaseTable(pFeatureLayer, "MOID", sJoinTablePath, sJoinTableName, "ID", GeodatabaseType.DBFTable))
            {
                await this.SetFlowDirectionRenderers(pMap, pFeatureLayer);
            }

            await QueuedTask.Run(() =>
            {
                pFeatureLayer.SetVisibility(true);
            });
        }

        /// <summary>
        /// Builds a line symbol that draws one arrow glyph at the middle of each line, turned to
        /// follow the line: glyph 38 in blue when forward, glyph 166 in red when reversed, at size
        /// nSymSize. The glyph's own first symbol layer is treated as a CIMSolidStroke and given
        /// width 0.3 as its outline.
        /// </summary>
        protected static CIMLineSymbol CreateFlowArrowLineSymbol(bool bReverse, int nSymSize)
        {
            //Get the Hook character from ESRI Arrowhead
            //0 --> Normal Arrow
            //218 --> Line
            //216 --> Hook
            //166 --> Waved Arrow(좌)
            //38 ? Pointed Arrow
            CIMCharacterMarker characterMarker = SymbolFactory.Instance.ConstructMarker(bReverse ? 166 : 38, "ESRI Arrowhead",
                                                                                        "Regular", //Font Style
                                                                                        nSymSize, //size 
                                                                                        bReverse ? ColorFactory.Instance.RedRGB : ColorFactory.Instance.BlueRGB) as CIMCharacterMarker; 

            var stroke = (characterMarker.Symbol.SymbolLayers[0] as CIMSolidStroke);

            stroke.Width = 0.3;

            //And at the end create a line simbol made up of character markers. 
            CIMLineSymbol lineSymbol = SymbolFactory.Instance.ConstructLineSymbol(ColorFactory.Instance.BlueRGB, 2.0, SimpleLineStyle.Solid);

            //we want them to angle to the line
            CIMMarkerPlacementOnLine markerPlacement = new CIMMarkerPlacementOnLine()
            {
                AngleToLine = true,
                RelativeTo = PlacementOnLineRelativeTo.LineMiddle
            };

            //and modify the CIMMarker 
            characterMarker.MarkerPlacement = markerPlacement;

            //Replace the first symbol layer.
            (lineSymbol.SymbolLayers[0]) = characterMarker;

            return lineSymbol;
        }


        /// <summary>
        /// Replaces the layer's renderer with two unique value classes on PIPEOUT.DIRECTION: "1"
        /// draws the forward arrow and "-1" the reverse arrow. UseDefaultSymbol is false, so
        /// features with any other value, such as 0, are not drawn. The field name is fixed, so
        /// values match only when the join name is PIPEOUT. Returns false, unreported, if any step
        /// throws.
        /// </summary>
        private async Task<bool> SetFlowDirectionRenderers(Map pMap, FeatureLayer pFeatureLayer)
        {
            bool bResult = false;
            bResult = false;

            try
            {
                //Create the forward and backward arrow symbols
                CIMSymbol pSym = CreateFlowArrowLineSymbol(false, Convert.ToInt32(m_rSymSizeArrow));
                CIMSymbol pSymRever = CreateFlowArrowLineSymbol(true, Convert.ToInt32(m_rSymSizeArrow));

                // QueuedTask
                await QueuedTask.Run(() =>
                {
                    //Setup the unique value renderer
                    CIMUniqueValueRenderer uvrenderer = new CIMUniqueValueRenderer();

                    uvrenderer.Fields = new string[] { "PIPEOUT.DIRECTION" }; //The field names to use for this unique value renderer. 

                    //Setup the 2 unique value classes - each with the one "PIPEOUT.DIRECTION" value and the symbol reference to use.
                    List<CIMUniqueValueClass> listUniqueValueClasses = new List<CIMUniqueValueClass>();
                    var fldValue = new List<CIMUniqueValue>();
                    fldValue.Add(new CIMUniqueValue() { FieldValues = new string[] { "1" } });

                    CIMUniqueValueClass pUniqClass = new CIMUniqueValueClass()
                    {
                        Values = fldValue.ToArray(),
                        Label = "Forward",
                        Visible = true,
                        Editable = true,
                        Symbol = new CIMSymbolReference() { Symbol = pSym }
                    };
                    listUniqueValueClasses.Add(pUniqClass);




                    var fldValueRever = new List<CIMUniqueValue>();
                    fldValueRever.Add(new CIMUniqueValue() { FieldValues = new string[] { "-1" } });

                    CIMUniqueValueClass pUniqClassReverse = new CIMUniqueValueClass()
                    {
                        Values = fldValueRever.ToArray(),
                        Label = "Backward",
                        Visible = true,
                        Editable = true,
                        Symbol = new CIMSymbolReference() { Symbol = pSymRever }
                    };

                    listUniqueValueClasses.Add(pUniqClassReverse);

                    //Create the unique value group - CIMUniqueValueRenderer does allow for multiple groups put we don't need that for this task.
                    CIMUniqueValueGroup uvg = new CIMUniqueValueGroup();
                    uvg.Heading = "DIRECTION";  //A field name
                    uvg.Classes = listUniqueValueClasses.ToArray(); //Set the classes

                    uvrenderer.Groups = new CIMUniqueValueGroup[] { uvg };  //Only one group
                    uvrenderer.UseDefaultSymbol = false;

                    pFeatureLayer.SetRenderer(uvrenderer);
                });

                // Domain-only mode gives "MOTYPE = 1 AND MOTYPE <> 2", any other mode "MOTYPE <>
                // 2", so MOTYPE 2 pipes never get an arrow. MOTYPE is unqualified here, unlike the
                // joined-name form in AddRenderer's display filter.
                string strDef = string.Empty;

                if (m_bRenderDomainOnly)
                    strDef += "MOTYPE = 1";

                if (!string.IsNullOrEmpty(strDef))
                    strDef += " AND MOTYPE <> 2";
                else
                    strDef += "MOTYPE <> 2";

                await CHaLayerSrv.SetDefinitionExpression(pFeatureLayer, strDef);

                bResult = true;

                return bResult;
            }
            catch (Exception)
            {
            }

            return bResult;
        }

        /// <summary>
        /// Builds a manual graduated colour class breaks renderer from the data breaker and sets it
        /// on the layer inside the queued task. Data classes come first, then one or two fixed
        /// classes for the sentinels that ConfigureRenderExpression returns. Any exception is
        /// swallowed, and since SetRenderer is the last step, the previous renderer then stays.
        /// </summary>
        private async Task CBManualBreaks(FeatureLayer featureLayer, CHaDataBreaker oDataBreaker, string sField, CIMSymbol pSym, string sJoinTableName = "")
        {
            
            await QueuedTask.Run(async () =>
            {
                try
                {
                    List<CIMClassBreak> listClassBreaks = new List<CIMClassBreak>();

                    // Counts labels equal to ACTIVE, DOMAIN or INACTIVE in any case. If there are
                    // any, the trailing breaks are taken as those fixed classes and not copied:
                    // two are dropped when m_bShowInactive is set, one otherwise. For example, 6
                    // breaks ending in Active and Inactive with m_bShowInactive set give
                    // nRealCount 4.
                    int nBreakCountExceptDomain = oDataBreaker.BreakLabel.Where(l => l.ToUpper() == "ACTIVE" || l.ToUpper() == "DOMAIN" || l.ToUpper() == "INACTIVE").Count();



                    int nRealCount = 0;

                    if (nBreakCountExceptDomain > 0)
                    {
                        if (m_bShowInactive)
                            nRealCount = oDataBreaker.GetBreakCount() - 2;
                        else
                            nRealCount = oDataBreaker.GetBreakCount() - 1;
                    }
                    else
                    {
                        nRealCount = oDataBreaker.GetBreakCount();
                    }

                    int nBreakCount = oDataBreaker.GetBreakCount();


                    // Breaks
                    for (int i = 0; i < nRealCount; i++)
                    {
                        CIMClassBreak pCIMClassBreak = new CIMClassBreak();

                        // The first and middle data classes keep Break[i], but the last data class
                        // is stretched to DOMAIN_BREAK - 1.0 = 9999998.0, so every real value
                        // above the previous break falls into it. Breaks 10, 20, 30, 40 with
                        // nRealCount 4 give upper bounds 10, 20, 30 and 9999998. When nRealCount
                        // is 1 the i == 0 branch wins and the class ends at Break[0]. Each Break
                        // entry is unboxed as a double.
                        if(i == 0)
                            pCIMClassBreak.UpperBound = (double)((object[])oDataBreaker.Break)[i];
                        else if(i == nRealCount - 1)
                            pCIMClassBreak.UpperBound = DOMAIN_BREAK - 1.0;
                        else
                            pCIMClassBreak.UpperBound = (double)((object[])oDataBreaker.Break)[i];

                        //Size
                        double dSymSize = oDataBreaker.Size[i];

                        //Color
                        CIMSymbol pBreakSym = await CHaRenderer.SetSymbol(pSym, dSymSize, oDataBreaker.Color[i]);

                        pCIMClassBreak.Symbol = pBreakSym.MakeSymbolReference();
                        pCIMClassBreak.Label = oDataBreaker.BreakLabel[i];
                        listClassBreaks.Add(pCIMClassBreak);
                    }

                    CIMClassBreak pDomainCIMClassBreak = null;
                    CIMClassBreak pInactiveCIMClassBreak = null;
                    // The fixed classes need an element type from the layer name. If
                    // LayerName2IDType returns a negative value, no Active or Inactive class is
                    // added and sentinel values fall above every class.
                    int nElmType = CHaModelBaseSrv.Instance.LayerName2IDType(featureLayer.Name);

                    if (nElmType >= 0)
                    {

                        // With m_bShowInactive, Active ends at DOMAIN_BREAK with the default
                        // symbol and Inactive ends at MAX_BREAK with the inactive colour, so
                        // INACTIVE_BREAK (10000000) lands in Inactive. Otherwise one Active class
                        // runs up to MAX_BREAK and would also catch INACTIVE_BREAK, but in that
                        // mode AddRenderer's display filter already hides MOTYPE 2 features.
                        if (m_bShowInactive)
                        {
                            pDomainCIMClassBreak = new CIMClassBreak { UpperBound = DOMAIN_BREAK };
                            pDomainCIMClassBreak.Symbol = new CIMSymbolReference { Symbol = await GetDefaultSymbol(nElmType, (int)CHaConstData.COLOR_TYPE.DEFAULT_COLOR) };
                            pDomainCIMClassBreak.Label = "Active";
                            listClassBreaks.Add(pDomainCIMClassBreak);

                            pInactiveCIMClassBreak = new CIMClassBreak { UpperBound = MAX_BREAK };
                            pInactiveCIMClassBreak.Symbol = new CIMSymbolReference { Symbol = await GetDefaultSymbol(nElmType, (int)CHaConstData.COLOR_TYPE.INACTIVE) };
                            pInactiveCIMClassBreak.Label = "Inactive";
                            listClassBreaks.Add(pInactiveCIMClassBreak);

                        }
                        else
                        {
                            pDomainCIMClassBreak = new CIMClassBreak { UpperBound = MAX_BREAK };
                            pDomainCIMClassBreak.Symbol = new CIMSymbolReference { Symbol = await GetDefaultSymbol(nElmType, (int)CHaConstData.COLOR_TYPE.DEFAULT_COLOR) };
                            pDomainCIMClassBreak.Label = "Active";
                            listClassBreaks.Add(pDomainCIMClassBreak);
                        }
                    }

                    //Renderer Expression And String
                    //Attribute Table Calculate Value ex) LENGTH
                    string sRenderExpreString = ConfigureRenderExpression(featureLayer, sJoinTableName, sField);

                    // Values come from the Arcade expression rather than a field name, so joined
                    // fields and the MOTYPE sentinel mapping apply; the Numeric return type lets
                    // each value be compared with the break bounds.
                    CIMExpressionInfo pExpInfo = new CIMExpressionInfo()
                    {
                        Expression = sRenderExpreString,
                        Title = sField,
                        ReturnType = ExpressionReturnType.Numeric
                    };

                    // MinimumBreak is MIN_BREAK (-999999), the lower edge of the first class. The
                    // heading falls back to the field name when the breaker has none.
                    CIMClassBreaksRenderer uvrenderer = new CIMClassBreaksRenderer()
                    {
                        ClassBreakType = ClassBreakType.GraduatedColor,
                        ClassificationMethod = ClassificationMethod.Manual,
                        Heading = string.IsNullOrEmpty(oDataBreaker.Heading) ? sField : oDataBreaker.Heading,
                        MinimumBreak = MIN_BREAK,
                        Breaks = listClassBreaks.ToArray(),
                        ValueExpressionInfo = pExpInfo
                    };

                    featureLayer.SetRenderer(uvrenderer);
                }
                catch (Exception)
                { }


            });
        }
        

        /// <summary>
        /// Builds one unique value class per break, including any Active, Domain or Inactive
        /// entries, matching the Break2[i] text after CHaStrHandle.StrTrim. Each class uses pSym
        /// resized and recoloured from Size[i] and Color[i]. There is no catch here, so an
        /// exception comes out of the awaited task into AddRenderer's catch, which reports it.
        /// </summary>
        private async Task CBManualUniqeValueRenderer(FeatureLayer featureLayer, CHaDataBreaker oDataBreaker, string sField, CIMSymbol pSym, string sJoinTableName = "")
        {
            await QueuedTask.Run(async () =>
            {
                List<CIMUniqueValueClass> listUniqueValueClasses = new List<CIMUniqueValueClass>();
                int nBreakCount = oDataBreaker.GetBreakCount();

                for (int i = 0; i < nBreakCount; i++)
                {
                    //Size
                    double dSymSize = ArcGIS.Desktop.Mapping.SymbolExtensionMethods.GetSize(pSym);
                    dSymSize = oDataBreaker.Size[i];

                    //Color
                    CIMSymbol pBreakSym = await CHaRenderer.SetSymbol(pSym, dSymSize, oDataBreaker.Color[i]);

                    var fldValue = new List<CIMUniqueValue>();
                    fldValue.Add(new CIMUniqueValue() { FieldValues = new string[] { CHaStrHandle.StrTrim(((object[])oDataBreaker.Break2)[i]) } });

                    CIMUniqueValueClass pUniqClass = new CIMUniqueValueClass()
                    {
                        Values = fldValue.ToArray(),
                        Label = oDataBreaker.BreakLabel[i],
                        Visible = true,
                        Editable = true,
                        Symbol = new CIMSymbolReference() { Symbol = pBreakSym }
                    };

                    listUniqueValueClasses.Add(pUniqClass);
                }

                //Create the unique value group - CIMUniqueValueRenderer does allow for multiple groups put we don't need that for this task.
                CIMUniqueValueGroup uvg = new CIMUniqueValueGroup();
                uvg.Heading = string.IsNullOrEmpty(oDataBreaker.Heading) ? oDataBreaker.name : oDataBreaker.Heading;
                uvg.Classes = listUniqueValueClasses.ToArray(); //Set the classes

                // Fields names the breaker's field, but ValueExpressionInfo is set below, and the
                // renderer then takes each feature's value from the Arcade expression. The group
                // heading falls back to the breaker name.
                CIMUniqueValueRenderer uvrenderer = new CIMUniqueValueRenderer()
                {
                    Fields = new string[] { oDataBreaker.name }, //The field names to use for this unique value renderer. 
                    Groups = new CIMUniqueValueGroup[] { uvg }  //Only one group
                };


                //Renderer Expression And String
                //Attribute Table Calculate Value ex) LENGTH
                string sRenderExpreString = ConfigureRenderExpression(featureLayer, sJoinTableName, sField);

                CIMExpressionInfo pExpInfo = new CIMExpressionInfo()
                {
                    Expression = sRenderExpreString,
                    Title = sField
                };


                uvrenderer.ValueExpressionInfo = pExpInfo;
                featureLayer?.SetRenderer(uvrenderer);

            });

            
        }

        /// <summary>
        /// Sets up the layer's display filter, then dispatches to the class breaks renderer for
        /// double data or to the unique value renderer for any other type. Returns false with no
        /// change when the breaker, the layer or the default symbol for m_nElmType is missing.
        /// Exceptions are shown through CMsgSrv.SysMsg and also return false.
        /// </summary>
        protected async Task<bool> AddRenderer(CHaRenderSetting oSetting, FeatureLayer oGeoFeatureLayer, CHaDataBreaker oDataBreaker, string sJoinTableName = "")
        {
            bool bResult = false;

            try
            {
                int nElm = oSetting.m_nElmType;
                if (oDataBreaker is null) return bResult;
                if (oGeoFeatureLayer is null) return bResult;
                

                // 1 = Float or Double
                DBConst.XDBFieldType nDataType = (DBConst.XDBFieldType)oDataBreaker.DataType;

                CIMSymbol pSym = DefaultSymbol(nElm);
                if (pSym is null) return bResult;
                CIMRGBColor pColor = new CIMRGBColor();


                CHaStrHandle varHandle = new CHaStrHandle();

                string sField = oDataBreaker.name;

                // INP_SRC names are reduced with AfterFirstToken on the dot before use as the
                // field name; other sources keep the breaker name as is.
                if (oSetting.m_nSrcType == (int)CHaConstData.DATASRC.INP_SRC)
                    sField = varHandle.AfterFirstToken(sField, ".");

                //쿼리는 웬만하면 처리 안하는쪽으로
                if(!m_bShowInactive)
                {
                    //Data View의 항목필터에 의해서 비하적심볼은 도메인뿌림
                    string typeFldName = string.Empty;
                    await QueuedTask.Run(async () =>
                    {
                        using (var pFeatCls = oGeoFeatureLayer.GetFeatureClass())
                        {
                            if (pFeatCls == null)
                            {
                                // A null feature class leads to a data source reset from the
                                // layer's element type; this pass then goes on with the
                                // unqualified MOTYPE name.
                                CHaMapBaseSrv.Instance.ResetElmLayerDataSource(oGeoFeatureLayer, CHaModelBaseSrv.Instance.LayerName2IDType(oGeoFeatureLayer.Name));
                            }

                            if (pFeatCls != null && pFeatCls.IsJoinedTable())
                            {
                                using (var pFeatClsOrig = await CHaLayerSrv.GetOriginalFeatureClass(pFeatCls))
                                {
                                    typeFldName = pFeatClsOrig.GetName();
                                }
                            }
                        }

                        // Display filters are switched on so the clause takes effect; an existing
                        // first filter has its where clause overwritten, and other filters are
                        // left alone.
                        CIMFeatureLayer featureLayerCim = oGeoFeatureLayer.GetDefinition() as CIMFeatureLayer;
                        featureLayerCim.EnableDisplayFilters = true;

                        CIMDisplayFilter filter;
                        if (featureLayerCim.DisplayFilters == null || featureLayerCim.DisplayFilters.Length == 0)
                        {
                            filter = new CIMDisplayFilter();
                            featureLayerCim.DisplayFilters = new CIMDisplayFilter[] { filter };
                        }
                        else
                        {
                            filter = featureLayerCim.DisplayFilters[0];
                        }
                        if (typeFldName.Length > 0)
                            typeFldName += ".MOTYPE";
                        else
                            typeFldName = "MOTYPE";

                        filter.WhereClause = typeFldName + " <> 2";
                        oGeoFeatureLayer.SetDefinition(featureLayerCim);
                    });
                }
                else
                {
                    // With inactive features shown, display filters are only switched off; their
                    // clauses stay in the definition, and a later hide reuses the first filter.
                    await QueuedTask.Run(() =>
                    {
                        CIMFeatureLayer featureLayerCim = oGeoFeatureLayer.GetDefinition() as CIMFeatureLayer;
                        featureLayerCim.EnableDisplayFilters = false;
                        oGeoFeatureLayer.SetDefinition(featureLayerCim);
                    });
                }

                //--------< 항목 형식 >----------//
                // 1 = Float 또는 Double : 구간
                // 1 이상 = Integer : 항목
                if (nDataType == DBConst.XDBFieldType.XDBFieldTypeDouble)
                {
                    try
                    {
                        await CBManualBreaks(oGeoFeatureLayer, oDataBreaker, sField, pSym, sJoinTableName);
                    }
                    catch (Exception)
                    { }
                }
                else
                {
                    await CBManualUniqeValueRenderer(oGeoFeatureLayer, oDataBreaker, sField, pSym, sJoinTableName);
                }

                bResult = true;

                return bResult;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("AddRenderer: " + ex.ToString(), CHaMsgInfo.MsgType.MGT_CONFIRM, CHaMsgInfo.MsgPlace.MBP_HAIRM, MsgBoxStyle.Information);
            }

            return bResult;
        }

        /// <summary>
        /// Tells whether the layer still has the fixed state renderer rather than a data renderer.
        /// It is true only for a unique value renderer whose first group has at least one class,
        /// with every class label ACTIVE, DOMAIN or INACTIVE in any case. Any other renderer type,
        /// or a data class label such as "0 - 10", gives false; groups after the first are not
        /// examined.
        /// </summary>
        public async Task<bool> IsDefaultRenderer(FeatureLayer oGeoFeatureLayer)
        {
            return await QueuedTask.Run(() =>
            {
                if(oGeoFeatureLayer is null) return false;

                if (oGeoFeatureLayer.GetRenderer() is null) return false;

                if (!(oGeoFeatureLayer.GetRenderer() is CIMUniqueValueRenderer)) return false;

                var uniqueValueRenderer = oGeoFeatureLayer.GetRenderer() as CIMUniqueValueRenderer;

                if (uniqueValueRenderer.Groups is null || uniqueValueRenderer.Groups.Length == 0) return false;

                var classes = uniqueValueRenderer.Groups[0].Classes;

                if (classes is null || classes.Length == 0) return false;

                //기본 Renderer 의 항목만 살펴볼때 사용
                IList<string> checkValues = new List<string>() { "ACTIVE", "DOMAIN", "INACTIVE" };

                foreach(var breaker in classes)
                {
                    if (!checkValues.Contains(breaker.Label.ToUpper()))
                        return false;
                }
                return true;
            });
        }


        /// <summary>
        /// Builds a VBScript label expression for the breaker's field and applies the text symbol
        /// and oSetting's placement options to the layer's first label class, then commits it and
        /// turns labels on. m_bRenderDomainOnly is read from this instance. Returns false when the
        /// join table's DBF is missing, or after an exception, which is shown through
        /// CMsgSrv.SysMsg.
        /// </summary>
        protected virtual async Task<bool> AddLabel(CHaRenderSetting oSetting, FeatureLayer oGeoFeatureLayer, CHaDataBreaker oDataBreaker, CIMSymbol pTxtSym)
        {
            return await QueuedTask.Run<bool>(() =>
            {
                bool bResult = false;
                bResult = false;

                try
                {
                    DBConst.XDBFieldType nDataType = (DBConst.XDBFieldType)oDataBreaker.DataType;

                    CHaStrHandle strHandle = new CHaStrHandle();

                    string sField = oDataBreaker.name;

                    CIMFeatureLayer oFeatureLayer = oGeoFeatureLayer.GetDefinition() as CIMFeatureLayer;

                    List<CIMLabelClass> labelClasses = oFeatureLayer.LabelClasses.ToList();
                    // Find a valid label class
                    CIMLabelClass pLabelClass = labelClasses.FirstOrDefault();

                    if (!(pTxtSym is null))
                    {
                        pLabelClass.TextSymbol.Symbol = pTxtSym;
                    }

                    // Decimal places for double labels come from a system variable and go straight
                    // into FormatNumber, so 2 turns 12.346 into 12.35.
                    int nFloat = SysCallSrv.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace); //Number of floating point digits
                    string strSurfix = "";
                    string strPrefix = "";
                    StringBuilder sbSurfixPrefix = new StringBuilder(1000);
                    // The table path always comes from join table kind 2 for this element type,
                    // whatever the source type. Its DBF must exist even for INP_SRC settings, or
                    // no label is set.
                    int nTblIndex = CHaXDBSrv.Instance.GetJoinTableInfo(2, oSetting.m_nElmType);
                    string sTablePath = CHaXDBSrv.Instance.GetTablePath(nTblIndex);

                    //Set Surfix
                    if (oSetting.m_nSrcType == (int)CHaConstData.DATASRC.INP_SRC) //Network
                        strSurfix = oDataBreaker.Surfix;
                    else if (oDataBreaker.Unit) //New
                        strSurfix = oDataBreaker.Surfix;

                    strPrefix = oDataBreaker.Prefix;

                    if (!File.Exists(sTablePath + ".DBF")) return false;

                    //Join Table
                    if (oSetting.m_nSrcType == (int)CHaConstData.DATASRC.VARIABLE_SRC)//New
                    {
                        sField = Path.GetFileNameWithoutExtension(sTablePath) + "." + sField;
                    }

                    // Fields qualified by an element name are rewritten to the _H join name that
                    // UpdateMapOld uses when the join name equals the layer name, so "PIPE.LENGTH"
                    // becomes "PIPE_H.LENGTH". The test ignores case, and Replace changes every
                    // dot in the name.
                    if (sField.ToUpper().Contains("JUNCTION.") || sField.ToUpper().Contains("PIPE.") ||
                        sField.ToUpper().Contains("PUMP.") || sField.ToUpper().Contains("TANK.") || 
                        sField.ToUpper().Contains("VALVE."))
                    {
                        sField = sField.Replace(".", "_H.");
                    }


                    string sExpre;
                    // For double fields the label function exits when the value is null, otherwise
                    // it formats the value with nFloat decimals between prefix and suffix. In
                    // domain-only mode it also takes the layer's MOTYPE and exits unless it is 1.
                    // For field F, prefix P=, suffix m and 2 decimals the body is FindLabel = "P="
                    // & FormatNumber([F],2) & "m".
                    if (nDataType == DBConst.XDBFieldType.XDBFieldTypeDouble)
                    {
                        pLabelClass.ExpressionEngine = LabelExpressionEngine.VBScript; // arcade로 할 경우 FormatNumber $ROUND_HALF_UP

                        if (m_bRenderDomainOnly)
                            sExpre = "Function FindLabel ([" + sField + "],[" + oGeoFeatureLayer.Name + ".MOTYPE])" + Environment.NewLine;
                        else
                            sExpre = "Function FindLabel ([" + sField + "])" + Environment.NewLine;
                        if (m_bRenderDomainOnly)
                        {
                            sExpre += "If IsNull([" + sField + "]) or [" + oGeoFeatureLayer.Name + ".MOTYPE]<>1 then Exit Function" + Environment.NewLine;
                            sExpre += "FindLabel =\"" + strPrefix + "\" &  FormatNumber([" + sField + "]," + nFloat + ") & \"" + strSurfix + "\"" + Environment.NewLine;
                            sExpre += "End Function";
                        }
                        else
                        {
                            sExpre += "If IsNull([" + sField + "]) then Exit Function" + Environment.NewLine;
                            sExpre += "FindLabel =\"" + strPrefix + "\" &  FormatNumber([" + sField + "]," + nFloat + ") & \"" + strSurfix + "\"" + Environment.NewLine;
                            sExpre += "End Function";
                        }
                        pLabelClass.Expression = sExpre;
                    }
                    else
                    {
                        // Other types label the raw value. Without the domain-only check, the
                        // expression is overwritten with the plain reference [F], which the
                        // VBScript engine takes as a simple field expression.
                        pLabelClass.ExpressionEngine = LabelExpressionEngine.VBScript;
                        if (m_bRenderDomainOnly)
                            sExpre = "Function FindLabel ([" + sField + "],[" + oGeoFeatureLayer.Name + ".MOTYPE])" + Environment.NewLine;
                        else
                            sExpre = "Function FindLabel ([" + sField + "])" + Environment.NewLine;
                        if (m_bRenderDomainOnly)
                        {
                            sExpre += "If [" + oGeoFeatureLayer.Name + ".MOTYPE]<>1 then Exit Function" + Environment.NewLine;
                            sExpre += "FindLabel = [" + sField + "]" + Environment.NewLine;
                            sExpre += "End Function";
                        }
                        else
                        {
                            sExpre = "[" + sField + "]";
                        }
                        pLabelClass.Expression = sExpre;
                    }
                    var cc = MapView.Active.Map.GetDefinition().GeneralPlacementProperties;

                    // Element type values of PIPE and above are labelled as lines and all lower
                    // values as points. Parallel is set on line labels here, which IDLabelingEx
                    // does not do.
                    if (oSetting.m_nElmType >= (int)CHaConstData.ELEMENT_TYPE.PIPE)
                    {
                        CIMStandardLineLabelPosition linelabel = new CIMStandardLineLabelPosition();
                        linelabel.Above = false;
                        linelabel.Parallel = true;
                        switch (oSetting.m_nLinePlaceOption)
                        {
                            case (int)CHaConstData.RENDER_LABEL_LINE_OPTION.ON_TOP:
                                linelabel.OnTop = true;
                                break;
                            case (int)CHaConstData.RENDER_LABEL_LINE_OPTION.ABOVE:
                                linelabel.Above = true;
                                break;
                            case (int)CHaConstData.RENDER_LABEL_LINE_OPTION.BELOW:
                                linelabel.Below = true;
                                break;
                        }
                        pLabelClass.StandardLabelPlacementProperties.LineLabelPosition = linelabel;
                        pLabelClass.StandardLabelPlacementProperties.LineOffset = oSetting.m_nYOffSet;
                    }
                    else
                    {
                        // Same zero-then-one priority scheme as IDLabelingEx, so only the chosen
                        // position around the point is allowed.
                        CIMStandardPointPlacementPriorities pointPriorities = new CIMStandardPointPlacementPriorities();

                        pointPriorities.AboveCenter = 0;
                        pointPriorities.AboveLeft = 0;
                        pointPriorities.AboveRight = 0;
                        pointPriorities.BelowCenter = 0;
                        pointPriorities.BelowLeft = 0;
                        pointPriorities.BelowRight = 0;
                        pointPriorities.CenterLeft = 0;
                        pointPriorities.CenterRight = 0;

                        switch (oSetting.m_nPointPlaceOption)
                        {
                            case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_ABOVE_LEFT:
                                pointPriorities.AboveLeft = 1;
                                break;
                            case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_ABOVE_CENTER:
                                pointPriorities.AboveCenter = 1;
                                break;
                            case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_ABOVE_RIGHT:
                                pointPriorities.AboveRight = 1;
                                break;
                            case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_CENTER_RIGHT:
                                pointPriorities.CenterRight = 1;
                                break;
                            case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_BELOW_RIGHT:
                                pointPriorities.BelowRight = 1;
                                break;
                            case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_BELOW_CENTER:
                                pointPriorities.BelowCenter = 1;
                                break;
                            case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_BELOW_LEFT:
                                pointPriorities.BelowLeft = 1;
                                break;
                            case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_CENTER_LEFT:
                                pointPriorities.CenterLeft = 1;
                                break;
                        }

                        pLabelClass.StandardLabelPlacementProperties.PointPlacementPriorities = pointPriorities;
                        pLabelClass.StandardLabelPlacementProperties.PointPlacementMethod = ArcGIS.Core.CIM.StandardPointPlacementMethod.AroundPoint;
                    }

                    // One label per feature and no Maplex duplicate thinning, as in IDLabelingEx,
                    // so each element keeps its own label.
                    pLabelClass.StandardLabelPlacementProperties.NumLabelsOption = ArcGIS.Core.CIM.StandardNumLabelsOption.OneLabelPerFeature;
                    pLabelClass.MaplexLabelPlacementProperties.ThinDuplicateLabels = false;

                    if (oSetting.m_nElmType >= (int)CHaConstData.ELEMENT_TYPE.PIPE)
                    {
                        switch (oSetting.m_nLinePlaceOption)
                        {
                            case (int)CHaConstData.RENDER_LABEL_LINE_OPTION.ON_TOP:
                                pLabelClass.MaplexLabelPlacementProperties.LinePlacementMethod = MaplexLinePlacementMethod.OffsetStraightFromLine;
                                pLabelClass.MaplexLabelPlacementProperties.ConstrainOffset = MaplexConstrainOffset.NoConstraint;
                                break;
                            case (int)CHaConstData.RENDER_LABEL_LINE_OPTION.ABOVE:
                                pLabelClass.MaplexLabelPlacementProperties.LinePlacementMethod = MaplexLinePlacementMethod.CenteredPerpendicularOnLine;
                                pLabelClass.MaplexLabelPlacementProperties.ConstrainOffset = MaplexConstrainOffset.AboveLine;
                                break;
                            case (int)CHaConstData.RENDER_LABEL_LINE_OPTION.BELOW:
                                pLabelClass.MaplexLabelPlacementProperties.LinePlacementMethod = MaplexLinePlacementMethod.CenteredPerpendicularOnLine;
                                pLabelClass.MaplexLabelPlacementProperties.ConstrainOffset = MaplexConstrainOffset.BelowLine;
                                break;
                        }
                        pLabelClass.MaplexLabelPlacementProperties.PrimaryOffset = oSetting.m_nYOffSet;
                    }
                    else
                    {
                        switch (oSetting.m_nPointPlaceOption)
                        {
                            case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_ABOVE_LEFT:
                                pLabelClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.NorthWestOfPoint;
                                break;
                            case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_ABOVE_CENTER:
                                pLabelClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.NorthOfPoint;
                                break;
                            case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_ABOVE_RIGHT:
                                pLabelClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.NorthEastOfPoint;
                                break;
                            case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_CENTER_RIGHT:
                                pLabelClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.EastOfPoint;
                                break;
                            case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_BELOW_RIGHT:
                                pLabelClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.SouthEastOfPoint;
                                break;
                            case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_BELOW_CENTER:
                                pLabelClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.SouthOfPoint;
                                break;
                            case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_BELOW_LEFT:
                                pLabelClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.SouthWestOfPoint;
                                break;
                            case (int)CHaConstData.RENDER_LABEL_POINT_OPTION.RLPO_CENTER_LEFT:
                                pLabelClass.MaplexLabelPlacementProperties.PointPlacementMethod = MaplexPointPlacementMethod.WestOfPoint;
                                break;
                        }
                    }

                    // Writing the list back and calling SetDefinition commits all edits before
                    // labels are made visible.
                    oFeatureLayer.LabelClasses = labelClasses.ToArray();
                    oGeoFeatureLayer.SetDefinition(oFeatureLayer);
                    oGeoFeatureLayer.SetLabelVisibility(true);
                    return true;
                }
                catch (Exception ex)
                {
                    CMsgSrv.SysMsg("AddLabel: " + ex.ToString(), CHaMsgInfo.MsgType.MGT_CONFIRM, CHaMsgInfo.MsgPlace.MBP_HAIRM, MsgBoxStyle.Information);
                }

                return bResult;
            });
        }



        /// <summary>
        ///  open map dsiplay ini file
        /// </summary>
        /// <param name="sIniFile">ini file name</param>
        public void OpenMapDisplay(string sIniFile, CHaRenderSetting[] RenderSettings, CHaDataBag[] DataBags)
        {
            // Loads, for each element type from 0 through PIPE, the data bag when present and a
            // render setting from the INI file. Each non-null bag is reset, named after its layer
            // and loaded, and the matching bag in CHaXDBSrv.Instance.DataBags is loaded from the
            // same file. The setting goes into both the caller's array and m_RenderSetting, so all
            // three arrays need PIPE + 1 slots. An exception stops the loop, is only traced, and
            // leaves earlier types loaded.
            try
            {
                CHaWinAPI pWinAPI = new CHaWinAPI();

                // A missing INI file returns at once and leaves every array unchanged.
                if (!pWinAPI.FileExists(sIniFile)) return;

                for (int nElemType = 0; nElemType <= (int)CHaConstData.ELEMENT_TYPE.PIPE; nElemType++)
                {
                    CHaDataBag pDataBag = DataBags[nElemType];

                    if (pDataBag != null)
                    {
                        pDataBag.Reset();

                        pDataBag.m_sName = ModelSrv.ElmType2LayerName(nElemType);

                        pDataBag.LoadData(sIniFile);
                        CHaXDBSrv.Instance.DataBags[nElemType].LoadData(sIniFile);
                    }

                    CHaRenderSetting pSetting = new CHaRenderSetting();

                    // CHaRenderSetting.LoadData returns the setting for this element type; the new
                    // instance is only used to make that call.
                    RenderSettings[nElemType] = pSetting.LoadData(sIniFile, nElemType);

                    m_RenderSetting[nElemType] = RenderSettings[nElemType];
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// save map dsiplay ini file
        /// </summary>
        /// <param name="sIniFile">ini file name</param>
        public void SaveMapDisplay(string sIniFile, CHaRenderSetting[] RenderSettings, CHaDataBag[] DataBags)
        {
            // Writes each data bag and then its render setting to the INI file for element types 0
            // through PIPE. A render setting is saved only when its data bag is non-null. There is
            // no catch here, so write errors reach the caller.
            for (int nElemType = 0; nElemType <= (int)CHaConstData.ELEMENT_TYPE.PIPE; nElemType++)
            {
                CHaDataBag pDataBag = DataBags[nElemType];

                if (pDataBag != null)
                {
                    pDataBag.m_sName = ModelSrv.ElmType2LayerName(nElemType);

                    pDataBag.SaveData(sIniFile);

                    if (RenderSettings[nElemType] != null)
                    {
                        RenderSettings[nElemType].SaveData(sIniFile);
                    }
                }
            }
        }

        /// <summary>
        ///  save map dsiplay state
        /// </summary>
        public void SaveMapDisplayState(string sIniFile, int nElemType)
        {
            // Stores the element type under section "Map Display State", key "Current Element
            // Type", which GetMapDisplayElementType reads back.
            CHaWinAPI.WritePrivateProfileString("Map Display State", "Current Element Type", Convert.ToString(nElemType), sIniFile);
        }

        public int GetMapDisplayElementType(string sIniFile)
        {
            CHaWinAPI pWinAPI = new CHaWinAPI();

            // Reads the key with default "0" and a 300-character buffer, so a missing key yields
            // 0; int.Parse throws when the stored text is not an integer.
            int nElemType = int.Parse(pWinAPI.GetIniStr(sIniFile, "Map Display State", "Current Element Type", 300, "0"));

            return nElemType;
        }

        /// <summary>
        /// Returns the Arcade value expression used by both renderers. Without a join name it is
        /// just $feature['F']; with join J it reads $feature['J.F']. In domain-only or highlight
        /// mode it also reads the layer's own MOTYPE and maps states to the sentinels that
        /// CBManualBreaks places in its fixed classes.
        /// </summary>
        private string ConfigureRenderExpression(FeatureLayer featureLayer, string sJoinTableName, string sField)
        {
            /*
             * expression template:
                var result = $feature["VARIABLE.SARATIOS3"];
                return Number(result);

                using esri's arcade so that expression can evaluate when joined table has only one matching row
             */


            string field = $"$feature['{sField}']";
            if (string.IsNullOrEmpty(sJoinTableName))
                return field;

            // Domain-only: MOTYPE 1 returns the field value, 0 returns ACTIVE_BREAK and 2 returns
            // INACTIVE_BREAK, while any other MOTYPE returns nothing. The constants are
            // interpolated as text, so 9999999.0 appears as 9999999.
            if (m_bRenderDomainOnly)
            {
                //도메인만 보여질 경우 비활성점 파이프는 표시 하지 않음.
                field = "var motype = $feature['" + featureLayer.Name + ".MOTYPE']; \r\n" +
                        "var field = $feature['" + sJoinTableName + "." + sField + "']; \r\n" +
                        "if (motype == 1) { return field; } \r\n " +
                        $"else if (motype == 0) {{ return {ACTIVE_BREAK}; }} \r\n" + // 활성점
                        $"else if (motype == 2) {{ return {INACTIVE_BREAK}; }}"; // 비활성점
            }
            else if (!m_bHighlightDomain)
            {
                // Plain join: the value comes straight from the joined table's field, with no
                // mapping by state.
                field = $"$feature['{sJoinTableName}.{sField}']";
            }
            else
            {
                //돋보이기 할경우  밝게된 도메인 표시 요소만 하이라이트 해서 보여줌, 비활성은 별도 표시
                field = "var motype = $feature['" + featureLayer.Name + ".MOTYPE']; \r\n" +
                        "var field = $feature['" + sJoinTableName + "." + sField + "']; \r\n" +
                        $"if (motype == 1) {{ return {DOMAIN_BREAK}; }} \r\n" + // 도메인
                        $"else if (motype == 2) {{ return {INACTIVE_BREAK}; }} \r\n" + // 비활성점
                        "else { return field; }";
            }
            return field;
        }
    }
}
