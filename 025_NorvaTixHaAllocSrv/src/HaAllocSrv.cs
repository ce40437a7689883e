/*
 * Registers an allocator service with the host service manager and reacts to its lifecycle
 * commands: on initialize it upgrades the database, loads settings from the ini file, sets the
 * help path and initialises the controls form; on de-initialize it saves the settings back. An
 * add-on command runs the allocation while pumping UI messages. CHaThiessenPolygon takes a
 * junction point and its surrounding vertices, orders them by angle around the junction, builds a
 * polygon and clips it to a boundary. CHaThiessenPolygonsInfo holds the polygon array, a junction
 * count and the boundary shared across that work.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using NorvaTix.HaAllocSrv.Properties;
using Obvebex.HaSrvReg;
using Obvebex.Common;
using Obvebex.Common.Core;
using ZentaRio.HaMapSrv;
using ZentaRio.Common;
using NorvaTix.HaGUI;

namespace NorvaTix.HaAllocSrv
{
    public class CHaAllocSrv : CHaSrv, CHaAddOnSrv
    {
        /// <summary>
        /// Cleared to null on final update and reset, so any cached eligibility is recomputed
        /// afterwards.
        /// </summary>
        bool? m_bEligible;
        public const string SRV_NAME_ALLOCATOR = "Allocator Service";
        CHaSrvMgr m_oSrvMgr;
        CHaAllocInfo m_oAllocInfo;
        /// <summary>
        /// Returns false only for a null manager. If a CHaAllocSrv is already registered it returns
        /// true without adding this instance; otherwise the result of AddSrv decides. m_oAllocInfo
        /// is created before that check, so it is replaced on every call.
        /// </summary>
        public override bool Init(CHaSrvMgr oSrvMgr)
        {
            bool rInit = false;
            if (oSrvMgr == null)
                return rInit;
            m_oSrvMgr = oSrvMgr;
            CHaSrv oSrv = this;
            m_oAllocInfo = new CHaAllocInfo("Allocator");
            if (m_oSrvMgr.GetSrv(typeof(CHaAllocSrv)) == null)
                rInit = m_oSrvMgr.AddSrv(oSrv);
            else
                return true;
            return rInit;
        }
        public override bool IsValid()
        {
            return true;
        }
        /// <summary>
        /// Every path returns true, including after an exception, so callers cannot detect failure
        /// from the result. Only a failure during initialize is reported to the user, through the
        /// status box.
        /// </summary>
        public override async Task<bool> OnCmdMsg(CmdMsg nCmdMsg, string sTargetService, Object vaData1, Int32 nData2, Refer<Object> vaOut)
        {
            vaOut = null;
            try
            {
                bool rOnCmdMsg = false;
                switch (nCmdMsg)
                {
                    case CmdMsg.enumHaInitialize:
                        // The database upgrade runs before the settings are read, and the controls
                        // form is initialised only after the help path is set on m_oAllocInfo.
                        mdlHaAllocSrv.UpgradeDB();
                        if (m_oAllocInfo != null)
                        {
                            m_oAllocInfo.ReadIniFile();
                            m_oAllocInfo.m_sHelpFile = ZentaRio.Common.HxDll.GetSysStr((int)GlobalEnum.EMSystemVarType.kSVAppHomeDir) + @"\Help\DemandAllocator.chm";
                        }

                        // This runs even when m_oAllocInfo is null, in which case the form
                        // receives null.
                        await frmControls.Default.Init(m_oAllocInfo);
                        rOnCmdMsg = true;
                        break;
                    case CmdMsg.enumHaDeInitialize:
                        if (m_oAllocInfo != null)
                        {
                            m_oAllocInfo.SaveIniFile();
                        }
                        rOnCmdMsg = true;
                        break;
                    case CmdMsg.enumHaFinalUpdate:
                        frmControls.Default.Reset();
                        rOnCmdMsg = true;
                        m_bEligible = null;
                        break;
                    case CmdMsg.enumHaReset:
                        if (m_oAllocInfo != null)
                        {
                            // After this, GetAllocInfo returns null and JunctionIDField cannot be
                            // used until Init creates a new info object.
                            m_oAllocInfo = null;
                        }
                        rOnCmdMsg = true;
                        m_bEligible = null;
                        break;
                    default:
                        rOnCmdMsg = true;
                        break;
                }
                return rOnCmdMsg;
            }
            catch (Exception ex)
            {
                if (nCmdMsg == CmdMsg.enumHaInitialize)
                {
                    CMsgSrv.SysMsg(Resources.STR_COULD_NOT_INITIALIZE_DEMAND + ex.Message, CHaMsgInfo.MsgType.haMsgError, CHaMsgInfo.MsgPlace.haMsgStatusBox,
                       Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true);
                }
            }
            // Checks the Visual Basic error object as a second error path, again reporting only
            // for initialize.
            if (Microsoft.VisualBasic.Information.Err().Number != 0)
            {
                if (nCmdMsg == CmdMsg.enumHaInitialize)
                {
                    CMsgSrv.SysMsg(Resources.STR_COULD_NOT_INITIALIZE_DEMAND + Microsoft.VisualBasic.Information.Err().Description, CHaMsgInfo.MsgType.haMsgError, CHaMsgInfo.MsgPlace.haMsgStatusBox,
                       Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true);
                }
            }
            return true;
        }
        public override void Reset()
        {
        }
        public override string SrvName
        {
            get
            {
                return SRV_NAME_ALLOCATOR;
            }
            // Assignments are ignored; the name is always SRV_NAME_ALLOCATOR.
            set
            {
            }
        }
        public override int SrvType
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
        bool InitAllocatorSrv()
        {
            return true;
        }
        public CHaAllocInfo GetAllocInfo()
        {
            return m_oAllocInfo;
        }
        /// <summary>
        /// Only command type 1 does work; every other type returns true at once. The caller is
        /// blocked until the allocation task finishes.
        /// </summary>
        public bool AddOnCmd(int nCmdType, ref int nData, ref string sData, ref double rData, ref Object vaVar)
        {
            if (nCmdType == 1)
            {
                Task t = mdlHaAllocSrv.Allocate();
                // Waits in 100 ms slices and pumps Windows Forms messages in between so the UI
                // keeps repainting. Task.Wait rethrows a faulted allocation as an
                // AggregateException.
                while (!t.Wait(100))
                {
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            return true;
        }

        /// <summary>
        /// Requires m_oAllocInfo to be set, which is not the case after enumHaReset.
        /// </summary>
        public string JunctionIDField()
        {
            return m_oAllocInfo.m_sJunctionField;
        }
    }
    public class CHaThiessenPolygon
    {
        /// <summary>
        /// ThieesenMethodConvexHull shares value 0 with ThieesenMethodBuffer, so the values run 0,
        /// 0, 1, 2, 3.
        /// </summary>
        public enum ThieesenMethod
        {
            ThieesenMethodBuffer = 0,
            // the buffered convex hull of the junctions
            ThieesenMethodConvexHull = ThieesenMethodBuffer,
            ThieesenMethodDefine,
            ThieesenMethodSelectPolygon,
            ThieesenMethodSelectLayer
        }
        /// <summary>
        /// The junction the polygon surrounds; it is the centre for the angular sort.
        /// </summary>
        public ArcGIS.Core.Geometry.MapPoint m_pJnt;
        public List<ArcGIS.Core.Geometry.MapPoint> m_pVertex;
        public string m_sJntID;
        void InitClass()
        {
            m_pVertex = new List<ArcGIS.Core.Geometry.MapPoint>();
        }
        public CHaThiessenPolygon()
        {
            InitClass();
        }
        void TerminateClass()
        {
            m_pJnt = null;
            m_pVertex = null;
            m_sJntID = "";
        }
        /// <summary>
        /// Drops the references so the point list and junction are released.
        /// </summary>
        ~CHaThiessenPolygon()
        {
            TerminateClass();
        }
        
        /// <summary>
        /// Pairs a vertex with its polar angle around the junction so the sort can move both
        /// together.
        /// </summary>
        private struct VetexAngle
        {
            public ArcGIS.Core.Geometry.MapPoint m_oPoint;
            public double m_rAngle;
        }
        ;
        /// <summary>
        /// Returns null when the junction or the vertex list is missing, when there are fewer than
        /// two vertices, or when an error occurs.
        /// </summary>
        public async Task<ArcGIS.Core.Geometry.Geometry> GetPolygon(ArcGIS.Core.Geometry.Geometry oBoundry)
        {
            ArcGIS.Core.Geometry.Geometry returnValue = null;
            // Slots are 1-based to match RadialPointSort, so index 0 stays empty and the array
            // holds up to 100 vertices.
            ArcGIS.Core.Geometry.MapPoint[] oPtLst = new ArcGIS.Core.Geometry.MapPoint[101];
            ArcGIS.Core.Geometry.Polygon oPoly = null;
            List<ArcGIS.Core.Geometry.MapPoint> oPts = new List<ArcGIS.Core.Geometry.MapPoint>();
            try
            {
                if (m_pJnt == null)
                {
                    return returnValue;
                }
                if (m_pVertex == null)
                {
                    return returnValue;
                }
                int count = m_pVertex.Count;

                if (count > 1)
                { 
                    for (int i = 1; i <= count; i++)
                    {
                        oPtLst[i] = m_pVertex[i - 1];
                    }
                    RadialPointSort(ref oPtLst, m_pJnt, ref count);
                    // Reading the ascending-angle result backwards gives clockwise order, which
                    // ArcGIS uses for exterior rings.
                    for (int i = count; i >= 1; i--)
                    {
                        oPts.Add(oPtLst[i]);
                    }
                    await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
                    {
                        oPoly = ArcGIS.Core.Geometry.PolygonBuilderEx.CreatePolygon(oPts);
                    });
                    // Clips the polygon to the boundary, so the result never extends past
                    // oBoundry.
                    var geo = (ArcGIS.Core.Geometry.Polygon)mdlHaAllocSrv.GeoOperation(Obvebex.Common.MapConst.GeoOperationType.INTERSECTION, oPoly, oBoundry);
                    returnValue = geo;
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Computing Polygon: " + ex.Message, CHaMsgInfo.MsgType.haMsgError, CHaMsgInfo.MsgPlace.haMsgStatusBox, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true);
            }
            if (Microsoft.VisualBasic.Information.Err().Number != 0)
            {
                CMsgSrv.SysMsg("Computing Polygon: " + Microsoft.VisualBasic.Information.Err().Description, CHaMsgInfo.MsgType.haMsgError, CHaMsgInfo.MsgPlace.haMsgStatusBox, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true);
            }
            return returnValue;
        }
        /// <summary>
        /// Sorts slots 1..nPtCount of oPtLst in place by counter-clockwise angle from the positive
        /// X axis around oCenter, with angles in [0, 2π).
        /// </summary>
        public void RadialPointSort(ref ArcGIS.Core.Geometry.MapPoint[] oPtLst, ArcGIS.Core.Geometry.MapPoint oCenter, ref int nPtCount)
        {
            ArcGIS.Core.Geometry.MapPoint pPt;
            int i;
            VetexAngle[] oVetexAngle = new VetexAngle[nPtCount + 1];

            for (i = 1; i <= nPtCount; i++)
            {
                pPt = oPtLst[i];
                oVetexAngle[i].m_oPoint = pPt;
                // A null point keeps the default angle 0, and so does a point equal to the centre.
                if (pPt != null)
                {
                    double dx = pPt.X - oCenter.X;
                    double dy = pPt.Y - oCenter.Y;

                    if (dx == 0)
                    {
                        if (dy == 0)
                        {
                            oVetexAngle[i].m_rAngle = 0;
                        }
                        else if (dy > 0)
                        {
                            oVetexAngle[i].m_rAngle = Math.PI / 2;
                        }
                        else
                        {
                            oVetexAngle[i].m_rAngle = 3 * Math.PI / 2;
                        }
                    }
                    else
                    {
                        double temp;
                        // The reference angle comes from the absolute slope and is then placed by
                        // quadrant. For example, dx = -1 and dy = 1 give π/4, then π - π/4 = 3π/4;
                        // dx = 1 and dy = -1 give 2π - π/4 = 7π/4.
                        temp = Math.Atan(Math.Abs(dy / dx));
                        if (dx > 0 && dy >= 0)
                        {
                            oVetexAngle[i].m_rAngle = temp;
                        }
                        else if (dx < 0 && dy >= 0)
                        {
                            oVetexAngle[i].m_rAngle = Math.PI - temp;
                        }
                        else if (dx < 0 && dy <= 0)
                        {
                            oVetexAngle[i].m_rAngle = Math.PI + temp;
                        }
                        else if (dx > 0 && dy < 0)
                        {
                            oVetexAngle[i].m_rAngle = 2 * Math.PI - temp;
                        }
                    }
                }
            }

            // A single point needs no sorting, and QS expects a range of at least two.
            if (nPtCount > 1)
            {
                QS(ref oVetexAngle, 1, nPtCount);
            }
            for (i = 1; i <= nPtCount; i++)
            {
                oPtLst[i] = oVetexAngle[i].m_oPoint;
            }
        }
        /// <summary>
        /// Quicksorts oVetexAngle[nLeft..nRight] by angle using the middle element as pivot,
        /// partitioning Hoare style and recursing on both sides. Equal angles keep no particular
        /// order.
        /// </summary>
        void QS(ref VetexAngle[] oVetexAngle, int nLeft, int nRight)
        {
            int i = nLeft;
            int j = nRight;

            double y = oVetexAngle[(nLeft + nRight) / 2].m_rAngle;
            do
            {
                while (oVetexAngle[i].m_rAngle < y && i < nRight) i++;
                while (y < oVetexAngle[j].m_rAngle && j > nLeft) j--;

                // Swapping when i equals j steps both indices past the pivot, which ends the loop.
                if (i <= j)
                {
                    VetexAngle temp = oVetexAngle[i];
                    oVetexAngle[i] = oVetexAngle[j];
                    oVetexAngle[j] = temp;
                    i++;
                    j--;
                }
            } while (i <= j);
            if (nLeft < j)
                QS(ref oVetexAngle, nLeft, j);
            if (i < nRight)
                QS(ref oVetexAngle, i, nRight);
        }
    }
    /// <summary>
    /// Groups the polygons for a run with the number of junctions and the boundary used for
    /// clipping.
    /// </summary>
    public class CHaThiessenPolygonsInfo
    {
        CHaThiessenPolygon[] m_oThiessenValue;
        public CHaThiessenPolygon[] m_oThiessen
        {
            get { return m_oThiessenValue; }
            set { m_oThiessenValue = value; }
        }
        public int m_nJntCount { get; set; } = 0;
        public ArcGIS.Core.Geometry.Geometry m_oBoundary { get; set; } = null;
    }
}
