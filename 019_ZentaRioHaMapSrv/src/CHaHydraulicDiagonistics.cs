/*
 * Reads a newline-delimited JSON diagnostics file and turns it into per-element switch and warning
 * rows in the shared diagnostics ListView. Each line is parsed as one JSON object. A line with
 * statusChanges adds raw switch entries, and any other line may add run statistics or element
 * warnings. After reading, the statistics and the busiest switching elements are written to
 * HYDQUA.json in the active scenario folder. Switches and warnings are then joined per element for
 * display. Double-clicking a row selects the element and zooms to it.
 */
using Obvebex.Common.Core;
using Obvebex.Common.ProUI;
using Obvebex.HaTools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZentaRio.HaMapSrv;

public class CHaHydraulicDiagonistics {
	/// <summary>
	/// Does nothing if the file is missing. Every line must be a complete JSON object, because
	/// JObject.Parse throws on anything else, including a blank line.
	/// </summary>
	public async Task ReadDiagonisticsInfo(string sNDJsonFile) {
		if (!File.Exists(sNDJsonFile)) {
			return;
		}

		IList<StatusSwitchItem> switchItems = new List<StatusSwitchItem>();
		IList<WarningItem> warningItems = new List<WarningItem>();
		string sLine = string.Empty;
		// Holds statistic names and their display values. Each key can be added only once, so
		// Dictionary.Add throws if a later line carries the same statistic again.
		IDictionary<string, object> statusDict = new Dictionary<string, object>();
		using (StreamReader sr = new(sNDJsonFile)) {
			while ((sLine = await sr.ReadLineAsync()) != null) {
				JObject jData = JObject.Parse(sLine);
				if (jData.ContainsKey("statusChanges")) {
					if (!(jData["statusChanges"]["elementType"] == null || jData["statusChanges"]["elementID"] == null || jData["statusChanges"]["changeType"] == null || jData["statusChanges"]["count"] == null)) {
						JToken jObj = jData["statusChanges"];
						// Uses the shortest of the four parallel arrays so indexing never runs
						// past any of them. For example, lengths 5, 5, 4 and 5 give 4 items, and
						// the fifth entries are ignored.
						int count = Math.Min(jData["statusChanges"]["elementType"].Children().Count(), jData["statusChanges"]["elementID"].Children().Count());
						count = Math.Min(count, jData["statusChanges"]["changeType"].Children().Count());
						count = Math.Min(count, jData["statusChanges"]["count"].Children().Count());
						List<JToken> elemTypes = jObj["elementType"].Children().ToList();
						List<JToken> elemIDs = jObj["elementID"].Children().ToList();
						List<JToken> statusItypes = jObj["changeType"].Children().ToList();
						List<JToken> vals = jObj["count"].Children().ToList();
						for (int i = 0; i <= count - 1; i++) {
							// One item is added per change entry, so the same element can appear
							// several times with different change types. These are summed later.
							switchItems.Add(new StatusSwitchItem {
								ElemType = CHaStrHandle.StrTrim(elemTypes[i]),
								ElemID = CHaStrHandle.StrTrim(elemIDs[i]),
								ChangeType = CHaStrHandle.StrTrim(statusItypes[i]),
								SwitchCount = CHaStrHandle.Obj2Int(vals[i])
							});
						}
					}
				}
				else {
					if (jData.ContainsKey("averageDurationPerStep")) {
						// Rounded to one decimal place, so 0.237 is stored as 0.2.
						statusDict.Add("averageDurationPerStep", Math.Round(CHaStrHandle.Obj2Dbl(jData["averageDurationPerStep"]), 1));
					}

					if (jData.ContainsKey("mostStatusChanges") && jData.ContainsKey("timeMostChanges")) {
						// Stored as "time/count", with the time step first and the number of
						// changes second.
						statusDict.Add("mostStatusChangesWithStep", CHaStrHandle.Obj2Str(jData["timeMostChanges"]) + "/" + CHaStrHandle.Obj2Str(jData["mostStatusChanges"]));
					}

					if (jData.ContainsKey("leastStatusChanges") && jData.ContainsKey("timeLeastChanges")) {
						statusDict.Add("leastStatusChangesWithStep", CHaStrHandle.Obj2Str(jData["timeLeastChanges"]) + "/" + CHaStrHandle.Obj2Int(jData["leastStatusChanges"]));
					}

					if (jData.ContainsKey("timeStepCount") && jData.ContainsKey("totalTrials")) {
						// Multiplying by 1.0 makes this a floating-point division. For example,
						// 250 trials over 100 steps gives 2.5.
						statusDict.Add("averageTrialsPerStep", Math.Round(CHaStrHandle.Obj2Int(jData["totalTrials"]) * 1.0 / CHaStrHandle.Obj2Int(jData["timeStepCount"]), 1));
					}

					// Both timestamps are split on spaces and the fourth token is read as
					// hh:mm:ss. For example, 10:15:30 and 11:20:05 give a runTime of 01:04:35. If
					// either string has fewer tokens or the token has no three parts, no runTime
					// is added.
					if (jData.ContainsKey("analysisBegan") && jData.ContainsKey("analysisEnded")) {
						string[] timeBeganArgs = CHaStrHandle.Obj2Str(jData?["analysisBegan"]).Split(new char[1] {
							' '
						}, StringSplitOptions.RemoveEmptyEntries);
						string[] timeEndedArgs = CHaStrHandle.Obj2Str(jData?["analysisEnded"]).Split(new char[1] {
							' '
						}, StringSplitOptions.RemoveEmptyEntries);
						if (timeBeganArgs.Length >= 4 && timeEndedArgs.Length >= 4) {
							string[] timeBegan = timeBeganArgs[3].Trim().Split(':');
							string[] timeEnded = timeEndedArgs[3].Trim().Split(':');
							if (timeBegan.Length == 3 && timeEnded.Length == 3) {
								TimeSpan cTiemBegan = new TimeSpan(CHaStrHandle.Obj2Int(timeBegan[0]), CHaStrHandle.Obj2Int(timeBegan[1]), CHaStrHandle.Obj2Int(timeBegan[2]));
								TimeSpan caclTime = new TimeSpan(CHaStrHandle.Obj2Int(timeEnded[0]), CHaStrHandle.Obj2Int(timeEnded[1]), CHaStrHandle.Obj2Int(timeEnded[2])).Subtract(cTiemBegan);
								// Only the hours, minutes and seconds of the span are formatted,
								// so any whole days are left out.
								statusDict.Add("runTime", caclTime.Hours.ToString("D2") + ":" + caclTime.Minutes.ToString("D2") + ":" + caclTime.Seconds.ToString("D2"));
							}
						}
					}

					if (jData.ContainsKey("elementWarnings")) {
						JArray elementIDs = jData?["elementWarnings"]?["elementID"] as JArray;
						JArray elemTypes = jData?["elementWarnings"]?["elementType"] as JArray;
						JArray warningTypes = jData?["elementWarnings"]?["warningType"] as JArray;
						JArray warningCounts = jData?["elementWarnings"]?["warningCount"] as JArray;
						// The line is used only when the ID, warning type and warning count arrays
						// all have the same length.
						if (elementIDs.Count == warningTypes.Count && elementIDs.Count == warningCounts.Count && warningTypes.Count == warningCounts.Count) {
							for (int i = 0; i <= elementIDs.Count - 1; i++) {
								string elemID = CHaStrHandle.Obj2Str(elementIDs[i]);
								string elemType = CHaStrHandle.Obj2Str(elemTypes[i]);
								string warningType = CHaStrHandle.Obj2Str(warningTypes[i]);
								int warningCount = CHaStrHandle.Obj2Int(warningCounts[i]);
								// Warnings are merged per element ID and type. For example,
								// entries for the same element with counts 2 and 3 become one item
								// with count 5 and two warning types.
								WarningItem warningItem = warningItems.Where((WarningItem i) => i.ElemID == elemID && i.ElemType == elemType).FirstOrDefault();
								if (warningItem == null) {
									WarningItem item = new WarningItem {
										ElemID = elemID,
										ElemType = elemType,
										WarningCount = warningCount,
										WarningType = new List<string>() {
											warningType
										}
									};
									warningItems.Add(item);
								}
								else {
									warningItem.WarningCount += warningCount;
									warningItem.WarningType.Add(warningType);
								}
							}
						}
					}
				}
			}

			// Receives the ungrouped switch items, because the export groups and filters them
			// itself. Statistics are written even when no warnings were found.
			ExportJsonStatFile(switchItems, statusDict);
			// Sums switches across change types for each element. For example, counts of 2 and 1
			// under two change types become one row with 3.
			List<StatusSwitchItem> switchRes = switchItems.GroupBy((StatusSwitchItem i) => new {
				ElemType = i.ElemType,
				ElemID = i.ElemID
			}, (key, group) => new StatusSwitchItem {
				ElemID = key.ElemID,
				ElemType = key.ElemType,
				SwitchCount = group.Sum((StatusSwitchItem g) => g.SwitchCount)
			})
			                               .ToList();
			// Join the two lists based on Elem_ID and Elem_Type
			var joinedList = from warning in warningItems
			                 join switchItem in switchRes
				                 on new {
					                 warning.ElemID,
					                 warning.ElemType
				                 } equals new {
					                 switchItem.ElemID,
					                 switchItem.ElemType
				                 } into swGroup
			                 from swData in swGroup.DefaultIfEmpty()
			                 select new {
				                 ElemID = warning.ElemID,
				                 ElemType = warning.ElemType,
				                 SwitchCount = swData?.SwitchCount,
				                 WarningTypes = warning?.WarningType,
				                 WarningCount = warning?.WarningCount
			                 };
			// The mirror of joinedList: every switched element, with null warning fields when it
			// has no warnings.
			var union = from switchItems2 in switchRes
			            join warningItems2 in warningItems
				            on new {
					            switchItems2.ElemID,
					            switchItems2.ElemType
				            } equals new {
					            warningItems2.ElemID,
					            warningItems2.ElemType
				            } into warningGroup
			            from swData in warningGroup.DefaultIfEmpty()
			            select new {
				            ElemID = switchItems2.ElemID,
				            ElemType = switchItems2.ElemType,
				            SwitchCount = switchItems2?.SwitchCount,
				            WarningTypes = swData?.WarningType,
				            WarningCount = swData?.WarningCount
			            };
			// Union drops duplicate rows by comparing anonymous-type values. Elements present in
			// both joins produce identical rows, including the same WarningType list instance, so
			// each appears once. The result covers elements with only switches, only warnings, or
			// both.
			var united = union.Union(joinedList).ToList();
			List<CHnMsgItemDiagonistics> listViewItems = new List<CHnMsgItemDiagonistics>();
			// When an element has more than one collected warning type, a fixed message replaces
			// the list, even if the types repeat. Otherwise the row shows the first type, or null
			// when there are no warnings.
			united.ForEach(i => listViewItems.Add(new CHnMsgItemDiagonistics {
				ElemID = i.ElemID,
				ElemType = i.ElemType,
				NumSwitches = i.SwitchCount,
				/*Json report: Add warning count*/
				WarningCount = i.WarningCount,
				WarningType = i.WarningTypes?.Count() > 1 ? "Multiple Warnings - Refer to Hydraulic Report" : i.WarningTypes?[0]
			}));
			// Detaching the handler before attaching it keeps repeated calls from adding the
			// double-click handler more than once.
			if (CMsgSrv.Instance.MsgListViewDiagonistics is ListView lstView) {
				lstView.MouseDoubleClick -= Item_MouseDoubleClick;
				Dispatcher.CurrentDispatcher.Invoke(delegate {
					lstView.Items.Clear();
					foreach (CHnMsgItemDiagonistics item in listViewItems) {
						lstView.Items.Add(item);
					}
				});
				lstView.MouseDoubleClick += Item_MouseDoubleClick;
			}
		}
	}

	/// <summary>
	/// Returns without writing anything when there are no switch items, even if statistics were
	/// collected. For example, summed counts of 5, 2 and 9 keep only 9 and 5, in that order.
	/// </summary>
	public void ExportJsonStatFile(IList<StatusSwitchItem> switchItems, IDictionary<string, object> statDict) {
		if (switchItems == null || switchItems.Count == 0) {
			return;
		}

		// Count the number of status switches for each element, keep those with at least three, order by that number and take the first twenty
		JObject[] statusSwitches = switchItems.GroupBy((StatusSwitchItem i) => new {
			ElemType = i.ElemType,
			ElemID = i.ElemID
		}, (key, group) => new CHnMsgItemDiagonistics {
			ElemID = key.ElemID,
			ElemType = key.ElemType,
			NumSwitches = group.Sum((StatusSwitchItem g) => g.SwitchCount)
		})
		                          .Where((CHnMsgItemDiagonistics i) => i.NumSwitches >= 3)
		                          .OrderByDescending((CHnMsgItemDiagonistics i) => i.NumSwitches)
		                          .Take(20)
		                          .Select((CHnMsgItemDiagonistics i) => new JObject(new JProperty("elementType", i.ElemType), new JProperty("elementID", i.ElemID), new JProperty("switches", i.NumSwitches)))
		                          .ToArray();

		// Create a JSON object with the data, put an array of items from statusSwitches called statusChanges in it
		JObject jData = new JObject();

		// Add statistics to new JSON file
		foreach (string key in statDict.Keys) {
			// Statistics are written before statusChanges, in the dictionary's enumeration order.
			jData.Add(new JProperty(key, statDict[key]));
		}

		JArray jStatuses;
		jStatuses = new JArray(statusSwitches);
		jData.Add(new JProperty("statusChanges", jStatuses));

		// Export JSON file that can put light on switches
		using (StreamWriter file = new(GetScenarioFolder() + "\\HYDQUA.json", append: false)) {
			using JsonTextWriter writer = new(file);
			// The file is opened with append set to false, so each export replaces the previous
			// HYDQUA.json.
			jData.WriteTo(writer);
		}
	}

	/// <summary>
	/// Returns the path to HYDSTAT.NDJSON in the active scenario folder, or an empty string when
	/// that file does not exist.
	/// </summary>
	public string GetTroubleshootingFile() {
		string txtFile = string.Empty;

		string iuHydStatFile = GetScenarioFolder() + "\\HYDSTAT.NDJSON";
		if (new CHaWinAPI().FileExists(iuHydStatFile)) {
			txtFile = iuHydStatFile;
		}

		return txtFile;
	}

	/// <summary>
	/// Builds the scenario path from the project key and the active data set key. For example, a
	/// project key P and scenario key S give P.OUT\SCENARIO\S.
	/// </summary>
	private string GetScenarioFolder() {
		string prjKey = CHaPrjSrv.GetPrjKey();
		string scnKey = "";
		scnKey = Common.HxDll.ScnGetActiveDataSet(16);
		return prjKey + ".OUT\\SCENARIO\\" + scnKey;
	}

	/// <summary>
	/// Returns quietly when no row is selected or the selected row is not a diagnostics item.
	/// </summary>
	private static void Item_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
		if (CMsgSrv.Instance.MsgListViewDiagonistics is not ListView lstView || lstView.SelectedIndex == -1) return;
		if (lstView.Items[lstView.SelectedIndex] is not CHnMsgItemDiagonistics item) return;
		// The comparison ignores case, so "pipe" and "Cv" also map to 32.
		int elemType = item.ElemType.ToUpper() == "PIPE" || item.ElemType.ToUpper() == "CV" ? 32 : 31;
		CHaActElm.ActivateElm(elemType, item.ElemID, flashing: true, zoomTo: true, addToEdit: true);
	}
}
