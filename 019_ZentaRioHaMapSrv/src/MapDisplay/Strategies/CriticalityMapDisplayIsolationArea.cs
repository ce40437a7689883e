/*
 * Rebuilds the isolation-area theme in the focused map. On the ArcGIS Pro worker thread it gets
 * the "Hydraulic Reference" group layer, placed just after "Map Theme", and removes any "System
 * Valve" and "Pipe Segment" layers already in it. It then re-adds both layers from the project's
 * Reference file geodatabase. Next it reads the distinct IDs from the IsolationArea table and
 * builds one colored unique-value class per ID for each layer: valves are keyed on IsolationAreaUS
 * over a red-margin symbol, pipe segments on IsolationAreaID over a blue-margin one. A missing map
 * or group, or any exception, makes UpdateMap return false.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common.Core;
using Obvebex.HaTools;
using ZentaRio.HaMapSrv.Services;

#endregion

namespace ZentaRio.HaMapSrv.MapDisplay.Strategies;

/// <summary>
/// Class for critical isolation area analysis
/// </summary>
public class CriticalityMapDisplayIsolationArea(IDictionary<string, object> setting) : CriticalityMapDisplay(setting)
{
    /// <summary>Updates the map symbols based on critical isolation area field data</summary>
    public override async Task<bool> UpdateMap()
    {
        // Without a focused map there is nothing to render, so the caller gets false before any
        // worker-thread work starts.
        var map = CHaMapSrv.Instance.GetFocusMap();
        if (map is null)
        {
            return false;
        }

        try
        {
            // Layer and geodatabase calls must run on the thread QueuedTask supplies; exceptions
            // thrown inside surface at this await and reach the catch below.
            return await QueuedTask.Run(async () =>
        {
            // Check if "Map Theme" group layer exists and get its index
            var mapThemeGroupLayer = CHaLayerSrv.GetGroupLayer(map, "Map Theme", 0, null, false);
            // The group goes one slot past Map Theme, or to 0 when Map Theme is absent; for
            // example, Map Theme at index 2 gives 3.
            var mapThemeIndex = mapThemeGroupLayer != null ? map.Layers.IndexOf(mapThemeGroupLayer) + 1 : 0;

            var layerExist = CHaLayerSrv.GetGroupLayer(map, "Hydraulic Reference", mapThemeIndex, null, true);
            if (layerExist is null)
                return false;
            layerExist.SetExpanded(true);
            var vlvLayerName = "System Valve";
            // The match upper-cases both names, so it ignores case, and it also finds nested
            // sublayers. Removing the old layer first keeps repeated runs from stacking
            // duplicates.
            var vlvFeatLayer = layerExist.GetLayersAsFlattenedList().FirstOrDefault(l => l.Name.ToUpper() == vlvLayerName.ToUpper()) as FeatureLayer;
            if (vlvFeatLayer is not null)
            {
                map.RemoveLayer(vlvFeatLayer);
                vlvFeatLayer = null;
            }

            //Pipe Segment layer
            var pipeSegLayerName = "Pipe Segment";
            var pipeSegFeatLayer = layerExist.GetLayersAsFlattenedList().FirstOrDefault(l => l.Name.ToUpper() == pipeSegLayerName.ToUpper()) as FeatureLayer;
            if (pipeSegFeatLayer is not null)
            {
                map.RemoveLayer(pipeSegFeatLayer);
                pipeSegFeatLayer = null;
            }

            // Both feature class names come from the criticality service by object kind: SysElm
            // for valves, Pipe for segments.
            var vlvFCName = CHaSrvCriticalityAnalysis.Instance.GetCriticalityFeatureClassName((int)EnCriticalityObj.SysElm);
            var pipeSegFCName = CHaSrvCriticalityAnalysis.Instance.GetCriticalityFeatureClassName((int)EnCriticalityObj.Pipe);
            using var fileGeodatabase =
                    await CHaProGeoDBSrv.GetFileGeodatabase($"{CHaPrjSrv.GetPrjDBPath()}\\Map", "Reference");
            // featClassBaseVlv opens the pipe segment class and feeds the Pipe Segment layer;
            // featClassBaseVlvLoss opens the valve class and feeds System Valve.
            using var featClassBaseVlv = fileGeodatabase.OpenDataset<FeatureClass>(pipeSegFCName);
            using var featClassBaseVlvLoss = fileGeodatabase.OpenDataset<FeatureClass>(vlvFCName);
            var vlvFeatLayerPath = featClassBaseVlv?.GetPath().LocalPath;
            // Pipe Segment is inserted at index 1 and System Valve at 0, so the valves end up
            // above the segments in the group.
            pipeSegFeatLayer = LayerFactory.Instance.CreateLayer(new Uri(vlvFeatLayerPath), layerExist, 1, pipeSegLayerName) as FeatureLayer;
            var vlvFeatLayerLossPath = featClassBaseVlvLoss?.GetPath().LocalPath;
            vlvFeatLayer =
                LayerFactory.Instance.CreateLayer(new Uri(vlvFeatLayerLossPath), layerExist, 0, vlvLayerName) as FeatureLayer;

            // The renderers are applied only after both layers exist. Either layer may be null if
            // its cast fails, and AddRenderer skips a null layer.
            await AddRenderer(vlvFeatLayer, pipeSegFeatLayer);
            return true;
        });
        }
        catch (Exception )
        {
            // Every failure, including a missing dataset, is reported only as false.
            return false;
        }
    }
    /// <summary>Retrieves an array of all possible critical isolation area field values</summary>
	private async Task<string[]> GetIsolationAreaArray()
	{
		IList<string> valList;
        // breaks stays null when the ID field is missing or the query throws; AddRenderer replaces
        // null with an empty array.
        string[] breaks = null;
        var idField = "ID";
		var tableName = "IsolationArea";
		try
		{
			valList = new List<string>();
			return await QueuedTask.Run(async () =>
			{
				using var fileGeodatabase = await CHaProGeoDBSrv.GetFileGeodatabase(CHaPrjSrv.GetPrjDBPath() + "\\Map", "Reference");
				using var table = fileGeodatabase.OpenDataset<Table>(tableName);
				using var tableDef = table.GetDefinition();
				var idFieldIndex = tableDef.FindField(idField);
				if (idFieldIndex < 0)
					return breaks;
				// The query already asks for DISTINCT non-null IDs. The loop still skips empty
				// strings and repeats after ToString.
				var queryDef = new QueryDef
				{
					Tables = tableName,
					WhereClause = $"{idField} IS NOT NULL",
					SubFields = $"DISTINCT {idField}"
				};

				using var rowCursor = fileGeodatabase.Evaluate(queryDef, false);
				while (rowCursor.MoveNext())
				{
					var fieldValue = rowCursor.Current[idField];
					if (fieldValue == null) continue;
					var value = fieldValue.ToString() ?? "";
					if (string.IsNullOrEmpty(value) || valList.Contains(value)) continue;
					valList.Add(value);
				}
				 breaks = valList.ToArray();
				return breaks;
			});
		}
		catch
		{
			return breaks;
		}
	}
    /// <summary>Adds isolation area renderers to the valve and pipe segment feature layers</summary>
    /// <param name="vlvFeatLayer"></param>
    /// <param name="pipeSegFeatLayer"></param>
    /// <returns>Task completed</returns>
	private async Task AddRenderer(FeatureLayer vlvFeatLayer, FeatureLayer pipeSegFeatLayer)
	{
        //Step 2: Retrieve all possible critical isolation area field values
        var values = await GetIsolationAreaArray() ?? Array.Empty<string>();

        //Step 3: retrieve unique color array
        var clrs = new int[values.Length];
		            // clrs is passed by ref and indexed in step with values. With no IDs, no
		            // classes are built and only the default symbols apply.
		            CHaRenderer.UtilRndColors(ref clrs, 0);

        //Step 4: Create a default symbol for the criticality renderer
        var symbol1 = CHaSrvRendererBase.Instance.DefaultSymbol((int)EnHydSymbols.RedMargin);
		var symbol2 = CHaSrvRendererBase.Instance.DefaultSymbol((int)EnHydSymbols.BlueMargin);
		var renderClasses1 = new List<CIMUniqueValueClass>();
		var renderClasses2 = new List<CIMUniqueValueClass>();

        //Step 5: Loop through each critical isolation area field value and create a unique value renderer for it
        //and add it to the list of renderers for the feature layer
        for (var i = 1; i < (values.Length+1); i++)
		{
			// i runs from 1 to Length, so i - 1 is the zero-based index; three IDs use
			// values[0..2] and clrs[0..2].
			var size1 = symbol1.GetSize();
			var size2 = symbol2.GetSize();
			// Both base symbols get the same color, so an area's valves and pipe segments are
			// drawn in matching colors.
			var _symbolSetting = await CHaRenderer.SetSymbol(symbol1, size1, clrs[i - 1]);
			var _SymbolSetting = await CHaRenderer.SetSymbol(symbol2, size2, clrs[i - 1]);
			List<CIMUniqueValue> uniqueValues = new List<CIMUniqueValue>();
			// The match value is trimmed with StrTrim, while Label keeps the raw string.
			var uniqueValue = new CIMUniqueValue { FieldValues = new[] { values[i - 1].StrTrim() } };
			uniqueValues.Add(uniqueValue);
			var renderClass = new CIMUniqueValueClass
			{
				Values = uniqueValues.ToArray(),
				Label = values[i - 1],
				Visible = true,
				Editable = true,
				Symbol = new CIMSymbolReference { Symbol = _symbolSetting }
			};
			renderClasses1.Add(renderClass);

			List<CIMUniqueValue> uniqueValues1 = new List<CIMUniqueValue>();
			var uniqueValue1 = new CIMUniqueValue { FieldValues = new[] { values[i - 1].StrTrim() } };
			uniqueValues1.Add(uniqueValue1);
			var renderClass1 = new CIMUniqueValueClass
			{
				Values = uniqueValues.ToArray(),
				Label = values[i - 1],
				Visible = true,
				Editable = true,
				Symbol = new CIMSymbolReference { Symbol = _SymbolSetting }
			};
			renderClasses2.Add(renderClass1);
		}

		var fieldName1 = "IsolationAreaUS";
        var fieldName2 = "IsolationAreaID";

        // The Fields list and the Arcade ValueExpressionInfo both name IsolationAreaUS, so classes
        // are matched on that attribute.
        var uvr1 = new CIMUniqueValueRenderer { Fields = new[] { fieldName1 } };

		CIMUniqueValueGroup group1 = new CIMUniqueValueGroup
		{
			Heading = fieldName1,
			Classes = renderClasses1.ToArray()
		};

		uvr1.Groups = new[] { group1 };
		// Features whose value matches no class are drawn with the untinted base symbol under "All
		// other values".
		uvr1.UseDefaultSymbol = true;
		uvr1.DefaultLabel = "All other values";
		uvr1.DefaultSymbol = new CIMSymbolReference { Symbol = symbol1 };

		var valueExpression =$"$feature['{fieldName1}']";
		var expressionInfo = new CIMExpressionInfo { Expression = valueExpression, Title = fieldName1};
		uvr1.ValueExpressionInfo = expressionInfo;
		// The null-conditional skips a layer that failed to be created; the legend is then
		// collapsed.
		vlvFeatLayer?.SetRenderer(uvr1);
        vlvFeatLayer?.SetExpanded(false);

		// Pipe segments reuse the same ID list and colors but are matched on IsolationAreaID
		// instead of IsolationAreaUS.
		var uvr2 = new CIMUniqueValueRenderer { Fields = new[] { fieldName2 } };

		CIMUniqueValueGroup group2 = new CIMUniqueValueGroup
		{
			Heading = fieldName2,
			Classes = renderClasses2.ToArray()
		};

		uvr2.Groups = new[] { group2 };
		uvr2.UseDefaultSymbol = true;
		uvr2.DefaultLabel = "All other values";
		uvr2.DefaultSymbol = new CIMSymbolReference { Symbol = symbol2 };

		valueExpression = $"$feature['{fieldName2}']";
		expressionInfo = new CIMExpressionInfo { Expression = valueExpression, Title = fieldName2 };
		uvr2.ValueExpressionInfo = expressionInfo;
		pipeSegFeatLayer?.SetRenderer(uvr2);
        pipeSegFeatLayer?.SetExpanded(false);
    }
}
