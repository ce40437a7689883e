/*
 * Holds the state of a link being digitized: an ordered point collection, the IDs of the nodes at
 * its first and latest points, and a flag for whether a first point is still awaited. AddPoint and
 * RemoveLastPoint rebuild the collection through PolylineBuilderEx each time, because
 * ReadOnlyPointCollection cannot be edited in place. GetLine hands back a rebuilt collection once
 * at least two points exist, and ResetClass clears the state for the next link.
 */
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Core;
using ArcGIS.Core.Geometry;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using static Obvebex.HaSrvReg.CHaBase;
using Obvebex.Common.Core.Classes;
using Obvebex.HaSrvReg;

namespace Obvebex.Common.Core
{
  public class CHaDigitizeLink
  {
    public int m_nIDType;
    public string m_sFromID;
    public string m_sToID;
    public bool m_bWaitingForFirstPoint;
    public int m_nFromNodeType;
    public bool m_bDigitizing;
    public int m_nNextNodeIDType;
    public int m_nNextLinkIDType;
    ReadOnlyPointCollection m_pPtCol;
    void InitClass()
    {
      // The current ID type and the next-link ID type both start at 5, while node ID suggestions
      // use type 0.
      m_nIDType = 5;
      m_bWaitingForFirstPoint = true;
      m_bDigitizing = false;
      m_nNextNodeIDType = 0;
      m_nNextLinkIDType = 5;
    }

    public CHaDigitizeLink()
    {
      InitClass();
    }
    void TerminateClass()
    {

      ResetClass();
    }
    /// <summary>
    /// The finalizer goes through TerminateClass to ResetClass, which only clears fields of this
    /// object.
    /// </summary>
    ~CHaDigitizeLink()
    {
      TerminateClass();
    }
    //add point
    public void AddPoint(MapPoint pPt, int nIDType, string sNodeID, bool bReplaceLastPt, int nPointMoType)
    {
      // Any nIDType of 0 or more sets the ID type to 5; a negative value keeps the current one.
      if (nIDType > -1)
      {
        m_nIDType = 5;
      }
      Polyline pline = null;
      if(m_pPtCol == null)
      {
        pline = PolylineBuilderEx.CreatePolyline();
        m_pPtCol = pline.Points;
      }

      // With bReplaceLastPt, the last point is swapped for pPt; on an empty collection no point is
      // added.
      if (bReplaceLastPt && m_pPtCol.Count > 0)
      {
        List<MapPoint> points = m_pPtCol.ToList();
        points[points.Count - 1] = pPt;
        pline = PolylineBuilderEx.CreatePolyline(points, pPt.SpatialReference);
        m_pPtCol = pline.Points;
      }

      if (bReplaceLastPt==false)
      {
        List<MapPoint> points = m_pPtCol.ToList();
        points.Add(pPt);
        pline = PolylineBuilderEx.CreatePolyline(points, pPt.SpatialReference);
        m_pPtCol = pline.Points;
      }

      // The node at the first point becomes the from node. Every later call overwrites the to
      // node, so it ends as the node of the latest point.
      if (m_pPtCol.Count == 1)
      {
        m_sFromID = sNodeID;
        m_nFromNodeType = nPointMoType;
      }
      else
      {
        m_sToID = sNodeID;
      }
      m_bWaitingForFirstPoint = false;
    }
    //删除最后一个顶点
    public void RemoveLastPoint()
    {
      if (m_pPtCol == null)
      {
        return;
      }
      if (m_pPtCol.Count < 1)
      {
        return;
      }
            List<MapPoint> points = m_pPtCol.ToList();
            // The spatial reference is read before the removal, so it is still available when the
            // only remaining point is removed.
            SpatialReference spRef = points[0].SpatialReference;
            points.RemoveAt(points.Count-1);
            Polyline pline = PolylineBuilderEx.CreatePolyline(points, spRef);
            m_pPtCol = pline.Points;
      if (m_pPtCol.Count == 0)
      {
        m_bWaitingForFirstPoint = true;
      }
    }
    //set子类
    public void ResetClass()
    {
      m_sFromID = "";
      m_sToID = "";
      m_pPtCol = null;
      m_bWaitingForFirstPoint = true;
    }
    public void UpdateEvent(MapPoint pPt)
    {
      try
      {
        if (m_pPtCol == null)
        {
          return;
        }
        int nNbrOfPts = 0;
        nNbrOfPts = m_pPtCol.Count;
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.ToString());
      }
    }
    public ReadOnlyPointCollection GetLine()
    {
      ReadOnlyPointCollection returnResult = null;
      if (m_pPtCol == null)
      {
        return returnResult;
      }
      if (m_pPtCol.Count < 2)
      {
        return returnResult;
      }
      List<MapPoint> points = m_pPtCol.ToList();
      SpatialReference spRef = points[0].SpatialReference;
      Polyline pline = PolylineBuilderEx.CreatePolyline(points, spRef);
      returnResult = pline.Points;


      return returnResult;
    }
    public ReadOnlyPointCollection Line2Points(Polyline pPolyline)
    {
      return null;
    }
    public ReadOnlyPointCollection GetRubberBand(MapPoint pPt)
    {
      return null;
    }
    //得到最后一个顶点
    public MapPoint GetLastPoint()
    {
      MapPoint returnResult = null;
      if (m_pPtCol == null)
      {
        return returnResult;
      }
      if (m_pPtCol.Count < 1)
      {
        return returnResult;
      }

      returnResult = m_pPtCol[m_pPtCol.Count - 1];
      return returnResult;
    }
    //得到节点chainage
    public string NextNodeID()
    {
      return CHaMapIDSuggest.GetNextID(true, m_nNextNodeIDType);
    }
    //得到线路名字
    public string NextLinkID()
    {
      // Link IDs always use ID type 5 here, not m_nNextLinkIDType.
      return CHaMapIDSuggest.GetNextID(false, 5);
    }
  }

}
