/*
 * Static helpers for ArcGIS Pro CIM symbols and for integer colours. Most copying is done by a
 * JSON round trip (ToJson then FromJson). The size and colour helpers work on such copies, while
 * SetSymbol with a property dictionary and SetSymbolLayer change the objects they are given. The
 * async methods run their CIM work inside QueuedTask.Run, and SetSymbol passes each point-symbol
 * layer through SetSymbolLayer within that same task. Integer colours are read in OLE order (red
 * in the low byte) everywhere except GetCIMColor, which reads ARGB. Further helpers fill colour
 * arrays with random or gradient values and turn a WPF BitmapSource into a GDI+ Bitmap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using System.Windows.Media.Imaging;
using ArcGIS.Core.Internal.CIM;
using ArcGIS.Desktop.Editing;
using ArcGIS.Core.Data;
using System.Drawing;
using ArcGIS.Core.Geometry;
using Microsoft.VisualBasic;
using Obvebex.HaTools;

namespace Obvebex.Common.Core
{
  /// <summary>
  /// Every member is static, so callers use the class without an instance.
  /// </summary>
  public class CHaRenderer : HaSrvReg.CHaBase
  {

    #region "Symbol Utilities"

    /// <summary>
    /// Serialising to JSON and parsing it back gives an independent deep copy, so later SetColor or
    /// SetSize calls leave the source symbol unchanged.
    /// </summary>
    public static CIMPointSymbol CopySimpleMarkerSymbol(CIMPointSymbol pSym)
    {
      return CIMPointSymbol.FromJson(pSym.ToJson());
    }

    /// <summary>
    /// Builds a new marker and copies angle, character index, colour, font, size and both offsets
    /// one by one; any other property keeps the new object's default.
    /// </summary>
    public static CharacterMarkerSymbol CopyCharacterMarkerSymbol(CharacterMarkerSymbol pSym)
    {
      CharacterMarkerSymbol pNewSym = new CharacterMarkerSymbol();

      pNewSym.Angle = pSym.Angle;
      pNewSym.CharacterIndex = pSym.CharacterIndex;
      pNewSym.Color = pSym.Color;
      pNewSym.FontName = pSym.FontName;
      pNewSym.Size = pSym.Size;
      pNewSym.XOffset = pSym.XOffset;
      pNewSym.YOffset = pSym.YOffset;

      return pNewSym;
    }

    /// <summary>
    /// Whatever kind of marker is passed in, the result is a simple circle with no outline that
    /// takes only angle, colour, size and offsets from the source.
    /// </summary>
    public static MarkerSymbol CopyMarkerSymbol(MarkerSymbol pSym)
    {
      SimpleMarkerSymbol pNewSym = new SimpleMarkerSymbol();

      pNewSym.Style = esriSimpleMarkerStyle.esriSMSCircle;
      pNewSym.Outline = false;
      pNewSym.Angle = pSym.Angle;
      pNewSym.Color = pSym.Color;

      pNewSym.Size = pSym.Size;
      pNewSym.XOffset = pSym.XOffset;
      pNewSym.YOffset = pSym.YOffset;

      return pNewSym;
    }

    public static LineSymbol CopyLineSymbol(LineSymbol pSym)
    {
      return null;
    }

    /// <summary>
    /// Same JSON round-trip deep copy as CopySimpleMarkerSymbol, used by SetSymbolColorEx and
    /// SetSymbolSize for line symbols.
    /// </summary>
    public static CIMLineSymbol CopySimpleLineSymbol(CIMLineSymbol pSym)
    {
      return CIMLineSymbol.FromJson(pSym.ToJson());
    }

    public static CIMPolygonSymbol CopySimpleFillSymbol(CIMPolygonSymbol pSym)
    {
      return CIMPolygonSymbol.FromJson(pSym.ToJson());
    }

    /// <summary>
    /// The result is always solid-filled; only colour and outline are taken from the source.
    /// </summary>
    public static SimpleFillSymbol CopyFillSymbol(FillSymbol pSym)
    {
      SimpleFillSymbol pNewSym = new SimpleFillSymbol();

      pNewSym.Color = pSym.Color;
      pNewSym.Style = esriSimpleFillStyle.esriSFSSolid;
      pNewSym.Outline = pSym.Outline;

      return pNewSym;
    }

    /// <summary>
    /// Clones point, line and text symbols by a JSON round trip; any other type, including polygon
    /// symbols, falls through and yields null.
    /// </summary>
    public static async Task<CIMSymbol> CopySymbol(CIMSymbol pOriSym)
    {
      CIMSymbol pCloneSym = null;

      return await QueuedTask.Run(() =>
      {
        if(pOriSym is CIMPointSymbol)
        {
          pCloneSym = CIMPointSymbol.FromJson(((CIMPointSymbol)pOriSym).ToJson());
        }
        else if(pOriSym is CIMLineSymbol)
        {
          pCloneSym = CIMLineSymbol.FromJson(((CIMLineSymbol)pOriSym).ToJson());
        }
        else if(pOriSym is CIMTextSymbol)
        {
          pCloneSym = CIMTextSymbol.FromJson(((CIMTextSymbol)pOriSym).ToJson());
        }

        return pCloneSym;
      });
    }

    /// <summary>
    /// nColor is an OLE colour. For example, 0x0000FF gives R=255, G=0, B=0, a pure red, which is
    /// then built with an alpha argument of 100.
    /// </summary>
    public static CIMSymbol SetSymbolColor(CIMSymbol pSymbol, int nColor)
    {
      System.Drawing.Color pClr = ColorTranslator.FromOle(nColor);
      CIMColor pNewColor = ArcGIS.Desktop.Mapping.ColorFactory.Instance.CreateRGBColor(pClr.R, pClr.G, pClr.B, 100);

      return SetSymbolColorEx(pSymbol, pNewColor);
    }

    /// <summary>
    /// Point, line and polygon symbols are copied before recolouring, so the caller's symbol stays
    /// untouched. Any other type is returned as the same object with no colour change.
    /// </summary>
    public static CIMSymbol SetSymbolColorEx(CIMSymbol pSymbol, CIMColor pColor)
    {
      CIMSymbol pSym;

      if (pSymbol is CIMPointSymbol)
      {
        CIMPointSymbol pNewSym = CopySimpleMarkerSymbol((CIMPointSymbol)pSymbol);
        pNewSym.SetColor(pColor);
        pSym = pNewSym;
      }
      else if (pSymbol is CIMLineSymbol)
      {
        CIMLineSymbol pNewSym = CopySimpleLineSymbol((CIMLineSymbol)pSymbol);
        pNewSym.SetColor(pColor);
        pSym = pNewSym;
      }
      else if (pSymbol is CIMPolygonSymbol)
      {
        CIMPolygonSymbol pNewSym = CopySimpleFillSymbol((CIMPolygonSymbol)pSymbol);
        pNewSym.SetColor(pColor);
        // Polygon outlines get the same colour as the fill, so the edge of the shape does not show
        // in its old colour.
        pNewSym.SetOutlineColor(pColor);
        pSym = pNewSym;
      }
      else
      {
        pSym = pSymbol;
      }

      pSymbol = null;

      return pSym;
    }

    /// <summary>
    /// SetSymbolSize copies only point and line symbols. For other types the original object comes
    /// back, and the SetColor below then recolours the caller's own symbol.
    /// </summary>
    public static async Task<CIMSymbol> SetSymbol(CIMSymbol pSym, double rSize, int nColor)
    {
      CIMSymbol pSymbol = await SetSymbolSize(pSym, rSize);

      System.Drawing.Color pClr = ColorTranslator.FromOle(nColor);
      CIMColor pNewColor = ArcGIS.Desktop.Mapping.ColorFactory.Instance.CreateRGBColor(pClr.R, pClr.G, pClr.B, 100);
      pSymbol.SetColor(pNewColor);

      return pSymbol;
    }

    /// <summary>
    /// Edits the given symbol in place from a property dictionary and returns it. A point symbol is
    /// the exception: with "SimpleMarkerStyle" set, it is rebuilt as a new object. Colour values
    /// must be CIMColor and numbers go through CHaStrHandle.Obj2Dbl, so a wrong value type fails
    /// with a cast exception. Keys that are missing keep the current value.
    /// </summary>
    public static Task<CIMSymbol> SetSymbol(CIMSymbol pSym,Dictionary<string,object> properties)
    {
      return QueuedTask.Run(() => {
        try
        {
                    // Only the point branch reassigns pNewSym. The line and text branches change
                    // pSym itself, which is then returned.
                    CIMSymbol pNewSym = pSym;
                    if (pSym is CIMPointSymbol)
          {
            CIMPointSymbol pPointSymbol = (CIMPointSymbol)pSym;
            // ConstructPointSymbol builds a fresh symbol with the old colour and size but the new
            // marker style. Later settings then apply to this new object, and the old layers and
            // halo are lost.
            if(properties.ContainsKey("SimpleMarkerStyle"))
            {
              pPointSymbol = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructPointSymbol(pPointSymbol.GetColor(), pPointSymbol.GetSize(), (SimpleMarkerStyle)properties["SimpleMarkerStyle"]);
            }

            if (properties.ContainsKey("HaloColor"))
            {
              if (pPointSymbol.HaloSymbol == null)
              {
                // A new halo is a solid fill plus a zero-width stroke, both in the halo colour, so
                // it shows as one flat colour with no visible edge.
                CIMFill pFill = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructSolidFill((CIMColor)properties["HaloColor"]);
                CIMStroke pStroke = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructStroke((CIMColor)properties["HaloColor"], 0);
                CIMPolygonSymbol pNewPolySym = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructPolygonSymbol(pFill, pStroke);
                pPointSymbol.HaloSymbol = pNewPolySym;
              }
              else {
                CIMPolygonSymbol pPointHaloSymbol = pPointSymbol.HaloSymbol;
                pPointHaloSymbol.SetColor((CIMColor)properties["HaloColor"]);
                pPointHaloSymbol.SetOutlineColor((CIMColor)properties["HaloColor"]);
              }
            }

            // When a key is absent the current value is read and written back, so every setter
            // runs whether or not a property was supplied.
            pPointSymbol.HaloSize = CHaStrHandle.Obj2Dbl(properties.ContainsKey("HaloSize") ? properties["HaloSize"] : pPointSymbol.HaloSize);
            // The fallback size is read from pSym, the object passed in. When the style was
            // rebuilt above, this equals the rebuilt symbol's size because it was constructed with
            // that value.
            pPointSymbol.SetSize(CHaStrHandle.Obj2Dbl(properties.ContainsKey("Size") ? properties["Size"] : pSym.GetSize()));
            pPointSymbol.SetAngle(CHaStrHandle.Obj2Dbl(properties.ContainsKey("Angle") ? properties["Angle"] : pPointSymbol.GetAngle()));
            pPointSymbol.SetColor(properties.ContainsKey("Color") ? (CIMColor)properties["Color"] : pSym.GetColor());

            // Each marker layer is replaced by what SetSymbolLayer returns, so layer offsets and
            // outline or fill settings from the same dictionary apply to every layer.
            for (int i = 0; i < pPointSymbol.SymbolLayers.Length; i++)
            {

              pPointSymbol.SymbolLayers[i] = SetSymbolLayer(pPointSymbol.SymbolLayers[i], properties);
            }

            pNewSym = pPointSymbol;
          }
          else if(pSym is CIMLineSymbol)
          {
            CIMLineSymbol pLine = (CIMLineSymbol)pSym;

            // Line symbols read their width from the "Width" key rather than "Size".
            pLine.SetSize(CHaStrHandle.Obj2Dbl(properties.ContainsKey("Width") ? properties["Width"] : pSym.GetSize()));
            pLine.SetColor(properties.ContainsKey("Color") ? (CIMColor)properties["Color"] : pSym.GetColor());
          }
          else if(pSym is CIMTextSymbol)
          {
            CIMTextSymbol pText = (CIMTextSymbol)pSym;

            pText.SetSize(CHaStrHandle.Obj2Dbl(properties.ContainsKey("Size") ? properties["Size"] : pSym.GetSize()));
            pText.SetColor(properties.ContainsKey("Color") ? (CIMColor)properties["Color"] : pSym.GetColor());
            if (properties.ContainsKey("HaloColor"))
            {
              if (pText.HaloSymbol == null)
              {
                CIMFill pFill = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructSolidFill((CIMColor)properties["HaloColor"]);
                CIMStroke pStroke = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructStroke((CIMColor)properties["HaloColor"], 0);
                CIMPolygonSymbol pNewPolySym = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructPolygonSymbol(pFill, pStroke);
                pText.HaloSymbol = pNewPolySym;
              }
              else
              {
                CIMPolygonSymbol pHaloSymbol = pText.HaloSymbol;
                pHaloSymbol.SetColor((CIMColor)properties["HaloColor"]);
                pHaloSymbol.SetOutlineColor((CIMColor)properties["HaloColor"]);
              }
            }
            else {
              // Unlike point symbols, a text symbol loses its halo when "HaloColor" is not
              // supplied.
              pText.HaloSymbol = null;
            }

            pText.HaloSize = CHaStrHandle.Obj2Dbl(properties.ContainsKey("HaloSize") ? properties["HaloSize"] : pText.HaloSize);
          }

          return pNewSym;
        }
        catch (Exception ex)
        {
          throw ex;
        }
      });
    }

    public static Task<CIMSymbol> SetSymbolSize(CIMSymbol pSymbol, double rSize)
    {

      return QueuedTask.Run(() =>
      {
        CIMSymbol pSym;

        if (pSymbol is CIMPointSymbol)
        {
          CIMPointSymbol pNewSym = CopySimpleMarkerSymbol((CIMPointSymbol)pSymbol);
          pNewSym.SetSize(rSize);
          pSym = pNewSym;
        }
        else if (pSymbol is CIMLineSymbol)
        {
          CIMLineSymbol pNewSym = CopySimpleLineSymbol((CIMLineSymbol)pSymbol);
          pNewSym.SetSize(rSize);
          pSym = pNewSym;
        }
        else
        {
          pSym = pSymbol;
        }

        pSymbol = null;

        return pSym;
      });
    }

    /// <summary>
    /// Reads size, offsets, outline colour and width, and fill colour from a vector marker's first
    /// marker graphic. Any other layer type gives an empty dictionary. The keys match those that
    /// SetSymbolLayer reads.
    /// </summary>
    public static async Task<IDictionary<string,object>> SymbolLayerProperties(CIMSymbolLayer symLyr)
    {
      IDictionary<string, object> returnValue = new Dictionary<string, object>();

      return await QueuedTask.Run(() =>
      {
        if (symLyr is CIMVectorMarker)
        {
          CIMVectorMarker vecMarker = (CIMVectorMarker)symLyr;

          returnValue.Add("Size", vecMarker.Size);
          returnValue.Add("OffsetX", vecMarker.OffsetX);
          returnValue.Add("OffsetY", vecMarker.OffsetY);
          // A direct cast is used, so a first marker graphic that is not a polygon symbol throws
          // InvalidCastException. Two solid strokes or two solid fills would make Add throw on the
          // repeated key.
          CIMSymbolLayer[] VecLyrs = ((CIMPolygonSymbol)vecMarker.MarkerGraphics[0].Symbol).SymbolLayers;
          for (int i = 0; i < VecLyrs.Length; i++)
          {
            if (VecLyrs[i] is CIMSolidStroke)
            {
              CIMSolidStroke pStroke = (CIMSolidStroke)VecLyrs[i];
              returnValue.Add("OutlineColor", pStroke.Color);
              returnValue.Add("OutlineWidth", pStroke.Width);
            }
            else if (VecLyrs[i] is CIMSolidFill)
            {
              CIMSolidFill pFill = (CIMSolidFill)VecLyrs[i];
              returnValue.Add("Color", pFill.Color);
            }
          }
        }

        return returnValue;
      });
    }

    /// <summary>
    /// Changes the layer in place and returns it; it does not use QueuedTask itself. It is called
    /// from SetSymbol, which already runs inside one.
    /// </summary>
    public static CIMSymbolLayer SetSymbolLayer(CIMSymbolLayer pOriLyr,Dictionary<string,object> properties)
    {
      CIMSymbolLayer pNewLyr = pOriLyr;
      try
      {
        if (pOriLyr is CIMCharacterMarker)
        {
          CIMCharacterMarker pCharMarker = (CIMCharacterMarker)pOriLyr;

          if(properties.ContainsKey("OffsetX"))
          {
            pCharMarker.OffsetX = CHaStrHandle.Obj2Dbl(properties["OffsetX"]);
          }
          if (properties.ContainsKey("OffsetY"))
          {
            pCharMarker.OffsetY = CHaStrHandle.Obj2Dbl(properties["OffsetY"]);
          }

          CIMPolygonSymbol pCharPoly = pCharMarker.Symbol;
          if(properties.ContainsKey("Color"))
          {
            // Outline colour and width are applied only when "Color" is also present and the
            // polygon's first layer is a solid stroke. If either condition fails, these keys are
            // ignored.
            if(pCharPoly.SymbolLayers.Length > 0 && pCharPoly.SymbolLayers[0] is CIMSolidStroke)
            {
              CIMSolidStroke pStroke = (CIMSolidStroke)pCharPoly.SymbolLayers[0];
              if(properties.ContainsKey("OutlineColor"))
              {
                pStroke.Color = (CIMColor)properties["OutlineColor"];
              }

              if (properties.ContainsKey("OutlineWidth"))
              {
                pStroke.Width = CHaStrHandle.Obj2Dbl(properties["OutlineWidth"]);
              }
            }
          }

          pNewLyr = pCharMarker;
        }
        else if (pOriLyr is CIMVectorMarker)
        {
          CIMVectorMarker pVecMarker = (CIMVectorMarker)pOriLyr;

          if (properties.ContainsKey("OffsetX"))
          {
            pVecMarker.OffsetX = CHaStrHandle.Obj2Dbl(properties["OffsetX"]);
          }
          if (properties.ContainsKey("OffsetY"))
          {
            pVecMarker.OffsetY = CHaStrHandle.Obj2Dbl(properties["OffsetY"]);
          }

          CIMPolygonSymbol pVecSym = pVecMarker.MarkerGraphics[0].Symbol as CIMPolygonSymbol;

          CIMStroke pVecStroke = null;
          CIMFill pVecFill = null;
          // A stroke is built only when both colour and width are given. The fill needs only
          // "VecOutlineFillColor".
          if (properties.ContainsKey("VecOutlineColor") && properties.ContainsKey("VecOutlineWidth"))
          {
            pVecStroke =  ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructStroke((CIMColor)properties["VecOutlineColor"], CHaStrHandle.Obj2Dbl(properties["VecOutlineWidth"]), SimpleLineStyle.Solid);            
          }
          if (properties.ContainsKey("VecOutlineFillColor"))
          {
            pVecFill =  ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructSolidFill((CIMColor)properties["VecOutlineFillColor"]);
          }

          // The new layer array holds the stroke first, then the fill, with whichever of the two
          // was built.
          List<CIMSymbolLayer> pArryLyr = new List<CIMSymbolLayer>();
          if(pVecStroke != null)
          {
            pArryLyr.Add(pVecStroke);
          }
          if (pVecFill != null)
          {
            pArryLyr.Add(pVecFill);
          }

          // Layers are replaced only if something was built and the first marker graphic is a
          // polygon symbol. With no vector keys, the existing layers stay as they are.
          if (pVecSym != null && pArryLyr.Count() > 0)
            pVecSym.SymbolLayers = pArryLyr.ToArray();

          pNewLyr = pVecMarker;
        }

        return pNewLyr;
      }
      catch(Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// Copies the layer references into a new list. The list is separate from the array, but its
    /// elements are the same layer objects held by sym.
    /// </summary>
    public static Task<IList<CIMSymbolLayer>> SymbolLayers(CIMMultiLayerSymbol sym)
    {
      return QueuedTask.Run(() =>
      {
        IList<CIMSymbolLayer> pLyrsArry = new List<CIMSymbolLayer>();
        foreach (CIMSymbolLayer symLyr in sym.SymbolLayers)
        {
          pLyrsArry.Add(symLyr);
        }

        return pLyrsArry;
      });
    }

    /// <summary>
    /// Returns the polygon symbol inside a character marker, or the symbol of a vector marker's
    /// first graphic. Both are the live objects inside the layer. Other layer types give null.
    /// </summary>
    public static async Task<CIMSymbol> LayerSymbol(CIMSymbolLayer symLyr)
    {
      CIMSymbol sym = null;

      return await QueuedTask.Run(() => 
      {
        if (symLyr is CIMCharacterMarker)
        {
          CIMCharacterMarker pChrMarker = (CIMCharacterMarker)symLyr;
          sym = pChrMarker.Symbol;
        }
        else if (symLyr is CIMVectorMarker)
        {
          CIMVectorMarker pVecMarker = (CIMVectorMarker)symLyr;
          sym = pVecMarker.MarkerGraphics[0].Symbol;
        }

        return sym;
      });
    }

    public static async Task<System.Drawing.Bitmap> SymbolPreview(CIMSymbol sym,int width,int height)
    {
      System.Drawing.Bitmap img = null;

      return await QueuedTask.Run(() =>
      {
        
        return img;
      });
    }

    public static bool CreateColorRamp(bool bRandomColor, int nSize, ArcGIS.Core.Internal.CIM.Color[] pColors, int nFromColor, int nToColor)
    {
      return false;
    }

		/// <summary>
		/// Reads nColor as 0xAARRGGBB, unlike GetCIMColor2. For example, 0x0000FF gives blue here
		/// but red there. The alpha byte of nColor is then overridden by the alpha parameter.
		/// </summary>
		public static CIMColor GetCIMColor(int nColor, int alpha = 255)	
		{
			System.Drawing.Color pClr = System.Drawing.Color.FromArgb(nColor);
			CIMColor pNewClr = ArcGIS.Desktop.Mapping.ColorFactory.Instance.CreateColor(pClr);
			pNewClr.Alpha = alpha;
			return pNewClr;
		}

    /// <summary>
    /// OLE-order version of GetCIMColor, matching the colour ints made by UtilRndColors and
    /// UtilRampColors.
    /// </summary>
    public static CIMColor GetCIMColor2(int nColor,int alpha=255)
    {
      System.Drawing.Color pClr = System.Drawing.ColorTranslator.FromOle(nColor);
      CIMColor pNewClr = ArcGIS.Desktop.Mapping.ColorFactory.Instance.CreateColor(pClr);
      pNewClr.Alpha = alpha;
      return pNewClr;
    }

    /// <summary>Colour ramps of the class-break panel; random pastel colours start at IDs_RampPastel.</summary>
    public enum DM_COLORRAMP { IDs_RampFromTo = 0, IDs_RampPastel = 1 }

    /// <summary>
    /// Fills nColor from nStartIdx to the last index, so entries before nStartIdx keep their
    /// values. A start index past the end changes nothing.
    /// </summary>
    public static void UtilRndColors(ref int[] nColor, int nStartIdx)
    {
      var nUb = nColor.Length - 1;   
            
		  int r, g, b, nIdx;
      Random rand = new Random();
		  for (nIdx = nStartIdx; nIdx <= nUb; nIdx++)
		  {
			  // Random.Next(255) returns 0 to 254 for each channel.
			  r = rand.Next(255);     
			  g = rand.Next(255);
			  b = rand.Next(255);
        // Information.RGB packs the channels as r + g*256 + b*65536, which is the OLE order that
        // ColorTranslator.FromOle reads back.
        nColor[nIdx] = Information.RGB(r, g, b);
      }
    }

    /// <summary>
    /// Overwrites every entry of nColor with an even gradient from nFromColor to nToColor, both of
    /// which are OLE colours.
    /// </summary>
    public static void UtilRampColors(ref int[] nColor, int nFromColor, int nToColor)
    {
      // GetGradients divides by steps - 1, so arrays of zero or one element return early to avoid
      // a division by zero.
      if (nColor.Length <= 1) return;

			AlgorithmicColorRamp pNewColorRamp = new AlgorithmicColorRamp();
			
			System.Drawing.Color pStart_clr = ColorTranslator.FromOle(nFromColor);
      System.Drawing.Color pEnd_clr = ColorTranslator.FromOle(nToColor);

      

      System.Drawing.Color[] sChColor = GetGradients(ref nColor, pStart_clr, pEnd_clr, nColor.Length);
    } // func_end UtilRampColors

    /// <summary>
    /// Writes steps colours into nColor as OLE ints and also returns them as Color values. nColor
    /// must hold at least steps entries.
    /// </summary>
    public static System.Drawing.Color[] GetGradients(ref int[] nColor, System.Drawing.Color start, System.Drawing.Color end, int steps)
		{
			System.Drawing.Color[] colors = new System.Drawing.Color[steps];

			int stepA = (end.A - start.A) / (steps - 1);
			int stepR = (end.R - start.R) / (steps - 1);
			int stepG = (end.G - start.G) / (steps - 1);
			int stepB = (end.B - start.B) / (steps - 1);

			for (int i = 0; i < steps; i++)
			{
				// Each channel is start + i*(end-start)/(steps-1) using integer division, so the
				// first and last entries are exact. For example, 0 to 255 over 3 steps gives 0,
				// 127 and 255.
				colors[i] = System.Drawing.Color.FromArgb(start.A + (i * (end.A - start.A) / (steps - 1)),
																 start.R + (i * (end.R - start.R) / (steps - 1)),
																 start.G + (i * (end.G - start.G) / (steps - 1)),
																 start.B + (i * (end.B - start.B) / (steps - 1)));
				nColor[i] = System.Drawing.ColorTranslator.ToOle(colors[i]);
			}

			return colors;
		}

		/// <summary>
		/// Copies the WPF pixels into an unmanaged buffer, wraps it in a GDI+ Bitmap and returns an
		/// independent copy. The buffer is read as 32-bit ARGB, so the source is expected to have
		/// 32 bits per pixel.
		/// </summary>
		public static System.Drawing.Bitmap BitmapSourceToBitmap(BitmapSource srs)
		{
			int width = srs.PixelWidth;
			int height = srs.PixelHeight;
			// Bytes per pixel are rounded up from bits: 32 bits gives 4, so a 10-pixel row gives a
			// stride of 40.
			int stride = width * ((srs.Format.BitsPerPixel + 7) / 8);

			IntPtr ptr = IntPtr.Zero;

			try
			{
				ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(height * stride);
				srs.CopyPixels(new System.Windows.Int32Rect(0, 0, width, height), ptr, height * stride, stride);

				// The wrapping Bitmap only points at ptr. new Bitmap(btm) copies the pixels so the
				// result stays valid after the finally block frees the buffer.
				using (var btm = new System.Drawing.Bitmap(width, height, stride, System.Drawing.Imaging.PixelFormat.Format32bppArgb, ptr))
				{
					return new System.Drawing.Bitmap(btm);
				}
			}
			finally
			{
				// The buffer is freed even if CopyPixels or the Bitmap constructor throws. The
				// check skips the free when allocation itself failed.
				if (ptr != IntPtr.Zero)
					System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
			}
		}

		#endregion
	}
}
