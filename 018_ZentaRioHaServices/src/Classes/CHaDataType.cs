/*
 * Turns integer type codes for network elements such as tanks, valves, pumps, pipes, outfalls and
 * subcatchments into display labels: one label for one code, or a joined list of every label in a
 * category. Each public method follows the same steps: choose a code range (the whole category
 * when the code equals COMBO_TYPE_ALL, otherwise just the given code), walk it in ascending order,
 * map each code to fixed text through a switch, optionally prefix the code and ": ", and join the
 * items with a separator built from a character code. The class keeps no state beyond constants
 * and nested enums, so calls can come in any order on any instance. The enums supply only the
 * integer values used as case labels and range bounds, so each value must stay equal to the code
 * callers pass in.
 */
using System;

namespace ZentaRio.HaServices.Classes
{
    /// <summary>
    /// Has no instance fields, so results depend only on the arguments and one instance can be
    /// shared freely.
    /// </summary>
    public class CHaDataType
    {
        /// <summary>
        /// Sentinel code that asks a method for its whole category instead of one entry. Any other
        /// negative code is treated as a single code that matches no case, so GetTankTypeTag(-2)
        /// returns "-2: " and GetTankTypeTag(-2, 44, false) returns an empty string. The constant
        /// is private, so callers outside the class pass the literal -1 to get the full list.
        /// </summary>
        private const int COMBO_TYPE_ALL = -1;
        /// <summary>
        /// Supplies the case labels for GetLoadTypeTag. That method's full range is written as the
        /// literals 0 to 2, so renumbering or adding a member here also needs that range changed,
        /// or a code drops out of the list or shows up with an empty label.
        /// </summary>
        private enum LoadType
        {
            kLoadTypeUnpeakable = 0,
            kLoadTypeBase = 1,
            kLoadTypeCoverage = 2
        }

        /// <summary>
        /// Case labels for GetOrificeShapeTag, whose full range is the literals 0 to 1 and so must
        /// match these two values.
        /// </summary>
        private enum OrificeShape
        {
            OrificeShapeCircle = 0,
            OrificeShapeRect_Closed = 1
        }

        /// <summary>
        /// Case labels for GetRainFormateTag, whose full range 0 to 2 is written as literals and
        /// must match these values.
        /// </summary>
        private enum RainFormate
        {
            RainFormateIntensity = 0,
            RainFormateVolume = 1,
            RainFormateCumulative = 2
        }

        /// <summary>
        /// Case labels and range bounds for GetWetWellTypeTag, which reads its full range directly
        /// from kCylindrical and kVariableArea, so the list follows these values as long as the
        /// first and last members keep their places.
        /// </summary>
        private enum WetWellType
        {
            kCylindrical = 0,
            kVariableArea = 1
        }

        /// <summary>
        /// Returns the tank label for nType, or for every tank code 0 and 1 when nType is
        /// COMBO_TYPE_ALL. Worked example: GetTankTypeTag(-1) yields "0: Cylindrical Tank,1:
        /// Variable Area Tank", because the default charcode 44 is a comma; GetTankTypeTag(1, 44,
        /// false) yields "Variable Area Tank". A code without a case, such as 5, yields "5: " with
        /// the prefix or an empty string without it, because TankTag keeps its empty start value.
        /// </summary>
        public string GetTankTypeTag(int nType, int charcode = 44, bool bEnumPrefix = true)
        {
            string TankTypeTag = "";
            string TankTag = "";
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // The full list covers codes 0 through 1; any other value becomes a one-code range, so
            // only that code is rendered and no separator is ever added.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 1;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            TankTypeTag = "";
            TankTag = "";
            j = j_start;
            // Inclusive bounds: with j_start 0 and j_end 1 the loop renders codes 0 and 1 in
            // ascending order.
            while (j <= j_end)
            {
                // A code that matches no case leaves TankTag unchanged; in the single-code path
                // that is still the empty string from the reset above.
                switch (j)  // Type of Tank
                {
                    case 0: 
                        {
                            TankTag = "Cylindrical Tank";
                            break;
                        }

                    case 1: 
                        {
                            TankTag = "Variable Area Tank";
                            break;
                        }
                }
                // The prefix is applied before the separator, so each later item reads separator,
                // code, ": ", label, as in ",1: Variable Area Tank".
                if (bEnumPrefix)
                {
                    TankTag = Convert.ToString(j) + ": " + TankTag;
                }
                // Only items after the first get the separator in front, which leaves the joined
                // string without a leading or trailing separator.
                if (j > j_start)
                {
                    // The cast turns the integer into one character; the default 44 gives a comma,
                    // while for example 124 gives '|' and 10 a line feed, which lets the same list
                    // feed different split rules.
                    TankTag = Convert.ToString((char)charcode) + TankTag;
                }
                TankTypeTag = TankTypeTag + TankTag;
                j += 1;
            }
            return TankTypeTag;
        }

        /// <summary>
        /// Same scheme as GetTankTypeTag for reservoirs, codes 0 and 1. GetReservoirTypeTag(-1)
        /// yields "0: Fixed Head Reservoir,1: Variable Head Reservoir"; GetReservoirTypeTag(0, 44,
        /// false) yields "Fixed Head Reservoir". Unknown codes give only the "n: " prefix, or an
        /// empty string when bEnumPrefix is false.
        /// </summary>
        public string GetReservoirTypeTag(int nType, int charcode = 44, bool bEnumPrefix = true)
        {
            string ReservoirTypeTag = "";
            string ReservoirTag = "";
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // The full range is the literals 0 to 1, which must be raised if a case is added
            // below.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 1;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            ReservoirTypeTag = "";
            ReservoirTag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j) // Type of Reservoir
                {
                    case 0: 
                        {
                            ReservoirTag = "Fixed Head Reservoir";
                            break;
                        }

                    case 1: 
                        {
                            ReservoirTag = "Variable Head Reservoir";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    ReservoirTag = Convert.ToString(j) + ": " + ReservoirTag;
                }
                // The separator goes in front of every item except the first, so a two-item list
                // holds exactly one separator.
                if (j > j_start)
                {
                    ReservoirTag = Convert.ToString((char)charcode) + ReservoirTag;
                }
                ReservoirTypeTag = ReservoirTypeTag + ReservoirTag;
                j += 1;
            }
            return ReservoirTypeTag;
        }

        /// <summary>
        /// Pump labels for codes 0 to 3, for example GetPumpTypeTag(2, 44) yields "2: Exponential
        /// 3-Point Curve". A second overload with the same name takes a long nCharcode and returns
        /// different text ("Type1" to "Type4"); by C# overload rules an int second argument such as
        /// 44 selects this method and a long one such as 44L selects the other, so the literal's
        /// type decides which label set comes back.
        /// </summary>
        public string GetPumpTypeTag(int nType, int charcode = 44, bool bEnumPrefix = true)
        {
            string PumpTypeTag = "";
            string PumpTag = "";
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // With COMBO_TYPE_ALL the list covers all four codes 0 through 3, giving "0: Constant
            // Power Input,1: Design Point Curve,2: Exponential 3-Point Curve,3: Multiple Point
            // Curve".
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 3;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            PumpTypeTag = "";
            PumpTag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)  // Type of Pump
                {
                    case 0: 
                        {
                            PumpTag = "Constant Power Input";
                            break;
                        }

                    case 1: 
                        {
                            PumpTag = "Design Point Curve";
                            break;
                        }

                    case 2: 
                        {
                            PumpTag = "Exponential 3-Point Curve";
                            break;
                        }

                    case 3: 
                        {
                            PumpTag = "Multiple Point Curve";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    PumpTag = Convert.ToString(j) + ": " + PumpTag;
                }
                // Four items give three separators, one before each of codes 1, 2 and 3.
                if (j > j_start)
                {
                    PumpTag = Convert.ToString((char)charcode) + PumpTag;
                }
                PumpTypeTag = PumpTypeTag + PumpTag;
                j += 1;
            }
            return PumpTypeTag;
        }

        /// <summary>
        /// Valve labels for codes 0 to 7, the largest literal range among the non-pipe methods.
        /// GetValveTypeTag(6) yields "6: Float Valve"; GetValveTypeTag(-1, 124, false) yields the
        /// eight names joined by '|', starting "Pressure Reducing Valve|Pressure Sustaining
        /// Valve|".
        /// </summary>
        public string GetValveTypeTag(int nType, int charcode = 44, bool bEnumPrefix = true)
        {
            string ValveTypeTag = "";
            string ValveTag = "";
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // j_end 7 must match the last case below; a new valve code needs both a case and a
            // larger bound, otherwise it appears only when asked for by itself.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 7;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            ValveTypeTag = "";
            ValveTag = "";
            j = j_start;
            while (j <= j_end)
            {
                // Each case overwrites ValveTag, so in the full-list path the text from the
                // previous code never leaks into the next item.
                switch (j) // Type of Valve
                {
                    case 0: 
                        {
                            ValveTag = "Pressure Reducing Valve";
                            break;
                        }

                    case 1: 
                        {
                            ValveTag = "Pressure Sustaining Valve";
                            break;
                        }

                    case 2: 
                        {
                            ValveTag = "Pressure Breaker Valve";
                            break;
                        }

                    case 3: 
                        {
                            ValveTag = "Flow Control Valve";
                            break;
                        }

                    case 4: 
                        {
                            ValveTag = "Throttle Control Valve";
                            break;
                        }

                    case 5: 
                        {
                            ValveTag = "General Purpose Valve";
                            break;
                        }

                    case 6: 
                        {
                            ValveTag = "Float Valve";
                            break;
                        }

                    case 7: 
                        {
                            ValveTag = "Vacuum Breaker Valve";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    ValveTag = Convert.ToString(j) + ": " + ValveTag;
                }
                if (j > j_start)
                {
                    ValveTag = Convert.ToString((char)charcode) + ValveTag;
                }
                ValveTypeTag = ValveTypeTag + ValveTag;
                j += 1;
            }
            return ValveTypeTag;
        }

        /// <summary>
        /// Control method labels for codes 0 to 4. GetCtrlMethodTypeTag(1) yields "1: By Node
        /// Level"; the full list ends with ",4: By Clock Time".
        /// </summary>
        public string GetCtrlMethodTypeTag(int nType, int charcode = 44, bool bEnumPrefix = true)
        {
            string CtrlMethodTypeTag = "";
            string CtrlMethodTag = "";
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // Literal range 0 to 4 matches the five cases below.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 4;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            CtrlMethodTypeTag = "";
            CtrlMethodTag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j) // Type of Control Method
                {
                    case 0: 
                        {
                            CtrlMethodTag = "By Time";
                            break;
                        }

                    case 1: 
                        {
                            CtrlMethodTag = "By Node Level";
                            break;
                        }

                    case 2: 
                        {
                            CtrlMethodTag = "By Link Flow";
                            break;
                        }

                    case 3: 
                        {
                            CtrlMethodTag = "By Pattern";
                            break;
                        }

                    case 4: 
                        {
                            CtrlMethodTag = "By Clock Time";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    CtrlMethodTag = Convert.ToString(j) + ": " + CtrlMethodTag;
                }
                if (j > j_start)
                {
                    CtrlMethodTag = Convert.ToString((char)charcode) + CtrlMethodTag;
                }
                CtrlMethodTypeTag = CtrlMethodTypeTag + CtrlMethodTag;
                j += 1;
            }
            return CtrlMethodTypeTag;
        }

        /// <summary>
        /// Polygon layer labels for codes 0 to 2: "Primary", "Secondary" and "Intersected".
        /// GetPolygonLayerTypeTag(-1, 44, false) yields "Primary,Secondary,Intersected".
        /// </summary>
        public string GetPolygonLayerTypeTag(int nType, int charcode = 44, bool bEnumPrefix = true)
        {
            string PolygonLayerTypeTag = "";
            string PolygonLayerTag = "";
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // Literal range 0 to 2 matches the three cases below.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 2;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            PolygonLayerTypeTag = "";
            PolygonLayerTag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)  // Type of Polygon Layer
                {
                    case 0: 
                        {
                            PolygonLayerTag = "Primary";
                            break;
                        }

                    case 1: 
                        {
                            PolygonLayerTag = "Secondary";
                            break;
                        }

                    case 2: 
                        {
                            PolygonLayerTag = "Intersected";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    PolygonLayerTag = Convert.ToString(j) + ": " + PolygonLayerTag;
                }
                if (j > j_start)
                {
                    PolygonLayerTag = Convert.ToString((char)charcode) + PolygonLayerTag;
                }
                PolygonLayerTypeTag = PolygonLayerTypeTag + PolygonLayerTag;
                j += 1;
            }
            return PolygonLayerTypeTag;
        }

        /// <summary>
        /// Rain data format labels. Unlike the methods above, every parameter here is optional
        /// through Optional and DefaultParameterValue, which C# callers honour as defaults, so
        /// GetRainFormateTag() with no arguments returns the full list "0: Intensity,1: Volume,2:
        /// Cumulative". The separator code is a long here and is cast to char before use.
        /// </summary>
        public string GetRainFormateTag([System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(COMBO_TYPE_ALL)] int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetRainFormateTagRet = default;
            // RainFormateTag collects the result while rainformatetag holds the current item; the
            // names differ only in case, and C# keeps them as separate variables.
            string RainFormateTag = null;
            string rainformatetag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // Range 0 to 2 is written as literals and must match the RainFormate values used as
            // case labels.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 2;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            RainFormateTag = "";
            rainformatetag = "";
            j = j_start;
            while (j <= j_end)
            {
                // Case labels cast enum members to int because j is an int; the mapping therefore
                // follows the enum's numeric values, not the member names.
                switch (j)
                {
                    case (int)RainFormate.RainFormateIntensity: // RainFormateIntensity
                        {
                            rainformatetag = "Intensity";
                            break;
                        }

                    case (int)RainFormate.RainFormateVolume: // RainFormateVolume
                        {
                            rainformatetag = "Volume";
                            break;
                        }

                    case (int)RainFormate.RainFormateCumulative: // RainFormateCumulative
                        {
                            rainformatetag = "Cumulative";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    rainformatetag = j.ToString() + ": " + rainformatetag;
                }
                // Same joining rule as the other methods: a separator only before the second and
                // later items.
                if (j > j_start)
                {
                    rainformatetag = Convert.ToString((char)nCharcode) + rainformatetag;
                }
                RainFormateTag = RainFormateTag + rainformatetag;
                j += 1;
            }
            // The result is copied into GetRainFormateTagRet and returned; the extra local does
            // not change the value.
            GetRainFormateTagRet = RainFormateTag;
            return GetRainFormateTagRet;
        }

        /// <summary>
        /// Rain data source labels for codes 0 ("File") and 1 ("Time Series"), all parameters
        /// optional. GetRainDataSource(1, 44L, false) yields "Time Series"; GetRainDataSource()
        /// yields "0: File,1: Time Series".
        /// </summary>
        public string GetRainDataSource([System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(COMBO_TYPE_ALL)] int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetRainDataSourceRet = default;
            string RainDataSourceTag = null;
            string rainphoneteag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // Literal range 0 to 1, which must match the RainDataSource values below.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 1;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            RainDataSourceTag = "";
            rainphoneteag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)
                {
                    // RainDataSource is declared after this method; C# allows members of a class
                    // to be used before their declaration in the source.
                    case (int)RainDataSource.RainDataSourceFile:
                        {
                            rainphoneteag = "File";
                            break;
                        }

                    case (int)RainDataSource.RainDataSourceTimeSeries:
                        {
                            rainphoneteag = "Time Series";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    rainphoneteag = j.ToString() + ": " + rainphoneteag;
                }
                if (j > j_start)
                {
                    rainphoneteag = Convert.ToString((char)nCharcode) + rainphoneteag;
                }
                RainDataSourceTag = RainDataSourceTag + rainphoneteag;
                j += 1;
            }
            GetRainDataSourceRet = RainDataSourceTag;
            return GetRainDataSourceRet;
        }

        /// <summary>
        /// Values for GetRainDataSource; renumbering them changes which code maps to "File" and
        /// "Time Series".
        /// </summary>
        private enum RainDataSource
        {
            RainDataSourceFile = 0,
            RainDataSourceTimeSeries = 1
        }

        /// <summary>
        /// Rain unit labels "IN" for code 0 and "MM" for code 1, all parameters optional.
        /// GetRainUnit(1) yields "1: MM"; GetRainUnit(-1, 47L, false) yields "IN/MM", since 47 is
        /// '/'.
        /// </summary>
        public string GetRainUnit([System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(COMBO_TYPE_ALL)] int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetRainUnitRet = default;
            string RainUnitTag = null;
            string rainphunittag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // Literal range 0 to 1 matches the two RainUnit values.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 1;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            RainUnitTag = "";
            rainphunittag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)
                {
                    case (int)RainUnit.RainUnitIn:
                        {
                            rainphunittag = "IN";
                            break;
                        }

                    case (int)RainUnit.RainUnitMm:
                        {
                            rainphunittag = "MM";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    rainphunittag = j.ToString() + ": " + rainphunittag;
                }
                if (j > j_start)
                {
                    rainphunittag = Convert.ToString((char)nCharcode) + rainphunittag;
                }
                RainUnitTag = RainUnitTag + rainphunittag;
                j += 1;
            }
            GetRainUnitRet = RainUnitTag;
            return GetRainUnitRet;
        }

        /// <summary>
        /// Case labels for GetRainUnit.
        /// </summary>
        private enum RainUnit
        {
            RainUnitIn = 0,
            RainUnitMm = 1
        }

        /// <summary>
        /// Divider type labels for codes 0 to 3: Cutoff, Tabular, Weir and Overflow. With all
        /// parameters optional, GetDividerTypeTag() yields "0: Cutoff,1: Tabular,2: Weir,3:
        /// Overflow".
        /// </summary>
        public string GetDividerTypeTag([System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(COMBO_TYPE_ALL)] int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetDividerTypeTagRet = default;
            string DividerTypeTag = null;
            string dividertypetag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // Literal range 0 to 3 matches the DividerType values.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 3;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            DividerTypeTag = "";
            dividertypetag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)
                {
                    case (int)DividerType.kDividerTypeCutoff:  // kDividerTypeCutoff
                        {
                            dividertypetag = "Cutoff";
                            break;
                        }

                    case (int)DividerType.kDividerTypeTabular: // kDividerTypeTabular
                        {
                            dividertypetag = "Tabular";
                            break;
                        }

                    case (int)DividerType.kDividerTypeWeir:  // kDividerTypeWeir
                        {
                            dividertypetag = "Weir";
                            break;
                        }

                    case (int)DividerType.kDividerTypeOverflow:  // kDividerTypeOverflow
                        {
                            dividertypetag = "Overflow";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    dividertypetag = j.ToString() + ": " + dividertypetag;
                }
                if (j > j_start)
                {
                    dividertypetag = Convert.ToString((char)nCharcode) + dividertypetag;
                }
                DividerTypeTag = DividerTypeTag + dividertypetag;
                j += 1;
            }
            GetDividerTypeTagRet = DividerTypeTag;
            return GetDividerTypeTagRet;
        }

        /// <summary>
        /// Case labels for GetDividerTypeTag.
        /// </summary>
        private enum DividerType
        {
            kDividerTypeCutoff = 0,
            kDividerTypeTabular = 1,
            kDividerTypeWeir = 2,
            kDividerTypeOverflow = 3
        }

        /// <summary>
        /// Outfall type labels for codes 0 to 5. GetOutfallTypeTag(4) yields "4: Time Series";
        /// GetOutfallTypeTag(-1, 44L, false) yields "Free,Normal,Fixed,Tidal,Time
        /// Series,Stage-Flow".
        /// </summary>
        public string GetOutfallTypeTag([System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(COMBO_TYPE_ALL)] int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetOutfallTypeTagRet = default;
            string OutfallTypeTag = null;
            string outfalltypetag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // Literal range 0 to 5 matches the six OutfallType values.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 5;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            OutfallTypeTag = "";
            outfalltypetag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)
                {
                    case (int)OutfallType.kOutfallTypeFree:  // kOutfallTypeFree
                        {
                            outfalltypetag = "Free";
                            break;
                        }

                    case (int)OutfallType.kOutfallTypeNormal:  // kOutfallTypeNormal
                        {
                            outfalltypetag = "Normal";
                            break;
                        }

                    case (int)OutfallType.kOutfallTypeFixed:  // kOutfallTypeFixed
                        {
                            outfalltypetag = "Fixed";
                            break;
                        }

                    case (int)OutfallType.kOutfallTypeTidal:  // kOutfallTypeTidal
                        {
                            outfalltypetag = "Tidal";
                            break;
                        }

                    case (int)OutfallType.kOutfallTypeTimeseries: // kOutfallTypeTimeseries
                        {
                            outfalltypetag = "Time Series";
                            break;
                        }

                    case (int)OutfallType.kOutfallTypeStageFlow: // kOutfallTypeStageFlow
                        {
                            outfalltypetag = "Stage-Flow";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    outfalltypetag = j.ToString() + ": " + outfalltypetag;
                }
                // Six items give five separators in the full list.
                if (j > j_start)
                {
                    outfalltypetag = Convert.ToString((char)nCharcode) + outfalltypetag;
                }
                OutfallTypeTag = OutfallTypeTag + outfalltypetag;
                j += 1;
            }
            GetOutfallTypeTagRet = OutfallTypeTag;
            return GetOutfallTypeTagRet;
        }

        /// <summary>
        /// Case labels for GetOutfallTypeTag.
        /// </summary>
        private enum OutfallType
        {
            kOutfallTypeFree = 0,
            kOutfallTypeNormal = 1,
            kOutfallTypeFixed = 2,
            kOutfallTypeTidal = 3,
            kOutfallTypeTimeseries = 4,
            kOutfallTypeStageFlow = 5
        }

        /// <summary>
        /// Storage shape curve labels "Functional" (0) and "Tabular" (1), all parameters optional,
        /// so GetStorageShapeCurveTag() returns "0: Functional,1: Tabular".
        /// </summary>
        public string GetStorageShapeCurveTag([System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(COMBO_TYPE_ALL)] int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetStorageShapeCurveTagRet = default;
            string StorageShapeCurveTag = null;
            string storageshapecurvetag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // Literal range 0 to 1 matches the StorageShapeCurve values.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 1;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            StorageShapeCurveTag = "";
            storageshapecurvetag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)
                {
                    case (int)StorageShapeCurve.StorageShapeCurveFunctional:  // StorageShapeCurveFunctional
                        {
                            storageshapecurvetag = "Functional";
                            break;
                        }

                    case (int)StorageShapeCurve.StorageShapeCurveTabular: // StorageShapeCurveTabular
                        {
                            storageshapecurvetag = "Tabular";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    storageshapecurvetag = j.ToString() + ": " + storageshapecurvetag;
                }
                if (j > j_start)
                {
                    storageshapecurvetag = Convert.ToString((char)nCharcode) + storageshapecurvetag;
                }
                StorageShapeCurveTag = StorageShapeCurveTag + storageshapecurvetag;
                j += 1;
            }
            GetStorageShapeCurveTagRet = StorageShapeCurveTag;
            return GetStorageShapeCurveTagRet;
        }

        /// <summary>
        /// Case labels for GetStorageShapeCurveTag.
        /// </summary>
        private enum StorageShapeCurve
        {
            StorageShapeCurveFunctional = 0,
            StorageShapeCurveTabular = 1
        }

        /// <summary>
        /// Orifice type labels "Side" (0) and "Bottom" (1). Here nType has no default, so callers
        /// must pass a code; an outside caller asks for the full list with -1, since COMBO_TYPE_ALL
        /// is private. GetOrificeTypeTag(-1) yields "0: Side,1: Bottom".
        /// </summary>
        public string GetOrificeTypeTag(int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetOrificeTypeTagRet = default;
            string OrificeTypeTag = null;
            string orificetypetag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // Literal range 0 to 1 matches the OrificeType values.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 1;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            OrificeTypeTag = "";
            orificetypetag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)
                {
                    case (int)OrificeType.kOrificeTypeSide:  // kOrificeTypeSide
                        {
                            orificetypetag = "Side";
                            break;
                        }

                    case (int)OrificeType.kOrificeTypeBottom:  // kOrificeTypeBottom
                        {
                            orificetypetag = "Bottom";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    orificetypetag = j.ToString() + ": " + orificetypetag;
                }
                if (j > j_start)
                {
                    orificetypetag = Convert.ToString((char)nCharcode) + orificetypetag;
                }
                OrificeTypeTag = OrificeTypeTag + orificetypetag;
                j += 1;
            }
            GetOrificeTypeTagRet = OrificeTypeTag;
            return GetOrificeTypeTagRet;
        }

        /// <summary>
        /// Case labels for GetOrificeTypeTag.
        /// </summary>
        private enum OrificeType
        {
            kOrificeTypeSide = 0,
            kOrificeTypeBottom = 1
        }

        /// <summary>
        /// Orifice shape labels "Circle" (0) and "Rect_Closed" (1), using the OrificeShape enum
        /// declared at the top of the class; nType is required. GetOrificeShapeTag(1, 44L, false)
        /// yields "Rect_Closed".
        /// </summary>
        public string GetOrificeShapeTag(int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetOrificeShapeTagRet = default;
            string OrificeShapeTag = null;
            string orificeshapetag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // Literal range 0 to 1 matches OrificeShape.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 1;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            OrificeShapeTag = "";
            orificeshapetag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)
                {
                    case (int)OrificeShape.OrificeShapeCircle:  // OrificeShapeCircle
                        {
                            orificeshapetag = "Circle";
                            break;
                        }

                    case (int)OrificeShape.OrificeShapeRect_Closed:  // OrificeShapeRect_Closed
                        {
                            orificeshapetag = "Rect_Closed";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    orificeshapetag = j.ToString() + ": " + orificeshapetag;
                }
                if (j > j_start)
                {
                    orificeshapetag = Convert.ToString((char)nCharcode) + orificeshapetag;
                }
                OrificeShapeTag = OrificeShapeTag + orificeshapetag;
                j += 1;
            }
            GetOrificeShapeTagRet = OrificeShapeTag;
            return GetOrificeShapeTagRet;
        }

        /// <summary>
        /// Weir type labels for codes 0 to 3, all parameters optional. GetWeirTypeTag(2) yields "2:
        /// V-Notch"; the full list is "0: Transverse,1: Sideflow,2: V-Notch,3: Trapezoidal".
        /// </summary>
        public string GetWeirTypeTag([System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(COMBO_TYPE_ALL)] int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetWeirTypeTagRet = default;
            string WeirTypeTag = null;
            string weirtypetag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // Literal range 0 to 3 matches the four WeirType values.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 3;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            WeirTypeTag = "";
            weirtypetag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)
                {
                    case (int)WeirType.kWeirTypeTransverse:  // kWeirTypeTransverse
                        {
                            weirtypetag = "Transverse";
                            break;
                        }

                    case (int)WeirType.kWeirTypeSideflow:  // kWeirTypeSideflow
                        {
                            weirtypetag = "Sideflow";
                            break;
                        }

                    case (int)WeirType.kWeirTypeVNotch:  // kWeirTypeVNotch
                        {
                            weirtypetag = "V-Notch";
                            break;
                        }

                    case (int)WeirType.kWeirTypeTranpezoidal:  // kWeirTypeTranpezoidal
                        {
                            weirtypetag = "Trapezoidal";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    weirtypetag = j.ToString() + ": " + weirtypetag;
                }
                if (j > j_start)
                {
                    weirtypetag = Convert.ToString((char)nCharcode) + weirtypetag;
                }
                WeirTypeTag = WeirTypeTag + weirtypetag;
                j += 1;
            }
            GetWeirTypeTagRet = WeirTypeTag;
            return GetWeirTypeTagRet;
        }

        /// <summary>
        /// Case labels for GetWeirTypeTag.
        /// </summary>
        private enum WeirType
        {
            kWeirTypeTransverse = 0,
            kWeirTypeSideflow = 1,
            kWeirTypeVNotch = 2,
            kWeirTypeTranpezoidal = 3
        }

        /// <summary>
        /// Second GetPumpTypeTag overload, selected when the separator argument is a long, for
        /// example GetPumpTypeTag(1, 44L) yields "1: Type2". Its labels are generic "Type1" to
        /// "Type4" for codes 0 to 3, unlike the descriptive labels of the overload that takes an
        /// int separator, so the same code gives different text depending on which overload binds.
        /// </summary>
        public string GetPumpTypeTag(int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetPumpTypeTagRet = default;
            string PumpTypeTag = null;
            string pumptypetag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // Literal range 0 to 3 matches the PumpType values.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 3;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            PumpTypeTag = "";
            pumptypetag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)
                {
                    case (int)PumpType.kPumpType1: // kPumpType1
                        {
                            pumptypetag = "Type1";
                            break;
                        }

                    case (int)PumpType.kPumpType2:  // kPumpType2
                        {
                            pumptypetag = "Type2";
                            break;
                        }

                    case (int)PumpType.kPumpType3:  // kPumpType3
                        {
                            pumptypetag = "Type3";
                            break;
                        }

                    case (int)PumpType.kPumpType4:  // kPumpType4
                        {
                            pumptypetag = "Type4";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    pumptypetag = j.ToString() + ": " + pumptypetag;
                }
                if (j > j_start)
                {
                    pumptypetag = Convert.ToString((char)nCharcode) + pumptypetag;
                }
                PumpTypeTag = PumpTypeTag + pumptypetag;
                j += 1;
            }
            GetPumpTypeTagRet = PumpTypeTag;
            return GetPumpTypeTagRet;
        }

        /// <summary>
        /// Case labels for the long-separator GetPumpTypeTag; values 0 to 3 map to "Type1" to
        /// "Type4", one higher in the text than the code.
        /// </summary>
        private enum PumpType
        {
            kPumpType1 = 0,
            kPumpType2 = 1,
            kPumpType3 = 2,
            kPumpType4 = 3
        }

        /// <summary>
        /// Labels for where a subcatchment routes its flow: Outlet (0), Impervious (1), Pervious
        /// (2). All parameters are optional; GetSubcatchRouteToType() yields "0: Outlet,1:
        /// Impervious,2: Pervious".
        /// </summary>
        public string GetSubcatchRouteToType([System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(COMBO_TYPE_ALL)] int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetSubcatchRouteToTypeRet = default;
            string SubcatchRouteToTag = null;
            string subcatchroutetotag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // The full range is read from the first and last enum members, so a member added after
            // SubcatchRouteToPervious is listed only if j_end is moved to it.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = (int)SubcatchRouteTo.SubcatchRouteToOutlet;
                j_end = (int)SubcatchRouteTo.SubcatchRouteToPervious;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            SubcatchRouteToTag = "";
            subcatchroutetotag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)
                {
                    case (int)SubcatchRouteTo.SubcatchRouteToOutlet:
                        {
                            subcatchroutetotag = "Outlet";
                            break;
                        }

                    case (int)SubcatchRouteTo.SubcatchRouteToImpervious:
                        {
                            subcatchroutetotag = "Impervious";
                            break;
                        }

                    case (int)SubcatchRouteTo.SubcatchRouteToPervious:
                        {
                            subcatchroutetotag = "Pervious";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    subcatchroutetotag = j.ToString() + ": " + subcatchroutetotag;
                }
                if (j > j_start)
                {
                    subcatchroutetotag = Convert.ToString((char)nCharcode) + subcatchroutetotag;
                }
                SubcatchRouteToTag = SubcatchRouteToTag + subcatchroutetotag;
                j += 1;
            }
            GetSubcatchRouteToTypeRet = SubcatchRouteToTag;
            return GetSubcatchRouteToTypeRet;
        }

        /// <summary>
        /// Case labels and range bounds for GetSubcatchRouteToType.
        /// </summary>
        private enum SubcatchRouteTo
        {
            SubcatchRouteToOutlet = 0,
            SubcatchRouteToImpervious = 1,
            SubcatchRouteToPervious = 2
        }

        /// <summary>
        /// Infiltration model labels for codes 0 to 4, all parameters optional.
        /// GetSubcatchInfiltrationModel(3) yields "3: Green Ampt"; the full list begins "0:
        /// Default,1: Horton,2: Modified Horton".
        /// </summary>
        public string GetSubcatchInfiltrationModel([System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(COMBO_TYPE_ALL)] int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetSubcatchInfiltrationModelRet = default;
            string SubcatchInfiltrationModelTag = null;
            string infiltrationmodeltag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // Range bounds come from the first and last members, Default (0) and CurveNumber (4).
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = (int)SubcatchInfiltrationModel.SubcatchInfiltrationModelDefault;
                j_end = (int)SubcatchInfiltrationModel.SubcatchInfiltrationModelCurveNumber;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            SubcatchInfiltrationModelTag = "";
            infiltrationmodeltag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)
                {
                    case (int)SubcatchInfiltrationModel.SubcatchInfiltrationModelDefault:
                        {
                            infiltrationmodeltag = "Default";
                            break;
                        }

                    case (int)SubcatchInfiltrationModel.SubcatchInfiltrationModelHorton:
                        {
                            infiltrationmodeltag = "Horton";
                            break;
                        }

                    case (int)SubcatchInfiltrationModel.SubcatchInfiltrationModelModifiedHorton:
                        {
                            infiltrationmodeltag = "Modified Horton";
                            break;
                        }

                    case (int)SubcatchInfiltrationModel.SubcatchInfiltrationModelGreenAmpt:
                        {
                            infiltrationmodeltag = "Green Ampt";
                            break;
                        }

                    case (int)SubcatchInfiltrationModel.SubcatchInfiltrationModelCurveNumber:
                        {
                            infiltrationmodeltag = "Curve Number";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    infiltrationmodeltag = j.ToString() + ": " + infiltrationmodeltag;
                }
                if (j > j_start)
                {
                    infiltrationmodeltag = Convert.ToString((char)nCharcode) + infiltrationmodeltag;
                }
                SubcatchInfiltrationModelTag = SubcatchInfiltrationModelTag + infiltrationmodeltag;
                j += 1;
            }
            GetSubcatchInfiltrationModelRet = SubcatchInfiltrationModelTag;
            return GetSubcatchInfiltrationModelRet;
        }

        /// <summary>
        /// Case labels and range bounds for GetSubcatchInfiltrationModel.
        /// </summary>
        private enum SubcatchInfiltrationModel
        {
            SubcatchInfiltrationModelDefault = 0,
            SubcatchInfiltrationModelHorton = 1,
            SubcatchInfiltrationModelModifiedHorton = 2,
            SubcatchInfiltrationModelGreenAmpt = 3,
            SubcatchInfiltrationModelCurveNumber = 4
        }

        /// <summary>
        /// Pipe cross-section labels for codes 0 to 23, all parameters optional.
        /// GetPipeShapeTypeTag(14) yields "14: Egg"; GetPipeShapeTypeTag(-1, 10L, false) yields the
        /// 24 names one per line, since 10 is a line feed. Here the strings are reset before the
        /// range is chosen, which gives the same result as the other methods.
        /// </summary>
        public string GetPipeShapeTypeTag([System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(COMBO_TYPE_ALL)] int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetPipeShapeTypeTagRet = default;
            string PipeShapeTypeTag = null;
            string pipeshapetypetag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            PipeShapeTypeTag = "";
            pipeshapetypetag = "";
            // The literal 23 equals kPipeShapeCustom, the last member of PipeShapeType; a shape
            // added after it needs this bound raised to be listed.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 23;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            j = j_start;
            while (j <= j_end)
            {
                // Each of the 24 codes has its own case, so in the full-list path every item gets
                // a label and none falls back to the previous text.
                switch (j)
                {
                    case (int)PipeShapeType.kPipeShapeCircular: // kPipeShapeCircular
                        {
                            pipeshapetypetag = "Circular";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeFilledCircular: // kPipeShapeFilledCircular
                        {
                            pipeshapetypetag = "Filled Circular";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeRectangleClosed: // kPipeShapeRectangleClosed
                        {
                            pipeshapetypetag = "Rectangle (Closed)";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeRectangleOpen: // kPipeShapeRectangleOpen
                        {
                            pipeshapetypetag = "Rectangle (Open)";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeTrapezoidal: // kPipeShapeTrapezoidal
                        {
                            pipeshapetypetag = "Trapezoidal";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeTriangular: // kPipeShapeTriangular
                        {
                            pipeshapetypetag = "Triangular";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeHorizontalEllipse: // kPipeShapeHorizontalEllipse
                        {
                            pipeshapetypetag = "Horizontal Ellipse";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeVerticalEllipse: // kPipeShapeVerticalEllipse
                        {
                            pipeshapetypetag = "Vertical Ellipse";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeArch: // kPipeShapeArch
                        {
                            pipeshapetypetag = "Arch";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeParabolic: // kPipeShapeParabolic
                        {
                            pipeshapetypetag = "Parabolic";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapePower: // kPipeShapePower
                        {
                            pipeshapetypetag = "Power";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeRectangleTriangular: // kPipeShapeRectangleTriangular
                        {
                            pipeshapetypetag = "Triangular-Rectangle";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeRectangleRound: // kPipeShapeRectangleRound
                        {
                            pipeshapetypetag = "Round-Rectangle";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeModBasketHandle: // kPipeShapeModBasketHandle
                        {
                            pipeshapetypetag = "Modbasket Handle";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeEgg: // kPipeShapeEgg
                        {
                            pipeshapetypetag = "Egg";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeHorseShoe: // kPipeShapeHorseShoe
                        {
                            pipeshapetypetag = "Horse Shoe";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeGothic: // kPipeShapeGothic
                        {
                            pipeshapetypetag = "Gothic";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeCatenary: // kPipeShapeCatenary
                        {
                            pipeshapetypetag = "Catenary";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeSemiElliptical: // kPipeShapeSemiElliptical
                        {
                            pipeshapetypetag = "Semi-Elliptical";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeBasketHandle: // kPipeShapeBasketHandle
                        {
                            pipeshapetypetag = "Basket Handle";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeSemiCircular: // kPipeShapeSemiCircular
                        {
                            pipeshapetypetag = "Semi-Circular";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeIrregular: // kPipeShapeIrregular
                        {
                            pipeshapetypetag = "Irregular";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeDummy: // kPipeShapeDummy
                        {
                            pipeshapetypetag = "Dummy";
                            break;
                        }

                    case (int)PipeShapeType.kPipeShapeCustom: // kPipeShapeCustom
                        {
                            pipeshapetypetag = "Custom";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    pipeshapetypetag = j.ToString() + ": " + pipeshapetypetag;
                }
                if (j > j_start)
                {
                    // The full list has 24 items and therefore 23 separators.
                    pipeshapetypetag = Convert.ToString((char)nCharcode) + pipeshapetypetag;
                }
                PipeShapeTypeTag = PipeShapeTypeTag + pipeshapetypetag;
                j += 1;
            }
            GetPipeShapeTypeTagRet = PipeShapeTypeTag;
            return GetPipeShapeTypeTagRet;
        }

        /// <summary>
        /// The only public nested enum here, so code outside the class can name a shape, for
        /// example (int)CHaDataType.PipeShapeType.kPipeShapeEgg is 14, and pass it to
        /// GetPipeShapeTypeTag.
        /// </summary>
        public enum PipeShapeType
        {
            kPipeShapeCircular = 0,
            kPipeShapeFilledCircular = 1,
            kPipeShapeRectangleClosed = 2,
            kPipeShapeRectangleOpen = 3,
            kPipeShapeTrapezoidal = 4,
            kPipeShapeTriangular = 5,
            kPipeShapeHorizontalEllipse = 6,
            kPipeShapeVerticalEllipse = 7,
            kPipeShapeArch = 8,
            kPipeShapeParabolic = 9,
            kPipeShapePower = 10,
            kPipeShapeRectangleTriangular = 11,
            kPipeShapeRectangleRound = 12,
            kPipeShapeModBasketHandle = 13,
            kPipeShapeEgg = 14,
            kPipeShapeHorseShoe = 15,
            kPipeShapeGothic = 16,
            kPipeShapeCatenary = 17,
            kPipeShapeSemiElliptical = 18,
            kPipeShapeBasketHandle = 19,
            kPipeShapeSemiCircular = 20,
            kPipeShapeIrregular = 21,
            kPipeShapeDummy = 22,
            kPipeShapeCustom = 23
        }

        /// <summary>
        /// Outlet rating curve labels. The codes are not contiguous: 0 to 3 and then 10, as set by
        /// OutletRatingCurve. nType is required; -1 yields "0: Functional/Depth-Outflow,1:
        /// Tabular/Depth-Outflow,2: Functional/Head-Outflow,3: Tabular/Head-Outflow,10:
        /// Tabular/Inflow-Outflow". Codes 4 to 9 match no case and give only "4: " to "9: ".
        /// </summary>
        public string GetOutletRatingCurveTag(int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetOutletRatingCurveTagRet = default;
            string OutletRatingCurveTag = null;
            string outletcurvetag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // The full range stops at 3 instead of 10, so the loop does not emit empty entries for
            // codes 4 to 9; code 10 is appended separately after the loop.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = (int)OutletRatingCurve.OutletRatingCurveFuntionalDepth_Out;
                j_end = (int)OutletRatingCurve.OutletRatingCurveTabularHead_Out;
            }
            else
            {
                // A single code, including 10, goes through the loop once and is matched by its
                // case.
                j_start = nType;
                j_end = nType;
            }
            OutletRatingCurveTag = "";
            outletcurvetag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)
                {
                    case (int)OutletRatingCurve.OutletRatingCurveFuntionalDepth_Out:
                        {
                            outletcurvetag = "Functional/Depth-Outflow";
                            break;
                        }

                    case (int)OutletRatingCurve.OutletRatingCurveTabularDepth_Out:
                        {
                            outletcurvetag = "Tabular/Depth-Outflow";
                            break;
                        }

                    case (int)OutletRatingCurve.OutletRatingCurveFunctionalHead_Out:
                        {
                            outletcurvetag = "Functional/Head-Outflow";
                            break;
                        }

                    case (int)OutletRatingCurve.OutletRatingCurveTabularHead_Out:
                        {
                            outletcurvetag = "Tabular/Head-Outflow";
                            break;
                        }

                    // Reached only when nType is 10 by itself; in the full-list path the loop ends
                    // at 3 and code 10 is added after the loop.
                    case (int)OutletRatingCurve.OutletRatingCurveTabularIn_Out:
                        {
                            outletcurvetag = "Tabular/Inflow-Outflow";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    outletcurvetag = j.ToString() + ": " + outletcurvetag;
                }
                if (j > j_start)
                {
                    outletcurvetag = Convert.ToString((char)nCharcode) + outletcurvetag;
                }
                OutletRatingCurveTag = OutletRatingCurveTag + outletcurvetag;
                j += 1;
            }
            // Appends code 10 after the loop. The separator is added unconditionally because the
            // loop has already written four items, so the list still has no leading separator.
            if (nType == COMBO_TYPE_ALL)
            {
                outletcurvetag = "Tabular/Inflow-Outflow";
                if (bEnumPrefix)
                {
                    // The prefix takes its number from the enum member, giving "10: " and keeping
                    // it in step with the case label above.
                    outletcurvetag = ((int)OutletRatingCurve.OutletRatingCurveTabularIn_Out).ToString() + ": " + outletcurvetag;
                }
                outletcurvetag = Convert.ToString((char)nCharcode) + outletcurvetag;
                OutletRatingCurveTag = OutletRatingCurveTag + outletcurvetag;
            }
            GetOutletRatingCurveTagRet = OutletRatingCurveTag;
            return GetOutletRatingCurveTagRet;
        }

        /// <summary>
        /// The gap between 3 and 10 is why GetOutletRatingCurveTag loops over 0 to 3 and appends
        /// code 10 on its own.
        /// </summary>
        private enum OutletRatingCurve
        {
            OutletRatingCurveFuntionalDepth_Out = 0,
            OutletRatingCurveTabularDepth_Out = 1,
            OutletRatingCurveFunctionalHead_Out = 2,
            OutletRatingCurveTabularHead_Out = 3,
            OutletRatingCurveTabularIn_Out = 10
        }

        /// <summary>
        /// Manhole type labels for codes 0 to 2; nType is required. The switch lists case 2 before
        /// case 1, but a switch does not depend on case order and the loop runs upward, so the full
        /// list reads "0: Loading,1: Chamber,2: Outlet".
        /// </summary>
        public string GetManholeTypeTag(int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetManholeTypeTagRet = default;
            string ManholeTypeTag = null;
            string manholetypetag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // Literal range 0 to 2 covers the three literal cases below.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 2;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            ManholeTypeTag = "";
            manholetypetag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)
                {
                    case 0:
                        {
                            manholetypetag = "Loading";
                            break;
                        }

                    case 2:
                        {
                            manholetypetag = "Outlet";
                            break;
                        }

                    case 1:
                        {
                            manholetypetag = "Chamber";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    manholetypetag = j.ToString() + ": " + manholetypetag;
                }
                if (j > j_start)
                {
                    manholetypetag = Convert.ToString((char)nCharcode) + manholetypetag;
                }
                ManholeTypeTag = ManholeTypeTag + manholetypetag;
                j += 1;
            }
            GetManholeTypeTagRet = ManholeTypeTag;
            return GetManholeTypeTagRet;
        }

        /// <summary>
        /// Pipe type labels "Gravity Main" (0) and "Force Main" (1), taken from literal cases with
        /// no enum. GetPipeTypeTag(-1, 44L, false) yields "Gravity Main,Force Main".
        /// </summary>
        public string GetPipeTypeTag(int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetPipeTypeTagRet = default;
            string PipeTypeTag = null;
            string pipetypetag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // Literal range 0 to 1 matches the two cases.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 1;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            PipeTypeTag = "";
            pipetypetag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)
                {
                    case 0:    // kGravity
                        {
                            pipetypetag = "Gravity Main";
                            break;
                        }

                    case 1: // kForce
                        {
                            pipetypetag = "Force Main";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    pipetypetag = j.ToString() + ": " + pipetypetag;
                }
                if (j > j_start)
                {
                    pipetypetag = Convert.ToString((char)nCharcode) + pipetypetag;
                }
                PipeTypeTag = PipeTypeTag + pipetypetag;
                j += 1;
            }
            GetPipeTypeTagRet = PipeTypeTag;
            return GetPipeTypeTagRet;
        }

        /// <summary>
        /// Load type labels from the LoadType enum declared at the top of the class: "Unpeakable
        /// Flow" (0), "Peakable Base Flow" (1) and "Peakable Coverage Flow" (2). nType is required;
        /// GetLoadTypeTag(2) yields "2: Peakable Coverage Flow".
        /// </summary>
        public string GetLoadTypeTag(int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetLoadTypeTagRet = default;
            string LoadTypeTag = null;
            string loadtypetag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // The range uses literals 0 to 2, while the case labels come from LoadType; both must
            // agree.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = 2;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            LoadTypeTag = "";
            loadtypetag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)
                {
                    case (int)LoadType.kLoadTypeUnpeakable:  // kUnpeakable
                        {
                            loadtypetag = "Unpeakable Flow";
                            break;
                        }

                    case (int)LoadType.kLoadTypeBase:  // kPeakableBase
                        {
                            loadtypetag = "Peakable Base Flow";
                            break;
                        }

                    case (int)LoadType.kLoadTypeCoverage: // kPeakableCoverage
                        {
                            loadtypetag = "Peakable Coverage Flow";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    loadtypetag = j.ToString() + ": " + loadtypetag;
                }
                if (j > j_start)
                {
                    loadtypetag = Convert.ToString((char)nCharcode) + loadtypetag;
                }
                LoadTypeTag = LoadTypeTag + loadtypetag;
                j += 1;
            }
            GetLoadTypeTagRet = LoadTypeTag;
            return GetLoadTypeTagRet;
        }

        /// <summary>
        /// Wet well labels "Cylindrical" (0) and "Variable Area" (1) from the WetWellType enum at
        /// the top of the class. These differ from GetTankTypeTag's texts for the same codes, which
        /// add the word "Tank". GetWetWellTypeTag(-1) yields "0: Cylindrical,1: Variable Area".
        /// </summary>
        public string GetWetWellTypeTag(int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetWetWellTypeTagRet = default;
            string WetWellTypeTag = null;
            string wetwelltypetag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // Bounds come from the enum members, so the list follows WetWellType as long as
            // kCylindrical stays first and kVariableArea last.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = (int)WetWellType.kCylindrical;
                j_end = (int)WetWellType.kVariableArea;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            WetWellTypeTag = "";
            wetwelltypetag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)
                {
                    case (int)WetWellType.kCylindrical:  // kCylindrical
                        {
                            wetwelltypetag = "Cylindrical";
                            break;
                        }

                    case (int)WetWellType.kVariableArea: // kVariableArea
                        {
                            wetwelltypetag = "Variable Area";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    wetwelltypetag = j.ToString() + ": " + wetwelltypetag;
                }
                if (j > j_start)
                {
                    wetwelltypetag = Convert.ToString((char)nCharcode) + wetwelltypetag;
                }
                WetWellTypeTag = WetWellTypeTag + wetwelltypetag;
                j += 1;
            }
            GetWetWellTypeTagRet = WetWellTypeTag;
            return GetWetWellTypeTagRet;
        }

        /// <summary>
        /// Sewer pump labels for codes 0 to 2. Codes 1 and 2 carry the same text as codes 1 and 2
        /// of the GetPumpTypeTag overload that takes an int separator, but code 0 here is "Fixed
        /// Capacity" rather than "Constant Power Input", and there is no code 3.
        /// GetSewerPumpTypeTag(0) yields "0: Fixed Capacity".
        /// </summary>
        public string GetSewerPumpTypeTag(int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetSewerPumpTypeTagRet = default;
            string SewerPumpTypeTag = null;
            string sewerpumptypetag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // Range bounds come from the first and last SewerPumpType members, kPumpTypeFC (0) and
            // kPumpTypeE3PC (2).
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = (int)SewerPumpType.kPumpTypeFC;
                j_end = (int)SewerPumpType.kPumpTypeE3PC;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            SewerPumpTypeTag = "";
            sewerpumptypetag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)
                {
                    case (int)SewerPumpType.kPumpTypeFC: // kPumpTypeFC
                        {
                            sewerpumptypetag = "Fixed Capacity";
                            break;
                        }

                    case (int)SewerPumpType.kPumpTypeDPC: // kPumpTypeDPC
                        {
                            sewerpumptypetag = "Design Point Curve";
                            break;
                        }

                    case (int)SewerPumpType.kPumpTypeE3PC:  // kPumpTypeE3PC
                        {
                            sewerpumptypetag = "Exponential 3-Point Curve";
                            break;
                        }
                }
                if (bEnumPrefix)
                {
                    sewerpumptypetag = j.ToString() + ": " + sewerpumptypetag;
                }
                if (j > j_start)
                {
                    sewerpumptypetag = Convert.ToString((char)nCharcode) + sewerpumptypetag;
                }
                SewerPumpTypeTag = SewerPumpTypeTag + sewerpumptypetag;
                j += 1;
            }
            GetSewerPumpTypeTagRet = SewerPumpTypeTag;
            return GetSewerPumpTypeTagRet;
        }

        /// <summary>
        /// Case labels and range bounds for GetSewerPumpTypeTag.
        /// </summary>
        private enum SewerPumpType
        {
            kPumpTypeFC = 0,
            kPumpTypeDPC = 1,
            kPumpTypeE3PC = 2
        }

        /// <summary>
        /// Labels for the IIType codes 0 to 5, from "None" through the pipe length, diameter-length
        /// and surface area methods to "Count Based" and "Pattern Based". nType is required;
        /// GetIITypeTag(2) yields "2: Pipe Diameter-Length".
        /// </summary>
        public string GetIITypeTag(int nType, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(44L)] long nCharcode, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bEnumPrefix)
        {
            string GetIITypeTagRet = default;
            string IITypeTag = null;
            string iitypetag = null;
            int j = 0;
            int j_start = 0;
            int j_end = 0;

            // The start is the literal 0 while the end comes from kIITypePattern (5); both ends
            // must move if codes are added before the first member or after the last.
            if (nType == COMBO_TYPE_ALL)
            {
                j_start = 0;
                j_end = (int)IIType.kIITypePattern;
            }
            else
            {
                j_start = nType;
                j_end = nType;
            }
            IITypeTag = "";
            iitypetag = "";
            j = j_start;
            while (j <= j_end)
            {
                switch (j)
                {
                    case (int)IIType.kIITypeNone:  // kIITypeNone
                        {
                            iitypetag = "None";
                            break;
                        }

                    case (int)IIType.kIITypeLength: // kIITypeLength
                        {
                            iitypetag = "Pipe Length";
                            break;
                        }

                    case (int)IIType.kIITypeDiaLength:  // kIITypeDiaLength
                        {
                            iitypetag = "Pipe Diameter-Length";
                            break;
                        }

                    case (int)IIType.kIITypeSurface:  // kIITypeSurface
                        {
                            iitypetag = "Pipe Surface Area";
                            break;
                        }

                    case (int)IIType.kIITypeCount:  // kIITypeCount
                        {
                            iitypetag = "Count Based";
                            break;
                        }

                    case (int)IIType.kIITypePattern: // kIITypePattern
                        {
                            iitypetag = "Pattern Based";
                            break;
                        }
                }
                // With bEnumPrefix false the full list is "None,Pipe Length,Pipe
                // Diameter-Length,Pipe Surface Area,Count Based,Pattern Based".
                if (bEnumPrefix)
                {
                    iitypetag = j.ToString() + ": " + iitypetag;
                }
                if (j > j_start)
                {
                    iitypetag = Convert.ToString((char)nCharcode) + iitypetag;
                }
                IITypeTag = IITypeTag + iitypetag;
                j += 1;
            }
            GetIITypeTagRet = IITypeTag;
            return GetIITypeTagRet;
        }

        /// <summary>
        /// Case labels for GetIITypeTag, whose full-list end bound is kIITypePattern.
        /// </summary>
        private enum IIType
        {
            kIITypeNone = 0,
            kIITypeLength = 1,
            kIITypeDiaLength = 2,
            kIITypeSurface = 3,
            kIITypeCount = 4,
            kIITypePattern = 5
        }
    }
}
