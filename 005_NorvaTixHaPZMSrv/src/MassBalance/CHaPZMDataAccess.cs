/*
 * Reads pressure-zone records and their boundary elements from the PZM tables opened through
 * CHaXDBSrv, and can write the result to a CSV file. ReadAllPressureZone goes through the zone
 * table one record at a time and builds a PressureZone for each one. For each zone it calls
 * PrepareBoundaryElement. That method searches every element table for rows keyed by the zone ID
 * and turns each row into a typed element. It then attaches the adjacent zone and files the
 * element under the zone's In, Out, Top or Bottom list by elevation. WriteToCSV reads all zones
 * once and writes two sections from that list: a row for each zone, then the boundary elements of
 * every zone.
 */
using NorvaTix.HaPZMSrv.MassBalance.Element;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.Common;
using Obvebex.HaTools;

namespace NorvaTix.HaPZMSrv.MassBalance
{
    /// <summary>
    /// Holds no per-instance state, so each read goes back to the database tables.
    /// </summary>
    public class CHaPZMDataAccess
    {
        /// <summary>
        /// Backing field for Instance, created on first access.
        /// </summary>
        private static CHaPZMDataAccess singleton;
        public static CHaPZMDataAccess Instance
        {
            // The first get creates the object, and every later get returns that same object.
            get
            {
                if (singleton == null)
                {
                    singleton = new CHaPZMDataAccess();
                }
                return singleton;
            }
        }

        /// <summary>
        /// Writes the results to the specified csv file.
        /// </summary>
        /// <param name="csvFile">
        /// A string containing the path and filename for the csv file to be created.
        /// </param>
        /// <returns>A bool value indicating if this operation is successful.</returns>
        public bool WriteToCSV(string csvFile)
        {
            // Unit labels keyed "Length", "Flow" and "Pressure" for the column headers. This call
            // runs before the try block, so an exception from it reaches the caller instead of
            // producing false.
            IDictionary<string,string> oDuIDic = mdlHaPZMSrv.PZMUnits();
            try
            {
                // Passing false overwrites any existing file. The using block flushes and closes
                // the file before the success message is sent.
                using (StreamWriter oWriter = new StreamWriter(csvFile, false))
                {
                    // -- Write out header
                    oWriter.WriteLine("Zone ID,Desciption,Start Node,Node Count, Link Count, Min. Elev (" 
                        + oDuIDic["Length"] + "), Max. Elev (" + oDuIDic["Length"] + "), Neg. Demand (" + oDuIDic["Flow"] + "), Pos. Demand (" + oDuIDic["Flow"] + "), Pipe Length (" 
                        + oDuIDic["Length"] + "), Inflow (" + oDuIDic["Flow"] + "), Outflow (" + oDuIDic["Flow"] + "), Min. Pressure (" + oDuIDic["Pressure"] + "), Max. Pressure (" + oDuIDic["Pressure"] + "), Min. Head (" 
                        + oDuIDic["Length"] + "), Max. Head (" + oDuIDic["Length"] + "), Min. WQ, Max. WQ");
                    
                    //--Write out Pressure Zone
                    IList<PressureZone> oPressureZones = ReadAllPressureZone();
                    // If the zone table cannot be opened, ReadAllPressureZone returns null. This
                    // foreach then throws, and the catch below turns that into a false result.
                    foreach (PressureZone oPresZone in oPressureZones)
                    {
                        // These six values are only set when the database field is present, so a
                        // missing value is written as an empty cell and the columns stay aligned.
                        string MinPressure = (oPresZone.MinPressure == null) ? "" : oPresZone.MinPressure.ToString();
                        string MaxPressure = (oPresZone.MaxPressure == null) ? "" : oPresZone.MaxPressure.ToString();
                        string MinHead = (oPresZone.MinHead == null) ? "" : oPresZone.MinHead.ToString();
                        string MaxHead = (oPresZone.MaxHead == null) ? "" : oPresZone.MaxHead.ToString();
                        string MinWQ = (oPresZone.MinQuality == null) ? "" : oPresZone.MinQuality.ToString();
                        string MaxWQ = (oPresZone.MaxQuality == null) ? "" : oPresZone.MaxQuality.ToString();
                        
                        // Values are joined with commas exactly as they are, without quoting, in
                        // the same order as the header above.
                        oWriter.WriteLine(oPresZone.ZoneID + "," + oPresZone.Description + "," + oPresZone.StartNode + "," + oPresZone.TotalNodes.ToString() + "," + oPresZone.TotalLinks.ToString()
                            + "," + oPresZone.MinElevation.ToString() + "," + oPresZone.MaxElevation.ToString() + "," + oPresZone.NegativeDemand.ToString() + "," + oPresZone.PositiveDemand.ToString() + "," + oPresZone.PipeLength.ToString()
                            + "," + oPresZone.Inflow.ToString() + "," + oPresZone.Outflow.ToString() + "," + MinPressure + "," + MaxPressure + "," + MinHead + "," + MaxHead + "," + MinWQ + "," + MaxWQ);
                    }
                    // A blank line separates the zone section from the boundary-element section.
                    oWriter.WriteLine();
                    
                    //--Wirte out PZM Boundary Elements
                    oWriter.WriteLine("Boundary Elements: ");
                    // Header for the second section. It has its own column set and uses the same
                    // unit labels.
                    oWriter.WriteLine("Zone ID, In/Out, ID, Type, Status, Head, Flow (" + oDuIDic["Flow"] + "), Elevation (" + oDuIDic["Length"] + "), Adj. Zone");
                    // Second pass over the same zone list. Each zone's elements are written in the
                    // order In, Top, Out, Bottom.
                    foreach (PressureZone oPresZone in oPressureZones)
                    {
                        foreach (BoundaryElement oEle in oPresZone.InElements)
                        {
                            // Only pipes, pumps and valves have a state, so tanks and reservoirs
                            // get an empty cell.
                            string oState = GetElementState(oEle);
                            // Head is written only for NodeBoundaryElement subtypes and left empty
                            // for all others.
                            string Head = (oEle is NodeBoundaryElement) ? ((NodeBoundaryElement)oEle).Head.ToString() : "";
                            // OriginalInOut is written rather than InOut, so a closed element that
                            // was moved to None still shows the direction stored in the table.
                            oWriter.WriteLine(oPresZone.ZoneID + "," + oEle.OriginalInOut.ToString().ToUpper() + "," + oEle.ID
                                + "," + oEle.Type.ToString() + "," + oState + "," + Head + "," + oEle.Flow.ToString() + "," + oEle.Elevation.ToString() + "," + oEle.AdjacentZone);
                        }
                        foreach (BoundaryElement oEle in oPresZone.TopElements)
                        {
                            string oState = GetElementState(oEle);
                            string Head = (oEle is NodeBoundaryElement) ? ((NodeBoundaryElement)oEle).Head.ToString() : "";
                            oWriter.WriteLine(oPresZone.ZoneID + "," + oEle.OriginalInOut.ToString().ToUpper() + "," + oEle.ID
                                + "," + oEle.Type.ToString() + "," + oState + "," + Head + "," + oEle.Flow.ToString() + "," + oEle.Elevation.ToString() + "," + oEle.AdjacentZone);
                        }
                        foreach (BoundaryElement oEle in oPresZone.OutElements)
                        {
                            string oState = GetElementState(oEle);
                            string Head = (oEle is NodeBoundaryElement) ? ((NodeBoundaryElement)oEle).Head.ToString() : "";
                            oWriter.WriteLine(oPresZone.ZoneID + "," + oEle.OriginalInOut.ToString().ToUpper() + "," + oEle.ID + 
                                "," + oEle.Type.ToString() + "," + oState + "," + Head + "," + oEle.Flow.ToString() + "," + oEle.Elevation.ToString() + "," + oEle.AdjacentZone);
                        }
                        foreach (BoundaryElement oEle in oPresZone.BottomElements)
                        {
                            string oState = GetElementState(oEle);
                            string Head = (oEle is NodeBoundaryElement) ? ((NodeBoundaryElement)oEle).Head.ToString() : "";
                            oWriter.WriteLine(oPresZone.ZoneID + "," + oEle.OriginalInOut.ToString().ToUpper() + "," + oEle.ID + 
                                "," + oEle.Type.ToString() + "," + oState  + "," + Head + "," + oEle.Flow.ToString() + "," + oEle.Elevation.ToString() + "," + oEle.AdjacentZone);
                        }
                    }
                }
                // Reached only after the writer has been disposed, so the file is complete when
                // the status bar reports success.
                CMsgSrv.SysMsg("Successfully save zone data to " + csvFile, CHaMsgInfo.MsgType.Success, CHaMsgInfo.MsgPlace.StatusBar);
                return true;
            }
            catch (Exception) 
            {
                // Any exception from opening the file, reading the tables or writing is swallowed,
                // and the caller only sees false.
                return false;
            }
        }

        /// <summary>
        /// Returns null if the zone table cannot be opened and an empty list if it has no records.
        /// Otherwise it returns one zone per fetched record, in table order, each with its boundary
        /// elements already attached.
        /// </summary>
        public IList<PressureZone> ReadAllPressureZone()
        {
            //-- Get the PZM.Zone table and
            //-- Collect all of the zones with information
            string oTablename = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMZone);
            XDBTable oPZMZoneTable = CHaXDBSrv.Instance.OpenTable(oTablename, -999, -999);
            if (oPZMZoneTable == null)
            {
                return null;
            }

            IList<PressureZone> oZones = new List<PressureZone>();

            // A single HnRecord is reused for every fetch in the loop below.
            HnRecord oRec = new HnRecord();
            int nFieldIndex = -1;
            // RecTop positions on the first record. If it returns false the table is empty and the
            // loop is skipped.
            if (oPZMZoneTable.RecTop(1))
            {
                do
                {
                    // A record that fails to fetch is skipped, and the loop still moves on to the
                    // next one.
                    if (oPZMZoneTable.FetchRecord(oRec, true))
                    {
                        PressureZone oPresZone = new PressureZone();
                        // Most fields are read by fixed position, while the later ones are looked
                        // up by name through FindField.
                        oPresZone.ZoneID = CHaStrHandle.StrTrim(oRec.Item(1).Value);
                        oPresZone.Description = CHaStrHandle.StrTrim(oRec.Item(2).Value);
                        oPresZone.MinElevation = oRec.Item(11).ToDouble;
                        oPresZone.MaxElevation = oRec.Item(12).ToDouble;
                        oPresZone.PipeLength = oRec.Item(15).ToDouble;
                        oPresZone.Inflow = oRec.Item(16).ToDouble;
                        oPresZone.Outflow = oRec.Item(17).ToDouble;
                        oPresZone.OutTime = CHaStrHandle.StrTrim(oRec.Item(22).Value);
                        oPresZone.NegativeDemand = oRec.Item(14).ToDouble;
                        // PositiveDemand is the sum of fields 13 and 14, while NegativeDemand is
                        // field 14 alone. For example, 50 and -10 give NegativeDemand -10 and
                        // PositiveDemand 40.
                        oPresZone.PositiveDemand = oRec.Item(13).ToDouble + oRec.Item(14).ToDouble;
                        oPresZone.TotalLinks = oRec.Item(8).ToInt32;
                        oPresZone.TotalNodes = oRec.Item(7).ToInt32;
                        nFieldIndex = oRec.FindField("LAST_RUN", 1);
                        oPresZone.LastRun = CHaStrHandle.StrTrim(oRec.Item(nFieldIndex).Value);
                        nFieldIndex = oRec.FindField("START_NODE", 1);
                        oPresZone.StartNode = CHaStrHandle.StrTrim(oRec.Item(nFieldIndex).Value);    
                        nFieldIndex = oRec.FindField("ND_NOELV", 1);
                        oPresZone.NoElevationNodes = oRec.Item(nFieldIndex).ToInt32;
                        nFieldIndex = oRec.FindField("ND_NODMN", 1);
                        oPresZone.NoDemandNodes = oRec.Item(nFieldIndex).ToInt32;
                        nFieldIndex = oRec.FindField("MIN_WQ", 1);
                        // Quality, pressure, color and head are assigned only when the field has a
                        // value, so otherwise they keep their default.
                        if (oRec.Item(nFieldIndex).Value != null)
                        {
                            oPresZone.MinQuality = oRec.Item(nFieldIndex).ToDouble;
                        }
                        nFieldIndex = oRec.FindField("MAX_WQ", 1);
                        if (oRec.Item(nFieldIndex).Value != null)
                        {
                            oPresZone.MaxQuality = oRec.Item(nFieldIndex).ToDouble;
                        }
                        nFieldIndex = oRec.FindField("AREA_TYPE", 1);
                        // The stored AREA_TYPE code indexes this array, so it must be 0 to 3. Any
                        // other code throws an index exception out of this method.
                        string []areaTypes 
                            = new string[]{ "Active", "Domain", "Selection Set", "Query Set"};
                        if (oRec.Item(nFieldIndex).Value != null)
                        {
                            int nAreaType = oRec.Item(nFieldIndex).ToInt32;
                            nFieldIndex = oRec.FindField("AREA_ID", 1);
                            // Code 0 never gets an area ID appended. Other codes append the
                            // trimmed AREA_ID when present; for example, code 2 with AREA_ID "SS1"
                            // gives "Selection Set SS1".
                            if (oRec.Item(nFieldIndex).Value == null || nAreaType == 0)
                            {
                                oPresZone.AreaType = areaTypes[nAreaType];
                            }
                            else
                            {
                                oPresZone.AreaType = areaTypes[nAreaType] + " " + CHaStrHandle.StrTrim(oRec.Item(nFieldIndex).Value);
                            }
                        }
                        if (oRec.Item(18).Value != null)
                        {
                            oPresZone.MinPressure = oRec.Item(18).ToDouble;
                        }
                        if (oRec.Item(19).Value != null)
                        {
                            oPresZone.MaxPressure = oRec.Item(19).ToDouble;
                        }
                        if (oRec.Item(26).Value != null)
                        {
                            oPresZone.Color = oRec.Item(26).ToInt32;
                        }
                        if (oRec.Item(29).Value != null)
                        {
                            oPresZone.MinHead = oRec.Item(29).ToDouble;
                        }
                        if (oRec.Item(30).Value != null)
                        {
                            oPresZone.MaxHead = oRec.Item(30).ToDouble;
                        }

                        //-- Get boundary elements for the zone
                        PrepareBoundaryElement(oPresZone);
                        oZones.Add(oPresZone);
                    }
                }
                while (oPZMZoneTable.RecSkip(1, 1));
            }

            if(oPZMZoneTable != null)
            {
                // Reset releases the table handle once all records have been read.
                oPZMZoneTable.Reset();
            }
            oPZMZoneTable = null;
            return oZones;
        }

        /// <summary>
        /// Fills the zone's four element lists from every table kind between kPZMTank and kPZMPipe.
        /// Its elevation checks rely on MinElevation and MaxElevation already being set on the
        /// zone.
        /// </summary>
        private void PrepareBoundaryElement(PressureZone zone, bool bShowZeroFlow = true){
            string oZonID = zone.ZoneID;
            // Without a zone ID there is nothing to seek, so the zone keeps empty element lists.
            if (string.IsNullOrEmpty(oZonID)){
                return;
            }

            //-- Open Adjacent Table
            string oAdjTableName = mdlHaPZMSrv.GetPZMTable(mdlHaPZMSrv.PZMTable.kPZMAdj);
            // This table may be null, in which case no element gets an adjacent zone.
            XDBTable oAdjTable = CHaXDBSrv.Instance.OpenTable(oAdjTableName, -999, -999);

            // Walks the integer values of the table-kind enumeration. Each value picks both the
            // table to open and the Set method used in the switch.
            for(int i = (int)mdlHaPZMSrv.PZMTable.kPZMTank; i <= (int)mdlHaPZMSrv.PZMTable.kPZMPipe; i++)
            {
                string oTableName = mdlHaPZMSrv.GetPZMTable((mdlHaPZMSrv.PZMTable)i);
                XDBTable oTable = CHaXDBSrv.Instance.OpenTable(oTableName, -999, -999);
                if (oTable != null)
                {
                    HnRecSet oRecSet = new HnRecSet();
                    // Returns how many records match the zone ID. The record set is indexed from 1
                    // to that count.
                    int nRec = oTable.SeekRecSet(oZonID, oRecSet, 1, true);
                    
                    // With no matching rows, the handles are released and the next table kind is
                    // tried.
                    if (nRec == 0)
                    {
                        oRecSet.Reset();
                        oTable.Reset();
                        continue;
                    }
                    
                    for (int k = 1; k <= nRec; k++)
                    {
                        HnRecord oRec = oRecSet.Item(k);
                        BoundaryElement oEle = null;
                        switch (i)
                        {
                            case (int)mdlHaPZMSrv.PZMTable.kPZMTank:
                                oEle = SetTank(oRec);
                                break;

                            case (int)mdlHaPZMSrv.PZMTable.kPZMReservoir:
                                oEle = SetReservior(oRec);
                                break;

                            case (int)mdlHaPZMSrv.PZMTable.kPZMPump:
                                oEle = SetPump(oRec);
                                break;

                            case (int)mdlHaPZMSrv.PZMTable.kPZMValve:
                                oEle = SetValve(oRec);
                                break;

                            case (int)mdlHaPZMSrv.PZMTable.kPZMPipe:
                                oEle = SetPipe(oRec);
                                break;
                        }
                        //-- Find the adjacent zone
                        string oLinkID = CHaStrHandle.StrTrim(oRec.Item(2).Value);
                        HnRecSet oAdjRecSet = new HnRecSet();
                        // The adjacency rows for the zone are sought again for each element.
                        int nAdjRec = (oAdjTable == null) ? 0 : oAdjTable.SeekRecSet(oZonID, oAdjRecSet, 1, true);
                        for(int m = 1; m <= nAdjRec; m++){
                            HnRecord oAdjRec = oAdjRecSet.Item(m);
                            // Rows without field 2 cannot be matched and are skipped.
                            if (oAdjRec.Item(2) == null)
                            {
                                continue;
                            }
                            // The first matching row wins, and its field 4 becomes the element's
                            // adjacent zone.
                            if (CHaStrHandle.StrTrim(oAdjRec.Item(2).Value) == oLinkID)
                            {
                                if (oAdjRec.Item(4) != null)
                                {
                                    oEle.AdjacentZone = CHaStrHandle.StrTrim(oAdjRec.Item(4).Value);
                                }
                                if(oAdjRec != null){
                                    oAdjRec.Reset();
                                }
                                break;
                            }
                        }

                        // Field 3 is the stored in/out code: 1 goes to the In side and any other
                        // value to the Out side. The elevation checks come first. With zone
                        // elevation 10 to 50, an element at 5 goes to Bottom, one at 60 to Top,
                        // and one at 30 to In or Out. When min equals max, nothing goes to Bottom.
                        if (oRec.Item(3).ToInt32 == 1)
                        {
                            if (oEle.Elevation < zone.MinElevation && zone.MinElevation != zone.MaxElevation)
                            {
                                zone.BottomElements.Add(oEle);
                            }
                            else if (oEle.Elevation > zone.MaxElevation)
                            {
                                zone.TopElements.Add(oEle);
                            }
                            else
                            {
                                zone.InElements.Add(oEle);
                            }
                        }
                        else
                        {
                            if (oEle.Elevation < zone.MinElevation && zone.MinElevation != zone.MaxElevation)
                            {
                                zone.BottomElements.Add(oEle);
                            }
                            else if (oEle.Elevation > zone.MaxElevation)
                            {
                                zone.TopElements.Add(oEle);
                            }
                            else 
                            {
                                zone.OutElements.Add(oEle);
                            }
                        }

                        if(oAdjRecSet != null){
                            oAdjRecSet.Reset();
                        }

                        if(oRec != null)
                        {
                            oRec.Reset();
                        }
                    }

                    // Re-sorted after each table kind, so the final In and Out lists are in
                    // elevation order across all kinds. OrderBy is stable, so equal elevations
                    // keep their insertion order. Top and Bottom are not sorted.
                    zone.InElements = zone.InElements.OrderBy(item => item.Elevation).ToList();
                    zone.OutElements = zone.OutElements.OrderBy(item => item.Elevation).ToList();

                    if(oRecSet != null){
                        oRecSet.Reset();
                    }
                    oRecSet = null;
                    if(oTable != null)
                    {
                        oTable.Reset();
                    }
                    oTable = null;
                }
            }
            // The adjacency table stays open across all table kinds and is released only at the
            // end.
            if(oAdjTable != null)
            {
                oAdjTable.Reset();
            }
            oAdjTable = null;
        }

        /// <summary>
        /// Tank rows: 1 zone, 2 ID, 3 in/out code, 4 link, 5 elevation, 6 to 8 minimum, maximum and
        /// initial level, 9 flow, 10 head. Both InOut and OriginalInOut start from the same code.
        /// </summary>
        private Tank SetTank(HnRecord oRec)
        {
            Tank oTank = new Tank();
            oTank.ZoneID = CHaStrHandle.StrTrim(oRec.Item(1).Value);
            oTank.ID = CHaStrHandle.StrTrim(oRec.Item(2).Value);
            oTank.OriginalInOut = (PZMInOut)oRec.Item(3).ToInt32;
            oTank.InOut = (PZMInOut)oRec.Item(3).ToInt32;
            oTank.LinkID = CHaStrHandle.StrTrim(oRec.Item(4).Value);
            oTank.Elevation = oRec.Item(5).ToDouble;
            oTank.MinimumLevel = oRec.Item(6).ToDouble;
            oTank.MaximumLevel = oRec.Item(7).ToDouble;
            oTank.InitialLevel = oRec.Item(8).ToDouble;
            oTank.Flow = oRec.Item(9).ToDouble;
            oTank.Head = oRec.Item(10).ToDouble;
            // For example, ID "T1" with flow 12.5 gives "Tank: T1 Q=12.5".
            oTank.Label = "Tank: " + oTank.ID + " Q=" + oTank.Flow.ToString();
            return oTank;
        }

        /// <summary>
        /// Reservoir rows have no elevation column, and Elevation is never assigned here. Flow is
        /// read from field 5 and head from field 6.
        /// </summary>
        private Reservior SetReservior(HnRecord oRec)
        {
            Reservior oResvior = new Reservior();
            oResvior.ZoneID = CHaStrHandle.StrTrim(oRec.Item(1).Value);
            oResvior.ID = CHaStrHandle.StrTrim(oRec.Item(2).Value);
            oResvior.OriginalInOut = (PZMInOut)oRec.Item(3).ToInt32;
            oResvior.InOut = (PZMInOut)oRec.Item(3).ToInt32;
            oResvior.LinkID = CHaStrHandle.StrTrim(oRec.Item(4).Value);
            oResvior.Flow = oRec.Item(5).ToDouble;
            oResvior.Head = oRec.Item(6).ToDouble;
            oResvior.Label = "Resevior: " + oResvior.ID + " Q=" + oResvior.Flow.ToString();
            return oResvior;
        }

        /// <summary>
        /// Pump and valve rows share one layout: 1 zone, 2 ID, 3 in/out code, 4 link, 5 elevation,
        /// 6 flow, 7 head, 8 status.
        /// </summary>
        private Pump SetPump(HnRecord oRec)
        {
            Pump oPump = new Pump();
            oPump.ZoneID = CHaStrHandle.StrTrim(oRec.Item(1).Value);
            oPump.ID = CHaStrHandle.StrTrim(oRec.Item(2).Value);
            oPump.OriginalInOut = (PZMInOut)oRec.Item(3).ToInt32;
            oPump.InOut = (PZMInOut)oRec.Item(3).ToInt32;
            oPump.LinkID = CHaStrHandle.StrTrim(oRec.Item(4).Value);
            oPump.Elevation = oRec.Item(5).ToDouble;
            oPump.Flow = oRec.Item(6).ToDouble;
            oPump.Head = oRec.Item(7).ToDouble;
            oPump.Status = CHaStrHandle.StrTrim(oRec.Item(8).Value);
            oPump.Label = "Pump";
            // A status of CLOSED, in any letter case, sets InOut to None while OriginalInOut keeps
            // the stored code.
            if (oPump.Status.ToUpper() == "CLOSED" )
            {
                oPump.InOut = PZMInOut.None;
            }
            // For example, status "Open", ID "P1" and flow 3 give "Pump (Open): P1 Q=3". An empty
            // status gives "Pump: P1 Q=3".
            if (oPump.Status != "")
            {
                oPump.Label += " (" + oPump.Status + ")";
            }
            oPump.Label += ": " + oPump.ID + " Q=" + oPump.Flow.ToString();
            return oPump;
        }

        /// <summary>
        /// Reads the same field positions as SetPump and follows the same CLOSED and label rules.
        /// </summary>
        private Valve SetValve(HnRecord oRec)
        {
            Valve oValve = new Valve();
            oValve.ZoneID = CHaStrHandle.StrTrim(oRec.Item(1).Value);
            oValve.ID = CHaStrHandle.StrTrim(oRec.Item(2).Value);
            oValve.OriginalInOut = (PZMInOut)oRec.Item(3).ToInt32;
            oValve.InOut = (PZMInOut)oRec.Item(3).ToInt32;
            oValve.LinkID = CHaStrHandle.StrTrim(oRec.Item(4).Value);
            oValve.Elevation = oRec.Item(5).ToDouble;
            oValve.Flow = oRec.Item(6).ToDouble;
            oValve.Head = oRec.Item(7).ToDouble;
            oValve.Status = CHaStrHandle.StrTrim(oRec.Item(8).Value);
            oValve.Label = "Valve";
            if (oValve.Status.ToUpper() == "CLOSED")
            {
                oValve.InOut = PZMInOut.None;
            }
            if (oValve.Status != "")
            {
                oValve.Label += " (" + oValve.Status + ")";
            }
            oValve.Label += ": " + oValve.ID + " Q=" + oValve.Flow.ToString();
            return oValve;
        }

        /// <summary>
        /// Pipe rows have no link column, so elevation is in field 4, flow in field 5 and status in
        /// field 6.
        /// </summary>
        private Pipe SetPipe(HnRecord oRec)
        {
            Pipe oPipe = new Pipe();
            oPipe.ZoneID = CHaStrHandle.StrTrim(oRec.Item(1).Value);
            oPipe.ID = CHaStrHandle.StrTrim(oRec.Item(2).Value);
            oPipe.OriginalInOut = (PZMInOut)oRec.Item(3).ToInt32;
            oPipe.InOut = (PZMInOut)oRec.Item(3).ToInt32;
            oPipe.Elevation = oRec.Item(4).ToDouble;
            oPipe.Flow = oRec.Item(5).ToDouble;
            // A blank status is treated as "Closed", so such a pipe also has its InOut set to None
            // below.
            oPipe.Status = (CHaStrHandle.StrTrim(oRec.Item(6).Value) == "") 
                ? "Closed" : CHaStrHandle.StrTrim(oRec.Item(6).Value);

            if (oPipe.Status.ToUpper() == "CLOSED")
            {
                oPipe.InOut = PZMInOut.None;
            }
            oPipe.Label = "Pipe (" + oPipe.Status + "): " + oPipe.ID + " Q=" + oPipe.Flow.ToString();
            return oPipe;
        }

        /// <summary>
        /// Chooses the cast by the element's Type value. Types other than pipe, pump and valve
        /// return an empty string.
        /// </summary>
        private string GetElementState(BoundaryElement element)
        {
            string state = "";
            switch (element.Type)
            {
                case PZMElementType.Pipe:
                    state = ((Pipe)element).Status;
                    break;
                case PZMElementType.Pump:
                    state = ((Pump)element).Status;
                    break;
                case PZMElementType.Valve:
                    state = ((Valve)element).Status;
                    break;
            }
            return state;
        }

        /// <summary>
        /// Because the constructor is public, instances other than the one from Instance can be
        /// created. They behave the same, since the class has no instance state.
        /// </summary>
        public CHaPZMDataAccess()
        {
        }
    }
}
