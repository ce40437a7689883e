using System;
using System.Collections.Generic;
using System.Linq;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Mapping;
using Microsoft.VisualBasic;


namespace NorvaTix.HaGoogleSrv
{
	internal partial class CHaGoogleKml
	{
		/// <summary>
		/// Path of the output file. CreateKmlHeader opens it in Output mode, which creates or
		/// empties it, while ExporttoKML and CreateKmlFooter open it in Append mode, so the header
		/// has to be written before anything else.
		/// </summary>
		public string sKmlFile;
		public string sUserHeader;
		public bool bUseHotlink;
		public string sLinkPrefix;
		public bool bUseDomain;
		public bool bColorDomain;
		public bool bSystemLayer;
		/// <summary>
		/// XDBTable objects in a 1-based VB Collection, indexed by the table numbers that the
		/// sFeatureDescription spec names. ParseDescription reads position 3 only when bStdOutput
		/// is set and position 4 only when bFireFlow is set, and it returns early when fewer than
		/// two tables are present.
		/// </summary>
		public Microsoft.VisualBasic.Collection colTable;
		/// <summary>
		/// When set, CreatePointKML skips the folder header and the placemarks but still records
		/// and writes labels; no other writer reads it, and Reset clears it.
		/// </summary>
		public bool bLabelOnly;
		/// <summary>
		/// Attribute taken by CheckLayer from a single-field unique value renderer or from a class
		/// breaks renderer. WriteOutFeatures reads it from every feature to pick the style, and
		/// ExporttoKML uses layer symbology only while it is non-empty.
		/// </summary>
		public string strLayerSymbolField;

		private Obvebex.Common.Interfaces.IHaApplication m_pApp;
		private ArcGIS.Desktop.Mapping.Map pMap;
		private string strNextKMLLine;
		private ArcGIS.Core.Geometry.SpatialReference pSpRefInput;
		private ArcGIS.Core.Geometry.SpatialReference pSpRefOutput;
		private bool boolSREqual;
		/// <summary>
		/// Two hex digits placed in front of every computed color; ExporttoKML sets it to FF, the
		/// hex form of 255, before any style is written.
		/// </summary>
		private string strTransparency;
		/// <summary>
		/// Renderer of the layer last given to CheckLayer, or null when it is none of the three
		/// handled kinds or was rejected there; its runtime type selects the branch in ExporttoKML,
		/// WriteOutFeatures and GetSymbolfromRenderer, while the three typed fields below hold the
		/// same object cast.
		/// </summary>
		private ArcGIS.Core.CIM.CIMRenderer pGFLayerRenderer;
		private ArcGIS.Core.CIM.CIMUniqueValueRenderer pUniqueValueRenderer;
		private ArcGIS.Core.CIM.CIMClassBreaksRenderer pClassBreaksRenderer;
		private ArcGIS.Core.CIM.CIMSimpleRenderer pSimpleRenderer;
		private string strLayerRendererHeading;
		/// <summary>
		/// True when the first break's upper bound is below the last break's upper bound;
		/// WriteOutFeatures uses it to decide which neighbouring bound each break is compared
		/// against.
		/// </summary>
		private bool boolClassBreaksAscending;
		private int intClassBreakIndex;
		private string strFeatureValue;
		/// <summary>
		/// Running feature number. ExporttoKML sets it to 1, and every exported feature raises it,
		/// across both the Active and Domain passes of a layer. It is the default placemark name,
		/// and while it is 1 WriteOutFeatures opens the first group folder without closing one.
		/// </summary>
		private int lngFeatCount;
		private bool boolExporttheFeature;
		/// <summary>
		/// Style names in the order WriteoutFeatureStyles writes them; for class breaks the order
		/// follows Breaks, because GetSymbolfromRenderer looks the symbol up by list position.
		/// </summary>
		private List<string> strKMLStyles;
		private System.Object varStyleName;
		private string strStyleName;
		private string strLabelStyleName;
		private List<string> strLabelStyleNames;
		/// <summary>
		/// Group of the current feature as set by WriteOutFeatures; compared with
		/// strPreviousGroupName, the group of the last exported feature, to decide when the open
		/// group folder is closed and a new one opened, so a group gets a single folder only when
		/// the cursor returns its features together.
		/// </summary>
		private string strGroupName;
		private string strPreviousGroupName;
		private int lngGroupCount;
		private bool boolGroupExists;
		/// <summary>
		/// Decided per layer in ExporttoKML; when true, style names come from renderer classes or
		/// breaks and each group gets its own folder, which the writers close after their feature
		/// loop.
		/// </summary>
		private bool boolUseArcMapSymbology;
		public bool boolLabelFeatures;
		private string strFeatureDescription;
		/// <summary>
		/// The label and info point lists are recreated at the start of each writer, filled during
		/// its feature loop, and printed after it; entries at the same index in the name, style or
		/// description, and XYZ lists describe the same point.
		/// </summary>
		private List<string> strLabelNames;
		private List<string> strInfoPointNames;
		private List<string> strInfoPointDescriptions;
		private List<string> strLabelXYZs;
		private List<string> strInfoPointXYZs;
		private string strFeatureName;
		public bool boolFeatureNameAttributeManuallySet;
		public bool boolExportSeparateLabels;
		/// <summary>
		/// Values for the extrude and tessellate elements, set by ExporttoKML from the height
		/// settings: without a height source extrusion is 0 and tessellation 1; with one,
		/// tessellation is 0 and extrusion follows bExtrudeFeatures.
		/// </summary>
		private short intExtrusion;
		private short intTessellate;
		private string strAltitudeMode;
		private string strXCoord;
		private string strYCoord;
		/// <summary>
		/// Last Z text produced. After WriteOutSegmentXYZs it holds the converted Z of the part's
		/// final vertex, which the line and polygon writers then pass on as the height of labels
		/// and info points.
		/// </summary>
		private string strZCoord;
		private double dblZCoord;
		private double dblOffsetValue;
		private string strOffsetValue;
		/// <summary>
		/// Factor applied to every output Z: 0.3048 when bHeightinFeet is set and 1 otherwise, so a
		/// height of 100 becomes about 30.48. It is only assigned when a height source is chosen.
		/// </summary>
		private float sglUnitConversion;
		/// <summary>
		/// Exactly one of these is true when a height source is chosen: the shape flag takes Z from
		/// the geometry vertices, and the attribute flag reads the sFieldHeightAttribute field.
		/// </summary>
		private bool boolIs3DShape;
		private bool boolIs3DAttribute;

		public string sFeatureNameAttribute;
		public string sFeatureDescription;
		/// <summary>
		/// Token groups built by PreFindFieldIndex; each entry is a Collection of string arrays
		/// holding a label at index 1, a colTable number at index 2 and a field index at index 3.
		/// ParseDescription treats group 1 as the description source, group 2 as metadata, group 3
		/// as standard output and group 4 as fire flow.
		/// </summary>
		private Microsoft.VisualBasic.Collection FeatureToken;
		public bool bFireFlow;
		public bool bStdOutput;
		/// <summary>
		/// Shared loop counter field used by ExporttoKML, WriteOutFeatures and each writer's label
		/// and info point loops; a method called from inside another method's lngCount loop would
		/// change the outer count.
		/// </summary>
		private int lngCount;
		private bool bAMRelative;
		private bool bExportSelected;
		/// <summary>
		/// '&lt;NONE&gt;' or an empty value clamps features to the ground, '--Use Z values--' takes
		/// heights from the geometry, and any other text is read as a field name on each feature.
		/// </summary>
		private string sFieldHeightAttribute;
		/// <summary>
		/// '&lt;NONE&gt;' or the name of a field whose value is added to the height attribute
		/// before unit conversion; with a height of 10 and an offset of 2 in feet the output Z is
		/// about 3.66.
		/// </summary>
		private string sFieldOffsetAttribute;
		public bool bCreateInfoPoints;
		public bool bUseLayerSymbology;
		private bool bExtrudeFeatures;
		public string sLabelAttribute;
		private string sTransparancy;
		private bool bHeightinFeet;

		/// <summary>
		/// Writes the XML declaration and the opening kml and Document elements, with the name
		/// taken from the current focus map; Document is left open for the layer folders and closed
		/// by CreateKmlFooter. On any exception the error text is passed to SysMsg and file number
		/// 1 is closed.
		/// </summary>
		public void CreateKmlHeader()
		{
			try
			{
				// Output mode creates the file or empties an existing one, so calling this again
				// discards everything written before.
				Microsoft.VisualBasic.FileSystem.FileOpen(1, sKmlFile, Microsoft.VisualBasic.OpenMode.Output, Microsoft.VisualBasic.OpenAccess.Default, Microsoft.VisualBasic.OpenShare.Default, -1);
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "<kml xmlns=\"http://earth.google.com/kml/2.0\">");
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "<Document>");
				// The map name goes through CleanXMLString, so characters such as &, <, > and
				// quotes become entities and cannot break the element.
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "  <name>GarsaLor NetVIEW - " + CleanXMLString(m_pApp.FocusMap.Name, false) + "</name>");
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "  <open>1</open>");
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "  <description></description>");
				Microsoft.VisualBasic.FileSystem.FileClose(1);
			}
			catch (Exception ex)
			{
				Obvebex.Common.Core.CMsgSrv.SysMsg("CreateKmlHeader:" + ex.ToString(), Obvebex.Common.CHaMsgInfo.MsgType.sm_dbg, Obvebex.Common.CHaMsgInfo.MsgPlace.sp_screen, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true);
				Microsoft.VisualBasic.FileSystem.FileClose(1);
			}
		}

		/// <summary>
		/// Appends the closing Document and kml tags; it must run after the last ExporttoKML call,
		/// and it has no exception handling, so a failure to open the file reaches the caller.
		/// </summary>
		public void CreateKmlFooter()
		{
			Microsoft.VisualBasic.FileSystem.FileOpen(1, sKmlFile, Microsoft.VisualBasic.OpenMode.Append, Microsoft.VisualBasic.OpenAccess.Default, Microsoft.VisualBasic.OpenShare.Default, -1);
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "</Document>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "</kml>");
			Microsoft.VisualBasic.FileSystem.FileClose(1);
		}

		/// <summary>
		/// Validates the layer and records its renderer details in fields that ExporttoKML,
		/// WriteoutFeatureStyles, GetSymbolfromRenderer and WriteOutFeatures read later, so it has
		/// to run before any of them for the same layer. It returns false, after a message box,
		/// only when neither this layer nor an earlier one gave a usable spatial reference;
		/// otherwise it returns true. The cast to FeatureLayer throws for other layer kinds.
		/// </summary>
		public async System.Threading.Tasks.Task<bool> CheckLayer(ArcGIS.Desktop.Mapping.Layer pInputLayer)
		{
			bool functionReturnValue = false;
			ArcGIS.Desktop.Mapping.FeatureLayer pFeatureLayer = (ArcGIS.Desktop.Mapping.FeatureLayer)pInputLayer;
			ArcGIS.Core.Data.FeatureClassDefinition pDefinition = await Obvebex.Common.Core.CHaLayerSrv.GetFeatureClassDefinition(pFeatureLayer);
			var pFCFields = await Obvebex.Common.Core.CHaLayerSrv.GetFields(pDefinition);
			functionReturnValue = false;
			var pSpRef = pInputLayer.GetSpatialReference();
			bool bSpRefValid = true;
			// A missing spatial reference, or one whose trimmed upper-case name is UNKNOWN, counts
			// as invalid; a valid one replaces pSpRefInput.
			if (pSpRef == null)
			{
				bSpRefValid = false;
			}
			else if (Strings.UCase(pSpRef.Name).Trim() == "UNKNOWN")
			{
				bSpRefValid = false;
			}
			else
			{
				pSpRefInput = pSpRef;
			}
			// A layer without a valid spatial reference still passes when an earlier call left
			// pSpRefInput set.
			if (!bSpRefValid && pSpRefInput == null)
			{
				Interaction.MsgBox("Please specify a spatial reference before exporting!", Microsoft.VisualBasic.MsgBoxStyle.Critical, "NetVIEW");
				return functionReturnValue;
			}
			int ShapeFieldNo;
			string SFName = pDefinition.GetShapeField();
			ShapeFieldNo = pDefinition.FindField(SFName);
			ArcGIS.Core.Data.Field pField = pFCFields[ShapeFieldNo];
			bool bHasZ = pDefinition.HasZ();
			// properties for Symbology
			pGFLayerRenderer = pFeatureLayer.GetRenderer();
			if (pGFLayerRenderer is ArcGIS.Core.CIM.CIMUniqueValueRenderer)
			{
				pUniqueValueRenderer = (ArcGIS.Core.CIM.CIMUniqueValueRenderer)pGFLayerRenderer;
				// A unique value renderer keyed on more than one field is dropped, so the layer
				// falls back to the default style name; with exactly one field, that field drives
				// the style choice.
				if (pUniqueValueRenderer.Fields.Length > 1)
				{
					pGFLayerRenderer = null;
					pUniqueValueRenderer = null;
				}
				else
				{
					strLayerSymbolField = pUniqueValueRenderer.Fields[0];
				}
			}
			else if (pGFLayerRenderer is ArcGIS.Core.CIM.CIMClassBreaksRenderer)
			{
				pClassBreaksRenderer = (ArcGIS.Core.CIM.CIMClassBreaksRenderer)pGFLayerRenderer;
				// A class breaks renderer with a normalization field is dropped in the same way,
				// since WriteOutFeatures compares raw field values with the break bounds.
				if (Strings.Trim(pClassBreaksRenderer.NormalizationField) != "")
				{
					pGFLayerRenderer = null;
					pClassBreaksRenderer = null;
				}
				else
				{
					strLayerSymbolField = pClassBreaksRenderer.Field;
					// Compares the first and last upper bounds: bounds 10, 20, 30 give ascending,
					// while 30, 20, 10 give descending.
					if (pClassBreaksRenderer.Breaks[0].UpperBound < pClassBreaksRenderer.Breaks[pClassBreaksRenderer.Breaks.Length - 1].UpperBound)
					{
						boolClassBreaksAscending = true;
					}
					else
					{
						boolClassBreaksAscending = false;
					}
				}
				strLayerRendererHeading = pClassBreaksRenderer.Heading;
			}
			else if (pGFLayerRenderer is ArcGIS.Core.CIM.CIMSimpleRenderer)
			{
				pSimpleRenderer = (ArcGIS.Core.CIM.CIMSimpleRenderer)pGFLayerRenderer;
			}
			else
			{
				// Any other renderer type leaves pGFLayerRenderer null, so no renderer symbols are
				// read and default colors are used.
				pGFLayerRenderer = null;
			}

			functionReturnValue = true;
			return functionReturnValue;
		}

		/// <summary>
		/// Appends one layer's styles and a folder of its features to the open KML document. It
		/// returns false when the layer is not found or CheckLayer fails; otherwise it returns
		/// true, including when the layer has no matching features or when an exception is shown in
		/// the message box. The layer must be a top-level feature layer of the map captured at
		/// construction.
		/// </summary>
		public async System.Threading.Tasks.Task<bool> ExporttoKML(string sLayerName)
		{
			bool returnValue = true;
			// The work runs inside QueuedTask.Run because cursor, geometry and CIM renderer access
			// in ArcGIS Pro has to happen on its worker thread.
			return await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(async () =>
			{
				try
				{
					sLayerName = sLayerName.Trim();
					// Layer names are trimmed first and then matched without regard to case by
					// GetLayer.
					var pFLayer = GetLayer(sLayerName);
					if (pFLayer == null)
					{
						returnValue = false;
						return returnValue;
					}
					var pDisplayTable = await Obvebex.Common.Core.CHaLayerSrv.GetDisplayTable(pFLayer);
					var pFClass = await Obvebex.Common.Core.CHaLayerSrv.GetFeatureClass(pFLayer);
					if (await CheckLayer(pFLayer) == false)
					{
						returnValue = false;
						return returnValue;
					}

					Obvebex.Common.Core.CMsgSrv.SysMsg("Processing " + sLayerName + "...", Obvebex.Common.CHaMsgInfo.MsgType.sm_dbg, Obvebex.Common.CHaMsgInfo.MsgPlace.sp_screen, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true);

					// The layer's definition query becomes the filter, so features hidden by that
					// query are not exported.
					var pDefinition = pDisplayTable.DefinitionExpression;
					ArcGIS.Core.Data.QueryFilter pQueryFilter = new ArcGIS.Core.Data.QueryFilter();
					pQueryFilter.WhereClause = pDefinition;
					var pSelSet = ((ArcGIS.Desktop.Mapping.BasicFeatureLayer) pFLayer).GetSelection();

					// Every geometry is projected to WGS84 in the writers, so the X and Y written
					// out are longitude and latitude.
					pSpRefOutput = SpatialReferences.WGS84;

					RowCursor pFeatureCursor = null;
					RowCursor pLabelCursor = null;
					RowCursor pInfoPtCursor = null;

					// For system layers the name and label attributes are forced to MOID, and the
					// filter is replaced to drop features whose MOTYPE is 2 while keeping nulls.
					if (bSystemLayer)
					{
						sFeatureNameAttribute = "MOID";
						pQueryFilter.WhereClause = "MOTYPE is null or MOTYPE <> 2";

						sLabelAttribute = "MOID";
					}

					// Height settings fixed here are read by every writer through the shared
					// fields: no height source means clampedToGround with tessellation and zero Z;
					// otherwise the altitude mode follows bAMRelative and the unit factor follows
					// bHeightinFeet.
					if (sFieldHeightAttribute.Trim() == "<NONE>" || sFieldHeightAttribute.Trim() == "")
					{
						intExtrusion = 0;
						intTessellate = 1;
						strAltitudeMode = "clampedToGround";
						boolIs3DShape = false;
						boolIs3DAttribute = false;
					}
					else
					{
						if (bHeightinFeet)
						{
							sglUnitConversion = 0.3048f;
						}
						else
						{
							sglUnitConversion = 1f;
						}
						if (sFieldHeightAttribute.Trim() == "--Use Z values--")
						{
							boolIs3DShape = true;
							boolIs3DAttribute = false;
						}
						else
						{
							boolIs3DShape = false;
							boolIs3DAttribute = true;
						}
						if (bAMRelative)
						{
							strAltitudeMode = "relativeToGround";
						}
						else
						{
							strAltitudeMode = "absolute";
						}
						intTessellate = 0;
						if (bExtrudeFeatures)
						{
							intExtrusion = 1;
						}
						else
						{
							intExtrusion = 0;
						}
					}

					// get shape type
					ArcGIS.Core.Data.Feature pFeature;
					var pTable = await Obvebex.Common.Core.CHaLayerSrv.GetFeatureClass(pFLayer);
					// Seeds Rnd so GenerateRandomColor gives different polygon colors on each run.
					VBMath.Randomize();
					// Builds FeatureToken from sFeatureDescription; this must happen before the
					// writers call ParseDescription for MOID-keyed descriptions.
					PreFindFieldIndex();
					Microsoft.VisualBasic.FileSystem.FileOpen(1, sKmlFile, Microsoft.VisualBasic.OpenMode.Append, Microsoft.VisualBasic.OpenAccess.Default, Microsoft.VisualBasic.OpenShare.Default, -1);
					strTransparency = Conversion.Hex(255);
					// Layer symbology needs a symbol field, the bUseLayerSymbology option, and a
					// unique value or class breaks renderer; in every other case a single style
					// named after the layer is used.
					if (!string.IsNullOrEmpty(strLayerSymbolField) && bUseLayerSymbology && (pGFLayerRenderer is ArcGIS.Core.CIM.CIMUniqueValueRenderer || pGFLayerRenderer is ArcGIS.Core.CIM.CIMClassBreaksRenderer))
					{
						boolUseArcMapSymbology = true;
					}
					else
					{
						boolUseArcMapSymbology = false;
					}
					strKMLStyles = new List<string>();
					if (boolUseArcMapSymbology)
					{
						if (pGFLayerRenderer is ArcGIS.Core.CIM.CIMUniqueValueRenderer)
						{
							int intArrayCount = pUniqueValueRenderer.Groups[0].Classes.GetLength(0);
							if (pUniqueValueRenderer.Groups[0].Classes.GetLength(0) > 0 && pUniqueValueRenderer.UseDefaultSymbol)
							{
								intArrayCount++;
							}
							lngCount = 0;
							// One style name per unique value class, taken from the first field
							// value of its first value entry; GetSymbolfromRenderer later matches
							// on the same value.
							while (lngCount <= pUniqueValueRenderer.Groups[0].Classes.GetLength(0) - 1)
							{
								strKMLStyles.Add(pUniqueValueRenderer.Groups[0].Classes[lngCount].Values[0].FieldValues[0]);
								lngCount++;
							}
							// The default symbol's label is appended last, so features whose value
							// has no class can still reference a style.
							if (pUniqueValueRenderer.UseDefaultSymbol)
							{
								strKMLStyles.Add(pUniqueValueRenderer.DefaultLabel);
							}
						}
						else if (pGFLayerRenderer is ArcGIS.Core.CIM.CIMClassBreaksRenderer)
						{
							lngCount = 0;
							// Break labels are added in Breaks order, so list position equals
							// break index for the class breaks symbol lookup.
							while (lngCount <= pClassBreaksRenderer.Breaks.Length - 1)
							{
								strKMLStyles.Add(pClassBreaksRenderer.Breaks[lngCount].Label);
								lngCount++;
							}
						}
					}
					else
					{
						strKMLStyles.Add(pFLayer.Name + "_STYLES");
					}


					// get field list for feature layers
					lngFeatCount = 1;
					// A probe cursor reads only the first feature to learn the geometry type; if
					// there is none, the file is closed and the method returns true without
					// writing a folder.
					pFeatureCursor = pTable.Search(pQueryFilter, false);
					if (!pFeatureCursor.MoveNext())
					{
						pFeatureCursor.Dispose();
						pFeatureCursor = null;
						Microsoft.VisualBasic.FileSystem.FileClose(1);
						return returnValue;
					}
					pFeature = pFeatureCursor.Current as ArcGIS.Core.Data.Feature;
					pFeatureCursor?.Dispose();
					pFeatureCursor = null;

					// Styles are written before the layer folder, once for the normal pass and,
					// for system layers, again with a _domain suffix so the Domain pass has styles
					// to refer to.
					if (pFeature.GetShape().GeometryType == ArcGIS.Core.Geometry.GeometryType.Point)
					{
						WriteoutFeatureStyles(pFLayer, "POINT", false);
						if (bSystemLayer)
						{
							WriteoutFeatureStyles(pFLayer, "POINT", true);
						}
					}
					else if (pFeature.GetShape().GeometryType == ArcGIS.Core.Geometry.GeometryType.Polyline)
					{
						WriteoutFeatureStyles(pFLayer, "POLYLINE", false);
						if (bSystemLayer)
						{
							WriteoutFeatureStyles(pFLayer, "POLYLINE", true);
						}
					}
					else if (pFeature.GetShape().GeometryType == ArcGIS.Core.Geometry.GeometryType.Polygon)
					{
						WriteoutFeatureStyles(pFLayer, "POLYGON", false);
						if (bSystemLayer)
						{
							WriteoutFeatureStyles(pFLayer, "POLYGON", true);
						}
					}
					Microsoft.VisualBasic.FileSystem.PrintLine(1, " <Folder>");
					// When the renderer heading is set, it is appended to the folder name in
					// parentheses, for example Pipes(Diameter).
					if (strLayerRendererHeading != null && strLayerRendererHeading.Trim() != "")
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <name>" + pFLayer.Name + "(" + strLayerRendererHeading + ")</name>");
					}
					else
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <name>" + pFLayer.Name + "</name>");
					}
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <open>0</open>");
					if (pFeature.GetShape().GeometryType == ArcGIS.Core.Geometry.GeometryType.Point)
					{
						// With the defaults, bUseDomain false and bColorDomain true, both passes
						// run: Active writes the non-domain features and Domain writes the domain
						// features into their own folders using the _domain styles.
						if (bUseDomain == false)
						{
							pFeatureCursor = pTable.Search(pQueryFilter, false);
							pLabelCursor = pTable.Search(pQueryFilter, false);
							CreatePointKML(pFLayer, pFeatureCursor, "Active", false);
						}
						if ((bColorDomain || bUseDomain))
						{
							pFeatureCursor = pTable.Search(pQueryFilter, false);
							pLabelCursor = pTable.Search(pQueryFilter, false);
							CreatePointKML(pFLayer, pFeatureCursor, "Domain", true);
						}
					}
					else if (pFeature.GetShape().GeometryType == ArcGIS.Core.Geometry.GeometryType.Polyline)
					{
						if (bUseDomain == false)
						{
							pFeatureCursor = pTable.Search(pQueryFilter, false);
							pLabelCursor = pTable.Search(pQueryFilter, false);
							pInfoPtCursor = pTable.Search(pQueryFilter, false);
							CreateLineKML(pFLayer, pFeatureCursor, "Active", false);
						}
						if ((bColorDomain || bUseDomain))
						{
							pFeatureCursor = pTable.Search(pQueryFilter, false);
							pLabelCursor = pTable.Search(pQueryFilter, false);
							pInfoPtCursor = pTable.Search(pQueryFilter, false);
							CreateLineKML(pFLayer, pFeatureCursor, "Domain", true);
						}
					}
					else if (pFeature.GetShape().GeometryType == ArcGIS.Core.Geometry.GeometryType.Polygon)
					{
						if (bUseDomain == false)
						{
							pFeatureCursor = pTable.Search(pQueryFilter, false);
							pLabelCursor = pTable.Search(pQueryFilter, false);
							CreatePolygonKML(pFLayer, pFeatureCursor, "Active", false);
						}
						if ((bColorDomain || bUseDomain))
						{
							pFeatureCursor = pTable.Search(pQueryFilter, false);
							pLabelCursor = pTable.Search(pQueryFilter, false);
							CreatePolygonKML(pFLayer, pFeatureCursor, "Domain", true);
						}
					}

					// The probe feature and the last cursors opened are disposed before the layer
					// folder is closed and the file released for the next layer.
					pFeature?.Dispose();
					pFeature = null;
					pFeatureCursor?.Dispose();
					pFeatureCursor = null;
					pLabelCursor?.Dispose();
					pInfoPtCursor?.Dispose();

					Microsoft.VisualBasic.FileSystem.PrintLine(1, " </Folder>");
					Microsoft.VisualBasic.FileSystem.FileClose(1);
					return returnValue;

				}
				catch (Exception ex)
				{
					// Any exception is shown in a message box; the file is then closed and the
					// method still returns true.
					System.Windows.Forms.MessageBox.Show("Error: " + ex.ToString());
				}
				Microsoft.VisualBasic.FileSystem.FileClose(1);
				return returnValue;
			});
		}

		/// <summary>
		/// Writes one placemark per exported point from the given cursor and returns whether any
		/// feature was exported. The cursor must already be positioned before its first row; a
		/// first row that is missing or not a point ends the method at once with false. bOnlyDomain
		/// picks which features pass the domain test and whether styleUrl gets the _domain suffix.
		/// Labels are collected during the loop and written afterwards.
		/// </summary>
		private bool CreatePointKML(ArcGIS.Desktop.Mapping.FeatureLayer pFLayer, ArcGIS.Core.Data.RowCursor pFeatureCursor, string sFolder, bool bOnlyDomain)
		{
			bool returnValue = false;
			strLabelStyleNames = new List<string>();
			strLabelNames = new List<string>();
			strInfoPointNames = new List<string>();
			strInfoPointDescriptions = new List<string>();
			strLabelXYZs = new List<string>();
			strInfoPointXYZs = new List<string>();

			int intFieldIndex = -1;
			var bHit = false;
			ArcGIS.Core.Geometry.Geometry pGeometry;
			ArcGIS.Core.Geometry.MapPoint pPoint = null;


			// get a feature from cursor
			ArcGIS.Core.Data.Feature pFeature;
			pFeatureCursor.MoveNext();
			if (pFeatureCursor.Current == null)
			{
				return returnValue;
			}

			pFeature = pFeatureCursor.Current as ArcGIS.Core.Data.Feature;
			if (pFeature.GetShape().GeometryType != ArcGIS.Core.Geometry.GeometryType.Point)
			{
				return returnValue;
			}

			// MOTYPE is only looked up when a domain option is on; when the field is missing the
			// index stays -1 and every feature passes the domain test in both passes.
			if (bUseDomain || bColorDomain)
			{
				intFieldIndex = pFeature.FindField("MOTYPE");
			}

			while (true)
			{
				boolExporttheFeature = true;

				// If this is an export to Domain and the feature is NOT a Domain
				// Then don't pre-export it
				if (boolExporttheFeature && intFieldIndex > -1)
				{
					if (Information.IsDBNull(pFeature[intFieldIndex]))
					{
						boolExporttheFeature = false;
					}
					else
					{
						boolExporttheFeature = (Convert.ToInt16(pFeature[intFieldIndex]) == 1);
					}

					// check bOnlyDomain
					if (boolExporttheFeature && bOnlyDomain == false)
					{
						boolExporttheFeature = false;
					}
					else if (boolExporttheFeature == false && bOnlyDomain == false)
					{
						boolExporttheFeature = true;
					}
				}

				pGeometry = pFeature.GetShape();

				// determine if the shape is empty
				if (pGeometry != null)
				{
					if (!pGeometry.IsEmpty)
					{
						// Projection to WGS84 runs unless boolSREqual is set; the projected point
						// supplies the coordinates and the label anchor.
						if (!boolSREqual)
						{
							pGeometry = Obvebex.Common.Core.CHaGeometry.Project(pGeometry, pSpRefOutput);
						}
						pPoint = pGeometry as ArcGIS.Core.Geometry.MapPoint;


						// see if header needs to be printed
						if (boolExporttheFeature)
						{
							// The pass folder named after sFolder is opened at the first exported
							// feature, only for system layers and not in label-only mode; it is
							// closed after the loop.
							if (!bHit && !bLabelOnly && bSystemLayer)
							{
								Microsoft.VisualBasic.FileSystem.PrintLine(1, "  <Folder>");
								Microsoft.VisualBasic.FileSystem.PrintLine(1, "  <name>" + sFolder + "</name>");
							}
							bHit = true;

							// write the feature geometry
							if (!bLabelOnly)
							{
								// WriteOutFeatures sets the style, group, name and description
								// fields used below, and may open a group folder; it can also
								// clear boolExporttheFeature when the value has no style, which
								// suppresses the placemark.
								WriteOutFeatures(pFLayer, pFeature, lngFeatCount);
							}
						}
					}
					else
					{
						boolExporttheFeature = false;
					}
				}
				else // it's null
				{
					boolExporttheFeature = false;
				}


				if (boolExporttheFeature)
				{
					// write the actual syntaxt of the feature
					if (!bLabelOnly)
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "       <Placemark>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <name>" + CleanXMLString(strFeatureName, false) + "</name>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <description>" + CleanXMLString(strFeatureDescription, true) + "</description>");
						if (bOnlyDomain)
						{
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <styleUrl>#" + CleanXMLString(strStyleName, false) + "_domain</styleUrl>");
						}
						else
						{
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <styleUrl>#" + CleanXMLString(strStyleName, false) + "</styleUrl>");
						}
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <Point>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "           <extrude>" + intExtrusion + "</extrude>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "           <altitudeMode>" + strAltitudeMode + "</altitudeMode>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "           <coordinates>");
						// Z from the height attribute plus the optional offset; a null height
						// gives 0, and geometry Z replaces it when boolIs3DShape is set. For
						// example a height of 50 with an offset of 5 in feet gives about 16.76.
						if (boolIs3DAttribute && sFieldHeightAttribute != "")
						{
							if (Information.IsDBNull(pFeature[pFeature.FindField(sFieldHeightAttribute)]) == false)
							{
								strZCoord = pFeature[pFeature.FindField(sFieldHeightAttribute)].ToString();
								dblZCoord = double.Parse(strZCoord);
							}
							else
							{
								dblZCoord = 0;
							}

							if (sFieldOffsetAttribute != "<NONE>" && Information.IsDBNull(pFeature[pFeature.FindField(sFieldHeightAttribute)]) == false)
							{
								strOffsetValue = pFeature[pFeature.FindField(sFieldOffsetAttribute)].ToString();
								dblOffsetValue = double.Parse(strOffsetValue);
								dblZCoord += dblOffsetValue;
							}

						}
						else
						{
							dblZCoord = 0;
						}
						// Coordinates are written with a dot decimal separator, since KML
						// separates values with commas; a comma-decimal culture would otherwise
						// give 12,5 for 12.5.
						strXCoord = pPoint.X.ToString();
						strYCoord = pPoint.Y.ToString();
						strXCoord = ReplaceNumericCommas(strXCoord);
						strYCoord = ReplaceNumericCommas(strYCoord);
						if (boolIs3DShape)
						{
							dblZCoord = pPoint.Z;
						}
						dblZCoord *= sglUnitConversion;
						strZCoord = ReplaceNumericCommas(dblZCoord.ToString());
						// One tuple in longitude, latitude, altitude order, which is the order KML
						// expects.
						strNextKMLLine = "             " + strXCoord + "," + strYCoord + "," + strZCoord;
						Microsoft.VisualBasic.FileSystem.PrintLine(1, strNextKMLLine);
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "           </coordinates>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "         </Point>");
						// LookAt centers the view on the same longitude and latitude as the point.
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <LookAt>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "           <longitude>" + strXCoord + "</longitude>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "           <latitude>" + strYCoord + "</latitude>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "           <altitude>0</altitude>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "           <range>300</range>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "         </LookAt>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "       </Placemark>");
					}

					// record the label information
					if (boolLabelFeatures)
					{
						// Label text and anchor are only recorded here and written after the loop,
						// so labels end up in their own folder after all placemarks.
						RecordLabelInformation(pFLayer, pFeature, pGeometry, strZCoord, strStyleName);
					}

					// Recording the group of this exported feature lets WriteOutFeatures see the
					// next group change.
					strPreviousGroupName = strGroupName;

					// increment the counter
					lngFeatCount++;
				}
				// The loop advances the cursor at its end and stops when Current is null, so every
				// row is visited exactly once, the first one having been read before the loop.
				pFeatureCursor.MoveNext();
				pFeature = pFeatureCursor.Current == null ? null : pFeatureCursor.Current as ArcGIS.Core.Data.Feature;
				if (pFeature == null)
					break;
			}

			// The return value is true when at least one feature passed the domain, geometry and
			// style checks.
			returnValue = bHit;

			if (bCreateInfoPoints && strInfoPointNames.Count - 1 > 0)
			{
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "  <Folder>");
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <name>" + pFLayer.Name + " Information</name>");
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <open>0</open>");

				lngCount = 1;
				while (lngCount <= strInfoPointNames.Count - 1)
				{
					var name = strInfoPointNames[lngCount];
					var desc = strInfoPointDescriptions[lngCount];
					WriteOutInfoPoints(ref name, ref desc, strInfoPointXYZs[lngCount]);
					strInfoPointNames[lngCount] = name;
					strInfoPointDescriptions[lngCount] = desc;
					lngCount++;
				}
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "  </Folder>");
			}

			// Closes the last group folder that WriteOutFeatures left open.
			if (boolUseArcMapSymbology)
			{
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "    </Folder>");
			}


			// When nothing was exported the method returns before closing the pass folder or
			// writing labels, since no pass folder was opened.
			if (!bLabelOnly)
			{
				if (bHit == false)
				{
					return returnValue;
				}
				else
				{
					// write out the feature array and style array
					if (bSystemLayer)
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "   </Folder>");
					}
				}
			}

			// write the label feature layer styles
			if (boolLabelFeatures)
			{
				if (bSystemLayer)
				{
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "  <Folder>");
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <name>" + sFolder + " " + pFLayer.Name + " Labels</name>");
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <open>0</open>");
				}
				lngCount = 0;
				while (lngCount <= strLabelNames.Count - 1)
				{
					var labelName = strLabelNames[lngCount];
					var labelStyle = strLabelStyleNames[lngCount];
					WriteOutLabels(ref labelName, ref labelStyle, strLabelXYZs[lngCount]);
					strLabelNames[lngCount] = labelName;
					strLabelStyleNames[lngCount] = labelStyle;
					lngCount++;
				}
				if (bSystemLayer)
				{
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "  </Folder>");
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Writes the exported polylines, one placemark per part, and returns whether any feature
		/// was exported. The cursor must sit before its first row; a first row that is missing or
		/// not a polyline makes it return false at once. bOnlyDomain works as in CreatePointKML,
		/// but the MOTYPE test applies only to system layers. Labels and, for system layers, info
		/// points are anchored at the midpoint of each part.
		/// </summary>
		private bool CreateLineKML(ArcGIS.Desktop.Mapping.FeatureLayer pFLayer, ArcGIS.Core.Data.RowCursor pFeatureCursor, string sFolder, bool bOnlyDomain)
		{
			bool returnValue = false;
			strLabelStyleNames = new List<string>();
			strLabelNames = new List<string>();
			strInfoPointNames = new List<string>();
			strInfoPointDescriptions = new List<string>();
			strLabelXYZs = new List<string>();
			strInfoPointXYZs = new List<string>();

			int intFieldIndex = -1;
			var bHit = false;
			ArcGIS.Core.Geometry.Geometry pGeometry;
			ArcGIS.Core.Geometry.Polyline pPolyline = null;

			// get a feature from cursor
			ArcGIS.Core.Data.Feature pFeature;
			pFeatureCursor.MoveNext();
			if (pFeatureCursor.Current == null)
			{
				return returnValue;
			}
			pFeature = pFeatureCursor.Current as ArcGIS.Core.Data.Feature;
			if (pFeature.GetShape().GeometryType != ArcGIS.Core.Geometry.GeometryType.Polyline)
			{
				return returnValue;
			}

			// Unlike the point writer, MOTYPE is only consulted for system layers, so other layers
			// export every feature in both passes.
			if (bSystemLayer && (bUseDomain || bColorDomain))
			{
				intFieldIndex = pFeature.FindField("MOTYPE");
			}

			while (true)
			{
				boolExporttheFeature = true;

				// If this is an export to Domain and the feature is NOT a Domain
				// Then don't pre-export it
				if (bSystemLayer && boolExporttheFeature && intFieldIndex > -1)
				{
					if (Information.IsDBNull(pFeature[intFieldIndex]))
					{
						boolExporttheFeature = false;
					}
					else
					{
						boolExporttheFeature = (Convert.ToInt16(pFeature[intFieldIndex]) == 1);
					}

					// check bOnlyDomain
					if (boolExporttheFeature && bOnlyDomain == false)
					{
						boolExporttheFeature = false;
					}
					else if (boolExporttheFeature == false && bOnlyDomain == false)
					{
						boolExporttheFeature = true;
					}
				}


				pGeometry = pFeature.GetShape();

				// determine if the shape is empty
				if (pGeometry != null)
				{
					if (!pGeometry.IsEmpty)
					{
						if (!boolSREqual)
						{
							pGeometry = Obvebex.Common.Core.CHaGeometry.Project(pGeometry, pSpRefOutput);
						}
						pPolyline = pGeometry as ArcGIS.Core.Geometry.Polyline;


						// see if header needs to be printed
						if (boolExporttheFeature)
						{
							// The pass folder is opened at the first exported feature of a system
							// layer and closed after the loop.
							if (!bHit && bSystemLayer)
							{
								Microsoft.VisualBasic.FileSystem.PrintLine(1, "  <Folder>");
								Microsoft.VisualBasic.FileSystem.PrintLine(1, "  <name>" + sFolder + "</name>");
							}
							bHit = true;

							// write the feature geometry
							WriteOutFeatures(pFLayer, pFeature, lngFeatCount);
						}
					}
					else
					{
						boolExporttheFeature = false;
					}
				}
				else
				{
					// it's null
					boolExporttheFeature = false;
				}


				if (boolExporttheFeature)
				{
					// loop over line parts
					for (int lngPartIndex = 0; lngPartIndex <= ((ArcGIS.Core.Geometry.Multipart)pPolyline).PartCount - 1; lngPartIndex++)
					{
						var pSegmentCollection = ((ArcGIS.Core.Geometry.Multipart)pPolyline).Parts[lngPartIndex];

						// write the actual syntaxt of the feature
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "       <Placemark>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <name>" + CleanXMLString(strFeatureName, false) + "</name>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <description>" + CleanXMLString(strFeatureDescription, true) + "</description>");
						if (bOnlyDomain)
						{
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <styleUrl>#" + CleanXMLString(strStyleName, false) + "_domain</styleUrl>");
						}
						else
						{
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <styleUrl>#" + CleanXMLString(strStyleName, false) + "</styleUrl>");
						}
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "           <LineString>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "             <extrude>" + intExtrusion + "</extrude>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "             <tessellate>" + intTessellate + "</tessellate>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "             <altitudeMode>" + strAltitudeMode + "</altitudeMode>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "             <coordinates>");
						// Writes the part's vertices in stored order, using the height settings
						// held in the shared fields; strZCoord then holds this part's last Z for
						// the label.
						WriteOutSegmentXYZs(pFeature, pSegmentCollection, false, boolIs3DAttribute, boolIs3DShape, sglUnitConversion);

						// record the label information
						if (boolLabelFeatures)
						{
							// The part is rebuilt as its own polyline so the label and info point
							// sit at the midpoint of this part rather than of the whole feature.
							var pCurvePart = ArcGIS.Core.Geometry.PolylineBuilderEx.CreatePolyline(((ArcGIS.Core.Geometry.Multipart)pPolyline).Parts[lngPartIndex], pSpRefOutput);
							RecordLabelInformation(pFLayer, pFeature, pCurvePart, strZCoord, strStyleName);
						}

						// record info point information
						if (bCreateInfoPoints && bSystemLayer)
						{
							var pCurvePart = ArcGIS.Core.Geometry.PolylineBuilderEx.CreatePolyline(((ArcGIS.Core.Geometry.Multipart)pPolyline).Parts[lngPartIndex], pSpRefOutput);
							RecordInfoPointInformation(pFLayer, pFeature, pCurvePart, strZCoord);
						}

						Microsoft.VisualBasic.FileSystem.PrintLine(1, "             </coordinates>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "           </LineString>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "       </Placemark>");
					}

					strPreviousGroupName = strGroupName;

					// increment the counter
					lngFeatCount++;
				}

				pFeatureCursor.MoveNext();
				pFeature = pFeatureCursor.Current == null ? null : pFeatureCursor.Current as ArcGIS.Core.Data.Feature;
				if (pFeature == null)
					break;
			}

			returnValue = bHit;

			if (boolUseArcMapSymbology)
			{
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "    </Folder>");
			}

			// Info points, when any were recorded, go in a folder named after the layer followed
			// by Information, written before the pass folder is closed.
			if (bCreateInfoPoints && strInfoPointNames.Count > 0)
			{
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "  <Folder>");
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <name>" + pFLayer.Name + " Information</name>");
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <open>0</open>");
				lngCount = 0;
				while (lngCount <= strInfoPointNames.Count - 1)
				{
					var infoName = strInfoPointNames[lngCount];
					var infoDesc = strInfoPointDescriptions[lngCount];
					WriteOutInfoPoints(ref infoName, ref infoDesc, strInfoPointXYZs[lngCount]);
					lngCount++;
				}
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "  </Folder>");
			}

			// When nothing was exported the pass folder was never opened, so the method returns
			// false without closing it or writing labels.
			if (bHit == false)
			{
				return returnValue;
			}
			else
			{
				// write out the feature array and style array
				if (bSystemLayer)
				{
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "   </Folder>");
				}

				// write the label feature layer styles
				if (boolLabelFeatures)
				{
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "  <Folder>");
					// The label folder is named after the pass and the layer for system layers,
					// and after the layer alone otherwise.
					if (bSystemLayer)
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <name>" + sFolder + " " + pFLayer.Name + " Labels</name>");
					}
					else
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <name>" + pFLayer.Name + " Labels</name>");
					}
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <open>0</open>");
					lngCount = 0;
					while (lngCount <= strLabelNames.Count - 1)
					{
						var labelName = strLabelNames[lngCount];
						var labelStyleName = strLabelStyleNames[lngCount];
						WriteOutLabels(ref labelName, ref labelStyleName, strLabelXYZs[lngCount]);
						strLabelNames[lngCount] = labelName;
						strLabelStyleNames[lngCount] = labelStyleName;
						lngCount++;
					}
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "  </Folder>");
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Writes the exported polygons and returns whether any feature was exported. Each feature
		/// is simplified and split into single-part polygons; when no part has a negative area each
		/// part is written as its own outer ring, otherwise the parts are sorted by area and each
		/// is written with the parts inside it as inner rings. When nothing is exported a warning
		/// goes to SysMsg and no folder is written.
		/// </summary>
		private bool CreatePolygonKML(ArcGIS.Desktop.Mapping.FeatureLayer pFLayer, ArcGIS.Core.Data.RowCursor pFeatureCursor, string sFolder, bool bOnlyDomain)
		{
			bool returnValue = false;
			strLabelStyleNames = new List<string>();
			strLabelNames = new List<string>();
			strInfoPointNames = new List<string>();
			strInfoPointDescriptions = new List<string>();
			strLabelXYZs = new List<string>();
			strInfoPointXYZs = new List<string>();

			// get a feature from cursor
			ArcGIS.Core.Data.Feature pFeature;
			pFeatureCursor.MoveNext();
			pFeature = pFeatureCursor.Current == null ? null : pFeatureCursor.Current as ArcGIS.Core.Data.Feature;
			returnValue = false;

			if (pFeature == null)
			{
				return returnValue;
			}

			int intFieldIndex = -1;
			bool bNotSimple = true;
			ArcGIS.Core.Geometry.Geometry pGeometry;
			ArcGIS.Core.Geometry.Polygon pPolygon = null;

			if (pFeature.GetShape().GeometryType != ArcGIS.Core.Geometry.GeometryType.Polygon)
			{
				return returnValue;
			}

			while (true)
			{

				// Polygons read their domain flag from the DOMAIN field on every iteration; when
				// the field is missing the index stays -1 and the domain test is skipped.
				if (bUseDomain || bColorDomain)
				{
					// The polygon domain flag is read from the DOMAIN field instead of MOTYPE. A
					// null value in that field counts as not domain.
					intFieldIndex = pFeature.FindField("DOMAIN");
				}

				boolExporttheFeature = true;

				// If this is an export to Domain and the feature is NOT a Domain
				// Then don't pre-export it
				if (boolExporttheFeature && intFieldIndex > -1)
				{
					// A null DOMAIN value counts as non-domain; the checks below then keep only
					// the features that belong to the current pass, as in the point writer.
					boolExporttheFeature = !Information.IsDBNull(pFeature[intFieldIndex]) && (Convert.ToInt16(pFeature[intFieldIndex]) == 1);

					// check bOnlyDomain
					if (boolExporttheFeature && bOnlyDomain == false)
					{
						boolExporttheFeature = false;
					}
					else if (boolExporttheFeature == false && bOnlyDomain == false)
					{
						boolExporttheFeature = true;
					}
				}

				pGeometry = pFeature.GetShape();
				// determine if the shape is empty
				if (pGeometry != null)
				{
					if (!pGeometry.IsEmpty)
					{
						if (!boolSREqual)
						{
							pGeometry = Obvebex.Common.Core.CHaGeometry.Project(pGeometry, pSpRefOutput);
						}
						pPolygon = pGeometry as ArcGIS.Core.Geometry.Polygon;

						if (boolExporttheFeature)
						{
							// bNotSimple stays true until the first export opens the pass folder,
							// so it also records whether anything was exported at all.
							if (bNotSimple)
							{
								Microsoft.VisualBasic.FileSystem.PrintLine(1, "  <Folder>");
								Microsoft.VisualBasic.FileSystem.PrintLine(1, "  <name>" + sFolder + "</name>");
								bNotSimple = false;
							}
							WriteOutFeatures(pFLayer, pFeature, lngFeatCount);
						}
					}
					else
					{
						boolExporttheFeature = false;
					}
				}
				else // it's null
				{
					boolExporttheFeature = false;
				}


				if (boolExporttheFeature)
				{
					// write the actual syntaxt of the feature; its folder was opened before
					// WriteOutFeatures above.
					// Simplifying first gives rings a consistent orientation, so the area sign
					// checked below is meaningful.
					pPolygon = ArcGIS.Core.Geometry.GeometryEngine.Instance.SimplifyAsFeature(pPolygon, true) as ArcGIS.Core.Geometry.Polygon;

					// Each part becomes its own polygon in gList; the loops below index gList by
					// part index, so they depend on one entry per part, kept in part order.
					var gList = MultipartToSinglePart(pPolygon) as List<ArcGIS.Core.Geometry.Geometry>;

					// In ArcGIS an interior ring has a negative area, so a list with no negative
					// parts means the polygon has no holes.
					if (gList.Where(geom => ((ArcGIS.Core.Geometry.Polygon)geom).Area < 0).Count() <= 0)
					{
						// Without holes each part is written as a separate placemark whose outer
						// boundary is that part's vertices in stored order.
						for (int lngPartIndex = 0; lngPartIndex <= ((ArcGIS.Core.Geometry.Multipart)pPolygon).PartCount - 1; lngPartIndex++)
						{
							var pSegmentCollection = ((ArcGIS.Core.Geometry.Multipart)pPolygon).Parts[lngPartIndex];
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "       <Placemark>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <name>" + CleanXMLString(strFeatureName, false) + "</name>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <description>" + CleanXMLString(strFeatureDescription, true) + "</description>");
							if (bOnlyDomain)
							{
								Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <styleUrl>#" + CleanXMLString(strStyleName, false) + "_domain</styleUrl>");
							}
							else
							{
								Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <styleUrl>#" + CleanXMLString(strStyleName, false) + "</styleUrl>");
							}
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <Polygon>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "           <extrude>" + intExtrusion + "</extrude>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "           <altitudeMode>" + strAltitudeMode + "</altitudeMode>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "           <outerBoundaryIs>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "           <LinearRing>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "             <coordinates>");
							WriteOutSegmentXYZs(pFeature, pSegmentCollection, false, boolIs3DAttribute, boolIs3DShape, sglUnitConversion);

							// record the label information
							if (boolLabelFeatures)
							{
								// Labels and info points are anchored at the centroid of each
								// single-part polygon.
								RecordLabelInformation(pFLayer, pFeature, gList[lngPartIndex], strZCoord, strStyleName);
							}

							// record info point information
							if (bCreateInfoPoints)
							{
								RecordInfoPointInformation(pFLayer, pFeature, gList[lngPartIndex], strZCoord);
							}
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "             </coordinates>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "           </LinearRing>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "           </outerBoundaryIs>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "         </Polygon>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "       </Placemark>");
						}
					}
					else
					{
						// With holes every part still gets a placemark; the parts are first
						// ordered largest area first so that an outer ring comes before the
						// smaller rings inside it.
						for (int lngPartIndex = 0; lngPartIndex <= ((ArcGIS.Core.Geometry.Multipart)pPolygon).PartCount - 1; lngPartIndex++)
						{
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "       <Placemark>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <name>" + CleanXMLString(strFeatureName, false) + "</name>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <description>" + CleanXMLString(strFeatureDescription, true) + "</description>");
							if (bOnlyDomain)
							{
								Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <styleUrl>#" + CleanXMLString(strStyleName, false) + "_domain</styleUrl>");
							}
							else
							{
								Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <styleUrl>#" + CleanXMLString(strStyleName, false) + "</styleUrl>");
							}
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "         <Polygon>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "           <extrude>" + intExtrusion + "</extrude>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "           <altitudeMode>" + strAltitudeMode + "</altitudeMode>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "           <outerBoundaryIs>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "           <LinearRing>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "             <coordinates>");

							// sort the polygon parts
							gList = gList.OrderByDescending(geom => ((ArcGIS.Core.Geometry.Polygon)geom).Area).ToList() as List<ArcGIS.Core.Geometry.Geometry>;
							var poly = gList[lngPartIndex] as ArcGIS.Core.Geometry.Polygon;
							var pLRing = ((ArcGIS.Core.Geometry.Multipart)poly).Parts[0];
							// The chosen part's first ring is printed in reverse vertex order as
							// the outer boundary.
							WriteOutSegmentXYZs(pFeature, pLRing, true, boolIs3DAttribute, boolIs3DShape, sglUnitConversion);

							// record the label information
							if (boolLabelFeatures)
							{
								// A one-ring polygon is built from the part so the label centroid
								// ignores any holes.
								var pPolygon2 = ArcGIS.Core.Geometry.PolygonBuilderEx.CreatePolygon(((ArcGIS.Core.Geometry.Multipart)poly).Parts[0]);
								RecordLabelInformation(pFLayer, pFeature, pPolygon2, strZCoord, strStyleName);
							}


							// record info point information
							if (bCreateInfoPoints)
							{
								var pPolygon3 = ArcGIS.Core.Geometry.PolygonBuilderEx.CreatePolygon(((ArcGIS.Core.Geometry.Multipart)poly).Parts[0]);
								RecordInfoPointInformation(pFLayer, pFeature, pPolygon3, strZCoord);
							}

							Microsoft.VisualBasic.FileSystem.PrintLine(1, "             </coordinates>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "           </LinearRing>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "           </outerBoundaryIs>");

							// If the ring is interior then it's an 'innerBoundaryIs'
							foreach (var geom in gList)
							{
								// Every other entry of gList that lies within the current part is
								// written as an inner boundary in stored vertex order.
								if (!ReferenceEquals(geom, poly) && ArcGIS.Core.Geometry.GeometryEngine.Instance.Within(geom, poly))
								{
									Microsoft.VisualBasic.FileSystem.PrintLine(1, "           <innerBoundaryIs>");
									Microsoft.VisualBasic.FileSystem.PrintLine(1, "           <LinearRing>");
									Microsoft.VisualBasic.FileSystem.PrintLine(1, "             <coordinates>");

									WriteOutSegmentXYZs(pFeature, ((ArcGIS.Core.Geometry.Multipart)(ArcGIS.Core.Geometry.Polygon)geom).Parts[0], false, boolIs3DAttribute, boolIs3DShape, sglUnitConversion);
									Microsoft.VisualBasic.FileSystem.PrintLine(1, "             </coordinates>");
									Microsoft.VisualBasic.FileSystem.PrintLine(1, "           </LinearRing>");
									Microsoft.VisualBasic.FileSystem.PrintLine(1, "           </innerBoundaryIs>");
								}
							}
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "         </Polygon>");
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "       </Placemark>");
						}
					}
					strPreviousGroupName = strGroupName;

					// increment the counter
					lngFeatCount++;
				}

				pFeatureCursor.MoveNext();
				pFeature = pFeatureCursor.Current == null ? null : pFeatureCursor.Current as ArcGIS.Core.Data.Feature;
				if (pFeature == null)
					break;
			}

			// The result is true once at least one feature opened the pass folder.
			returnValue = !bNotSimple;

			if (bNotSimple)
			{
				// The warning text joins the message and the upper-cased layer name with no space
				// between them.
				Obvebex.Common.Core.CMsgSrv.SysMsg("Failed to export" + Strings.UCase(pFLayer.Name), Obvebex.Common.CHaMsgInfo.MsgType.sm_warning, Obvebex.Common.CHaMsgInfo.MsgPlace.sp_screen, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true);
				return returnValue;
			}

			if (boolUseArcMapSymbology)
			{
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "    </Folder>");
			}

			// write out the feature array and style array


			if (bCreateInfoPoints && strInfoPointNames.Count - 1 > 0)
			{
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "  <Folder>");
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <name>" + pFLayer.Name + " Information</name>");
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <open>0</open>");

				// print all the information points
				lngCount = 0;
				while (lngCount <= strInfoPointNames.Count - 1)
				{
					var infoName = strInfoPointNames[lngCount];
					var infoDesc = strInfoPointDescriptions[lngCount];
					WriteOutInfoPoints(ref infoName, ref infoDesc, strInfoPointXYZs[lngCount]);
					strInfoPointNames[lngCount] = infoName;
					strInfoPointDescriptions[lngCount] = infoDesc;
					lngCount++;
				}

				Microsoft.VisualBasic.FileSystem.PrintLine(1, "  </Folder>");
			}

			// Closes the pass folder that was opened at the first exported feature.
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "     </Folder>");

			// write the label feature styles
			if (boolLabelFeatures)
			{
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "  <Folder>");
				// The label folder name combines the pass, the layer and the cleaned label
				// attribute, for example Active_Parcels Labels (NAME).
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <name>" + sFolder + "_" + pFLayer.Name + " Labels (" + CleanXMLString(sLabelAttribute, false) + ")</name>");
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <open>0</open>");
				lngCount = 0;
				while (lngCount <= strLabelNames.Count - 1)
				{
					var labelName = strLabelNames[lngCount];
					var labelStyleName = strLabelStyleNames[lngCount];
					WriteOutLabels(ref labelName, ref labelStyleName, strLabelXYZs[lngCount]);
					strLabelNames[lngCount] = labelName;
					strLabelStyleNames[lngCount] = labelStyleName;
					lngCount++;
				}
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "  </Folder>");
			}

			return returnValue;
		}

		/// <summary>
		/// Builds a KML color string from the given transparency digits and three random bytes.
		/// Each byte is 255 times Rnd, rounded by Convert.ToInt16 and written as upper-case hex
		/// padded to two digits: Rnd 0.5 gives 127.5, which rounds to 128, giving 80, and Rnd 0.02
		/// gives 5.1, giving 05. With FF the result looks like FF80A305.
		/// </summary>
		public string GenerateRandomColor(string theTransparency)
		{
			short computedColor;
			string computedHex;
			string addedColor = theTransparency;
			for (short lngCount = 1; lngCount <= 3; lngCount++)
			{
				computedColor = Convert.ToInt16(255 * VBMath.Rnd());
				computedHex = computedColor.ToString("X");
				if (computedHex.Length < 2)
				{
					computedHex = "0" + computedHex;
				}
				addedColor = addedColor + computedHex;
			}
			return addedColor;
		}

		/// <summary>
		/// Writes the coordinate lines of one ring or path from its segments, one x,y,z tuple per
		/// vertex, with each line after the first starting with a comma. The Z for every vertex
		/// comes from the shared height fields: attribute height plus offset, or each vertex's own
		/// Z when boolIs3DShape is set, times sglUnitConversion. strXCoord, strYCoord and strZCoord
		/// are left holding the last vertex written.
		/// </summary>
		public void WriteOutSegmentXYZs(ArcGIS.Core.Data.Feature aFeature, ArcGIS.Core.Geometry.ReadOnlySegmentCollection aSegmentCollection, bool boolReverseOrder, bool boolExtrudeAttribute, bool boolZValues, float theUnitConversion)
		{
			int lngCount;
			// Slot 0 is never filled; a collection of 3 segments has 4 vertices stored at 1 to 4
			// in an array of length 5.
			string[] kmlLine = new string[aSegmentCollection.Count + 1 + 1];
			// The attribute height is read once per call, so every vertex of the ring shares it; a
			// null height gives 0, and the offset is added only when the height is not null.
			if (boolIs3DAttribute && sFieldHeightAttribute != "")
			{
				if (Information.IsDBNull(aFeature[aFeature.FindField(sFieldHeightAttribute)]) == false)
				{
					strZCoord = aFeature[aFeature.FindField(sFieldHeightAttribute)].ToString();
					dblZCoord = double.Parse(strZCoord);
				}
				else
				{
					dblZCoord = 0;
				}

				if (sFieldOffsetAttribute != "<NONE>" && Information.IsDBNull(aFeature[aFeature.FindField(sFieldHeightAttribute)]) == false)
				{
					strOffsetValue = aFeature[aFeature.FindField(sFieldOffsetAttribute)].ToString();
					dblOffsetValue = double.Parse(strOffsetValue);
					dblZCoord += dblOffsetValue;
				}
			}
			else
			{
				dblZCoord = 0;
			}
			var kaboose = 1;

			for (lngCount = 0; lngCount <= aSegmentCollection.Count - 1; lngCount++)
			{
				// build the kml line string
				if (lngCount == 0)
				{
					strXCoord = Convert.ToString(aSegmentCollection[lngCount].StartPoint.X);
					strYCoord = Convert.ToString(aSegmentCollection[lngCount].StartPoint.Y);
					strXCoord = ReplaceNumericCommas(strXCoord);
					strYCoord = ReplaceNumericCommas(strYCoord);
					if (boolIs3DShape)
					{
						dblZCoord = aSegmentCollection[lngCount].StartPoint.Z;
					}
					strZCoord = ReplaceNumericCommas((dblZCoord * sglUnitConversion).ToString());
					kmlLine[kaboose] = strXCoord + "," + strYCoord + "," + strZCoord;
					kaboose += 1;
				}
				strXCoord = Convert.ToString(aSegmentCollection[lngCount].EndPoint.X);
				strYCoord = Convert.ToString(aSegmentCollection[lngCount].EndPoint.Y);
				strXCoord = ReplaceNumericCommas(strXCoord);
				strYCoord = ReplaceNumericCommas(strYCoord);
				if (boolIs3DShape)
				{
					dblZCoord = aSegmentCollection[lngCount].EndPoint.Z;
				}
				strZCoord = ReplaceNumericCommas((dblZCoord * sglUnitConversion).ToString());
				kmlLine[kaboose] = strXCoord + "," + strYCoord + "," + strZCoord;
				kaboose += 1;
			}

			// reverse the order of the kml line
			if (boolReverseOrder)
			{
				// Reverse order prints from the last slot down to slot 1; the first printed line
				// has no leading comma.
				kaboose = kmlLine.Length - 1;
				for (; kaboose >= 1; kaboose--)
				{
					if (kaboose == kmlLine.Length - 1)
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "               " + kmlLine[kaboose]);
					}
					else
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "               ," + kmlLine[kaboose]);
					}
				}
			}
			else
			{
				// print the kmline in regular order
				kaboose = 1;
				// Forward order prints slots 1 to the end in the order the vertices were stored.
				for (; kaboose <= kmlLine.Length - 1; kaboose++)
				{
					if (kaboose == 1)
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "               " + kmlLine[kaboose]);
					}
					else
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "               ," + kmlLine[kaboose]);
					}
				}
			}
		}

		/// <summary>
		/// Appends the color's third, second and first channel values as two-digit hex after the
		/// transparency, matching KML's alpha, blue, green, red order. Red 255, green 128, blue 0
		/// with FF gives FF, then 00, then 80, then FF, so FF0080FF. Channel values are converted
		/// with Convert.ToInt32, which rounds, before the hex conversion.
		/// </summary>
		public string ConvertRGBtoHex(ArcGIS.Core.CIM.CIMColor aColor, string theTransparency)
		{
			string addedColor = theTransparency;
			string computedHex = Conversion.Hex(Convert.ToInt32(aColor.Values[2]));
			if (computedHex.Length < 2)
			{
				computedHex = "0" + computedHex;
			}
			addedColor = addedColor + computedHex;
			computedHex = Conversion.Hex(Convert.ToInt32(aColor.Values[1]));
			if (computedHex.Length < 2)
			{
				computedHex = "0" + computedHex;
			}
			addedColor = addedColor + computedHex;
			computedHex = Conversion.Hex(Convert.ToInt32(aColor.Values[0]));
			if (computedHex.Length < 2)
			{
				computedHex = "0" + computedHex;
			}
			addedColor = addedColor + computedHex;
			return addedColor;
		}

		/// <summary>
		/// Prepares text for a KML element. The plain mode replaces the &lt;Null&gt; marker with
		/// -Null-, escapes XML special characters, turns # into No., drops carriage returns and
		/// tabs, turns line feeds into &lt;br&gt;, and trims the result. The CDATA mode wraps the
		/// original aString in a CDATA section instead, so no escaping is applied. A null input
		/// throws inside the try, is reported through SysMsg, and yields an empty string.
		/// </summary>
		private string CleanXMLString(string aString, bool boolUseCDATA)
		{
			var returnValue = "";
			try
			{
				var cleanString = aString.Replace("<Null>", "-Null-");
				if (boolUseCDATA)
				{
					cleanString = "<![CDATA[" + aString + "]]>";
				}
				else
				{
					// The ampersand is escaped first so that the entities added by the later
					// replacements are not escaped again.
					cleanString = cleanString.Replace("&", "&amp;");
					cleanString = cleanString.Replace("<", "&lt;");
					cleanString = cleanString.Replace(">", "&gt;");
					cleanString = cleanString.Replace("'", "&apos;");
					cleanString = cleanString.Replace("\"", "&quot;");
					// Style ids and styleUrl references are both built through this method, so the
					// same # replacement on both sides keeps them matching.
					cleanString = cleanString.Replace("#", "No.");
					cleanString = cleanString.Replace(Constants.vbCr, "");
					cleanString = cleanString.Replace(Constants.vbLf, "<br>");
					cleanString = cleanString.Replace(Constants.vbCrLf, "<br>");
					cleanString = cleanString.Replace("\r\n", "<br>");
					cleanString = cleanString.Replace("\t", "");
				}
				returnValue = cleanString.Trim();
				return returnValue;
			}
			catch
			{
			}
			Obvebex.Common.Core.CMsgSrv.SysMsg("CleanXMLString: " + Information.Err().Number + Information.Err().Description, Obvebex.Common.CHaMsgInfo.MsgType.sm_dbg, Obvebex.Common.CHaMsgInfo.MsgPlace.sp_screen, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true);
			return returnValue;
		}

		/// <summary>
		/// Returns the renderer symbol for one style name. Unique values match the default label
		/// first and then compare each class's first field value, the last match winning; class
		/// breaks use anArrayIndex directly, relying on strKMLStyles following Breaks order; a
		/// simple renderer always returns its single symbol. It returns null when the layer has no
		/// handled renderer or no class matches.
		/// </summary>
		private ArcGIS.Core.CIM.CIMSymbol GetSymbolfromRenderer(string aStyleArrayValue, int anArrayIndex)
		{
			ArcGIS.Core.CIM.CIMSymbol returnValue = null;
			if (pGFLayerRenderer is ArcGIS.Core.CIM.CIMUniqueValueRenderer)
			{
				if (aStyleArrayValue == pUniqueValueRenderer.DefaultLabel)
				{
					returnValue = pUniqueValueRenderer.DefaultSymbol.Symbol;
				}
				else
				{
					foreach (ArcGIS.Core.CIM.CIMUniqueValueClass pUVClass in pUniqueValueRenderer.Groups[0].Classes)
					{
						if (pUVClass.Values[0].FieldValues[0] == aStyleArrayValue)
						{
							returnValue = pUVClass.Symbol.Symbol;
						}
					}
				}
			}
			else if (pGFLayerRenderer is ArcGIS.Core.CIM.CIMClassBreaksRenderer)
			{
				returnValue = pClassBreaksRenderer.Breaks[anArrayIndex].Symbol.Symbol;
			}
			else if (pGFLayerRenderer is ArcGIS.Core.CIM.CIMSimpleRenderer)
			{
				returnValue = pSimpleRenderer.Symbol.Symbol;
			}
			return returnValue;
		}

		/// <summary>
		/// Sets the per-feature shared fields strStyleName, strGroupName, strFeatureName and
		/// strFeatureDescription for the writers, and opens a new group folder when the group
		/// changes. With layer symbology the style and group come from the feature's symbol field
		/// value; otherwise every feature gets the layer's _STYLES style and no group. It can clear
		/// boolExporttheFeature when the value has no class, which makes the caller skip the
		/// placemark.
		/// </summary>
		private void WriteOutFeatures(ArcGIS.Desktop.Mapping.FeatureLayer pInputLayer, ArcGIS.Core.Data.Feature aFeature, int aCount)
		{
			ArcGIS.Core.Data.Feature pFeature = aFeature;
			int fieldIndex;
			// write out a feature block
			if (boolUseArcMapSymbology)
			{
				// A missing symbol field, or a null value in it, gives the style and group <Null>.
				fieldIndex = pFeature.FindField(strLayerSymbolField);
				if (fieldIndex == -1)
				{
					strStyleName = "<Null>";
					strGroupName = "<Null>";
				}
				else
				{
					if (!Information.IsDBNull(pFeature[fieldIndex]))
					{
						strFeatureValue = pFeature[fieldIndex].ToString();
						if (pGFLayerRenderer is ArcGIS.Core.CIM.CIMUniqueValueRenderer)
						{
							boolGroupExists = false;
							lngCount = 0;
							// The feature value is compared as text with each style name, so the
							// value 8 matches a class value stored as 8 but not 8.0.
							while (lngCount <= strKMLStyles.Count - 1)
							{
								if (strKMLStyles[lngCount] == strFeatureValue)
								{
									boolGroupExists = true;
								}
								lngCount++;
							}

							if (boolGroupExists)
							{
								strStyleName = strFeatureValue;
								// When a class matches, the style is the value itself and the
								// group is that class's label; the last matching class decides the
								// label.
								foreach (ArcGIS.Core.CIM.CIMUniqueValueClass pUVClasses in pUniqueValueRenderer.Groups[0].Classes)
								{
									if (pUVClasses.Values[0].FieldValues[0] == strFeatureValue)
									{
										strGroupName = pUVClasses.Label;
									}
								}
							}
							else
							{
								// A value with no class uses the default label for both style and
								// group when the default symbol is on; otherwise the feature is
								// not exported.
								if (pUniqueValueRenderer.UseDefaultSymbol)
								{
									strStyleName = pUniqueValueRenderer.DefaultLabel;
									strGroupName = strStyleName;
								}
								else
								{
									boolExporttheFeature = false;
								}
							}
						}
						else if (pGFLayerRenderer is ArcGIS.Core.CIM.CIMClassBreaksRenderer)
						{
							boolGroupExists = false;
							intClassBreakIndex = -1;
							// Ascending bounds 10, 20, 30 with minimum 0: a value of 10 takes
							// break 0, a value of 15 takes break 1 since 10 < 15 <= 20, and a
							// value of -1 matches nothing and is not exported.
							if (boolClassBreaksAscending)
							{
								if (double.Parse(strFeatureValue) <= pClassBreaksRenderer.Breaks[0].UpperBound && double.Parse(strFeatureValue) >= pClassBreaksRenderer.MinimumBreak)
								{
									intClassBreakIndex = 0;
								}
								lngCount = 1;
								while (lngCount <= pClassBreaksRenderer.Breaks.Length - 1)
								{
									if (double.Parse(strFeatureValue) <= pClassBreaksRenderer.Breaks[lngCount].UpperBound && double.Parse(strFeatureValue) > pClassBreaksRenderer.Breaks[lngCount - 1].UpperBound)
									{
										intClassBreakIndex = lngCount;
									}
									lngCount++;
								}
							}
							else
							{
								// Descending bounds 30, 20, 10 with minimum 0: a value of 5 takes
								// the last break, and a value of 15 takes break 1 since 10 < 15 <=
								// 20. double.Parse throws when the value is not numeric text.
								if (double.Parse(strFeatureValue) <= pClassBreaksRenderer.Breaks[pClassBreaksRenderer.Breaks.Length - 1].UpperBound && double.Parse(strFeatureValue) >= pClassBreaksRenderer.MinimumBreak)
								{
									intClassBreakIndex = pClassBreaksRenderer.Breaks.Length - 1;
								}
								lngCount = 0;
								while (lngCount <= pClassBreaksRenderer.Breaks.Length - 2)
								{
									if (double.Parse(strFeatureValue) <= pClassBreaksRenderer.Breaks[lngCount].UpperBound && double.Parse(strFeatureValue) > pClassBreaksRenderer.Breaks[lngCount + 1].UpperBound)
									{
										intClassBreakIndex = lngCount;
									}
									lngCount++;
								}
							}
							if (intClassBreakIndex >= 0)
							{
								strStyleName = pClassBreaksRenderer.Breaks[intClassBreakIndex].Label;
								strGroupName = pClassBreaksRenderer.Breaks[intClassBreakIndex].Label;
							}
							else
							{
								boolExporttheFeature = false;
							}
						}
					}
					else
					{
						strStyleName = "<Null>";
						strGroupName = "<Null>";
					}
				}
			}
			else
			{
				// Without layer symbology every feature shares one style and the group stays
				// empty, so no group folders are opened.
				strStyleName = pInputLayer.Name + "_STYLES";
				strGroupName = "";
			}
			// get the feature name
			strFeatureName = aCount.ToString();

			// see if the developer wants to set
			// the show the actual feature name atts
			if (sFeatureNameAttribute.Trim() != "<NONE>" && sFeatureNameAttribute != "")
			{
				// A named attribute replaces the running number as the placemark name; null or
				// blank values become <Null>, while a field that is not found keeps the number.
				fieldIndex = pFeature.FindField(sFeatureNameAttribute);
				if (fieldIndex > -1)
				{
					if (Information.IsDBNull(pFeature[fieldIndex]) == false)
					{
						strFeatureName = Obvebex.HaTools.CHaStrHandle.StrTrim(pFeature[fieldIndex]);
						if (strFeatureName == "")
						{
							strFeatureName = "<Null>";
						}
					}
					else
					{
						strFeatureName = "<Null>";
					}
				}
			}

			// The description is rebuilt for every feature; an empty sFeatureDescription leaves it
			// empty.
			strFeatureDescription = "";
			if (sFeatureDescription != "")
			{
				strFeatureDescription = ParseDescription(sFeatureDescription, pInputLayer, pFeature);
			}

			// A new group folder is opened for the first feature and whenever the group differs
			// from the previous exported feature's group; the previous one is closed first unless
			// this is feature 1.
			if (boolExporttheFeature && strGroupName != "")
			{
				if (strGroupName != strPreviousGroupName || lngFeatCount == 1)
				{
					if (lngFeatCount > 1)
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "     </Folder>");
					}
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "     <Folder>");
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "       <name>" + CleanXMLString(strGroupName, false) + "</name>");
				}
			}
		}

		/// <summary>
		/// Writes one label placemark at the recorded coordinate line; the style name is only
		/// cleaned when layer symbology is on, matching how the label style ids were derived from
		/// cleaned style names.
		/// </summary>
		private void WriteOutLabels(ref string aLabelName, ref string aLabelStyle, string aXYZCoord)
		{
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <Placemark>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "        <name>" + CleanXMLString(aLabelName, false) + "</name>");
			if (boolUseArcMapSymbology)
			{
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "        <styleUrl>#" + CleanXMLString(aLabelStyle, false) + "</styleUrl>");
			}
			else
			{
				Microsoft.VisualBasic.FileSystem.PrintLine(1, "        <styleUrl>#" + aLabelStyle + "</styleUrl>");
			}
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "        <Point>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "          <extrude>" + intExtrusion + "</extrude>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "          <altitudeMode>" + strAltitudeMode + "</altitudeMode>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "          <coordinates>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, aXYZCoord);
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "          </coordinates>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "        </Point>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "      </Placemark>");
		}

		/// <summary>
		/// Writes the _LABELS style that label placemarks refer to: an IconStyle with the fixed
		/// icon color and an empty Icon element, and a LabelStyle carrying aLabelColor.
		/// </summary>
		private void WriteOutLabelStyles(ref string aLabelStyleName, string aLabelColor)
		{
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "  <Style id=\"" + CleanXMLString(aLabelStyleName, false) + "\">");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <IconStyle>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>00000000</color>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <Icon>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "      </Icon>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "    </IconStyle>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <LabelStyle>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>" + aLabelColor + "</color>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "    </LabelStyle>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "  </Style>");

		}

		/// <summary>
		/// Writes one info point placemark with a CDATA description, using the INFO_POINTS style
		/// written by WriteOutInfoPointStyles together with the current extrusion and altitude
		/// mode.
		/// </summary>
		private void WriteOutInfoPoints(ref string anInfoPointName, ref string anInfoPointDescription, string aXYZCoord)
		{
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <Placemark>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "        <name>" + CleanXMLString(anInfoPointName, false) + "</name>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "        <description>" + CleanXMLString(anInfoPointDescription, true) + "</description>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "        <styleUrl>#INFO_POINTS</styleUrl>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "        <Point>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "          <extrude>" + intExtrusion + "</extrude>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "          <altitudeMode>" + strAltitudeMode + "</altitudeMode>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "          <coordinates>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, aXYZCoord);
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "          </coordinates>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "        </Point>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "      </Placemark>");
		}

		private void WriteOutInfoPointStyles()
		{
			string sInfoPointTransparancy = "25";
			sInfoPointTransparancy = Conversion.Hex((object)(((100f - float.Parse(sInfoPointTransparancy)) / 100f) * 255f));

			// Defines the INFO_POINTS style that every info point placemark refers to.
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "  <Style id=\"INFO_POINTS\">");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <IconStyle>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>bfffffff</color>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <scale>0.5</scale>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <Icon>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "        <href>http://maps.google.com/mapfiles/kml/shapes/info-i.png</href>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "      </Icon>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "    </IconStyle>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <LabelStyle>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>00000000</color>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "    </LabelStyle>");
			Microsoft.VisualBasic.FileSystem.PrintLine(1, "  </Style>");
		}

		/// <summary>
		/// Writes one Style element per entry of strKMLStyles for the given geometry type, with ids
		/// suffixed _domain when bDomain is set, plus a _LABELS style per entry when labels are on
		/// and, for lines and polygons outside the domain pass, the INFO_POINTS style. Colors and
		/// sizes come from renderer symbols when bUseLayerSymbology is set and a symbol is found,
		/// and otherwise from fixed defaults. The defaults declared first carry over between loop
		/// iterations when a later symbol does not set them.
		/// </summary>
		public void WriteoutFeatureStyles(ArcGIS.Desktop.Mapping.FeatureLayer pInputLayer, string aFeatureType, bool bDomain)
		{
			ArcGIS.Core.CIM.CIMPointSymbol pPointSymbol;
			ArcGIS.Core.CIM.CIMLineSymbol pLineSymbol;
			ArcGIS.Core.CIM.CIMPolygonSymbol pPolygonSymbol;
			string sSymbolColor, sLabelColor, sOutlineColor, sLineWidth, sUserScale;
			bool bNullFill = false;
			bool bNullOutline = false;

			// Write out Default Symbology for Point KMLs
			sLabelColor = "FFFFFFFF";
			sLineWidth = "1";
			sUserScale = "0.6";
			sOutlineColor = "FF000000";

			// begin to write out the feature styles
			lngGroupCount = 0;
			while (lngGroupCount <= strKMLStyles.Count - 1)
			{
				strStyleName = strKMLStyles[lngGroupCount];

				if ((bDomain))
				{
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "  <Style id=\"" + CleanXMLString(strStyleName, false) + "_domain\">");
				}
				else
				{
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "  <Style id=\"" + CleanXMLString(strStyleName, false) + "\">");
				}

				// handle different symbol types here

				if (aFeatureType == "POINT")
				{
					if (bUseLayerSymbology)
					{
						// The renderer symbol is cast to the point symbol type, so a renderer
						// whose symbols are of another type makes this cast throw.
						pPointSymbol = (ArcGIS.Core.CIM.CIMPointSymbol)GetSymbolfromRenderer(strStyleName, lngGroupCount);
					}
					else
					{
						pPointSymbol = null;
					}

					if (pPointSymbol != null)
					{
						sSymbolColor = ConvertRGBtoHex(pPointSymbol.GetColor(), strTransparency);
						// Scale is the symbol size divided by 12, so a size 6 symbol gives 0.5;
						// only the PUMP branch below writes this value.
						sUserScale = Convert.ToString(pPointSymbol.GetSize() / 12d);
					}
					else
					{
						sSymbolColor = "ff7fff55";
					}
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <IconStyle>");
					// Point icon and color depend on the upper-cased layer name; in the domain
					// pass with bColorDomain set, the known layer names all share one domain
					// color.
					if (Strings.UCase(pInputLayer.Name) == "JUNCTION")
					{
						if ((bDomain & bColorDomain))
						{
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>ff7f00ff</color>");
						}
						else
						{
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>ff7fff55</color>");
						}
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <scale>" + 0.6 + "</scale>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <Icon>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "        <href>http://maps.google.com/mapfiles/kml/shapes/shaded_dot.png</href>");
					}
					else if (Strings.UCase(pInputLayer.Name) == "TANK")
					{
						if ((bDomain & bColorDomain))
						{
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>ff7f00ff</color>");
						}
						else
						{
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>ffff0000</color>");
						}
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <scale>" + 0.8 + "</scale>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <Icon>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "        <href>http://maps.google.com/mapfiles/kml/pal4/icon56.png</href>");
					}
					else if (Strings.UCase(pInputLayer.Name) == "VALVE")
					{
						if ((bDomain & bColorDomain))
						{
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>ff7f00ff</color>");
						}
						else
						{
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>ff00ffff</color>");
						}
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <scale>" + 0.8 + "</scale>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <Icon>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "        <href>http://maps.google.com/mapfiles/kml/shapes/triangle.png</href>");
					}
					else if (Strings.UCase(pInputLayer.Name) == "RESERVOIR")
					{
						if ((bDomain & bColorDomain))
						{
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>ff7f00ff</color>");
						}
						else
						{
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>ffffff55</color>");
						}
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <scale>" + 0.5 + "</scale>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <Icon>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "        <href>http://maps.google.com/mapfiles/kml/shapes/water.png</href>");
					}
					else if (Strings.UCase(pInputLayer.Name) == "PUMP")
					{
						if ((bDomain & bColorDomain))
						{
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>ff7f00ff</color>");
						}
						else
						{
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>ff0000ff</color>");
						}
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <scale>" + sUserScale + "</scale>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <Icon>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "        <href>http://maps.google.com/mapfiles/kml/shapes/parking_lot.png</href>");
					}
					else
					{
						// Any other point layer gets an IconStyle with the fixed color and an Icon
						// element with no link.
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>00000000</color>");
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <Icon>");
					}

					Microsoft.VisualBasic.FileSystem.PrintLine(1, "      </Icon>");
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "    </IconStyle>");
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <LabelStyle>");
					if (boolLabelFeatures)
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>00FFFFFF</color>");
					}
					else
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>00FFFFFF</color>");
					}
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "    </LabelStyle>");
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "  </Style>");
				}
				else if (aFeatureType == "POLYLINE")
				{
					strStyleName = strKMLStyles[lngGroupCount];

					if (bUseLayerSymbology)
					{
						pLineSymbol = (ArcGIS.Core.CIM.CIMLineSymbol)GetSymbolfromRenderer(strStyleName, lngGroupCount);
					}
					else
					{
						pLineSymbol = null;
					}

					if (pLineSymbol != null)
					{
						sSymbolColor = ConvertRGBtoHex(pLineSymbol.GetColor(), strTransparency);
						// Line width is the symbol size as text; without a symbol the default
						// width of 1 stays.
						sLineWidth = pLineSymbol.GetSize().ToString();
					}
					else
					{
						sSymbolColor = "FFFF0000";
					}
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <LineStyle>");
					if ((bDomain & bColorDomain))
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>ff7f00ff</color>");
					}
					else
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>" + sSymbolColor + "</color>");
					}
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <width>" + sLineWidth + "</width>");
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "    </LineStyle>");
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "  </Style>");
				}
				else if (aFeatureType == "POLYGON")
				{
					strStyleName = strKMLStyles[lngGroupCount];

					if (bUseLayerSymbology)
					{
						pPolygonSymbol = (ArcGIS.Core.CIM.CIMPolygonSymbol)GetSymbolfromRenderer(strStyleName, lngGroupCount);
					}
					else
					{
						pPolygonSymbol = null;
					}

					if (pPolygonSymbol != null)
					{
						bNullFill = false;
						bNullOutline = false;
						if (pPolygonSymbol.GetColor() == null)
						{
							bNullFill = true;
						}

						// The outline is turned off when the symbol has no outline color or a size
						// of 0; the fill is turned off when the symbol has no fill color.
						if (pPolygonSymbol.GetOutlineColor() == null || pPolygonSymbol.GetSize() == 0)
						{
							bNullOutline = true;
						}
						sSymbolColor = bNullFill ? "" : ConvertRGBtoHex(pPolygonSymbol.GetColor(), strTransparency);
						sOutlineColor = pPolygonSymbol.GetOutlineColor() == null ? sOutlineColor : ConvertRGBtoHex(pPolygonSymbol.GetOutlineColor(), strTransparency);
						sLineWidth = pPolygonSymbol.GetSize().ToString();
					}
					else
					{
						// Without a symbol each polygon style gets a random color, so repeated
						// exports color the same classes differently.
						sSymbolColor = GenerateRandomColor(strTransparency);
					}

					Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <LineStyle>");
					if ((bDomain & bColorDomain))
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>ff7f00ff</color>");
					}
					else
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>" + sOutlineColor + "</color>");
					}
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <width>" + sLineWidth + "</width>");
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "    </LineStyle>");
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "    <PolyStyle>");

					if (bNullOutline)
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <outline>0</outline>");
					}
					else
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <outline>1</outline>");
					}
					if (bNullFill)
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <fill>0</fill>");
					}
					else
					{
						Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <fill>1</fill>");
						// The fill color override depends on bDomain alone, while the outline
						// override above also needs bColorDomain.
						if ((bDomain))
						{
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>ff7f00ff</color>");
						}
						else
						{
							Microsoft.VisualBasic.FileSystem.PrintLine(1, "      <color>" + sSymbolColor + "</color>");
						}
					}
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "    </PolyStyle>");
					Microsoft.VisualBasic.FileSystem.PrintLine(1, "  </Style>");
				}

				if (boolLabelFeatures)
				{
					// Each style gets a companion style with the _LABELS suffix, which
					// RecordLabelInformation uses when it builds label style names.
					strLabelStyleName = strStyleName + "_LABELS";
					WriteOutLabelStyles(ref strLabelStyleName, sLabelColor);
				}
				lngGroupCount++;
			}

			// write out the Information point icon style
			if (aFeatureType != "POINT" && bCreateInfoPoints && !(bDomain))
			{
				WriteOutInfoPointStyles();
			}
		}

		/// <summary>
		/// Turns every comma into a dot, so 12,5 from a comma-decimal culture becomes 12.5; text
		/// that already uses dots is returned unchanged.
		/// </summary>
		public string ReplaceNumericCommas(string aNumericString)
		{
			return aNumericString.Replace(",", ".");
		}

		/// <summary>
		/// Adds one info point name, description and coordinate line to the lists for a part. The
		/// point is the midpoint of a polyline, measured as half its length, or the centroid of a
		/// polygon; for any other layer shape type nothing is added. It overwrites the shared
		/// strFeatureName and strFeatureDescription, which the writers read again for later parts
		/// of the same feature.
		/// </summary>
		public void RecordInfoPointInformation(ArcGIS.Desktop.Mapping.FeatureLayer pInputLayer, ArcGIS.Core.Data.Feature aFeature, ArcGIS.Core.Geometry.Geometry aGeometry, string aZCoord)
		{
			ArcGIS.Core.Geometry.MapPoint pOutPoint;
			if (((ArcGIS.Desktop.Mapping.BasicFeatureLayer)pInputLayer).ShapeType == ArcGIS.Core.CIM.esriGeometryType.esriGeometryPolyline)
			{
				var pOutPolyline = aGeometry as ArcGIS.Core.Geometry.Polyline;

				pOutPoint = ArcGIS.Core.Geometry.GeometryEngine.Instance.QueryPoint(pOutPolyline, ArcGIS.Core.Geometry.SegmentExtensionType.NoExtension, 0.5, ArcGIS.Core.Geometry.AsRatioOrLength.AsRatio);
			}
			else if (((ArcGIS.Desktop.Mapping.BasicFeatureLayer)pInputLayer).ShapeType == ArcGIS.Core.CIM.esriGeometryType.esriGeometryPolygon)
			{
				pOutPoint = ArcGIS.Core.Geometry.GeometryEngine.Instance.Centroid(aGeometry);
			}
			else
			{
				return;
			}

			// get the feature name
			strFeatureName = "";
			// The name comes from sFeatureNameAttribute; null or blank values become <Null>, and
			// with no attribute set the name stays empty.
			if (sFeatureNameAttribute.Trim() != "<NONE>" && sFeatureNameAttribute.Trim() != "")
			{
				if (Information.IsDBNull(aFeature[aFeature.FindField(sFeatureNameAttribute)]) == false)
				{
					strFeatureName = Obvebex.HaTools.CHaStrHandle.StrTrim(aFeature[aFeature.FindField(sFeatureNameAttribute)]);
					if (strFeatureName == "")
					{
						strFeatureName = "<Null>";
					}
				}
				else
				{
					strFeatureName = "<Null>";
				}
			}
			strInfoPointNames.Add(strFeatureName);

			// get the feature description
			strFeatureDescription = "";
			if (pInputLayer.Name == "Junction")
			{
				strFeatureDescription = "";
			}

			if (sFeatureDescription != "")
			{
				strFeatureDescription = ParseDescription(sFeatureDescription, pInputLayer, aFeature);
			}
			strInfoPointDescriptions.Add(strFeatureDescription);

			// create the xyz coordinate information
			strXCoord = pOutPoint.X.ToString();
			strYCoord = pOutPoint.Y.ToString();
			strXCoord = ReplaceNumericCommas(strXCoord);
			strYCoord = ReplaceNumericCommas(strYCoord);
			// The Z text passed in is the last Z that WriteOutSegmentXYZs wrote for the part, so
			// the point sits at that height.
			strInfoPointXYZs.Add("            " + strXCoord + "," + strYCoord + "," + aZCoord);

		}

		/// <summary>
		/// Adds one label entry when the feature's label attribute is not null or blank. The anchor
		/// is the point itself, the midpoint of a polyline, or the centroid of a polygon, chosen by
		/// the layer's shape type rather than the geometry passed in. The style name gets the
		/// _LABELS suffix so it matches the style written by WriteoutFeatureStyles. It overwrites
		/// the shared strFeatureName.
		/// </summary>
		public void RecordLabelInformation(ArcGIS.Desktop.Mapping.FeatureLayer pInputLayer, ArcGIS.Core.Data.Feature aFeature, ArcGIS.Core.Geometry.Geometry aGeometry, string aZCoord, string aStyleName)
		{
			bool doesProceed = true;
			if (Information.IsDBNull(aFeature[aFeature.FindField(sLabelAttribute)]))
			{
				doesProceed = false;
			}
			else
			{
				if (Obvebex.HaTools.CHaStrHandle.StrTrim(aFeature[aFeature.FindField(sLabelAttribute)]) == "")
				{
					doesProceed = false;
				}
			}
			if (doesProceed)
			{
				ArcGIS.Core.Geometry.MapPoint pOutPoint = null;

				// For a layer shape type other than point, polyline or polygon, pOutPoint stays
				// null and reading its X below throws.
				if (((ArcGIS.Desktop.Mapping.BasicFeatureLayer)pInputLayer).ShapeType == ArcGIS.Core.CIM.esriGeometryType.esriGeometryPoint)
				{
					pOutPoint = aGeometry as ArcGIS.Core.Geometry.MapPoint;
				}
				else if (((ArcGIS.Desktop.Mapping.BasicFeatureLayer)pInputLayer).ShapeType == ArcGIS.Core.CIM.esriGeometryType.esriGeometryPolyline)
				{
					var pOutPolyline = aGeometry as ArcGIS.Core.Geometry.Polyline;

					// get the point from the shape
					pOutPoint = ArcGIS.Core.Geometry.GeometryEngine.Instance.QueryPoint(pOutPolyline, ArcGIS.Core.Geometry.SegmentExtensionType.NoExtension, 0.5, ArcGIS.Core.Geometry.AsRatioOrLength.AsRatio) as ArcGIS.Core.Geometry.MapPoint;
				}
				else if (((ArcGIS.Desktop.Mapping.BasicFeatureLayer)pInputLayer).ShapeType == ArcGIS.Core.CIM.esriGeometryType.esriGeometryPolygon)
				{
					pOutPoint = ArcGIS.Core.Geometry.GeometryEngine.Instance.Centroid(aGeometry);
				}

				// build up the information needed for the labels
				strLabelStyleNames.Add(aStyleName + "_LABELS");

				// get the label name
				if (Information.IsDBNull(aFeature[aFeature.FindField(sLabelAttribute)]) == false)
				{
					strFeatureName = Obvebex.HaTools.CHaStrHandle.StrTrim(aFeature[aFeature.FindField(sLabelAttribute)]);
					if (strFeatureName == "")
					{
						strFeatureName = "<Null>";
					}
				}
				else
				{
					strFeatureName = "<Null>";
				}
				strLabelNames.Add(strFeatureName);

				// get the xyz information
				strXCoord = pOutPoint.X.ToString();
				// The label is moved 0.00005 in Y from its anchor; in the WGS84 output that is a
				// latitude shift, so the text sits just south of the feature.
				strYCoord = Convert.ToString(pOutPoint.Y - 0.00005);
				strXCoord = ReplaceNumericCommas(strXCoord);
				strYCoord = ReplaceNumericCommas(strYCoord);
				strLabelXYZs.Add("            " + strXCoord + "," + strYCoord + "," + aZCoord);
			}
		}

		/// <summary>
		/// Builds the HTML description for one feature. Without a MOID value it fills [FIELD]
		/// placeholders in the template from the feature's own fields. With a MOID value it ignores
		/// the template and looks the MOID up in the colTable tables named by FeatureToken: first a
		/// description line, then the user header, a metadata table, the standard output rows for
		/// every matching record when bStdOutput is set, and fire flow rows when bFireFlow is set.
		/// Several missing-data cases return the text built so far.
		/// </summary>
		private string ParseDescription(string sFeatureDescription, ArcGIS.Desktop.Mapping.FeatureLayer pInputLayer, ArcGIS.Core.Data.Feature aFeature)
		{
			string returnValue = "";
			ArcGIS.Core.Data.Feature pFeatureRow;
			int intMOIDIndex;
			string strMOID = "";
			var tokenStr = new Obvebex.HaTools.CHaStrHandle();
			Obvebex.DataAccess.HnField pField = new Obvebex.DataAccess.HnField();

			pFeatureRow = aFeature;
			// A feature without a MOID field, or with a null or blank MOID, uses the template
			// branch.
			intMOIDIndex = pFeatureRow.FindField("MOID");
			if (intMOIDIndex > -1)
			{
				strMOID = Obvebex.HaTools.CHaStrHandle.StrTrim(pFeatureRow[intMOIDIndex]);
			}

			// Template example: with DIAM holding 8 and OWNER null, Size [DIAM] by [OWNER] becomes
			// Size 8 by -Null-; bracketed names that match no field stay as they are.
			if (strMOID == "")
			{
				// Create the Description
				returnValue = sFeatureDescription;
				IReadOnlyList<ArcGIS.Core.Data.Field> po_ArcFields = pFeatureRow.GetFields();
				for (int cntField = 0; cntField <= po_ArcFields.Count - 1; cntField++)
				{
					if (returnValue.ToString().IndexOf("[" + po_ArcFields[cntField].Name + "]") >= 0)
					{

						if (Information.IsDBNull(pFeatureRow[cntField]) == false)
						{
							returnValue = Strings.Replace(returnValue, "[" + po_ArcFields[cntField].Name + "]", Obvebex.HaTools.CHaStrHandle.StrTrim(pFeatureRow[cntField]));
						}
						else
						{
							returnValue = Strings.Replace(returnValue, "[" + po_ArcFields[cntField].Name + "]", "-Null-");
						}
					}
				}

				// REPLACE CARRIAGE RETURNS WITH <BR>
				returnValue = Strings.Replace(returnValue, Constants.vbCrLf, "<br>");
			}

			else
			{
				// IDBackupLayerIndex remembers which table the MOID was last found in, so a table
				// is only searched again when a token points at a different table.
				short IDBackupLayerIndex = -1;
				bool boolRecordFound = false;
				// figure out if the table is invalid
				if (FeatureToken.Count == 0)
				{
					return returnValue;
				}

				if (colTable == null)
				{
					return returnValue;
				}

				if (colTable.Count < 2)
				{
					return returnValue;
				}

				// The first token of group 1 names the table and field that supply the Description
				// line; when the MOID is not found in that table, an empty description is
				// returned.
				Microsoft.VisualBasic.Collection tempCollection = (Microsoft.VisualBasic.Collection)FeatureToken[1];
				string[] aToken = (string[])tempCollection[1];

				Obvebex.DataAccess.XDBTable pTable = (Obvebex.DataAccess.XDBTable)colTable[short.Parse(aToken[2])];
				boolRecordFound = pTable.RecSeek(strMOID, 1);
				if (boolRecordFound)
				{
					boolRecordFound = pTable.FetchField(short.Parse(aToken[3]), pField, false);
					IDBackupLayerIndex = short.Parse(aToken[2]);
				}
				else
				{
					return returnValue;
				}

				if (boolRecordFound)
				{
					returnValue = returnValue + "Description: " + Obvebex.HaTools.CHaStrHandle.StrTrim(pField.Value) + "<br><br>";
				}
				if (sUserHeader != "")
				{
					returnValue = returnValue + sUserHeader + "<br><hr><br>";
				}

				// Summarize the metadata
				if (FeatureToken.Count < 2)
				{
					return returnValue;
				}
				// Group 2 adds one two-column row per token whose field can be fetched, labelled
				// with the token text.
				string varMetaSummary = "";
				tempCollection = (Microsoft.VisualBasic.Collection)FeatureToken[2];
				for (short cntTable = 1; cntTable <= tempCollection.Count; cntTable++)
				{
					aToken = (string[])tempCollection[(int)cntTable];
					// When a token names a different table, the MOID is sought there; if it is
					// missing, the text built so far is returned without the closing table tag.
					if (IDBackupLayerIndex != short.Parse(aToken[2]))
					{
						pTable = (Obvebex.DataAccess.XDBTable)colTable[short.Parse(aToken[2])];
						if (pTable.RecSeek(strMOID, 1))
						{
							boolRecordFound = true;
							IDBackupLayerIndex = short.Parse(aToken[2]);
						}
						else
						{
							return returnValue;
						}
					}
					if (boolRecordFound && pTable.FetchField(short.Parse(aToken[3]), pField, false))
					{
						varMetaSummary = varMetaSummary + "<tr>";
						varMetaSummary = varMetaSummary + "<td>" + aToken[1] + "</td>";
						varMetaSummary = varMetaSummary + "<td>" + pField.ToString().Trim() + "</td>";
						varMetaSummary = varMetaSummary + "</tr>";
					}

				}
				// The HTML table with its Information heading is only opened when at least one
				// metadata row was built.
				if (varMetaSummary != "")
				{
					returnValue = returnValue + "<br><table border=\"1\" padding=\"1\">";
					returnValue = returnValue + "<tr bgcolor=\"gray\"><TH COLSPAN=2>Information</th></tr>";
					returnValue = returnValue + varMetaSummary;
				}

				// Summarize the prearranged standard output tables
				if (FeatureToken.Count < 3 || colTable.Count < 3)
				{
					// Without a third token group or a third table, the standard output section is
					// skipped.
					boolRecordFound = false;
				}

				varMetaSummary = "";
				// Every record in table 3 matching the MOID is read with RecSeek and RecSeekNext;
				// each record's rows are built with its first field highlighted and followed by
				// the Hydraulic Results heading.
				if (boolRecordFound && bStdOutput)
				{
					tempCollection = (Microsoft.VisualBasic.Collection)FeatureToken[3];
					pTable = (Obvebex.DataAccess.XDBTable)colTable[3];
					boolRecordFound = true;
					varMetaSummary = "";
					if (colTable.Count <= 2)
					{
						return returnValue;
					}
					pTable = (Obvebex.DataAccess.XDBTable)colTable[3];
					boolRecordFound = pTable.RecTop();
					boolRecordFound = pTable.RecSeek(strMOID);
					while (boolRecordFound)
					{
						IDBackupLayerIndex = -1;
						string tempString = "";
						for (short cntTable = 1; cntTable <= tempCollection.Count; cntTable++)
						{
							aToken = (string[])tempCollection[(int)cntTable];
							if (pTable.FetchField(short.Parse(aToken[3]), pField, false))
							{
								// metadata section
								if (aToken[1].ToString().ToUpper().IndexOf("WATER AGE") >= 0)
								{
									tempString = tempString + "<tr bgcolor=\"gray\"><TH COLSPAN=2>Water Quality Results</th></tr>";
								}
								tempString = tempString + "<tr";
								if (cntTable == 1)
								{
									tempString = tempString + " bgcolor=\"yellow\"";
								}
								tempString = tempString + ">";

								tempString = tempString + "<td>" + aToken[1] + "</td>";
								tempString = tempString + "<td>" + pField.ToString().Trim() + "</td>";
								tempString = tempString + "</tr>";
								if (cntTable == 1)
								{
									tempString = tempString + "<tr bgcolor=\"gray\"><TH COLSPAN=2>Hydraulic Results</th></tr>";
								}
							}
						}
						// Each record's rows are put in front of the earlier ones, so the last
						// matching record is listed first.
						varMetaSummary = tempString + varMetaSummary;
						boolRecordFound = pTable.RecSeekNext(strMOID);
					}
					if (varMetaSummary != "")
					{
						returnValue = returnValue + "<tr bgcolor=\"gray\"><TH COLSPAN=2>Simulation Summary</th></tr>";
						returnValue = returnValue + varMetaSummary;
					}
				}

				// Summarize the FireFlow table
				if (FeatureToken.Count >= 4 && colTable.Count >= 4)
				{
					// The fire flow section needs a fourth token group and a fourth table, and is
					// only filled when bFireFlow is set and the MOID is found in that table.
					tempCollection = (Microsoft.VisualBasic.Collection)FeatureToken[4];
					pTable = (Obvebex.DataAccess.XDBTable)colTable[4];
					varMetaSummary = "";
					if (bFireFlow && pTable.RecSeek(strMOID, 1))
					{
						for (short cntTable = 1; cntTable <= tempCollection.Count; cntTable++)
						{
							aToken = (string[])tempCollection[(int)cntTable];
							if (pTable.FetchField(Convert.ToInt16(aToken[3]), pField, false))
							{
								varMetaSummary += "<tr>";
								varMetaSummary = varMetaSummary + "<td>" + aToken[1] + "</td>";
								varMetaSummary = varMetaSummary + "<td>" + pField.Value.ToString().Trim() + "</td>";
								varMetaSummary += "</tr>";
							}

						}
						if (varMetaSummary != "")
						{
							returnValue = returnValue + "<tr bgcolor=\"gray\"><TH COLSPAN=2>Fireflow Simulation Results</th></tr>";
							returnValue = returnValue + varMetaSummary;
						}
					}
				}
				// The closing table tag is added on every path that reaches this point, whether or
				// not a table was opened.
				returnValue = returnValue + "</table>";
			}

			return returnValue;

		}

		// Sub for establishing user created GarsaLor Metadata
		private void PreFindFieldIndex()
		{
			List<string> a = null;
			List<string> FeatTableFlds = null;
			List<string> FlldInfo = null;
			List<string> FtFldInfo = null;
			int tokenCount, a_index, fieldIndex;
			Obvebex.HaTools.CHaStrHandle o_TempString = new Obvebex.HaTools.CHaStrHandle();

			// Parsing only happens when a description spec and a table collection exist;
			// FeatureToken is rebuilt on each call.
			if (sFeatureDescription == "")
				return;
			if (colTable == null)
				return;
			FeatureToken = new Microsoft.VisualBasic.Collection();
			// Shape|Description;Description.DESCRIPT:3|Network_Table;ID.MOID:1|Input_Table;MOTYPE.MOTYPE

			// parse by table
			a = o_TempString.Tokenize(sFeatureDescription, "|");
			if (a.Count == 0)
			{
				return;
			}
			// The groups are the pieces of sFeatureDescription split on |; parsing stops once the
			// group index passes the number of tables.
			for (a_index = 0; a_index <= a.Count - 1; a_index++)
			{
				var Feature_Description_Token = new Microsoft.VisualBasic.Collection();
				if (colTable.Count < a_index)
				{
					return;
				}
				FeatTableFlds = o_TempString.Tokenize(a[a_index], ";");
				for (tokenCount = 0; tokenCount <= FeatTableFlds.Count - 1; tokenCount++)
				{
					// Each ; entry is split on :, and its last piece is split on . into a 1-based
					// colTable number and a field name; for an entry that splits into Pressure and
					// 2.PRES, table 2 is searched for PRES and the token stores Pressure, 2 and
					// PRES's field index.
					FlldInfo = o_TempString.Tokenize(FeatTableFlds[tokenCount], ":");
					FtFldInfo = o_TempString.Tokenize(FlldInfo[FlldInfo.Count - 1], ".");
					// Table numbers beyond the collection size and fields that the table cannot
					// find are dropped silently; short.Parse throws on a non-numeric table number.
					if (short.Parse(FtFldInfo[0]) <= colTable.Count)
					{
						fieldIndex = ((Obvebex.DataAccess.XDBTable)colTable[short.Parse(FtFldInfo[0])]).FindField(FtFldInfo[1]);
						if (fieldIndex > -1)
						{
							string[] a_string = new string[4];
							{
								var withBlock = a_string;
								withBlock[1] = FlldInfo[0];
								// zero would be the field info
								withBlock[2] = FtFldInfo[0];
								// table index
								withBlock[3] = Convert.ToString(fieldIndex);
								// field index
							}
							Feature_Description_Token.Add(a_string);
						}
					}

				}
				// Groups in which no field was found are left out, so the groups after them shift
				// to lower FeatureToken positions than ParseDescription expects.
				if (Feature_Description_Token.Count > 0)
				{
					FeatureToken.Add(Feature_Description_Token);
				}
			}
		}

		/// <summary>
		/// Returns the first feature layer among the map's top-level layers whose name matches
		/// without regard to case, or null. It searches the map captured at construction, not the
		/// map in focus at call time.
		/// </summary>
		private ArcGIS.Desktop.Mapping.FeatureLayer GetLayer(string sLayerName)
		{
			ArcGIS.Desktop.Mapping.FeatureLayer returnValue = null;
			ArcGIS.Desktop.Mapping.Layer pLayer;
			for (short lngCount = 0; lngCount <= pMap.Layers.Count - 1; lngCount++)
			{
				pLayer = pMap.Layers[lngCount];
				if (pLayer != null)
				{
					if (pLayer is ArcGIS.Desktop.Mapping.FeatureLayer)
					{
						// shp and sde
						if (Strings.UCase(pLayer.Name) == sLayerName.ToUpper())
						{
							returnValue = (ArcGIS.Desktop.Mapping.FeatureLayer)pLayer;
							break;
						}
					}
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Resets every table in colTable, empties the collection, and clears the description spec
		/// and label-only flag so the next export starts from the defaults; it does nothing when
		/// colTable is null.
		/// </summary>
		public void Reset()
		{
			if (colTable == null)
				return;

			foreach (Obvebex.DataAccess.XDBTable aTable in colTable)
			{
				if ((aTable != null))
				{
					aTable.Reset();
				}
			}
			colTable.Clear();
			sFeatureDescription = "";
			bLabelOnly = false;
		}

		/// <summary>
		/// Sets the option defaults: domain export off but domain coloring on, info points on,
		/// system layers assumed, heights in feet, layer symbology and extrusion off. The
		/// application and its focus map are captured once here; GetLayer uses this map for every
		/// later export.
		/// </summary>
		private void Class_Initialize_Renamed()
		{
			bLabelOnly = false;
			sKmlFile = "";
			sUserHeader = "";
			// temp file
			bUseHotlink = false;
			// hyperlink
			sLinkPrefix = "";
			// pre-pended hyperlink
			bUseDomain = false;
			// to export domain or not
			bCreateInfoPoints = true; // to create the information points or not
			bExportSelected = false; // to export only the selection set
			bUseLayerSymbology = false;
			bExtrudeFeatures = false;
			sTransparancy = "0";
			bHeightinFeet = true; // convert height attribute to feet
			boolIs3DAttribute = false;
			bColorDomain = true; // color polygons that are the domain
			bSystemLayer = true; // assume that the layers being exported are Hagoogle layers
			sFieldHeightAttribute = ""; // use existing/created height/elevation attribute or Z values

			colTable = new Microsoft.VisualBasic.Collection() ; // tables
			m_pApp = ZentaRio.HaMapSrv.CHaMapSrv.Instance.AoApp;
			pMap = m_pApp.FocusMap;
		}

		public CHaGoogleKml()
		{
			Class_Initialize_Renamed();
		}

		/// <summary>
		/// Drops the references to the table collection, the application and the map when the
		/// object is finalized.
		/// </summary>
		~CHaGoogleKml()
		{
			colTable = null;
			m_pApp = null;
			pMap = null;
		}
	}
}
