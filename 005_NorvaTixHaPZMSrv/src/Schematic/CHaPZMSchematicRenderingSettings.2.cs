using System;

using Obvebex.MindFusion.Diagramming;

namespace NorvaTix.HaPZMSrv.Schematic {
    /// <summary>
    /// Bit flags that can be combined; LabelAll is the union of all five.
    /// </summary>
    [Flags]
    public enum LabelOptions {
        LabelNone = 0,
        LabelTanks = 1,
        LabelReservoir = 2,
        LabelPump = 4,
        LabelValve = 8,
        LabelZone = 16,
        LabelAll = 31
    }

    public enum ScaleOption {
        Automatic = 0,
        Custom = 1
    }

    public class CHaPZMSchematicRenderingSettings {
        public CHaPZMSchematicRenderingSettings() { }

        public bool IsSymbolSameSize { get; set; }
        public ScaleOption ScaleOpt { get; set; }
        public LabelOptions LabelOpt { get; set; }
        /// <summary>
        /// Gap between zone columns, used only when AutoSpacing is off.
        /// </summary>
        public float ZoneSpace { get; set; }
        public bool AutoSpacing { get; set; }
        public int MinScale { get; set; }
        public int MaxScale { get; set; }
        /// <summary>
        /// Used only with ScaleOption.Custom; a zero or negative TickInterval stops the tick loop
        /// from ending.
        /// </summary>
        public int TickInterval { get; set; }
        public float TankSize { get; set; }
        public float ReservoirSize { get; set; }
        public float PumpSize { get; set; }
        public float ValveSize { get; set; }
        public float SymbolSize { get; set; }
        public float ZoneWidth { get; set; }
        public float LinkWidth { get; set; }
        public float ZoneOutlineWidth { get; set; }
        public Obvebex.MindFusion.Diagramming.ShadowsStyle ShadowStyle { get; set; }
        public bool UseColorTheme { get; set; }
    }
}
