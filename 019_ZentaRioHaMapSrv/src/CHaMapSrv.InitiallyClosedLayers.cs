/*
 * Marks pipes, pumps and valves whose model ids are in the given lists, then shows them on the
 * active map as separate highlighted layers. The three edit operations reset the DSPCODE field to
 * NULL where it holds 11 and set it to 11 for the listed ids. Saving the edits comes before the
 * symbols are built and the three layers are found or created in a shared group layer. Each layer
 * filters its rows on DSPCode = 11, so it shows only the marked rows. The pumps and valves read
 * from the node list, and the pipes read from the link list.
 */
namespace ZentaRio.HaMapSrv;

using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;

using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Mapping;

using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.HaSrvReg;

using ZentaRio.HaServices;
using System;
using System.Drawing;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// A class that includes all the supported ArcMap ha Functions
/// </summary>
public partial class CHaMapSrv : CHaMapBaseSrv, IHaMapSrv
{
    // field names of the model's map layers
    private const string DSPCODE = "DSPCODE", MOID = "MOID", MOTYPE = "MOTYPE", ATTR_ID = MOID, ATTR_MOTYPE = MOTYPE;
    // data-change events sent to the command center, located feature kinds, and the map index of added layers
    public enum CB_ChangeEvent { CB_DB_REGISTER = 106, CB_LABEL_CHANGED = 107 }
    public enum MapFeatureType { MFT_NODE = 0, MFT_LINK = 1 }
    public enum emLayerType { EditAttribute = 0 }
    // how a domain element is matched against the drawing point: a node where it intersects it, a link by the street that contains it
    public enum SearchOption { IntersectNoInteriors, ContainsNoBoundaries }

    /// <summary>
    /// lkSb and ndSb hold comma-separated id text that goes straight into a SQL IN list. Any of the
    /// three feature classes may be null, and its edit step and layer creation are then skipped.
    /// </summary>
    private async Task UpdateInitiallyClosedLayersAsync(FeatureClass pipeFeatCls, FeatureClass pumpFeatCls, FeatureClass valveFeatCls, StringBuilder lkSb, StringBuilder ndSb)
    {
        // The datastore comes from the first class present; pipes, pumps and valves are assumed
        // to share this geodatabase.
        using var datastore = (pipeFeatCls ?? pumpFeatCls ?? valveFeatCls)?.GetDatastore();
        // The 'as' cast gives null when no class was passed or when the datastore is not a
        // Geodatabase.
        var geodatabase = datastore as Geodatabase;

        // Process pipes
        if (pipeFeatCls != null)
        {
            // Each class gets its own operation, and the progress dialog is turned off. A failure
            // in one class does not stop the others.
            var operation = new EditOperation { ShowProgressor = false };
            // The callback is tied to pipeFeatCls and sends raw SQL through DatabaseClient, not
            // row-by-row edits.
            operation.Callback(context =>
            {
                // Clears every earlier mark first, so ids dropped from the list lose their mark on
                // each call.
                string updateStatement = $@"UPDATE {pipeFeatCls.GetName()} SET {DSPCODE} = NULL WHERE {DSPCODE} = {11}";
                DatabaseClient.ExecuteStatement(geodatabase, updateStatement);


                // With an empty list, the IN clause would be "IN ()", so only the reset runs.
                if (lkSb.Length > 0)
                {
                    // Marks the listed ids, but rows whose MOTYPE equals the inactive type for the
                    // current application keep NULL.
                    updateStatement = $@"UPDATE {pipeFeatCls.GetName()} SET {DSPCODE} = {11} 
                                    WHERE {MOID} IN ({lkSb.ToString()}) AND {MOTYPE} <> {GlobalConst.TYPE_INACTIVE(CHaBase.AppType)}";
                    DatabaseClient.ExecuteStatement(geodatabase, updateStatement);
                }

            }, pipeFeatCls);

            // A failed Execute returns false rather than throwing. Its message is reported as
            // information, and the method goes on.
            if (!operation.Execute())
            {
                CMsgSrv.SysMsg(operation.ErrorMessage, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.AppSrv);
            }
        }

        // Process pumps
        if (pumpFeatCls != null)
        {
            var operation = new EditOperation { ShowProgressor = false };
            operation.Callback(context =>
            {
                string updateStatement = $@"UPDATE {pumpFeatCls.GetName()} SET {DSPCODE} = NULL WHERE {DSPCODE} = {11}";
                DatabaseClient.ExecuteStatement(geodatabase, updateStatement);


                // Pumps are matched against the node list ndSb, the same list used for valves
                // below.
                if (ndSb.Length > 0)
                {
                    updateStatement = $@"UPDATE {pumpFeatCls.GetName()} SET {DSPCODE} = {11} 
                                    WHERE {MOID} IN ({ndSb.ToString()}) AND {MOTYPE} <> {GlobalConst.TYPE_INACTIVE(CHaBase.AppType)}";
                    DatabaseClient.ExecuteStatement(geodatabase, updateStatement);
                }

            }, pumpFeatCls);

            if (!operation.Execute())
            {
                CMsgSrv.SysMsg(operation.ErrorMessage, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.AppSrv);
            }
        }

        // Process valves
        if (valveFeatCls != null)
        {
            var operation = new EditOperation { ShowProgressor = false };
            operation.Callback(context =>
            {
                string updateStatement = $@"UPDATE {valveFeatCls.GetName()} SET {DSPCODE} = NULL WHERE {DSPCODE} = {11}";
                DatabaseClient.ExecuteStatement(geodatabase, updateStatement);


                // Valves use ndSb as well, so one node id list marks both pumps and valves.
                if (ndSb.Length > 0)
                {
                    updateStatement = $@"UPDATE {valveFeatCls.GetName()} SET {DSPCODE} = {11} 
                                    WHERE {MOID} IN ({ndSb.ToString()}) AND {MOTYPE} <> {GlobalConst.TYPE_INACTIVE(CHaBase.AppType)}";
                    DatabaseClient.ExecuteStatement(geodatabase, updateStatement);
                }
            }, valveFeatCls);

            if (!operation.Execute())
            {
                CMsgSrv.SysMsg(operation.ErrorMessage, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.AppSrv);
            }
        }

        // Commits all three operations to the project in one save before the layers are built.
        await Project.Current.SaveEditsAsync();

        // Turns the renderer's stored OLE color value into RGB, and builds a map color from it
        // with transparency 100.
        Color color = ColorTranslator.FromOle(CHaSrvRendererBase.Instance.m_nStatusColor);
        CIMColor mapColor = CIMColor.CreateRGBColor(color.R, color.G, color.B, 100);
        var lineMarker = SymbolFactory.Instance.ConstructMarker(66, "ESRI Default Marker", "Regular", 20, mapColor) as CIMCharacterMarker;
        var ms = lineMarker.Symbol;
        // Only when the marker's first symbol layer is a solid stroke is its width set to zero and
        // its color matched.
        if (ms.SymbolLayers[0] is CIMSolidStroke)
        {
            CIMSolidStroke solidStroke = (CIMSolidStroke)ms.SymbolLayers[0];
            solidStroke.Width = 0;
            solidStroke.Color = mapColor;
        }

        // Places the marker at the middle of each line, turned to follow the line's direction.
        var pos = new CIMMarkerPlacementOnLine()
        {
            AngleToLine = true,
            RelativeTo = PlacementOnLineRelativeTo.LineMiddle,
        };
        lineMarker.MarkerPlacement = pos;
        // The 270 rotation is added on top of the line-following angle.
        lineMarker.Rotation = 270;

        var lineSym = SymbolFactory.Instance.ConstructLineSymbol(ColorFactory.Instance.BlackRGB, 2, SimpleLineStyle.Solid);
        // Swaps the first layer of the new 2-point black line symbol for the marker, so pipes are
        // drawn with the marker.
        lineSym.SymbolLayers[0] = lineMarker;

        // Initially Closed Valve
        var pointMarker = SymbolFactory.Instance.ConstructMarker(66, "ESRI Default Marker", "Regular", 20, mapColor) as CIMCharacterMarker;
        // The point symbol is built the same way as the line marker, but without line placement or
        // rotation.
        var ms2 = pointMarker.Symbol;
        if (ms2.SymbolLayers[0] is CIMSolidStroke)
        {
            CIMSolidStroke solidStroke = (CIMSolidStroke)ms2.SymbolLayers[0];
            solidStroke.Width = 0;
            solidStroke.Color = mapColor;
        }
        var pointSym = SymbolFactory.Instance.ConstructPointSymbol(pointMarker);
        // Looks up the group layer by name, and creates it at index 0 of the active map when it is
        // missing.
        var layer = await CHaModelSrv.Instance.GetMapLayerByLayerName(MapView.Active.Map, "Initially Closed Layers", true, GeometryType.Unknown);
        if (layer == null)
        {
            layer = LayerFactory.Instance.CreateGroupLayer(MapView.Active.Map, 0, "Initially Closed Layers");
        }


        // initially closed pump
        var pumpLayer = await CHaModelSrv.Instance.GetMapLayerByLayerName(MapView.Active.Map, "Initially Closed Pump", false, GeometryType.Point);
        // Creates the pump layer only when it is missing and a pump class was given. Otherwise the
        // else branch restyles an existing layer, and it does nothing when both are null.
        if (pumpLayer == null && pumpFeatCls != null)
        {
            var renderDef = new SimpleRendererDefinition()
            {
                SymbolTemplate = pointSym.MakeSymbolReference()
            };
            var flCreationParam = new FeatureLayerCreationParams(pumpFeatCls)
            {
                IsVisible = true,
                RendererDefinition = renderDef,
                MapMemberPosition = MapMemberPosition.AddToTop,
                Name = "Initially Closed Pump",
                DefinitionQuery = new DefinitionQuery("ClosedPump", $"DSPCode = {11}")
            };
            // The new layer is added to the top of the group layer.
            pumpLayer = LayerFactory.Instance.CreateLayer<FeatureLayer>(flCreationParam, layer == null ? MapView.Active.Map : (GroupLayer)layer);
        }
        else
        {
            // replace the symbol for preexisting layer
            var fLayer = pumpLayer as FeatureLayer;
            var cimFLayer = pumpLayer as FeatureLayer;
            // Only a simple renderer gets the new symbol. Other renderer types are left as they
            // are, but the layer is still made visible.
            var renderer = pumpLayer is FeatureLayer ? cimFLayer.GetRenderer() as CIMSimpleRenderer : null;
            if (renderer != null)
            {
                renderer.Symbol = pointSym.MakeSymbolReference();
                fLayer?.SetRenderer(renderer);
            }
            fLayer?.SetVisibility(true);
        }

        // initially closed valve
        var valveLayer = await CHaModelSrv.Instance.GetMapLayerByLayerName(MapView.Active.Map, "Initially Closed Valve", false, GeometryType.Point);
        // The valve layer follows the pump layer's logic and shares the same point symbol.
        if (valveLayer == null && valveFeatCls != null)
        {
            var renderDef = new SimpleRendererDefinition()
            {
                SymbolTemplate = pointSym.MakeSymbolReference()
            };
            var flCreationParam = new FeatureLayerCreationParams(valveFeatCls)
            {
                IsVisible = true,
                RendererDefinition = renderDef,
                MapMemberPosition = MapMemberPosition.AddToTop,
                Name = "Initially Closed Valve",
                DefinitionQuery = new DefinitionQuery("ClosedValve", $"DSPCode = {11}")
            };
            valveLayer = LayerFactory.Instance.CreateLayer<FeatureLayer>(flCreationParam, layer == null ? MapView.Active.Map : (GroupLayer)layer);
        }
        else
        {
            // replace the symbol for preexisting layer
            var fLayer = valveLayer as FeatureLayer;
            var cimFLayer = valveLayer as FeatureLayer;
            // A non-feature layer found under this name gives a null renderer and a null fLayer,
            // so nothing is changed.
            var renderer = valveLayer is FeatureLayer ? cimFLayer.GetRenderer() as CIMSimpleRenderer : null;
            if (renderer != null)
            {
                renderer.Symbol = pointSym.MakeSymbolReference();
                fLayer?.SetRenderer(renderer);
            }
            fLayer?.SetVisibility(true);
        }

        // initially closed pipe
        var pipeLayer = await CHaModelSrv.Instance.GetMapLayerByLayerName(MapView.Active.Map, "Initially Closed Pipe", false, GeometryType.Polyline);
        // The pipe layer uses the line symbol with its marker placed at the middle of the line.
        if (pipeLayer == null && pipeFeatCls != null)
        {
            var renderDef = new SimpleRendererDefinition()
            {
                SymbolTemplate = lineSym.MakeSymbolReference()
            };
            var flCreationParam = new FeatureLayerCreationParams(pipeFeatCls)
            {
                IsVisible = true,
                RendererDefinition = renderDef,
                MapMemberPosition = MapMemberPosition.AddToTop,
                Name = "Initially Closed Pipe",
                DefinitionQuery = new DefinitionQuery("ClosedPipe", $"DSPCode = {11}")
            };
            // The pipe layer also goes into the group layer and is filtered to DSPCode 11.
            pipeLayer = LayerFactory.Instance.CreateLayer<FeatureLayer>(flCreationParam, layer == null ? MapView.Active.Map : (GroupLayer)layer);
        }
        else
        {
            // replace the symbol for preexisting layer
            var fLayer = pipeLayer as FeatureLayer;
            var cimFLayer = pipeLayer as FeatureLayer;
            var renderer = pipeLayer is FeatureLayer ? cimFLayer.GetRenderer() as CIMSimpleRenderer : null;
            if (renderer != null)
            {
                // Restyles an existing pipe layer with the marker line symbol, so repeated calls
                // pick up the current status color.
                renderer.Symbol = lineSym.MakeSymbolReference();
                fLayer?.SetRenderer(renderer);
            }
            fLayer?.SetVisibility(true);
        }

        lineSym = null;
        pointSym = null;
        layer = null;
    }
}
