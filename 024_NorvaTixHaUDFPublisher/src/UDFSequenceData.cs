/*
 * Holds the display values for one hydrant flushing sequence as public mutable fields. The text
 * values come in a first set and a parallel set suffixed 2, and sit beside five integer colors in
 * OLE format and five ArcGIS CIM symbol references. The constructor calls a private initializer
 * that overwrites the field defaults, so every new instance starts with its colors filled and its
 * notes empty.
 */
using ArcGIS.Core.CIM;
using System;

namespace NorvaTix.HaUDFPublisher
{
    public class UDFSequenceData
    {
        /// <summary>
        /// Runs after the field initializers, so its values replace the zero colors and null notes
        /// declared below.
        /// </summary>
        private void Class_Initialize_Renamed()
        {
            // ToOle packs red into the low byte and blue into the high byte, so Lime gives 65280,
            // Red gives 255 and Blue gives 16711680.
            this.m_FlushingHyd_Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Lime);
            this.m_ClosedVal_Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Red);
            this.m_OpenValve_Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Lime);
            this.m_FlushedPipe_Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Blue);
            // Assigned as a raw OLE integer rather than through ColorTranslator, so it must
            // already use the same packed byte order as the other colors.
            this.m_FlushingPipe_Color = 33023;

            // Only notes become empty here; every other string field, including the help file
            // path, stays null.
            m_Notes = "";

        }

        public UDFSequenceData()
        {
            Class_Initialize_Renamed();
        }

        /// <summary>
        /// Every value is a nullable string with no parsing, so pressures, flows, volumes and times
        /// are not checked for units or number format.
        /// </summary>
        public string? m_Title = null;
        public string? m_Zone = null;
        public string? m_Sequence = null;
        public string? m_DateFlush = null;
        public string? m_StartTime = null;
        public string? m_Duration = null;
        public string? m_HydrantToOpen = null;
        public string? m_HydrantToOpen2 = null;
        public string? m_ValvesToOpen = null;
        public string? m_ValvesToClose = null;
        public string? m_PipesToFlush = null;
        public string? m_StaticPressure = null;
        public string? m_ResPressure = null;
        public string? m_DischargeFlow = null;
        public string? m_AvailableFlow = null;
        public string? m_TotalFlushingPipeLen = null;
        public string? m_MinFlushingVol = null;
        public string? m_MinFlushingTime = null;
        public string? m_DesiredFlushingVol = null;
        public string? m_DesiredFlushingTime = null;
        public string? m_IniTurbidityNTD = null;
        public string? m_FinalTurbidityNTD = null;
        public string? m_DisInfectResName = null;
        public string? m_DIRIniValue = null;
        public string? m_DIRFinalValue = null;
        public string? m_WaterQualityName = null;
        public string? m_WQIniValue = null;
        public string? m_WQFinalValue = null;
        public string? m_StaticPressure2 = null;
        public string? m_ResPressure2 = null;
        public string? m_DischargeFlow2 = null;
        public string? m_AvailableFlow2 = null;
        public string? m_TotalFlushingPipeLen2 = null;
        public string? m_MinFlushingVol2 = null;
        public string? m_MinFlushingTime2 = null;
        public string? m_DesiredFlushingVol2 = null;
        public string? m_DesiredFlushingTime2 = null;
        public string? m_IniTurbidityNTD2 = null;
        public string? m_FinalTurbidityNTD2 = null;
        public string? m_DisInfectResName2 = null;
        public string? m_DIRIniValue2 = null;
        public string? m_DIRFinalValue2 = null;
        public string? m_WaterQualityName2 = null;
        public string? m_WQIniValue2 = null;
        public string? m_WQFinalValue2 = null;
        public int m_FlushingHyd_Color = 0;
        public int m_ClosedVal_Color = 0;
        public int m_OpenValve_Color = 0;
        public int m_FlushedPipe_Color = 0;
        public int m_FlushingPipe_Color = 0;

        // ESRI Object References...
        public CIMSymbol m_oFlushingHydrantSym;
        /// <summary>
        /// The constructor assigns none of the symbol fields, so each holds null until a caller
        /// sets it, despite the non-nullable type.
        /// </summary>
        public CIMSymbol m_oClosedValSym;
        public CIMSymbol m_oOpenValveSym;
        public CIMSymbol m_oFlushedPipeSym;
        public CIMSymbol m_oFlushingPipeSym;

        public string? m_Notes = null;

        public string? m_Helpfile = null;
    }
}
