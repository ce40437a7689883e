/*
 * Holds the table of sensor types that live data can be mapped to. Each sensor type names the
 * network element types it applies to, the model parameters it feeds, a gap analysis field and an
 * optional SCADA override keyword with its allowed controls. The constructor fills in ten built-in
 * sensor types. The first read of SensorMappings then merges in extra types parsed from JSON files
 * under the project folder. Both lookup methods go through SensorMappings, so they trigger that
 * one-time load, and they match a sensor by name or alias without regard to case.
 */
using Obvebex.Common.Core;
using Obvebex.HaTools;
using ZentaRio.HaLiveDataSrv.Models.Sensor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZentaRio.HaLiveDataSrv
{
    /// <summary>
    /// Each instance owns its own mapping list and nothing is shared between instances, so every
    /// new instance rebuilds the built-ins and reloads the files on first access.
    /// </summary>
    public class CHaLiveDataInfo
    {
        /// <summary>
        /// Set after the first load attempt even when no project key or folder was found, so a
        /// missing folder is not checked again for this instance.
        /// </summary>
        private bool _configFilesLoaded;
        /// <summary>
        /// Built-in entries come first, then file entries appended in load order. A file entry
        /// whose name matches an earlier file entry, ignoring case, replaces it and moves to the
        /// end.
        /// </summary>
        private IList<CHaSensorMappingSensorItem> _sensorMappings;
        /// <summary>
        /// Lower-case names of the ten sensor types built by Init. File entries with any of these
        /// names are skipped, so the built-in definitions cannot be replaced from JSON.
        /// </summary>
        private IList<string> _reservedSenserTypes = new List<string> { "flow_rate", "pressure", "level", "head", "concentration", "status", "setting", "velocity", "volume", "turbidity" };

        public CHaLiveDataInfo()
        {
            Init();
        }

        /// <summary>
        /// The first read runs LoadSensorMappingInfo and later reads return the same list. If
        /// reading a file throws, for example because malformed JSON makes JToken.ReadFrom throw,
        /// the flag stays false and the next read loads again on top of the entries already added.
        /// </summary>
        public IList<CHaSensorMappingSensorItem> SensorMappings
        {
            get
            {
                if (!_configFilesLoaded)
                {
                    LoadSensorMappingInfo();
                    _configFilesLoaded = true;
                }
                return _sensorMappings;
            }
        }

        /// <summary>
        /// Returns the numeric element type codes, from 0 to 5, for which the sensor type has a
        /// network element entry. An unknown sensor type gives an empty list, not null.
        /// </summary>
        public IList<int> GetElementTypesBySensorType(string sensorType)
        {
            IList<int> retVal = new List<int>();
            // Name or alias is compared upper-cased, so "flow_rate", "FLOW RATE" and "Flow Rate"
            // all find the built-in flow rate entry. The first match in list order wins.
            var sensor = SensorMappings.Where(m => m.Name.ToUpper() == sensorType.ToUpper() || m.Alias.ToUpper() == sensorType.ToUpper()).FirstOrDefault();
            if (sensor == null)
            {
                return retVal;
            }
            // Each code from 0 to 5 is turned into its element type name by CHaModelBaseSrv and
            // kept only if the sensor lists an element of that name. For "Pressure", which lists
            // Junction, Pump and Valve, the result holds exactly the codes whose names are those
            // three.
            for (int i = 0; i <= 5; i++)
            {
                string elmTypeName=CHaModelBaseSrv.Instance.GetStringElmType(i);
                // The configured name is trimmed here, so a JSON key such as " Tank " still
                // matches; GetElementItem does not trim.
                var elm = sensor.NetworkElementsItem.Where(n => n.Name.Trim().ToUpper() == elmTypeName.ToUpper()).FirstOrDefault();
                if (elm!=null)
                    retVal.Add(i);
            }
            return retVal;
        }

        /// <summary>
        /// Returns the element entry of the sensor type for one element type code. It returns null
        /// when either the sensor type or that element is not in the mapping.
        /// </summary>
        public CHaSensorMappingNetworkElementItem GetElementItem(string sensorType, int elmType)
        {
            var sensor = SensorMappings.Where(m => m.Name.ToUpper() == sensorType.ToUpper() || m.Alias.ToUpper() == sensorType.ToUpper()).FirstOrDefault();
            if (sensor == null)
            {
                return null;
            }
            var elmName = CHaModelBaseSrv.Instance.GetStringElmType(elmType);
            // A file can list element names that differ only in case; only the first of them is
            // ever returned.
            return sensor.NetworkElementsItem.Where(ne => ne.Name.ToUpper() == elmName.ToUpper()).FirstOrDefault();
        }

        /// <summary>
        /// Builds the ten built-in sensor types into a fresh list, replacing any earlier content.
        /// It is called only from the constructor, so it runs before any file is loaded.
        /// </summary>
        private void Init()
        {
            // Junction flow maps to the Demand parameter and is the only flow entry with a SCADA
            // override. Tank and Reservoir flow have no gap analysis field, which stays unset.
            var flowRate = new CHaSensorMappingSensorItem()
            {
                Name = "flow_rate",
                Alias = "Flow Rate",
                NetworkElementsItem = new List<CHaSensorMappingNetworkElementItem> {
                    new CHaSensorMappingNetworkElementItem()
                    {
                        Name="Junction",
                        ModelParameters=new List<string>{ "Demand" },
                        GapAnalysisField="Flow",
                        SCADAItem=new CHaSensorMappingSCADARunItem(){
                            Keyword="360_Junction_Flow_Override",
                            Controls=new List<string>{"continuous"}
                            }
                    },
                    new CHaSensorMappingNetworkElementItem() {
                        Name="Tank",
                        ModelParameters=new List<string>{ "Flow" }
                    },
                    new CHaSensorMappingNetworkElementItem() {
                        Name="Reservoir",
                        ModelParameters=new List<string>{ "Flow" }
                    },
                    new CHaSensorMappingNetworkElementItem() {
                        Name="Pump",
                        ModelParameters=new List<string>{ "Flow" },
                        GapAnalysisField="Flow"
                    },
                    new CHaSensorMappingNetworkElementItem(){
                        Name="Valve",
                        ModelParameters=new List<string>{ "Flow" },
                        GapAnalysisField="Flow"
                    },
                    new CHaSensorMappingNetworkElementItem() {
                        Name="Pipe",
                        ModelParameters=new List<string>{ "Flow" },
                        GapAnalysisField="Flow"
                    },
                }
            };
            // Pump and valve pressure can feed the plain, upstream or downstream pressure
            // parameter. None of the pressure entries has a SCADA override.
            var pressure = new CHaSensorMappingSensorItem()
            {
                Name = "pressure",
                Alias = "Pressure",
                NetworkElementsItem = new List<CHaSensorMappingNetworkElementItem> {
                    new CHaSensorMappingNetworkElementItem() {
                        Name="Junction",
                        ModelParameters=new List<string>{ "Pressure" },
                        GapAnalysisField="Pressure"
                    },
                    new CHaSensorMappingNetworkElementItem() {
                        Name="Pump",
                        ModelParameters=new List<string>{ "Pressure","Upstream Pressure","Downstream Pressure" },
                        GapAnalysisField="Pressure"
                    },
                    new CHaSensorMappingNetworkElementItem() {
                        Name="Valve",
                        ModelParameters=new List<string>{ "Pressure","Upstream Pressure","Downstream Pressure" },
                        GapAnalysisField="Pressure"
                    }
                }
            };
            // Level applies to tanks only. Its override, like all the ones below, allows the
            // controls none, initial and continuous, whereas the junction flow override allows
            // only continuous.
            var level = new CHaSensorMappingSensorItem()
            {
                Name = "level",
                Alias = "Level",
                NetworkElementsItem = new List<CHaSensorMappingNetworkElementItem> {
                    new CHaSensorMappingNetworkElementItem() {
                        Name="Tank",
                        ModelParameters=new List<string>{ "Level" },
                        GapAnalysisField="Level",
                        SCADAItem=new CHaSensorMappingSCADARunItem(){
                            Keyword="360_Tank_Level_Override",
                            Controls=new List<string>{"none","initial","continuous"}
                        }
                    }
                }
            };
            // Junction head has no override, while tank and reservoir head each have their own
            // override keyword.
            var head = new CHaSensorMappingSensorItem()
            {
                Name = "head",
                Alias = "Head",
                NetworkElementsItem = new List<CHaSensorMappingNetworkElementItem> {
                    new CHaSensorMappingNetworkElementItem() {
                        Name="Junction",
                        ModelParameters=new List<string>{ "Head" },
                        GapAnalysisField="Head"
                    },
                    new CHaSensorMappingNetworkElementItem() {
                        Name="Tank",
                        ModelParameters=new List<string>{ "Head" },
                        GapAnalysisField="Head",
                        SCADAItem=new CHaSensorMappingSCADARunItem(){
                            Keyword="360_Tank_Head_Override",
                            Controls=new List<string>{"none","initial","continuous"}
                        }
                    },
                    new CHaSensorMappingNetworkElementItem() {
                        Name="Reservoir",
                        ModelParameters=new List<string>{ "Head" },
                        GapAnalysisField="Head",
                        SCADAItem=new CHaSensorMappingSCADARunItem{
                            Keyword="360_Reservoir_Head_Override",
                            Controls=new List<string>{"none","initial","continuous"}
                        }
                    }
                }
            };
            // Concentration maps to the model's Quality parameter and gap analysis field, not to a
            // field named Concentration.
            var concentration = new CHaSensorMappingSensorItem()
            {
                Name = "concentration",
                Alias = "Concentration",
                NetworkElementsItem = new List<CHaSensorMappingNetworkElementItem> {
                    new CHaSensorMappingNetworkElementItem(){
                        Name="Junction",
                        ModelParameters=new List<string>{ "Quality" },
                        GapAnalysisField="Quality"
                    },
                    new CHaSensorMappingNetworkElementItem() {
                        Name="Pipe",
                        ModelParameters=new List<string>{ "Quality" },
                        GapAnalysisField="Quality"
                    }
                },
            };
            // Every element listed under status, and under setting below, carries its own SCADA
            // override keyword.
            var status = new CHaSensorMappingSensorItem()
            {
                Name = "status",
                Alias = "Status",
                NetworkElementsItem = new List<CHaSensorMappingNetworkElementItem>{
                new CHaSensorMappingNetworkElementItem() {
                        Name="Pump",
                        ModelParameters=new List<string>{ "Status" },
                        GapAnalysisField="Status",
                        SCADAItem=new CHaSensorMappingSCADARunItem (){
                            Keyword="360_Pump_Status_Override",
                            Controls=new List<string>{"none","initial","continuous"}
                        }
                    },
                    new CHaSensorMappingNetworkElementItem() {
                        Name="Valve",
                        ModelParameters=new List<string>{ "Status" },
                        GapAnalysisField="Status",
                        SCADAItem=new CHaSensorMappingSCADARunItem(){
                            Keyword="360_Valve_Status_Override",
                            Controls=new List<string>{"none","initial","continuous"}
                        }
                    },
                    new CHaSensorMappingNetworkElementItem() {
                        Name="Pipe",
                        ModelParameters=new List<string>{ "Status" },
                        GapAnalysisField="Status",
                        SCADAItem=new CHaSensorMappingSCADARunItem(){
                            Keyword="360_Pipe_Status_Override",
                            Controls=new List<string>{"none","initial","continuous"}
                        }
                    }
                }
            };
            var setting = new CHaSensorMappingSensorItem()
            {
                Name = "setting",
                Alias = "Setting",
                NetworkElementsItem = new List<CHaSensorMappingNetworkElementItem>{
                    new CHaSensorMappingNetworkElementItem() {
                        Name="Pump",
                        ModelParameters=new List<string>{ "Setting" },
                        GapAnalysisField="Setting",
                        SCADAItem=new CHaSensorMappingSCADARunItem(){
                            Keyword="360_Pump_Setting_Override",
                            Controls=new List<string>{"none","initial","continuous"}
                        }
                    },
                    new CHaSensorMappingNetworkElementItem() {
                        Name="Valve",
                        ModelParameters=new List<string>{ "Setting" },
                        GapAnalysisField="Setting",
                        SCADAItem=new CHaSensorMappingSCADARunItem(){
                            Keyword="360_Valve_Setting_Override",
                            Controls=new List<string>{"none","initial","continuous"}
                        }
                    }
                }
            };
            // Volume applies to tanks only and has an override.
            var volume = new CHaSensorMappingSensorItem()
            {
                Name = "volume",
                Alias = "Volume",
                NetworkElementsItem = new List<CHaSensorMappingNetworkElementItem>{
                    new CHaSensorMappingNetworkElementItem() {
                        Name="Tank",
                        ModelParameters=new List<string>{ "Volume" },
                        GapAnalysisField="Volume",
                        SCADAItem=new CHaSensorMappingSCADARunItem(){
                            Keyword="360_Tank_Volume_Override",
                            Controls=new List<string>{"none","initial","continuous"}
                        }
                    }
                }
            };
            // Velocity applies to pipes only and turbidity below to junctions only; neither has an
            // override.
            var velocity = new CHaSensorMappingSensorItem()
            {
                Name = "velocity",
                Alias = "Velocity",
                NetworkElementsItem = new List<CHaSensorMappingNetworkElementItem>{
                    new CHaSensorMappingNetworkElementItem() {
                        Name="Pipe",
                        ModelParameters=new List<string>{ "Velocity" },
                        GapAnalysisField="Velocity"
                    }
                }
            };
            var turbidity = new CHaSensorMappingSensorItem()
            {
                Name = "turbidity",
                Alias = "Turbidity",
                NetworkElementsItem = new List<CHaSensorMappingNetworkElementItem>{
                new CHaSensorMappingNetworkElementItem() {
                        Name="Junction",
                        ModelParameters=new List<string>{ "Turbidity" },
                        GapAnalysisField = "Turbidity"
                    }
                }
            };
            // This order is the search order for lookups. The names must stay the same as those in
            // _reservedSenserTypes so that file entries stay blocked from them.
            _sensorMappings = new List<CHaSensorMappingSensorItem>
            {
                flowRate, pressure, level, head, concentration, status, setting, volume, velocity, turbidity
            };
        }

        /// <summary>
        /// Reads every JSON file below &lt;project key&gt;.IWDB\Module\LiveData\SensorConfig and
        /// adds one sensor entry per valid array element. An element has the form {"name", "alias",
        /// "elementTypes": {"&lt;element name&gt;": {"modelParameters": [...], "gapAnalysis": ...,
        /// "scada": {"keyword", "controls": [...]}}}}, and anything else in it is ignored. With no
        /// project key or no folder, the built-in list is left as is.
        /// </summary>
        private void LoadSensorMappingInfo()
        {
            var prjKey = CHaPrjSrv.GetPrjKey();
            if (string.IsNullOrEmpty(prjKey))
            {
                return;
            }
            // The path is built by concatenation with backslashes, so it is relative to the
            // working directory unless the project key is itself a full path.
            var confPath = prjKey + ".IWDB\\Module\\LiveData\\SensorConfig";
            if (!Directory.Exists(confPath))
            {
                return;
            }

            var folder = new DirectoryInfo(confPath);
            // Subfolders are searched too. Files are processed in the order GetFiles returns them,
            // so when two files define the same name, the one read last wins.
            var fileList = folder.GetFiles("*.json", SearchOption.AllDirectories).ToList();
            foreach (var file in fileList)
            {
                // sensor_config.json is excluded by its exact, case-sensitive file name, in any
                // subfolder.
                if (file.Name == "sensor_config.json")
                {
                    continue;
                }
                using (var reader = File.OpenText(file.FullName))
                using (var jReader = new JsonTextReader(reader))
                {
                    // A file whose root is an object or a plain value rather than an array is
                    // skipped. Text that is not valid JSON makes ReadFrom throw, which stops the
                    // whole load.
                    var obj = JToken.ReadFrom(jReader) as JArray;
                    if (obj == null)
                    {
                        continue;
                    }
                    if (_sensorMappings == null)
                    {
                        _sensorMappings = new List<CHaSensorMappingSensorItem>();
                    }
                    for (int i = 0; i < obj.Count; i++)
                    {
                        var oItem = obj[i] as JObject;
                        // An element needs a non-empty "name" that is not a reserved built-in
                        // name, compared lower-cased. For example, "Pressure" is skipped and
                        // "chlorine" is accepted.
                        if (oItem != null && oItem.ContainsKey("name") && !string.IsNullOrEmpty(CHaStrHandle.Obj2Str(oItem["name"])) && !_reservedSenserTypes.Contains(oItem["name"].ToString().ToLower()))
                        {
                            var baseItem = new CHaSensorMappingSensorItem();
                            baseItem.Name = oItem["name"].ToString();
                            // A missing or empty alias falls back to the name, so alias lookups
                            // always have a string to compare.
                            baseItem.Alias = oItem.ContainsKey("alias") && !string.IsNullOrEmpty(CHaStrHandle.Obj2Str(oItem["alias"])) ? oItem["alias"].ToString() : baseItem.Name;
                            baseItem.NetworkElementsItem = new List<CHaSensorMappingNetworkElementItem>();
                            // Without an "elementTypes" object the sensor is still added, with no
                            // elements, so GetElementTypesBySensorType returns an empty list for
                            // it.
                            if (oItem.ContainsKey("elementTypes") && oItem["elementTypes"] is JObject)
                            {
                                foreach (var e in ((JObject)oItem["elementTypes"]).Children())
                                {
                                    if (e is JProperty)
                                    {
                                        var prop = (JProperty)e;
                                        var networkElmItem = new CHaSensorMappingNetworkElementItem();
                                        networkElmItem.Name = prop.Name;
                                        networkElmItem.ModelParameters = new List<string>();
                                        // Array entries with empty text are dropped. A missing or
                                        // non-array modelParameters leaves the list empty rather
                                        // than null.
                                        if (prop.Value["modelParameters"] != null && prop.Value["modelParameters"] is JArray)
                                        {
                                            var modelParamsJArro = (JArray)(prop.Value["modelParameters"]);
                                            for (int k = 0; k < modelParamsJArro.Count; k++)
                                            {
                                                var modelParamsObj = modelParamsJArro[k];
                                                if (modelParamsObj != null && !string.IsNullOrEmpty(modelParamsObj.ToString()))
                                                {
                                                    networkElmItem.ModelParameters.Add(modelParamsObj.ToString());
                                                }
                                            }
                                        }
                                        // gapAnalysis is taken as the token's text whatever its
                                        // JSON type. When it is absent, the field is left unset.
                                        if (prop.Value["gapAnalysis"] != null)
                                        {
                                            networkElmItem.GapAnalysisField = prop.Value["gapAnalysis"].ToString();
                                        }
                                        // A scada value that is not an object leaves SCADAItem
                                        // unset, as for the built-in elements without an override.
                                        if (prop.Value["scada"] != null && prop.Value["scada"] is JObject)
                                        {
                                            networkElmItem.SCADAItem = new CHaSensorMappingSCADARunItem();
                                            var scadaObj = (JObject)(prop.Value["scada"]);
                                            // A missing keyword becomes an empty string rather
                                            // than null.
                                            networkElmItem.SCADAItem.Keyword = scadaObj.ContainsKey("keyword") ? scadaObj["keyword"].ToString() : string.Empty;
                                            IList<string> cons = new List<string>();
                                            if (scadaObj.ContainsKey("controls") && scadaObj["controls"] is JArray)
                                            {
                                                var controlsJArro = (JArray)(scadaObj["controls"]);
                                                for (int k = 0; k < controlsJArro.Count; k++)
                                                {
                                                    var controlsObj = controlsJArro[k];
                                                    if (controlsObj != null && !string.IsNullOrEmpty(controlsObj.ToString()))
                                                    {
                                                        cons.Add(controlsObj.ToString());
                                                    }
                                                }
                                                // Controls is assigned only when "controls" is an
                                                // array; otherwise it is left unassigned here.
                                                networkElmItem.SCADAItem.Controls = cons;

                                            }
                                        }
                                        baseItem.NetworkElementsItem.Add(networkElmItem);
                                    }
                                }

                            }
                            // A second "Chlorine" entry, from the same or another file, removes
                            // the first regardless of case and is then appended at the end.
                            // Reserved names never reach this point, so only file entries can be
                            // replaced.
                            var existItem = _sensorMappings.Where(m => m.Name.ToLower() == baseItem.Name.ToLower()).FirstOrDefault();
                            if (existItem != null)
                            {
                                _sensorMappings.Remove(existItem);
                            }
                            _sensorMappings.Add(baseItem);
                        }
                    }
                }
            }
        }
    }
}
