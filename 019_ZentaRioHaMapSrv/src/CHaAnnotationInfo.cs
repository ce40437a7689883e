using Obvebex.Common;
using System;

namespace ZentaRio.HaMapSrv
{
  [Serializable]
  public class CHaAnnotationInfo : CHaBaseInfo
  {
    /// <summary>
    /// Holds the annotation field text kept together with the base info fields.
    /// </summary>
    public string m_sAnnoField; // Full alias of the annotation fields

    public CHaAnnotationInfo()
    {
    }
  };
}
