using ArcGIS.Core.CIM;
using System;
using System.Drawing;
using Obvebex.Common;

namespace ZentaRio.HaMapSrv
{
  [Serializable]
  public class CHaContourInfo : CHaBaseInfo
  {
    public string m_sTitle;                   // Title of the contour style for symbol title.
    public string m_sTextField;               // Full alias of the text label fields

    public string m_sFieldTag;                // Specifies the unique field to be used in deciding whether label has approached closely.
    public string m_sFontName;
    public float m_nFontSize;
    public bool m_bFontBold;
    public bool m_bFontItalic;
    public int m_nFontColor;

    public bool m_bUnit;
    public string m_sPrefix;
    public string m_sSurfix;
    public string m_sUnit;

    public int m_nTextPlace;
    public int m_nSrcType;
    public int m_nOutputSrc;
    /// <summary>
    /// In the contour dialog this value is set from the Offset text box after truncating it to an
    /// integer.
    /// </summary>
    public int m_nTime;                       // default to 0
    public bool m_bScaleText;                 // default to false
    public double m_nTextSize;

    public bool m_bShowLabel;                 // show label
    public int m_nLabelField;
    public int m_nLabelPlace;

    public bool m_bApplyDomain;               // default to false

    /// <summary>
    /// When m_bAutoLevel is true these bounds hold the inverted sentinels, not a real range.
    /// </summary>
    public double m_rMaximun;                 // maximum
    public double m_rMinimun;                 // minimum
    public double m_rStep;                    // step

    /// <summary>
    /// Colours are stored as packed ARGB ints, as produced by Color.ToArgb.
    /// </summary>
    public int m_nFromColor;                  // color from
    public int m_nToColor;                    // color to

    public bool m_bRampColor;                 //  Ramp Color

    public int m_nTotalLevels;
    public bool m_bAutoLevel;

    /// <summary>
    /// Despite the m_n prefix this is a double and is parsed as one.
    /// </summary>
    public double m_nLineWidth;
    public double m_rTolerance;               // This value defines the distance that a label must not occur within the specified distance of any other text primitive for the same contour.
    public int m_nDecimal;
    public int m_nResolution;
    public int m_nSmoothType;
    /// <summary>
    /// Passed to GetElemTypeByMapLyrIndex to decide whether pipe-only options are shown.
    /// </summary>
    public int m_nMapLyrIndex;

    public CHaContourInfo() : base()
    {
      Init();
    }

    private bool Init()
    {
      return true;
    }
  };
}
