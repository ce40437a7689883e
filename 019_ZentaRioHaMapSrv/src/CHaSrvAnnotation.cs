/*
 * Builds a map annotation layer for one element type from a row of the HAANNOTATION table. Init
 * loads that row's settings into public fields by ID, and SaveToDB writes most of them back to the
 * same row. CreateAnnotaion runs on the ArcGIS Pro worker thread: it clears any earlier shapefile
 * named after m_sID under the project output's Annotation folder, copies the element layer's
 * features into a new shapefile with an added TEXT field, and has the native Hx library fill that
 * field. It then adds the shapefile to m_pMap and labels it through AddLabel, which turns the
 * stored placement option into Pro point or line label placement. m_pMap must be assigned and
 * m_sID set before CreateAnnotaion or UpdateAnnotation is called.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using Microsoft.VisualBasic;
using static ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask;
namespace ZentaRio.HaMapSrv
{
    /// <summary>
    /// Holds one annotation definition as public fields that callers may change directly before
    /// calling SaveToDB or CreateAnnotaion, so these fields are the state shared by every method
    /// below.
    /// </summary>
    public class CHaSrvAnnotation
    {
        /// <summary>
        /// Map that receives the annotation layer and that is searched for the source element
        /// layer; only callers assign it, and the finalizer clears it to null.
        /// </summary>
        public ArcGIS.Desktop.Mapping.Map m_pMap;
        // Annotation info
        public CIMSymbol m_pTxtSym;
        /// <summary>
        /// Key of the HAANNOTATION row and also the base name of the shapefile and of its layer, so
        /// it must be usable as a file name.
        /// </summary>
        public string m_sID;
        /// <summary>
        /// Read from IS_ON by Init, defaults to true, and is not written back by SaveToDB.
        /// </summary>
        public bool m_bIsOn;
        public short m_nMapIndex;
        public string m_sTextField; // field name for storing annotation
        /// <summary>
        /// These font settings and m_nColor are filled by Init from FONT-free columns SIZE, BOLD,
        /// ITALIC and COLOR, none of which SaveToDB writes back; AddLabel styles text only from
        /// m_pTxtSym.
        /// </summary>
        public string m_sFontName;
        public float m_nFontSize;
        public bool m_bFontBold;
        public bool m_bFontItalic;
        public int m_nColor;
        /// <summary>
        /// Passed to Hx_SetPanelData for non-SCADA sources only.
        /// </summary>
        public bool m_bUnit;
        /// <summary>
        /// Prefix and suffix are trimmed on load; the SCADA fill uses both, the panel save passes
        /// only the prefix.
        /// </summary>
        public string m_sPrefix;
        public string m_sSurfix;
        /// <summary>
        /// Stored and saved, while label placement here reads only the Y offset.
        /// </summary>
        public double m_nXOffSet;
        public double m_nYOffSet;
        public int m_nSrcType; // SCADA, Real or Prediction
        /// <summary>
        /// Element type code; it selects node or link label placement and point or line geometry,
        /// and PopulateAnnoShapefile accepts only codes from NODE to VALVE inclusive.
        /// </summary>
        public int m_nElmType;
        public int m_nOutputSrc; // Proposed Source 0, Post Source 1
        /// <summary>
        /// Time and field indexes are handed to Hx_SetPanelData for non-SCADA sources.
        /// </summary>
        public int m_nTime;
        public int m_nField;
        public int m_nRelateTable;
        /// <summary>
        /// Read from SCALETXT and TEXTSIZE but not written back by SaveToDB.
        /// </summary>
        public bool m_bScaleText;
        public double m_nTextSize;
        /// <summary>
        /// Digit count passed to both native fill routines.
        /// </summary>
        public int m_nDecimal;
        /// <summary>
        /// Compared against QPlacement codes in AddLabel; a code matching no case there gives no
        /// preferred position.
        /// </summary>
        public int m_nPointPlaceOption;
        public int m_nLinePlaceOption;
        public string m_sFieldName; // field name used to read value from source
        /// <summary>
        /// When true, source features are filtered to the pipe geo MOTYPE; Init does not load it,
        /// so it stays true unless a caller changes it.
        /// </summary>
        public bool m_bDomain;
        /// <summary>
        /// Sets the defaults that Init keeps for any column missing from the record.
        /// </summary>
        private void InitClass()
        {
            m_bIsOn = true;
            m_nMapIndex = -1;
            m_sTextField = "Text";
            m_nFontSize = 7;
            m_bFontBold = false;
            m_bFontItalic = false;
            m_nColor = 0;
            m_nDecimal = 2;
            // The native system setting replaces the 2 assigned just above, so the digit default
            // comes from that setting; Init may replace it again from DECIMAL.
            m_nDecimal = Common.HxDll.Hx_GetSysLong((int)Common.SysLongIndex.ANNO_NUMBER_OF_DIGITS);
            // Defaults to upper right for nodes and above for links, which select the AboveRight
            // and Above branches in AddLabel.
            m_nPointPlaceOption = (int)QPlacement.LP_NODE_UPPER_RIGHT; // AboveRight
            m_nLinePlaceOption = (int)QPlacement.LP_LINK_ABOVE; // Above
            m_bDomain = true;
        }
        /// <summary>
        /// Only applies defaults; Init must follow to load a stored definition.
        /// </summary>
        public CHaSrvAnnotation()
        {
            InitClass();
        }

        /// <summary>
        /// Loads the settings stored under sID, returning false when the table cannot be opened, no
        /// row matches, or any read throws; fields assigned before a throw keep their new values.
        /// </summary>
        public bool Init(string sID)
        {
            bool returnValue = false;
            XDBTable pTable = null;
            HnRecord pRecord = new HnRecord();

            returnValue = false;
            try
            {
                pTable = CHaXDBSrv.Instance.OpenTableEx((int)CHaXDBSrv.TABLE_IDX.HAANNOTATION, -999, -999);
                if (pTable == null)
                    return returnValue;
                // Seeks with edit access, the same mode SaveToDB uses for the row it updates.
                if (!pTable.SeekRecord(sID, pRecord, DBConst.XDBRecAccept.XREC_ACCEPT_EDIT))
                    return returnValue;
                // Store basic info from database
                m_sID = sID;
                // A FindField result is used only when greater than zero, so each column is
                // optional and a missing one leaves its field at the default.
                int i = pRecord.FindField("IS_ON");
                if (i > 0)
                {
                    m_bIsOn = pRecord.Item(i).ToBool;
                }
                i = pRecord.FindField("SRC_TYPE");
                if (i > 0)
                {
                    m_nSrcType = pRecord.Item(i).ToInt32;
                }
                i = pRecord.FindField("ELM_TYPE");
                // ELM_TYPE and SIZE are also skipped when their value is null, so a null there
                // keeps the prior value instead of being converted.
                if (i > 0 && pRecord.Item(i).Value != null)
                {
                    m_nElmType = pRecord.Item(i).ToInt32;
                }
                i = pRecord.FindField("FIELD");
                if (i > 0)
                {
                    m_nField = pRecord.Item(i).ToInt32;
                }
                i = pRecord.FindField("TIME");
                if (i > 0)
                {
                    m_nTime = pRecord.Item(i).ToInt32;
                }
                i = pRecord.FindField("FONT");
                if (i > 0)
                {
                    // The FONT column fills m_sFieldName, the source field name for SCADA fills,
                    // rather than m_sFontName; SaveToDB writes the same field back to FONT.
                    m_sFieldName = Obvebex.HaTools.CHaStrHandle.StrTrim(pRecord.Item(i).Value);
                }
                i = pRecord.FindField("COLOR");
                if (i > 0)
                {
                    m_nColor = pRecord.Item(i).ToInt32;
                }
                i = pRecord.FindField("SIZE");
                if (i > 0 && pRecord.Item(i).Value != null)
                {
                    // Convert.ToSingle throws on a non-numeric value, which sends control to the
                    // empty catch so Init returns false.
                    m_nFontSize = System.Convert.ToSingle(pRecord.Item(i).Value);
                }
                i = pRecord.FindField("BOLD");
                if (i > 0)
                {
                    m_bFontBold = pRecord.Item(i).ToBool;
                }
                i = pRecord.FindField("ITALIC");
                if (i > 0)
                {
                    m_bFontItalic = pRecord.Item(i).ToBool;
                }
                i = pRecord.FindField("UNIT");
                if (i > 0)
                {
                    m_bUnit = pRecord.Item(i).ToBool;
                }
                i = pRecord.FindField("PREFIX");
                if (i > 0)
                {
                    m_sPrefix = Obvebex.HaTools.CHaStrHandle.StrTrim(pRecord.Item(i).Value);
                }
                i = pRecord.FindField("SUFFIX");
                if (i > 0)
                {
                    m_sSurfix = Obvebex.HaTools.CHaStrHandle.StrTrim(pRecord.Item(i).Value);
                }
                i = pRecord.FindField("XOFFSET");
                if (i > 0)
                {
                    m_nXOffSet = pRecord.Item(i).ToDouble;
                }
                i = pRecord.FindField("YOFFSET");
                if (i > 0)
                {
                    m_nYOffSet = pRecord.Item(i).ToDouble;
                }
                i = pRecord.FindField("SCALETXT");
                if (i > 0)
                {
                    m_bScaleText = pRecord.Item(i).ToBool;
                }
                i = pRecord.FindField("TEXTSIZE");
                if (i > 0)
                {
                    m_nTextSize = pRecord.Item(i).ToDouble;
                }
                i = pRecord.FindField("DECIMAL");
                if (i > 0)
                {
                    // A stored DECIMAL overrides the system digit default set in InitClass.
                    m_nDecimal = pRecord.Item(i).ToInt32;
                }
                i = pRecord.FindField("PTPLACE");
                if (i > 0)
                {
                    m_nPointPlaceOption = pRecord.Item(i).ToInt32;
                }
                i = pRecord.FindField("LNPLACE");
                if (i > 0)
                {
                    m_nLinePlaceOption = pRecord.Item(i).ToInt32;
                }
                // Reached only when every column read above succeeded.
                returnValue = true;
            }
            catch
            {
            }
            finally
            {
                // Runs on every exit, including the early returns inside try, so the table is
                // always reset.
                if (pTable != null)
                    pTable.Reset();
                pTable = null;
            }
            return returnValue;
        }
        /// <summary>
        /// Rebuilds the annotation from scratch inside QueuedTask.Run so the map, layer and
        /// geoprocessing calls run on the Pro worker thread. Each stage runs only when the previous
        /// one left b true; every stage failure posts a bar message, and the method returns the
        /// final b. bRefresh has no effect on the result.
        /// </summary>
        public async Task<bool> CreateAnnotaion(bool bUpdateAnnotation = true, bool bRefresh = true)
        {
            return await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(async () =>
            {
                bool returnValue = false;
                // Starts at 0 rather than -1, so when a stage before the map lookup fails the
                // nMapIndex < 0 test below is false.
                int nMapIndex = default;
                string sShapeFileName, sShapeFilePath;
                try
                {
                    returnValue = false;
                    // Shapefile lives at output path plus \Annotation\<m_sID>.shp.
                    sShapeFilePath = CHaPrjSrv.GetPrjOutputPath() + "\\Annotation";
                    sShapeFileName = m_sID + ".shp";
                    // Create folder if it doesn't exists
                    if (!new Obvebex.HaTools.CHaWinAPI().FileExists(sShapeFilePath))
                    {
                        // When the folder check reports it absent, the folder is created and no
                        // layer removal is attempted; otherwise the layer for m_sID from that
                        // folder is removed before the old shapefile is deleted below.
                        System.IO.Directory.CreateDirectory(sShapeFilePath);
                    }
                    else
                    {
                        // Remove layer if exists
                        await CHaLayerSrv.DeleteLayerFromMap(m_pMap, CHaPrjSrv.GetPrjOutputPath() + "\\Annotation", m_sID);
                    }

                    bool b = default;
                    // An existing shapefile is deleted through the geodatabase service; if that
                    // fails b stays false and every later stage is skipped, while no file at all
                    // lets the chain start with b true.
                    if (System.IO.File.Exists(sShapeFilePath + "\\" + sShapeFileName))
                    {
                        b = await CHaProGeoDBSrv.DeleteFeatureClass(sShapeFilePath + "\\" + sShapeFileName);
                        if (!b)
                        {
                            CMsgSrv.SysMsg(Properties.Resources.STR_FAILED_TO_CREATE_SHAPE_FILE, Obvebex.Common.CHaMsgInfo.MsgType.ErrorMsg, Obvebex.Common.CHaMsgInfo.MsgPlace.Bar, MsgBoxStyle.Information, false, true, "");
                        }
                    }
                    else
                    {
                        b = true;
                    }
                    if (b)
                    {
                        // Populate annotation file from output
                        b = await PopulateAnnoShapefile(sShapeFilePath, m_sID);
                        if (!b)
                        {
                            CMsgSrv.SysMsg(Properties.Resources.STR_FAILED_TO_UPDATE_SHAPE_FILE_TRY_TO, Obvebex.Common.CHaMsgInfo.MsgType.ErrorMsg, Obvebex.Common.CHaMsgInfo.MsgPlace.Bar, MsgBoxStyle.Information, false, true, "");
                        }
                    }
                    // The native fill receives the shapefile path without extension and runs
                    // synchronously on the worker thread.
                    if (b)
                    {
                        // Now populate annotation
                        b = PopulateAnnoDB(sShapeFilePath + "\\" + m_sID);
                        if (!b)
                        {
                            CMsgSrv.SysMsg(Properties.Resources.STR_FAILED_TO_FILL_ANNOTATION_DATA, Obvebex.Common.CHaMsgInfo.MsgType.ErrorMsg, Obvebex.Common.CHaMsgInfo.MsgPlace.Bar, MsgBoxStyle.Information, false, true, "");
                        }
                    }

                    if (b)
                    {
                        // A layer still found for this path is removed before the new shapefile is
                        // added, so the map holds one layer per annotation; AddShapeFile adds it
                        // with the invisible layer flag.
                        nMapIndex = await CHaLayerSrv.GetLayerPathMapIndex(m_pMap, sShapeFilePath, m_sID);
                        if (nMapIndex >= 0)
                        {
                            // Remove layer from map
                            m_pMap.RemoveLayer(m_pMap.Layers[nMapIndex]);
                        }
                        // Add it to map
                        b = await CHaLayerSrv.AddShapeFile(m_pMap, sShapeFilePath, m_sID, (int)Obvebex.Common.CHaLayerFlag.LayerFlag.LAYER_INVISIBLE, 100);
                    }
                    // Labels are applied when requested or when the lookup returned a negative
                    // index; for example bUpdateAnnotation false with nMapIndex -1 still calls
                    // UpdateAnnotation, but with nMapIndex 2 it does not.
                    if (bUpdateAnnotation || nMapIndex < 0)
                    {
                        if (b)
                            b = await UpdateAnnotation();
                    }
                    if (bRefresh)
                    {
                    }
                    returnValue = b;
                }
                catch (System.Exception ex)
                {

                    // Any exception is reported on the message bar with its full text and the
                    // method returns false.
                    CMsgSrv.SysMsg("Create Annoation: " + ex.ToString(), Obvebex.Common.CHaMsgInfo.MsgType.ErrorMsg, Obvebex.Common.CHaMsgInfo.MsgPlace.Bar, MsgBoxStyle.Information, false, true, "");
                }
                return returnValue;
            });
        }
        /// <summary>
        /// Finds the layer for m_sID in the Annotation folder and labels it; it returns true even
        /// when no layer is found or AddLabel fails, because AddLabel's result is not checked.
        /// </summary>
        public async Task<bool> UpdateAnnotation()
        {
            int nMapIndex = await CHaLayerSrv.GetLayerPathMapIndex(m_pMap, CHaPrjSrv.GetPrjOutputPath() + "\\Annotation", m_sID);
            if (nMapIndex > -1)
            {
                // The cast throws if the layer at that index is not a feature layer.
                FeatureLayer pLayer = (FeatureLayer)m_pMap.Layers[nMapIndex];
                AddLabel(pLayer);
            }
            return true;
        }
        /// <summary>
        /// Gives the layer a unique value renderer keyed on the display field from
        /// CHaSrvRendererBase with its color ramp, built inside QueuedTask.Run. Returns true once
        /// the task completes; on an exception it posts a bar message with the Visual Basic Err
        /// description and returns false.
        /// </summary>
        private async Task<bool> AddRender(FeatureLayer pGeoFeatureLayer)
        {
            bool returnValue = false;

            try
            {
                returnValue = false;
                // once you have the API, you can create a UniqueValueRenderer
                await QueuedTask.Run(() =>
                {

                    UniqueValueRendererDefinition oRenderDef = new UniqueValueRendererDefinition()
                    {
                        ValueFields = new System.Collections.Generic.List<string>() { CHaSrvRendererBase.GetDisplayField(pGeoFeatureLayer) },
                        ColorRamp = CHaSrvRendererBase.GetColorRamp()
                    };

                    // once you have the definition, you can create the actual renderer:
                    CIMRenderer oRenderer = pGeoFeatureLayer.CreateRenderer(oRenderDef);

                    // once you have the renderer, you can set it on the feature service
                    pGeoFeatureLayer.SetRenderer(oRenderer);
                });

                // we're done!
                returnValue = true;

                return returnValue;
            }
            catch
            {

            }
            CMsgSrv.SysMsg(Properties.Resources.STR_ADD_ANNOTATION_RENDERER + Microsoft.VisualBasic.Information.Err().Description, Obvebex.Common.CHaMsgInfo.MsgType.ErrorMsg, Obvebex.Common.CHaMsgInfo.MsgPlace.Bar, MsgBoxStyle.Information, false, true, "");
            return returnValue;
        }

        // Add label to layer
        private bool AddLabel(FeatureLayer oGeoFeatureLayer)
        {
            bool returnValue = false;

            try
            {
                returnValue = false;
                var layerdef = oGeoFeatureLayer.GetDefinition() as CIMFeatureLayer;

                // Find or add your labeled class
                var labelClasses = layerdef.LabelClasses;
                // Only the first label class is changed; any others keep their settings.
                var lc = labelClasses.FirstOrDefault();

                // Modify its properties - text symbol, expression, label placement
                if (m_pTxtSym != null)
                    lc.TextSymbol.Symbol = m_pTxtSym;
                // Arcade expression reading the TEXT field that PopulateAnnoShapefile adds and the
                // native fill writes.
                lc.Expression = "$feature." + "TEXT";
                bool isNodeElm = ZentaRio.HaServices.CHaModelSrv.Instance.IsNodeElm(m_nElmType);

                // One label per feature so each element shows its value once.
                lc.StandardLabelPlacementProperties.NumLabelsOption = StandardNumLabelsOption.OneLabelPerShape;

                if (isNodeElm)
                {
                    CIMStandardPointPlacementPriorities pointplacement = new CIMStandardPointPlacementPriorities();
                    // All eight priorities are zeroed so only the case matched below is 1; for the
                    // default LP_NODE_UPPER_RIGHT only AboveRight becomes 1, and an unmatched code
                    // leaves all eight at zero.
                    pointplacement.AboveCenter = 0; pointplacement.AboveLeft = 0; pointplacement.AboveRight = 0; pointplacement.BelowCenter = 0; pointplacement.BelowLeft = 0; pointplacement.BelowRight = 0; pointplacement.CenterLeft = 0; pointplacement.CenterRight = 0;
                    switch (m_nPointPlaceOption)
                    {
                        case (int)QPlacement.LP_NODE_UPPER_LEFT:
                            pointplacement.AboveLeft = 1; break;
                        case (int)QPlacement.LP_NODE_UPPER_CENTER:
                            pointplacement.AboveCenter = 1; break;
                        case (int)QPlacement.LP_NODE_UPPER_RIGHT:
                            pointplacement.AboveRight = 1; break;
                        case (int)QPlacement.LP_NODE_RIGHT:
                            pointplacement.CenterRight = 1; break;
                        case (int)QPlacement.LP_NODE_LOWER_RIGHT:
                            pointplacement.BelowRight = 1; break;
                        case (int)QPlacement.LP_NODE_LOWER_CENTER:
                            pointplacement.BelowCenter = 1; break;
                        case (int)QPlacement.LP_NODE_LOWER_LEFT:
                            pointplacement.BelowLeft = 1; break;
                        case (int)QPlacement.LP_NODE_LEFT:
                            pointplacement.CenterLeft = 1; break;
                    }
                    lc.StandardLabelPlacementProperties.PointPlacementPriorities = pointplacement;
                    lc.StandardLabelPlacementProperties.PointPlacementMethod = StandardPointPlacementMethod.AroundPoint;
                }
                else
                {
                    CIMStandardLineLabelPosition pStandLLPosition = new CIMStandardLineLabelPosition();
                    // Above is cleared first so only the matched flag is true, and labels always
                    // run parallel to the line; an unmatched code leaves Above, OnTop and Below
                    // false.
                    pStandLLPosition.Above = false;
                    pStandLLPosition.Parallel = true;
                    switch (m_nLinePlaceOption)
                    {
                        case (int)QPlacement.LP_LINK_MIDDLE: pStandLLPosition.OnTop = true; break;
                        case (int)QPlacement.LP_LINK_ABOVE: pStandLLPosition.Above = true; break;
                        case (int)QPlacement.LP_LINK_UNDER: pStandLLPosition.Below = true; break;
                    }
                    lc.StandardLabelPlacementProperties.LineLabelPosition = pStandLLPosition;
                    // The stored Y offset becomes the line label offset distance.
                    lc.StandardLabelPlacementProperties.LineOffset = m_nYOffSet;
                }

                // Write them back to the layer
                layerdef.LabelClasses = labelClasses.ToArray();
                oGeoFeatureLayer.SetDefinition(layerdef);
                // Labels are switched on after the definition is written back.
                oGeoFeatureLayer.SetLabelVisibility(true);
                returnValue = true;
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());

            }
            return returnValue;
        }

        /// <summary>
        /// Writes fields into the existing row for m_sID and never inserts one, so it returns false
        /// when the row is missing. IS_ON, COLOR, SIZE, BOLD, ITALIC, SCALETXT and TEXTSIZE are
        /// left as stored; the result is UpdateRecord's.
        /// </summary>
        public bool SaveToDB()
        {
            bool returnValue = false;
            int i = default;

            XDBTable pTable = null; HnRecord pRecord = new HnRecord();
            returnValue = false;
            try
            {
                pTable = CHaXDBSrv.Instance.OpenTableEx((int)CHaXDBSrv.TABLE_IDX.HAANNOTATION,-999, -999);
                if (pTable == null)
                    return returnValue;
                if (!pTable.SeekRecord(m_sID, pRecord, DBConst.XDBRecAccept.XREC_ACCEPT_EDIT))
                    return returnValue;
                // Store basic info from database

                i = pRecord.FindField("SRC_TYPE");
                if (i > 0)
                {
                    pRecord.Item(i).Value = m_nSrcType;
                }
                i = pRecord.FindField("ELM_TYPE");
                if (i > 0)
                {
                    pRecord.Item(i).Value = m_nElmType;
                }
                i = pRecord.FindField("FIELD");
                if (i > 0)
                {
                    pRecord.Item(i).Value = m_nField;
                }
                i = pRecord.FindField("TIME");
                if (i > 0)
                {
                    pRecord.Item(i).Value = m_nTime;
                }
                i = pRecord.FindField("UNIT");
                if (i > 0)
                {
                    pRecord.Item(i).Value = m_bUnit;
                }
                i = pRecord.FindField("PREFIX");
                if (i > 0)
                {
                    pRecord.Item(i).Value = m_sPrefix;
                }
                i = pRecord.FindField("SUFFIX");
                if (i > 0)
                {
                    pRecord.Item(i).Value = m_sSurfix;
                }
                i = pRecord.FindField("XOFFSET");
                if (i > 0)
                {
                    pRecord.Item(i).Value = m_nXOffSet;
                }
                i = pRecord.FindField("YOFFSET");
                if (i > 0)
                {
                    pRecord.Item(i).Value = m_nYOffSet;
                }
                i = pRecord.FindField("DECIMAL");
                if (i > 0)
                {
                    pRecord.Item(i).Value = m_nDecimal;
                }
                i = pRecord.FindField("PTPLACE");
                if (i > 0)
                {
                    pRecord.Item(i).Value = m_nPointPlaceOption;
                }
                i = pRecord.FindField("LNPLACE");
                if (i > 0)
                {
                    pRecord.Item(i).Value = m_nLinePlaceOption;
                }
                i = pRecord.FindField("FONT");
                if (i > 0)
                {
                    // FONT receives m_sFieldName, mirroring how Init reads it.
                    pRecord.Item(i).Value = m_sFieldName;
                }
                returnValue = pTable.UpdateRecord(pRecord);
                return returnValue;
            }
            catch
            {

            }
            finally
            {
                // Runs on every exit, including the early returns and the return after
                // UpdateRecord.
                if (pTable != null)
                    pTable.Reset();
                pTable = null;
                pRecord = null;
            }
            return returnValue;
        }

        /// <summary>
        /// Fills the TEXT field of the shapefile at sFile, a path without .shp. A SCADA source
        /// calls Hx_DBFillAnnoElmData with field name, digits, prefix and suffix; any other source
        /// first sets panel data for element, field, time, digits and unit, and only if that
        /// succeeds saves the panel table into the file with the prefix.
        /// </summary>
        private bool PopulateAnnoDB(string sFile)
        {
            bool returnValue = false;
            returnValue = false;
            if (m_nSrcType == (int)CHaMapStruct.HA_MAP_ANNOTATION.DATA_SOURCE.SCADA)
            {
                returnValue = Common.HxDll.Hx_DBFillAnnoElmData(m_nElmType, m_sFieldName, sFile, m_nDecimal, m_sPrefix, m_sSurfix);
                return returnValue;
            }
            // IsHxfBool turns the native return code into a bool before it is tested or returned.
            if (Common.HxDll.IsHxfBool(Common.HxDll.Hx_SetPanelData(m_nElmType, m_nField, m_nTime, m_nDecimal, m_bUnit, false)))
            {
                returnValue = Common.HxDll.IsHxfBool(Common.HxDll.Hx_SavePanelStandardTableData(sFile, m_sPrefix));
            }
            return returnValue;
        }

        /// <summary>
        /// Creates an empty shapefile from the annotation template, POINT for node elements and
        /// POLYLINE otherwise, in the spatial reference of the active map view rather than m_pMap;
        /// any exception returns false.
        /// </summary>
        private async Task<bool> CreateAnnotationShapeFile(string sShapeFilePath, string sShapeFileName)
        {
            Obvebex.HaTools.CHaWinAPI oWin = new Obvebex.HaTools.CHaWinAPI();
            try
            {
                // Creates the target folder before the feature class is made in it.
                oWin.MakeDir(sShapeFilePath + "\\");

                string sGeoType = "POINT";

                if (ZentaRio.HaServices.CHaModelSrv.Instance.IsNodeElm(m_nElmType) == false)
                {
                    sGeoType = "POLYLINE";
                }
                Map oMap = MapView.Active.Map;
                SpatialReference oSpatialReference = await CHaMapSrv.Instance.GetActiveMapSpatialReference(oMap);
                // Template is Annotation.shp inside the folder returned by the system file setting
                // for the annotation layer template.
                string sTemplateShapeFile = Obvebex.HaSrvReg.CHaBase.SysCallSrv.GetSysStr((int)Obvebex.HaCoreLib.HxCore.SYSTEM_FILE.FILE_LAYER_ANNOTATION_TEMPLATE) + "\\Annotation.shp";
                return await CHaProGeoDBSrv.CreateFeatureClass(sShapeFilePath, sShapeFileName,
                    sGeoType, sTemplateShapeFile, oSpatialReference);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the features of the map layer for m_nElmType into
        /// sShapeFilePath\sShapeFileName.shp, keeping only an ID field taken from MOID, then adds a
        /// TEXT field. Returns false for element codes outside NODE..VALVE, when the search gives
        /// no cursor or no rows, or when anything throws.
        /// </summary>
        private async Task<bool> PopulateAnnoShapefile(string sShapeFilePath, string sShapeFileName)
        {
            bool returnValue = false;

            try
            {
                returnValue = false;
                // Rejects codes below NODE or above VALVE before any layer lookup.
                if (m_nElmType < (int)Obvebex.HaCoreLib.HxCore.ElementType.NODE || m_nElmType > (int)Obvebex.HaCoreLib.HxCore.ElementType.VALVE)
                {
                    return returnValue;
                }

                FeatureLayer oGeoFeatureLayer = (FeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(m_pMap, m_nElmType);
                string sFilter;
                if (m_bDomain == true)
                {
                    // For a joined feature class the filter field is qualified with the layer
                    // name, so a layer named Pipe gives a filter starting with Pipe.MOTYPE=.
                    string sJoinPrefix = oGeoFeatureLayer.GetFeatureClass().IsJoinedTable() ? oGeoFeatureLayer.Name + "." : "";
                    sFilter = sJoinPrefix + "MOTYPE=" + ((int)CHaModelStruct.ElmMOType.MO_PIPE_GEO).ToString();
                }
                else
                    sFilter = "";
                // The cursor only checks that at least one feature matches; the copy below applies
                // the same filter itself.
                RowCursor pFeatureCursor = await CHaMapSelection.SearchFeatures(oGeoFeatureLayer, sFilter);
                if (pFeatureCursor == null)
                    return returnValue;
                return await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(async () =>
                {
                    try
                    {
                        // No matching feature ends the build with false before any file is
                        // written.
                        if (!pFeatureCursor.MoveNext())
                            return returnValue;
                        string sShapeFilePath1 = sShapeFilePath;

                        FileSystemConnectionPath fileSystemConnectionPath = new FileSystemConnectionPath(new System.Uri(sShapeFilePath1)
                        , ArcGIS.Core.Data.FileSystemDatastoreType.Shapefile);
                        FileSystemDatastore fileSystemdatastore = new FileSystemDatastore(fileSystemConnectionPath);
                        string sShapeFilePath2 = string.Empty;
                        string sFieldMap = string.Empty;

                        CHaStrHandle oStr = new CHaStrHandle();
                        FeatureClass ofeatureClassSource = await CHaLayerSrv.GetFeatureClass(oGeoFeatureLayer);

                        Datastore ddsSource = ofeatureClassSource.GetDatastore();
                        sShapeFilePath2 = oStr.AfterFirstToken(ddsSource.GetConnectionString(), "=") + "\\" + ofeatureClassSource.GetName();
                        // When the source class name matches the layer's feature class name, MOID
                        // is mapped directly; otherwise the field map qualifies it with the layer
                        // name, as a joined table needs.
                        if ((ofeatureClassSource.GetName() == oGeoFeatureLayer.GetFeatureClass().GetName()))
                        {
                            sFieldMap = $"ID \"ID\" true true false 32 Text 0 0,First,#,{oGeoFeatureLayer.Name},MOID,0,32";

                        }
                        else
                        {
                            // MO_PIPE_ANNO
                            sFieldMap = $"ID \"ID\" true true false 32 Text 0 0,First,#,{oGeoFeatureLayer.Name}," + oGeoFeatureLayer.Name + ".MOID,0,32";
                        }

                        // Source datastore and feature class are disposed before the geoprocessing
                        // copy runs on the layer.
                        ddsSource.Dispose();
                        ofeatureClassSource.Dispose();
                        // Copy uses the same filter as the search, so the shapefile holds exactly
                        // the features counted above.
                        returnValue = await CHaProGeoDBSrv.FeatureClassToFeatureClass(oGeoFeatureLayer, sShapeFilePath, sShapeFileName + ".shp", sFilter, sFieldMap);
                        if (returnValue)
                        {
                            // TEXT is added only after a successful copy; it is the field the
                            // label expression reads.
                            returnValue = await CHaProGeoDBSrv.AddField(sShapeFilePath + "\\" + sShapeFileName + ".shp", "TEXT", "TEXT","","","10");
                        }

                        return returnValue;
                    }
                    catch (System.Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex.ToString());
                    }
                    return returnValue;
                });
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            return returnValue;
            
        }
        /// <summary>
        /// Drops the map and symbol references; called from the finalizer.
        /// </summary>
        private void TerminateClass()
        {
            m_pMap = null;
            m_pTxtSym = null;
        }
        ~CHaSrvAnnotation()
        {
            TerminateClass();
        }
    }
}
