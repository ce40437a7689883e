/*
 * Provides static CIM symbol helpers, including color setting and filling a color array with
 * random RGB values. SetSymbolColor turns an OLE color integer into an opaque CIM RGB color and
 * hands it to SetSymbolColorEx, which sets the color on the symbol it is given and returns that
 * same object. UtilRndColors fills an integer color array in place from a chosen start index.
 */
using System.Windows.Forms;
using ArcGIS.Core.CIM;
using System;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Core.Geometry;
using ArcGIS.Core.Data;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json;
using Obvebex.Common.Interfaces;
using System.Net.Http;
using System.Net.Http.Headers;
using Obvebex.Common.Core.Properties;
using Obvebex.HaTools;
using Obvebex.HaSrvReg;
using ArcGIS.Core.Data.Exceptions;
using ArcGIS.Core.Data.UtilityNetwork;
using RBush;
using ArcGIS.Desktop.Editing;
using Obvebex.Common.ProUI;
using Obvebex.Common;
using System.Drawing;
using ArcGIS.Core.Data.DDL;
using Obvebex.DataAccess;

namespace Obvebex.Common.Core
{
    public class mdlHaRenderer : CHaBase
    {
public static CIMMarker CopySimpleMarkerSymbol(CIMMarker pSym)
        {
            return null;
        }

        public static CIMCharacterMarker CopyCharacterMarkerSymbol(CIMCharacterMarker pSym)
        {
           return null;
        }

        public static CIMSymbol CopyMarkerSymbol(CIMSymbol pSym)
        {
          return null;
        }

        public static CIMSymbol CopySimpleLineSymbol(CIMSymbol pSym)
        {
           return null;
        }

        public static CIMSymbol CopySimpleFillSymbol(CIMSymbol pSym)
        {
         return null;
        }

        public static CIMSymbol CopyFillSymbol(CIMSymbol pSym)
        {
           return null;
        }

        public static CIMSymbol CopyArrowMarkerSymbol(CIMSymbol pSym)
        {
          return null;
        }

        /// <summary>
        /// OLE colors pack red in the low byte, so 255 becomes pure red; the alpha of 100 makes the
        /// color fully opaque.
        /// </summary>
        public static CIMSymbol SetSymbolColor(CIMSymbol pSymbol, int nColor)
        {
            Color pC = ColorTranslator.FromOle(nColor);
            var pColor = CIMColor.CreateRGBColor(pC.R, pC.G, pC.B, 100d);
              return SetSymbolColorEx(pSymbol.MakeSymbolReference().Symbol, pColor);
        }

      

        /// <summary>
        /// Changes pSymbol in place and returns the same reference, so callers that hold the symbol
        /// see the new color.
        /// </summary>
        public static CIMSymbol SetSymbolColorEx(CIMSymbol pSymbol, CIMColor pColor)
        {
            pSymbol.SetColor(pColor);
            return pSymbol;
        }

        public static CIMSymbol SetSymbolSize(CIMSymbol pSymbol, double rSize)
        {

            return null;
        }

        public static CIMClassBreaksRenderer InitCBRenderer(FeatureClass pFeatureClass, CIMSymbol pDefaultSym)
        {
         
            return null;
        }

        public static bool CreateColorRamp(bool bRandomColor, int nSize, CIMColor[] pColors, int nFromColor, int nToColor)
        {
            return false;
        }

        /// <summary>
        /// Entries before nStartIdx keep their values; a start index past the end changes nothing.
        /// Each call seeds a new Random.
        /// </summary>
        public static void UtilRndColors(ref int[] nColor, int nStartIdx)
        {
            int i;
            var rand = new Random();
            int nMaxIdx = nColor.Length - 1;
            int r, g, b;
            for (i = nStartIdx; i <= nMaxIdx; i++)
            {
                // Next(255) returns 0 to 254, so a channel never reaches 255.
                r = rand.Next(255);
                g = rand.Next(255);
                b = rand.Next(255);
                // RGB packs the channels as r + g*256 + b*65536, the same OLE order that
                // SetSymbolColor reads.
                nColor[i] = Information.RGB(r, g, b);
            }
        }

        public static void UtilRampColors(ref int[] nColor, int nFromColor, int nToColor)
        {

        }

        public static CIMSymbol GetFeatureSymbol(Feature pFeat, CIMRenderer pRend)
        {
            return null;
        }
    }
}
