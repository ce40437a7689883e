/*
 * Defines the editable record for one flushing sequence and the containers that group such
 * records. UDFSequenceInfo keeps each value in a public field, and for most values also in a
 * property that reads and writes that same field with no checks, so a value set either way is seen
 * both ways. UDFWrapper pairs an id with two record lists, OneHydrantInfo and TwoHydrantInfo, and
 * the two list subclasses name a list of records and a list of wrappers. The text fields track
 * those of UDFSequenceData under a different prefix, and add a map document path and icon paths.
 */
using System.Collections.Generic;

namespace NorvaTix.HaUDFPublisher
{
    /// <summary>
    /// Nothing is initialized, so every string starts null and every color starts at 0, unlike
    /// UDFSequenceData, whose constructor fills its colors and notes.
    /// </summary>
    public class UDFSequenceInfo
    {
        /// <summary>
        /// The fields are public alongside their properties, so code may skip the properties;
        /// because the accessors add no logic, the result is the same.
        /// </summary>
        public string? _title;
        public string? _zone;
        public string? _sequence;
        public string? _dateFlush;
        public string? _startTime;
        public string? _duration;
        public string? _hydrantToOpen;
        public string? _hydrantToOpen2;
        public string? _valvesToOpen;
        public string? _valvesToClose;
        public string? _pipesToFlush;
        public string? _staticPressure;
        public string? _resPressure;
        public string? _dischargeFlow;
        public string? _availableFlow;
        public string? _totalFlushingPipeLen;
        public string? _minFlushingVol;
        public string? _minFlushingTime;
        public string? _desiredFlushingVol;
        public string? _desiredFlushingTime;
        public string? _iniTurbidityNTD;
        public string? _finalTurbidityNTD;
        /// <summary>
        /// _disInfectResName, _waterQualityName and their 2 variants have no property below, so
        /// they can be reached only as fields.
        /// </summary>
        public string? _disInfectResName;
        public string? _DIRIniValue;
        public string? _DIRFinalValue;
        public string? _waterQualityName;
        public string? _WQIniValue;
        public string? _WQFinalValue;
        public string? _staticPressure2;
        public string? _resPressure2;
        public string? _dischargeFlow2;
        public string? _availableFlow2;
        public string? _totalFlushingPipeLen2;
        public string? _minFlushingVol2;
        public string? _minFlushingTime2;
        public string? _desiredFlushingVol2;
        public string? _desiredFlushingTime2;
        public string? _iniTurbidityNTD2;
        public string? _finalTurbidityNTD2;
        public string? _disInfectResName2;
        public string? _DIRIniValue2;
        public string? _DIRFinalValue2;
        public string? _waterQualityName2;
        public string? _WQIniValue2;
        public string? _WQFinalValue2;
        /// <summary>
        /// The five color fields have no properties either and start at 0; the OLE color values
        /// that UDFSequenceData sets are not applied here.
        /// </summary>
        public int _flushingHyd_Color;
        public int _closedVal_Color;
        public int _openValve_Color;
        public int _flushedPipe_Color;
        public int _flushingPipe_Color;
        public string? _notes;
        /// <summary>
        /// _helpfile likewise exists only as a field.
        /// </summary>
        public string? _helpfile;
        public string? _sequenceMapPath; // Path to sequence map document 

        // Path to custom map symbol
        public string? _flushHyrantIconPath;
        public string? _closedValveIconPath;
        /// <summary>
        /// _closingValveIconPath is the only icon path with no matching symbol or color field in
        /// UDFSequenceData.
        /// </summary>
        public string? _closingValveIconPath;
        public string? _openValveIconPath;
        public string? _flushedPipeIconPath;
        public string? _flushingPipeIconPath;


        /// <summary>
        /// Each property below passes straight through to one backing field: a setter stores null
        /// or an empty string unchanged, and the getter returns exactly what was stored.
        /// </summary>
        public string? Title
        {
            get { return _title; }
            set { _title = value; }
        }
        public string? Zone
        {
            get { return _zone; }
            set { _zone = value; }
        }
        public string? Sequence
        {
            get { return _sequence; }
            set { _sequence = value; }
        }
        public string? DateFlush
        {
            get { return _dateFlush; }
            set { _dateFlush = value; }
        }

        public string? StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }
        public string? Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        public string? HydrantToOpen
        {
            get { return _hydrantToOpen; }
            set { _hydrantToOpen = value; }
        }
        public string? HydrantToOpen2
        {
            get { return _hydrantToOpen2; }
            set { _hydrantToOpen2 = value; }
        }
        public string? ValvesToOpen
        {
            get { return _valvesToOpen; }
            set { _valvesToOpen = value; }
        }
        public string? ValvesToClose
        {
            get { return _valvesToClose; }
            set { _valvesToClose = value; }
        }
        public string? PipesToFlush
        {
            get { return _pipesToFlush; }
            set { _pipesToFlush = value; }
        }
        public string? StaticPressure
        {
            get { return _staticPressure; }
            set { _staticPressure = value; }
        }
        /// <summary>
        /// Set 2 properties sit next to their first-set partners but map to separate fields, so
        /// setting StaticPressure never changes StaticPressure2.
        /// </summary>
        public string? StaticPressure2
        {
            get { return _staticPressure2; }
            set { _staticPressure2 = value; }
        }
        public string? ResPressure
        {
            get { return _resPressure; }
            set { _resPressure = value; }
        }
        public string? ResPressure2
        {
            get { return _resPressure2; }
            set { _resPressure2 = value; }
        }
        public string? DischargeFlow
        {
            get { return _dischargeFlow; }
            set { _dischargeFlow = value; }
        }
        public string? DischargeFlow2
        {
            get { return _dischargeFlow2; }
            set { _dischargeFlow2 = value; }
        }
        public string? AvailableFlow
        {
            get { return _availableFlow; }
            set { _availableFlow = value; }
        }
        public string? AvailableFlow2
        {
            get { return _availableFlow2; }
            set { _availableFlow2 = value; }
        }
        public string? TotalFlushingPipeLen
        {
            get { return _totalFlushingPipeLen; }
            set { _totalFlushingPipeLen = value; }
        }
        public string? TotalFlushingPipeLen2
        {
            get { return _totalFlushingPipeLen2; }
            set { _totalFlushingPipeLen2 = value; }
        }
        public string? MinFlushingVol
        {
            get { return _minFlushingVol; }
            set { _minFlushingVol = value; }
        }
        public string? MinFlushingVol2
        {
            get { return _minFlushingVol2; }
            set { _minFlushingVol2 = value; }
        }
        public string? DesiredFlushingVol
        {
            get { return _desiredFlushingVol; }
            set { _desiredFlushingVol = value; }
        }
        public string? DesiredFlushingVol2
        {
            get { return _desiredFlushingVol2; }
            set { _desiredFlushingVol2 = value; }
        }
        public string? MinFlushingTime
        {
            get { return _minFlushingTime; }
            set { _minFlushingTime = value; }
        }
        public string? MinFlushingTime2
        {
            get { return _minFlushingTime2; }
            set { _minFlushingTime2 = value; }
        }
        public string? DesiredFlushingTime
        {
            get { return _desiredFlushingTime; }
            set { _desiredFlushingTime = value; }
        }
        public string? DesiredFlushingTime2
        {
            get { return _desiredFlushingTime2; }
            set { _desiredFlushingTime2 = value; }
        }
        /// <summary>
        /// The property names drop the NTD suffix and use Init, yet this getter reads
        /// _iniTurbidityNTD, so renaming either side means keeping the pairing by hand.
        /// </summary>
        public string? InitWQTurbidity
        {
            get { return _iniTurbidityNTD; }
            set { _iniTurbidityNTD = value; }
        }
        public string? InitWQTurbidity2
        {
            get { return _iniTurbidityNTD2; }
            set { _iniTurbidityNTD2 = value; }
        }
        public string? FinalWQTurbidity
        {
            get { return _finalTurbidityNTD; }
            set { _finalTurbidityNTD = value; }
        }
        public string? FinalWQTurbidity2
        {
            get { return _finalTurbidityNTD2; }
            set { _finalTurbidityNTD2 = value; }
        }
        /// <summary>
        /// InitWQDisinfectRes maps to _DIRIniValue and not to _disInfectResName, which has no
        /// property.
        /// </summary>
        public string? InitWQDisinfectRes
        {
            get { return _DIRIniValue; }
            set { _DIRIniValue = value; }
        }
        public string? InitWQDisinfectRes2
        {
            get { return _DIRIniValue2; }
            set { _DIRIniValue2 = value; }
        }
        public string? FinalWQDisinfectRes
        {
            get { return _DIRFinalValue; }
            set { _DIRFinalValue = value; }
        }
        public string? FinalWQDisinfectRes2
        {
            get { return _DIRFinalValue2; }
            set { _DIRFinalValue2 = value; }
        }
        /// <summary>
        /// The Other properties map to the _WQ value fields, while the matching _waterQualityName
        /// field can be reached only directly.
        /// </summary>
        public string? InitWQOther
        {
            get { return _WQIniValue; }
            set { _WQIniValue = value; }
        }
        public string? InitWQOther2
        {
            get { return _WQIniValue2; }
            set { _WQIniValue2 = value; }
        }
        public string? FinalWQOther
        {
            get { return _WQFinalValue; }
            set { _WQFinalValue = value; }
        }
        public string? FinalWQOther2
        {
            get { return _WQFinalValue2; }
            set { _WQFinalValue2 = value; }
        }
        /// <summary>
        /// The path properties store text only; nothing here checks that the file exists or loads
        /// it.
        /// </summary>
        public string? SequenceMapPath
        {
            get { return _sequenceMapPath; }
            set { _sequenceMapPath = value; }
        }
        /// <summary>
        /// FlushingHydrantIconPath reads the field spelled _flushHyrantIconPath, so code that
        /// touches the field directly must use that spelling.
        /// </summary>
        public string? FlushingHydrantIconPath
        {
            get { return _flushHyrantIconPath; }
            set { _flushHyrantIconPath = value; }
        }
        public string? ClosedValveIconPath
        {
            get { return _closedValveIconPath; }
            set { _closedValveIconPath = value; }
        }
        public string? ClosingValveIconPath
        {
            get { return _closingValveIconPath; }
            set { _closingValveIconPath = value; }
        }
        public string? OpenValveIconPath
        {
            get { return _openValveIconPath; }
            set { _openValveIconPath = value; }
        }
        public string? FlushedPipeIconPath
        {
            get { return _flushedPipeIconPath; }
            set { _flushedPipeIconPath = value; }
        }
        public string? FlushingPipeIconPath
        {
            get { return _flushingPipeIconPath; }
            set { _flushingPipeIconPath = value; }
        }
        /// <summary>
        /// Notes stays null on a new instance, whereas UDFSequenceData starts its notes as an empty
        /// string.
        /// </summary>
        public string? Notes
        {
            get { return _notes; }
            set { _notes = value; }
        }
    }

    /// <summary>
    /// Neither list is created here, so OneHydrantInfo and TwoHydrantInfo are null on a new wrapper
    /// and must be assigned before items are added.
    /// </summary>
    public class UDFWrapper
    {
        /// <summary>
        /// id is nullable and unchecked, so a list can hold two wrappers with the same id or with
        /// none.
        /// </summary>
        public string? id { get; set; }
        public List<UDFSequenceInfo> OneHydrantInfo { get; set; }
        public List<UDFSequenceInfo> TwoHydrantInfo { get; set; }
    }

    /// <summary>
    /// Despite its suffix, this is the flat list of records; UDFSequenceInfoList below holds
    /// wrappers, each carrying two such record lists.
    /// </summary>
    public class UDFSequenceInfoList2 : List<UDFSequenceInfo>
    {
    }

    /// <summary>
    /// It adds no members, so it behaves exactly as List&lt;UDFWrapper&gt;, keeping wrappers in the
    /// order they were inserted.
    /// </summary>
    public class UDFSequenceInfoList : List<UDFWrapper>
    {
    }



}
