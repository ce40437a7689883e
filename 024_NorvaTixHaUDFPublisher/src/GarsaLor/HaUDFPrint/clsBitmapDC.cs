/*
 * Calls GDI functions through CHaWinAPI to create a bitmap that matches a device context and to
 * copy a rectangle of pixels from a device context into a bitmap.
 */
using System;
using Obvebex.HaTools;

namespace GarsaLor.HaUDFPrint
{
    internal class clsBitmapDC
    {
        /// <summary>
        /// The standard GDI raster operation that copies source pixels unchanged; pass it to
        /// PasteBitmap as RasterOperation.
        /// </summary>
        public const int SRCCOPY = 0x00CC0020;   
        /// <summary>
        /// The bitmap is made compatible with CompatibleDC at Width x Height; the temporary DC is
        /// deleted before return, and releasing the bitmap handle is the caller's job.
        /// </summary>
        public IntPtr CreateBitmapInMemory(int Width, int Height, IntPtr CompatibleDC)
        {
            
            IntPtr newDC = CHaWinAPI.CreateCompatibleDC(CompatibleDC);
            IntPtr mBmp;
            mBmp = CHaWinAPI.CreateCompatibleBitmap(CompatibleDC, Width, Height);
            CHaWinAPI.DeleteDC(newDC);
            return mBmp;
        }

        /// <summary>
        /// Selects Hdcdestination into a temporary DC that matches HDCSource. It copies SourceWidth
        /// x SourceHeight pixels from (SourceLeft, SourceTop) of the source to (DestinationLeft,
        /// DestinationTop), then restores the old selection and writes the handle taken back out
        /// into Hdcdestination. RasterOperation is cast to int.
        /// </summary>
        public bool PasteBitmap(ref IntPtr Hdcdestination, int DestinationLeft, int DestinationTop, IntPtr HDCSource, int SourceLeft, int SourceTop, int SourceWidth, int SourceHeight, double RasterOperation)
        {
            IntPtr hbmOld;
            IntPtr newDC = CHaWinAPI.CreateCompatibleDC(HDCSource);
            hbmOld = CHaWinAPI.SelectObject(newDC, Hdcdestination);
            bool BitBlt = CHaWinAPI.BitBlt(newDC, DestinationLeft, DestinationTop, SourceWidth, SourceHeight, HDCSource, SourceLeft, SourceTop, (int)RasterOperation);
            Hdcdestination = CHaWinAPI.SelectObject(newDC, hbmOld);
            CHaWinAPI.DeleteDC(newDC);
            return BitBlt;
        }
    }
}
