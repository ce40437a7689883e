/*
 * Holds Win32 structures, device-capability constants and GDI/user32 imports, plus static helpers
 * that paint CIM symbols to bitmaps, clear device-context rectangles and build arrowhead geometry.
 * SaveSymbolToBitmapFile asks CreatePictureFromSymbol for an image and a GDI bitmap handle, writes
 * the image to disk and then releases the handle. Clear wraps CreateSolidBrush, FillRect and
 * DeleteObject in a create-fill-release sequence. GetPolylineArrow works on its own from ArcGIS
 * geometry, deriving a closed triangle from the middle segment of a polyline. None of the helpers
 * keep state between calls.
 */
using System.Runtime.InteropServices;
using System;
using System.Drawing;
using ArcGIS.Core.Geometry;
using System.Windows.Forms;
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Mapping;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Obvebex.Common.Interfaces;
using System.Net.Http;
using ArcGIS.Core.Data;
using System.Net.Http.Headers;
using Obvebex.Common.Core.Properties;
using Microsoft.VisualBasic.CompilerServices;
using Obvebex.HaTools;
using Obvebex.HaSrvReg;
using ArcGIS.Core.Data.Exceptions;
using Obvebex.Common.ProUI;
using Obvebex.Common;
using ArcGIS.Core.Data.UtilityNetwork;
using RBush;
using ArcGIS.Desktop.Editing;
using Obvebex.DataAccess;

namespace Obvebex.Common.Core
{
    public class mdlDrawSymbol : CHaBase
    {
        /// <summary>
        /// Mirrors the Win32 GUID layout; VBFixedArray(7) gives an upper bound of 7, so Data4 holds
        /// 8 bytes.
        /// </summary>
        public struct GUID
        {
            public int Data1;
            public short Data2;
            public short Data3;
            [VBFixedArray(7)]
            public byte[] Data4;
            /// <summary>
            /// A default struct leaves Data4 null, so call this before reading or marshalling
            /// Data4.
            /// </summary>
            public void Initialize()
            {
                {
                    Data4 = new byte[8];
                }
            }
        }
/// <summary>
/// Stretch mode value for SetStretchBltMode.
/// </summary>
public const short COLORONCOLOR = 3;
        /// <summary>
        /// Win32 POINT layout, used in place by LPtoDP.
        /// </summary>
        public struct POINTAPI
        {
            public int x;
            public int y;
        }
        /// <summary>
        /// Win32 SIZE layout filled by GetWindowExtEx and GetViewportExtEx; x and y are the two
        /// extents.
        /// </summary>
        public struct SIZE
        {
            public int x;
            public int y;
        }
/// <summary>
/// Indices passed to GetDeviceCaps: physical size in millimetres, resolution in pixels, aspect
/// values and logical pixels per inch.
/// </summary>
public const short HORZSIZE = 4;
public const short VERTSIZE = 6;
public const short HORZRES = 8;
public const short VERTRES = 10;
public const short ASPECTX = 40;
public const short ASPECTY = 42;
public const short LOGPIXELSX = 88;
public const short LOGPIXELSY = 90;




// *********************************************************
// ** GDI32 API Declares
// *********************************************************
[DllImport("gdi32", EntryPoint = "SetStretchBltMode", ExactSpelling = true,
    CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int SetStretchBltMode(IntPtr hDC, int nStretchMode);
[DllImport("gdi32", EntryPoint = "CreateSolidBrush", ExactSpelling = true,
        CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern IntPtr CreateSolidBrush(uint crColor);
[DllImport("user32", EntryPoint = "FillRect", ExactSpelling = true,
        CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int FillRect(IntPtr hDC, [In] ref rect lprc, IntPtr hbr);
        /// <summary>
        /// Win32 RECT layout; FillRect paints up to but not including Right and Bottom.
        /// </summary>
        public struct rect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
[DllImport("user32", EntryPoint = "GetWindowRect", ExactSpelling = true,
        CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int GetWindowRect(IntPtr hWnd, out rect lpRect);
[DllImport("gdi32", EntryPoint = "GetDeviceCaps", ExactSpelling = true,
        CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int GetDeviceCaps(IntPtr hDC, int nIndex);
[DllImport("gdi32", EntryPoint = "GetWindowExtEx", ExactSpelling = true,
        CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool GetWindowExtEx(IntPtr hDC, out SIZE lpSize);
[DllImport("gdi32", EntryPoint = "GetViewportExtEx", ExactSpelling = true,
        CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool GetViewportExtEx(IntPtr hDC, out SIZE lpSize);
[DllImport("gdi32", EntryPoint = "GetMapMode", ExactSpelling = true,
        CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int GetMapMode(IntPtr hDC);
[DllImport("gdi32", EntryPoint = "LPtoDP", ExactSpelling = true,
        CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool LPtoDP(IntPtr hDC, ref POINTAPI lpPoint, int nCount);
[DllImport("user32", EntryPoint = "GetClientRect", ExactSpelling = true,
    CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool GetClientRect(IntPtr hWnd,  ref rect lpRect);

        /// <summary>
        /// Returns true only when an image came back and was saved to sFilepath; lGap is passed
        /// through by reference so the caller sees any change. Errors are reported through CMsgSrv
        /// as a modal message box and give false.
        /// </summary>
        public static bool SaveSymbolToBitmapFile(IntPtr hDCOld, CIMSymbol pSymbol, int lWidth, int lHeight, string sFilepath, ref int lGap)
        {
            bool SaveSymbolToBitmapFileRet = default;
            try
            {
                SaveSymbolToBitmapFileRet = false;
                Image pNewImage;
                IntPtr hBmpNew = IntPtr.Zero;
                pNewImage = CreatePictureFromSymbol(hDCOld, ref hBmpNew, pSymbol, lWidth, lHeight, ref lGap);
                if (pNewImage is not null)
                {
                    pNewImage.Save(sFilepath);
                    // The GDI bitmap is released only after Save, because the saved image came
                    // from that handle.
                    CHaWinAPI.DeleteObject(hBmpNew);
                    SaveSymbolToBitmapFileRet = true;
                }

                return SaveSymbolToBitmapFileRet;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg(Resources.STR_Error_occured_while_saving_to_bitmap + ex.ToString(), CHaMsgInfo.MsgType.MSG_MsgBox, CHaMsgInfo.MsgPlace.SM_SysMsgToPlace, MsgBoxStyle.ApplicationModal, false, true, "");
            }

            return SaveSymbolToBitmapFileRet;
        }
        
     
     

        public static Image CreatePictureFromSymbol(IntPtr hDCOld, ref IntPtr hBmpNew, CIMSymbol pSymbol, int lWidth, int lHeight, ref int lGap)
        {
            return null;
        }

        /// <summary>
        /// Image.FromHbitmap builds a GDI+ copy and does not take ownership, so the caller still
        /// has to delete hBmpNew.
        /// </summary>
        private static Image CreatePictureFromBitmap(IntPtr hBmpNew)
        {
            return Image.FromHbitmap(hBmpNew);
        }

        public static bool DrawToWnd(IntPtr hWnd, CIMSymbol pSymbol, ref int lGap)
        {
            return false;
        }

        public static bool DrawToDC(IntPtr hDC, int lWidth, int lHeight, CIMSymbol pSymbol, int lGap)
        {
            return false;
        }

        /// <summary>
        /// Fills the rectangle (xmin, ymin)-(xmax, ymax) with a solid brush of backgroundColor, a
        /// GDI COLORREF value. Any exception ends in the empty catch, and the error number then
        /// decides whether the result is false and the brush still has to be released.
        /// </summary>
        private static bool Clear(IntPtr hDC, uint backgroundColor, int xmin, int ymin, int xmax, int ymax)
        {
            bool ClearRet = default;
            IntPtr hBrush = IntPtr.Zero;
            try
            {
                rect rc = default;
                rc.Left = xmin;
                rc.Top = ymin;
                rc.Right = xmax;
                rc.Bottom = ymax;
                // Each brush is a GDI object that must be freed with DeleteObject on every path,
                // including the error path at the end.
                hBrush = CreateSolidBrush(backgroundColor);
                if (hBrush == IntPtr.Zero)
                {
                    Information.Err().Raise(unchecked((int)0x80041B5B), "basDrawSymbol.Clear", Resources.STR_Could_not_create_GDI_Brush);
                    return ClearRet;
                }

                FillRect(hDC, ref rc, hBrush);
                if (hBrush == IntPtr.Zero)
                {
                    Information.Err().Raise(unchecked((int)0x80041B5C), "basDrawSymbol.Clear", Resources.STR_Could_not_fill_Device_Context);
                }

                CHaWinAPI.DeleteObject(hBrush);
                if (hBrush == IntPtr.Zero)
                {
                    Information.Err().Raise(unchecked((int)0x80041B5D), "basDrawSymbol.Clear", Resources.STR_Could_not_delete_GDI_Brush);
                }

                ClearRet = true;
                return ClearRet;
            }
            catch
            {
            }

            // Only reached after an exception; a nonzero error number means the fill did not
            // finish, so a brush that still exists is released here.
            if (Information.Err().Number != 0)
            {
                ClearRet = false;
                if (hBrush != IntPtr.Zero)
                    CHaWinAPI.DeleteObject(hBrush);
            }

            return ClearRet;
        }

        private static Geometry CreateSymShape(CIMSymbol pSymbol, ArcGIS.Core.Geometry.Envelope pEnvelope)
        {
            return null;
        }

        public static void DrawToTarget(object pObj, PictureBox picTarget, Graphics g = null)
        {
        }

        public static CIMSymbol OpenSymbolSelector(CIMSymbol pSym, int hWnd)
        {
            return null;
        }

        /// <summary>
        /// Returns null when the polyline is null, has fewer than two points, or anything in the
        /// body throws. Example: a segment from (0,0) to (10,0) with rArrowSize 2 gives r3 = 5;
        /// forward yields base corners (4, 0.42) and (4, -0.42) and tip (6, 0); backward keeps the
        /// base at x = 4 and moves the tip to (2, 0).
        /// </summary>
        public static Polyline GetPolylineArrow(Polyline pPolyline, bool bForward, double rArrowSize)
        {
            Polyline GetPolylineArrow = default;
            if (pPolyline is null)
            {
                return GetPolylineArrow;
            }

            try
            {
                var pPLine = pPolyline;
                int nPointCount = pPLine.PointCount;
                if (nPointCount < 2)
                {
                    return GetPolylineArrow;
                }

                // A size of zero or less falls back to one map unit.
                double r = 1d;
                if (rArrowSize > 0d)
                {
                    r = rArrowSize;
                }

                // Picks a segment near the middle: 5 points give index 2, so segment 1 of part 0
                // is used; 2 points give segment 0.
                int halfPointIndex = nPointCount / 2;
                if (halfPointIndex < 1)
                {
                    return GetPolylineArrow;
                }

                // Only the first part is indexed, and the index comes from the total point count.
                // A non-line segment makes pSeg null; that, or an index past part 0, throws and
                // ends in the catch with a null result.
                var pSeg = pPLine.Parts[0][halfPointIndex - 1] as LineSegment;

                var p1 = pSeg.StartPoint;
                var p2 = pSeg.EndPoint;
                // r3 places the arrow around the segment's midpoint, measured from StartPoint
                // along the segment's direction.
                double r3 = pSeg.Length / 2d;

                double a = Math.Sin(pSeg.Angle);
                double cos = Math.Cos(pSeg.Angle);
                var pSegs = new Segment[3];
                var ptColl = new MapPoint[3];
                double x, y, x2 = default, y2 = default, x3, y3;
                // Forward: the base sits r/2 before the midpoint and the tip r/2 after it. The two
                // base corners lie r*0.21 to each side, perpendicular to the segment.
                if (bForward)
                {
                    x = p1.X + cos * (r3 - r / 2d) - a * r * 0.21d;
                    y = p1.Y + a * (r3 - r / 2d) + cos * (r * 0.21d);
                    x2 = p1.X + cos * (r3 + r / 2d);
                    y2 = p1.Y + a * (r3 + r / 2d);
                    x3 = p1.X + cos * (r3 - r / 2d) + a * (r * 0.21d);
                    y3 = p1.Y + a * (r3 - r / 2d) - cos * (r * 0.21d);
                }
                else
                {
                    // Backward: the base corners are listed in the reverse order, and the tip is
                    // 1.5r before the midpoint, one full r behind the base.
                    x = p1.X + cos * (r3 - r / 2d) + a * (r * 0.21d);
                    y = p1.Y + a * (r3 - r / 2d) - cos * (r * 0.21d);
                    x2 = p1.X + cos * (r3 - r * 1.5d);
                    y2 = p1.Y + a * (r3 - r * 1.5d);
                    x3 = p1.X + cos * (r3 - r / 2d) - a * (r * 0.21d);
                    y3 = p1.Y + a * (r3 - r / 2d) + cos * (r * 0.21d);
                }

                ptColl[0] = MapPointBuilderEx.CreateMapPoint(x, y);
                ptColl[1] = MapPointBuilderEx.CreateMapPoint(x2, y2);
                ptColl[2] = MapPointBuilderEx.CreateMapPoint(x3, y3);
                // Repeating the first point closes the triangle as a polyline ring.
                GetPolylineArrow = PolylineBuilderEx.CreatePolyline(new[] { ptColl[0], ptColl[1], ptColl[2], ptColl[0] });
                ptColl[0] = null;
                ptColl[1] = null;
                ptColl[2] = null;
                pSegs[0] = null;
                pSegs[1] = null;
                pSegs[2] = null;
            }
            catch (Exception)
            {
            }

            return GetPolylineArrow;
        }

        public static Geometry GetSymbolGeometry(int nLeft, int nTop, int nWidth, int nHeight, GeometryType nType)
        {
            return null;
        }
        
     
  
   
        public static void DrawPolygonXOR(Polygon pPolygon, Map pMap)
        {
        }

        public static Polyline GetPumpShape(Polyline pPolyline, bool bCircle, double rPumpSize)
        {
           return null;
        }
   
    }
}
