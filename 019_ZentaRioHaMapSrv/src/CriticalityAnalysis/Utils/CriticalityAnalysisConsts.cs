/*
 * Holds the criticality module's fixed starting data: a default configuration object, a method
 * that resolves and prepares the on-disk workspace path, and four table schemas for customer
 * points, isolation areas, system valves and pipe segments. The fields are static and are built
 * once, in the order they are declared, before any of them is first read. Every caller then shares
 * the same object instances. Each schema pairs a table name and a geometry type string with an
 * ordered list of column dictionaries keyed by lowercase strings. The workspace method is the one
 * member that touches the file system, and it may create a folder each time it runs.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.IO;
using Obvebex.Common.Core;
using ZentaRio.HaMapSrv.CriticalityAnalysis.Models;

namespace ZentaRio.HaMapSrv.CriticalityAnalysis.Utils
{
    /// <summary>
    /// Every member is static and is reached through the class name. The class itself is not
    /// declared static, so `new CriticalityAnalysisConsts()` compiles, but such an instance carries
    /// no data of its own. The static field initializers run in the order written, so
    /// DefaultConfiguration is built first and PipeSegmentSchema last.
    /// </summary>
    public class CriticalityAnalysisConsts
    {
        /// <summary>
        /// DateTime.Today is read once, when this field is initialized. StartTime therefore holds
        /// the local date from the moment the class was first loaded, not the date at each read: a
        /// process that loads the class one evening and is still running after midnight still sees
        /// the earlier day. Readonly only stops the field from being pointed at another object. The
        /// object itself, including the single List behind SelectedIsolationAreas, is shared, so
        /// adding to that list changes the default for every later reader. The three theme
        /// properties start as null, so readers must check for null before using them.
        /// </summary>
        public static readonly CriticalityConfiguration DefaultConfiguration = new CriticalityConfiguration
        {
            // General Settings
            ValveToPipeDistance = 5.0,
            ValveToNodeDistance = 1.0,
            CustomerToPipeDistance = 1000.0,
            MaxPipeSize = 24.0,
            RestrictAllocatePipeSelection = 12.0,
            // Simulation Inputs
            StartTime = DateTime.Today, // Default to today's date
            Duration = 0,               // Default duration
            HighPressure = 90.0,        // High Pressure threshold
            LowPressure = 0.0,          // Low Pressure threshold
            HighVelocity = 5.0,         // High Velocity threshold
            RunMode = "Standard",       // Default run mode

            ValveTheme = null,    // No theme by default
            PipeSegmentTheme = null,    // No theme by default
            IsolationAreaTheme = null,    // No theme by default
                                          // Additional Configurations
            IsSystemValveGeospatialReviewChecked = false,
            IsSystemValvePipeSplitChecked = false,
            IsCustomerPointGeospatialReviewChecked = false,
            IsExtendedNetworkCreationChecked = false,
            IsIsolationAreaTracingChecked = false,

            // UI Display State
            IsShowInputColumns = true,
            IsShowSpatialColumns = true,
            IsShowSimulationColumns = true,

            // Selected values
            SelectedIsolationAreas = new List<string>(),
            SelectedThemeType = "IsolationArea"
        };

        /// <summary>
        /// Returns the full path of a Work.gdb entry inside a Module\Criticality folder under the
        /// project database path, and creates that folder if it is missing. For a project path P,
        /// the folder is P\Module\Criticality and the result is P\Module\Criticality\Work.gdb. Only
        /// the folder is ensured here; nothing in this method creates or checks Work.gdb itself.
        /// The path is rebuilt from CHaPrjSrv.GetPrjDBPath() on every call rather than cached, so
        /// it follows whatever that call returns at that moment.
        /// </summary>
        public static string GP_WORKSPACE_PATH()
        {
            // The suffix is added by plain string concatenation with a leading backslash, not by
            // Path.Combine. The separator is therefore always a Windows backslash, and the base
            // text from GetPrjDBPath goes in unchanged. Both the folder that is checked and the
            // path that is returned derive from this one value, so they always share the same
            // base.
            string wsPath = CHaPrjSrv.GetPrjDBPath() + @"\Module\Criticality";
            // Directory.Exists returns false not only when the folder is absent but also when the
            // path is invalid or cannot be read with the caller's permissions. In those cases
            // control still enters the create branch.
            if (!System.IO.Directory.Exists(wsPath))
            {
                // CreateDirectory builds every missing parent along the path, so a project folder
                // without a Module subfolder gets one as well. When the folder cannot be made, it
                // throws an IOException or UnauthorizedAccessException, and nothing here catches
                // it, so the exception reaches the caller. If another thread or process creates
                // the folder between the check and this call, CreateDirectory simply succeeds,
                // because it does nothing for a folder that already exists.
                System.IO.Directory.CreateDirectory(wsPath);
            }
            // Work.gdb is appended only after the directory calls, so the existence check and the
            // creation act on its parent folder and never on the returned path itself.
            return wsPath + @"\Work.gdb";
        }

        // Simulated Schemas from GISService endpoints
        public static readonly CriticalityTableSchema CustomerPointSchema = new CriticalityTableSchema
        {
            Name = "CustomerPoint",
            DataType = "point",
            Fields = new List<IDictionary<string, object>>
            {
                new Dictionary<string, object>
                {
                    { "name", "ID" },
                    { "alias", "Customer ID" },
                    { "header", "Customer ID" },
                    { "type", "String" },
                    { "size", 32 },
                    { "category", "Input" }
                },
                new Dictionary<string, object>
                {
                    { "name", "KeyCustomer" },
                    { "alias", "Is Key Customer" },
                    { "header", "Is Key Customer" },
                    { "type", "Short" },
                    { "category", "Input" }
                },
                new Dictionary<string, object>
                {
                    { "name", "BillingValue" },
                    { "alias", "Billing Value" },
                    { "header", "Billing Value" },
                    { "type", "Double" },
                    { "category", "Input" }
                },
                new Dictionary<string, object>
                {
                    { "name", "BillingDate" },
                    { "alias", "Billing Date" },
                    { "header", "Billing Date" },
                    { "type", "String" },
                    { "size", 64 },
                    { "category", "Input" }
                },
                new Dictionary<string, object>
                {
                    { "name", "LandUseType" },
                    { "alias", "Land Use Type" },
                    { "header", "Land Use Type" },
                    { "type", "String" },
                    { "size", 32 },
                    { "category", "Input" }
                },
                new Dictionary<string, object>
                {
                    { "name", "PipeID" },
                    { "alias", "Model Pipe ID" },
                    { "header", "Model Pipe ID" },
                    { "type", "String" },
                    { "size", 32 },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "Distance" },
                    { "alias", "Distance to Pipe" },
                    { "header", "Distance to Pipe" },
                    { "type", "Double" },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "AssociationStatus" },
                    { "alias", "Association Status" },
                    { "header", "Association Status" },
                    { "type", "String" },
                    { "size", 255 },
                    { "category", "Spatial" }
                }
            }
        };

        /// <summary>
        /// As in the CustomerPoint schema above, each column is a Dictionary&lt;string, object&gt;
        /// keyed by the lowercase strings name, alias, header, type and category. Every String
        /// column also has a size, and some Double columns have a unit. Keys use the default
        /// case-sensitive comparer, so "Name" finds nothing, and the indexer throws
        /// KeyNotFoundException for a missing optional key, so size and unit should be read with
        /// TryGetValue. Size values are boxed ints and must be unboxed as int; casting the object
        /// straight to long throws InvalidCastException. This schema has 17 columns, 10 Spatial and
        /// 7 Simulation, and no Input columns.
        /// </summary>
        public static readonly CriticalityTableSchema IsolationAreaSchema = new CriticalityTableSchema
        {
            Name = "IsolationArea",
            DataType = "polyline",
            Fields = new List<IDictionary<string, object>>
            {
                new Dictionary<string, object>
                {
                    { "name", "ID" },
                    { "alias", "Isolation Area ID" },
                    { "header", "Isolation Area ID" },
                    { "type", "String" },
                    { "size", 32 },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "CustomerCount" },
                    { "alias", "Customer Count" },
                    { "header", "Customer Count" },
                    { "type", "Long" },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "KeyCustomerCount" },
                    { "alias", "Key Customer Count" },
                    { "header", "Key Customer Count" },
                    { "type", "Long" },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "ValveCount" },
                    { "alias", "Valve Count" },
                    { "header", "Valve Count" },
                    { "type", "Long" },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "NodeCount" },
                    { "alias", "Node Count" },
                    { "header", "Node Count" },
                    { "type", "Long" },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "PipeCount" },
                    { "alias", "Pipe Count" },
                    { "header", "Pipe Count" },
                    { "type", "Long" },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "TotalPipeLength" },
                    { "alias", "Total Pipe Length" },
                    { "header", "Total Pipe Length" },
                    { "type", "Double" },
                    { "category", "Spatial" },
                    { "unit", "ft" }
                },
                new Dictionary<string, object>
                {
                    { "name", "AveragePipeDiameter" },
                    { "alias", "Average Pipe Diameter" },
                    { "header", "Average Pipe Diameter" },
                    { "type", "Double" },
                    { "category", "Spatial" },
                    { "unit", "in" }
                },
                new Dictionary<string, object>
                {
                    { "name", "BaseDemand" },
                    { "alias", "Isolated Base Demand" },
                    { "header", "Isolated Base Demand" },
                    { "type", "Double" },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "PressureZone" },
                    { "alias", "Pressure Zone" },
                    { "header", "Pressure Zone" },
                    { "type", "String" },
                    { "size", 64 },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "RunStatus" },
                    { "alias", "Run Status" },
                    { "header", "Run Status" },
                    { "type", "String" },
                    { "size", 64 },
                    { "category", "Simulation" }
                },
                new Dictionary<string, object>
                {
                    { "name", "EventDemandChange" },
                    { "alias", "Event Demand Change" },
                    { "header", "Event Demand Change" },
                    { "type", "Double" },
                    { "category", "Simulation" },
                    { "unit", "gpm" }
                },
                new Dictionary<string, object>
                {
                    { "name", "EventDemandChangePct" },
                    { "alias", "Event Demand Change Percent" },
                    { "header", "Event Demand Change Percent" },
                    { "type", "Double" },
                    { "category", "Simulation" },
                    { "unit", "%" }
                },
                new Dictionary<string, object>
                {
                    { "name", "AddIsolatedJunctions" },
                    { "alias", "Additional Isolated Junctions" },
                    { "header", "Additional Isolated Junctions" },
                    { "type", "Long" },
                    { "category", "Simulation" }
                },
                new Dictionary<string, object>
                {
                    { "name", "AddLowPressure" },
                    { "alias", "Additional Junctions below min Pressure" },
                    { "header", "Additional Junctions below min Pressure" },
                    { "type", "Long" },
                    { "category", "Simulation" }
                },
                new Dictionary<string, object>
                {
                    { "name", "AddHighPressure" },
                    { "alias", "Additional Junctions above max Pressure" },
                    { "header", "Additional Junctions above max Pressure" },
                    { "type", "Long" },
                    { "category", "Simulation" }
                },
                new Dictionary<string, object>
                {
                    { "name", "AddHighVelocity" },
                    { "alias", "Additional Pipes above max Velocity" },
                    { "header", "Additional Pipes above max Velocity" },
                    { "type", "Long" },
                    { "category", "Simulation" }
                }
            }
        };
        /// <summary>
        /// This schema has 26 columns: 7 Input, 12 Spatial and 7 Simulation. CustomerPoint above
        /// has 8: 5 Input and 3 Spatial. In every column of all four schemas, alias and header hold
        /// the same text, so editing one without the other makes them differ. Names such as ID,
        /// PipeID, CustomerCount, BaseDemand and RunStatus recur across schemas as separate
        /// dictionaries, so changing one copy leaves the others as they were. The String sizes used
        /// here are 32, 64 and 255.
        /// </summary>
        public static readonly CriticalityTableSchema SystemValveSchema = new CriticalityTableSchema
        {
            Name = "SystemValve",
            DataType = "point",
            Fields = new List<IDictionary<string, object>>
            {
                new Dictionary<string, object>
                {
                    { "name", "ID" },
                    { "alias", "Valve ID" },
                    { "header", "Valve ID" },
                    { "type", "String" },
                    { "size", 32 },
                    { "category", "Input" }
                },
                new Dictionary<string, object>
                {
                    { "name", "LCStatus" },
                    { "alias", "Life Cycle Status" },
                    { "header", "Life Cycle Status" },
                    { "type", "String" },
                    { "size", 32 },
                    { "category", "Input" }
                },
                new Dictionary<string, object>
                {
                    { "name", "NormalStatus" },
                    { "alias", "Normal Status" },
                    { "header", "Normal Status" },
                    { "type", "String" },
                    { "size", 32 },
                    { "category", "Input" }
                },
                new Dictionary<string, object>
                {
                    { "name", "Closable" },
                    { "alias", "Closable" },
                    { "header", "Closable" },
                    { "type", "Short" },
                    { "category", "Input" }
                },
                new Dictionary<string, object>
                {
                    { "name", "InstallDate" },
                    { "alias", "Install Date" },
                    { "header", "Install Date" },
                    { "type", "String" },
                    { "size", 32 },
                    { "category", "Input" }
                },
                new Dictionary<string, object>
                {
                    { "name", "Diameter" },
                    { "alias", "Diameter" },
                    { "header", "Diameter" },
                    { "type", "Double" },
                    { "category", "Input" }
                },
                new Dictionary<string, object>
                {
                    { "name", "ValveType" },
                    { "alias", "Valve Type" },
                    { "header", "Valve Type" },
                    { "type", "String" },
                    { "size", 64 },
                    { "category", "Input" }
                },
                new Dictionary<string, object>
                {
                    { "name", "PipeID" },
                    { "alias", "Pipe ID" },
                    { "header", "Pipe ID" },
                    { "type", "String" },
                    { "size", 32 },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "NodeID" },
                    { "alias", "Node ID" },
                    { "header", "Node ID" },
                    { "type", "String" },
                    { "size", 32 },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "Distance" },
                    { "alias", "Distance" },
                    { "header", "Distance" },
                    { "type", "Double" },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "AssociationType" },
                    { "alias", "Association Type" },
                    { "header", "Association Type" },
                    { "type", "String" },
                    { "size", 32 },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "AssociationStatus" },
                    { "alias", "Association Status" },
                    { "header", "Association Status" },
                    { "type", "String" },
                    { "size", 255 },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "IsolationAreaUS" },
                    { "alias", "Isolation Area Upstream" },
                    { "header", "Isolation Area Upstream" },
                    { "type", "String" },
                    { "size", 32 },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "IsolationAreaDS" },
                    { "alias", "Isolation Area Downstream" },
                    { "header", "Isolation Area Downstream" },
                    { "type", "String" },
                    { "size", 32 },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "CustomerCount" },
                    { "alias", "Combined Customer Count" },
                    { "header", "Combined Customer Count" },
                    { "type", "Long" },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "KeyCustomerCount" },
                    { "alias", "Combined Key Customer Count" },
                    { "header", "Combined Key Customer Count" },
                    { "type", "Long" },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "NodeCount" },
                    { "alias", "Combined Node Count" },
                    { "header", "Combined Node Count" },
                    { "type", "Long" },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "PipeCount" },
                    { "alias", "Combined Pipe Count" },
                    { "header", "Combined Pipe Count" },
                    { "type", "Long" },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "BaseDemand" },
                    { "alias", "Combined Isolated Base Demand" },
                    { "header", "Combined Isolated Base Demand" },
                    { "type", "Double" },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "RunStatus" },
                    { "alias", "Run Status" },
                    { "header", "Run Status" },
                    { "type", "String" },
                    { "size", 64 },
                    { "category", "Simulation" }
                },
                new Dictionary<string, object>
                {
                    { "name", "EventDemandChange" },
                    { "alias", "Event Demand Change" },
                    { "header", "Event Demand Change" },
                    { "type", "Double" },
                    { "category", "Simulation" },
                    { "unit", "gpm" }
                },
                new Dictionary<string, object>
                {
                    { "name", "EventDemandChangePct" },
                    { "alias", "Event Demand Change Percent" },
                    { "header", "Event Demand Change Percent" },
                    { "type", "Double" },
                    { "category", "Simulation" },
                    { "unit", "%" }
                },
                new Dictionary<string, object>
                {
                    { "name", "AddIsolatedJunctions" },
                    { "alias", "Additional Isolated Junctions" },
                    { "header", "Additional Isolated Junctions" },
                    { "type", "Long" },
                    { "category", "Simulation" }
                },
                new Dictionary<string, object>
                {
                    { "name", "AddLowPressure" },
                    { "alias", "Additional Junctions below min Pressure" },
                    { "header", "Additional Junctions below min Pressure" },
                    { "type", "Long" },
                    { "category", "Simulation" }
                },
                new Dictionary<string, object>
                {
                    { "name", "AddHighPressure" },
                    { "alias", "Additional Junctions above max Pressure" },
                    { "header", "Additional Junctions above max Pressure" },
                    { "type", "Long" },
                    { "category", "Simulation" }
                },
                new Dictionary<string, object>
                {
                    { "name", "AddHighVelocity" },
                    { "alias", "Additional Pipes above max Velocity" },
                    { "header", "Additional Pipes above max Velocity" },
                    { "type", "Long" },
                    { "category", "Simulation" }
                }
            }
        };
        /// <summary>
        /// The seven Simulation columns, RunStatus through AddHighVelocity, repeat the names,
        /// types, labels and units of the last seven columns in the IsolationArea and SystemValve
        /// schemas. Each is its own dictionary, so an edit made in one schema must be repeated in
        /// the others to keep them matching. With its 3 Spatial columns, this schema has 10 in all,
        /// and like IsolationArea it uses the polyline DataType, while the other two use point. The
        /// Fields list keeps insertion order and, like every schema here, is a mutable collection
        /// shared by all readers.
        /// </summary>
        public static readonly CriticalityTableSchema PipeSegmentSchema = new CriticalityTableSchema
        {
            Name = "PipeSegment",
            DataType = "polyline",
            Fields = new List<IDictionary<string, object>>
            {
                new Dictionary<string, object>
                {
                    { "name", "ID" },
                    { "alias", "Pipe Segment ID" },
                    { "header", "Pipe Segment ID" },
                    { "type", "String" },
                    { "size", 32 },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "PipeID" },
                    { "alias", "Model Pipe ID" },
                    { "header", "Model Pipe ID" },
                    { "type", "String" },
                    { "size", 32 },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "IsolationAreaID" },
                    { "alias", "Isolated Area ID" },
                    { "header", "Isolated Area ID" },
                    { "type", "String" },
                    { "size", 32 },
                    { "category", "Spatial" }
                },
                new Dictionary<string, object>
                {
                    { "name", "RunStatus" },
                    { "alias", "Run Status" },
                    { "header", "Run Status" },
                    { "type", "String" },
                    { "size", 64 },
                    { "category", "Simulation" }
                },
                new Dictionary<string, object>
                {
                    { "name", "EventDemandChange" },
                    { "alias", "Event Demand Change" },
                    { "header", "Event Demand Change" },
                    { "type", "Double" },
                    { "category", "Simulation" },
                    { "unit", "gpm" }
                },
                new Dictionary<string, object>
                {
                    { "name", "EventDemandChangePct" },
                    { "alias", "Event Demand Change Percent" },
                    { "header", "Event Demand Change Percent" },
                    { "type", "Double" },
                    { "category", "Simulation" },
                    { "unit", "%" }
                },
                new Dictionary<string, object>
                {
                    { "name", "AddIsolatedJunctions" },
                    { "alias", "Additional Isolated Junctions" },
                    { "header", "Additional Isolated Junctions" },
                    { "type", "Long" },
                    { "category", "Simulation" }
                },
                new Dictionary<string, object>
                {
                    { "name", "AddLowPressure" },
                    { "alias", "Additional Junctions below min Pressure" },
                    { "header", "Additional Junctions below min Pressure" },
                    { "type", "Long" },
                    { "category", "Simulation" }
                },
                new Dictionary<string, object>
                {
                    { "name", "AddHighPressure" },
                    { "alias", "Additional Junctions above max Pressure" },
                    { "header", "Additional Junctions above max Pressure" },
                    { "type", "Long" },
                    { "category", "Simulation" }
                },
                new Dictionary<string, object>
                {
                    { "name", "AddHighVelocity" },
                    { "alias", "Additional Pipes above max Velocity" },
                    { "header", "Additional Pipes above max Velocity" },
                    { "type", "Long" },
                    { "category", "Simulation" }
                }
            }
        };
    }
}
