/*
 * Draws one pressure zone onto a diagram view: a central zone box with elevation, title and
 * summary text, and boundary elements linked to anchor points on its four sides. FillGraph clears
 * the view and then calls DrawBox, which must run first because it sets the page and box sizes,
 * _boxNode and _anchorLists. DrawBox groups the zone's In, Out, Top and Bottom elements into
 * AnchorInfo entries by elevation and in/out flag, and gives each entry one anchor point on the
 * box. DrawElements then passes each entry to DrawDiagramElements (icons per element type) or
 * DrawSchemaElements (text per element), which link the first item to the entry's box anchor.
 * Config must hold boolean SHOW_COLOR and SHOW_ZFLOW entries before drawing, Instance hands out a
 * lazily created shared object, and Reset tears it down.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Obvebex.Common.Core;
using Obvebex.MindFusion.Diagramming.WinForms;
using NorvaTix.HaPZMSrv.MassBalance.Element;
using ZentaRio.HaMapSrv;
using Obvebex.MindFusion.Diagramming;
using Obvebex.MindFusion.Drawing;
using SolidBrush = Obvebex.MindFusion.Drawing.SolidBrush;
using HatchBrush = Obvebex.MindFusion.Drawing.HatchBrush;
namespace NorvaTix.HaPZMSrv.MassBalance
{
    /// <summary>
    /// Mass Balance 관련 Rendering 기능
    /// </summary>
    public class CHaPZMRendering2
    {
        // 그림 기능 : 배경, 왼쪽, 위쪽, 오른쪽, 아래쪽(요소에 대한 레이블도 포함되어 있음)
        private static CHaPZMRendering2 singleton;

        // MindFusion
        private DiagramView _diagramView;
        private Obvebex.MindFusion.Diagramming.ShapeNode _boxNode; // 중간 Zone 박스
        /// <summary>
        /// Read only by CalcBoxRect; DrawBox sizes content as a fixed 90% of the page instead.
        /// </summary>
        private float _contentRatio;                            // 컨텐츠의 가로 세로 비율
        /// <summary>
        /// Box height is this value times box width in both DrawBox and CalcBoxRect, so the box is
        /// always taller than it is wide unless the height cap applies.
        /// </summary>
        private float _boxRatio;                                // 박스 가로, 세로 비율(1.5:1.16)(오출력물 기준)

        // Zone Information
        private string _flowUnit;         // 용량 단위
        private string _velocityUnit;     // 유속 단위
        private string _pressureUnit;     // 압력 단위
        private string _lengthUnit;       // 길이 단위
        private int _symbolHeight;        // 심볼 높이
        private int _symbolWidth;         // 심볼 폭

        // Page 정보
        private int _pageWidth;            // 페이지 폭
        private int _pageHeight;           // 페이지 높이
        /// <summary>
        /// Set by DrawBox to 90% of the page width; the element drawers use the gap between this
        /// and _boxWidth to place elements outside the box.
        /// </summary>
        private float _contentWidth;       // 여백을 제외한 페이지의 폭
        private float _contentHeight;      // 여백을 제외한 페이지의 높이
        /// <summary>
        /// Starts at 80% of the content width and shrinks when the derived height would not fit the
        /// content height.
        /// </summary>
        private float _boxWidth;           // 중간 박스의 폭
        private float _boxHeight;          // 중간 박스의 높이
        
        // 문서 정보
        private float _textPadding;              // 텍스트의 여백
        /// <summary>
        /// Only its Width is read, as the horizontal step taken for each element icon; 26 matches
        /// the width of all five element sizes.
        /// </summary>
        private SizeF _elemSize; // 요소의 폭과 높이
        private Font _boundTextFont; // 경계 레이블 폰트
        private Font _summaryTitleFont; // 요약 제목 폰트
        private Font _summaryContentFont; // 요약 내용 폰트
        /// <summary>
        /// The five element sizes feed both CreateElementNode (icon size) and GetElementSize
        /// (vertical centring on an anchor line).
        /// </summary>
        private SizeF _tankSize;            // 탱크 크기
        private SizeF _reservoirSize;       // 저수지 크기
        private SizeF _pumpSize;            // 펌프 크기
        private SizeF _valveSize;           // 밸브 크기
        private SizeF _pipeSize;            // 파이프 크기

        // 경계 요소 정보
        private IList<AnchorInfo> _anchorLists;

        /// <summary>
        /// 설정 정보
        /// </summary>
        public IDictionary<string, object> Config { get; set; } // 압력대 정보를 생성할 때 참고할 설정 정보

        /// <summary>
        /// 배경 노드
        /// </summary>
        public Obvebex.MindFusion.Diagramming.ShapeNode BackgroundNode { get; set; }

        /// <summary>
        /// 생성자
        /// </summary>
        public CHaPZMRendering2()
        {
            // Init runs once per instance, so the output units are read again only after Reset
            // drops the shared instance and Instance creates a new one.
            Init();
        }

        // 초기화
        private void Init()
        {
            // Both codes start at zero and are filled by reference from GetOutputUnit.
            int nUnit = 0;
            int nFlowUnit = 0;
            CHaMapDBUtl.GetOutputUnit(ref nUnit, ref nFlowUnit);
            // Unit codes up to 4 give feet-based velocity and length labels and any higher code
            // gives metre-based ones; for example 4 gives "ft" and 5 gives "m".
            if (nUnit <= 4)
            {
                _velocityUnit = "ft/s";
                _lengthUnit = "ft";
            }
            else
            {
                _velocityUnit = "m/s";
                _lengthUnit = "m";
            }
            // The flow unit label comes from the same nUnit code, while the pressure label below
            // comes from nFlowUnit.
            _flowUnit = CHaCommonMapUtl.GetFlowUnit(nUnit);
            // A code other than 0, 1 or 2 matches no case and leaves _pressureUnit unassigned.
            switch (nFlowUnit)
            {
                case 0:
                    _pressureUnit = "psi";
                    break;
                case 1:
                    _pressureUnit = "kPa";
                    break;
                case 2:
                    _pressureUnit = "Meter";
                    break;
            }

            // Fixed layout constants; none of them depend on the view size, which is read later in
            // DrawBox.
            _contentRatio = 0.75f;
            _boxRatio = 1.291767f;
            _symbolWidth = 28;
            _symbolHeight = 28;
            _textPadding = 3;
            _elemSize = new SizeF(26, 26);
            _boundTextFont = new Font("Calibri", 10);
            _summaryTitleFont = new Font("Calibri", 14, FontStyle.Bold);
            _summaryContentFont = new Font("Calibri", 10, FontStyle.Bold);
            _tankSize = new SizeF(26, 26);
            _reservoirSize = new SizeF(26, 26);
            // Pump, valve and pipe are shorter than 26, so GetElementSize returns different
            // heights and each icon type is centred on the anchor line by its own half height.
            _pumpSize = new SizeF(26, 18);
            _valveSize = new SizeF(26, 10);
            _pipeSize = new SizeF(26, 13);

        }

        /// <summary>
        /// 그림 리셋
        /// </summary>
        /// <returns></returns>
        public bool Reset()
        {
            // The box node is disposed before the diagram is cleared, and the view passed to the
            // last FillGraph call is disposed too, so the caller must not use that view
            // afterwards.
            if (_boxNode != null)
                _boxNode.Dispose();
            _boxNode = null;
            if (_diagramView != null)
            {
                if (_diagramView.Diagram != null)
                    _diagramView.Diagram.ClearAll();
                _diagramView.Dispose();
            }
            _diagramView = null;
            _diagramView = null;

            // Only the static reference is cleared; the next Instance access builds a fresh object
            // and reruns Init, while any caller still holding this object sees null view and box
            // fields.
            singleton = null;

            return true;
        }
        /// <summary>
        /// 인스턴스
        /// </summary>
        public static CHaPZMRendering2 Instance
        {
            // The shared object is created on first access and again after each Reset.
            get
            {
                if (singleton == null)
                    singleton = new CHaPZMRendering2();
                return singleton;
            }
        }
        /// <summary>
        /// 그림 그리기
        /// </summary>
        /// <param name="diagramView"></param>
        /// <param name="zone"></param>
        /// <param name="infoType"></param>
        /// <returns></returns>
        public bool FillGraph(DiagramView diagramView, PressureZone zone, PZMInfomationType infoType = PZMInfomationType.Diagram)
        {
            // Any exception during drawing, including a missing or non-boolean Config entry, is
            // caught and reported as false; items created before the failure remain in the
            // diagram.
            try
            {
                _diagramView = diagramView;
                // Clearing first removes the previous zone's nodes, so anchor indices and
                // positions built below start from an empty diagram.
                _diagramView.Diagram.ClearAll();
                _diagramView.ZoomFactor = 100;

                // DrawBox must precede DrawElements: it fills _anchorLists, _boxNode and the size
                // fields that DrawElements and its helpers read.
                DrawBox(zone);
                DrawElements(zone, infoType);

                // 그림 맞춤
                _diagramView.Diagram.ResizeToFitItems(0, false);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Lays out the zone box from the view size, groups boundary elements into anchors and
        /// places their anchor points, then writes the elevation labels, title and summary rows
        /// inside and around the box.
        /// </summary>
        private void DrawBox(PressureZone zone)
        {
            // 배경
            _pageWidth = _diagramView.Width;
            // Page size is the view control's current size, so the layout scales with the control
            // at the time of the call.
            _pageHeight = _diagramView.Height;

            // Full-page node that is locked and hidden; it is only exposed through BackgroundNode.
            BackgroundNode = _diagramView.Diagram.Factory.CreateShapeNode(0, 0, _pageWidth, _pageHeight);
            BackgroundNode.Locked = true;
            BackgroundNode.Transparent = false;
            BackgroundNode.Visible = false;

            // 컨텐츠 최대 크기 계산 : 페이지 비율 기준
            _contentHeight = _pageHeight * 0.9f;
            // Content area is 90% of the page in each direction, leaving a 5% margin on every side
            // once the box is centred.
            _contentWidth = _pageWidth * 0.9f;

            // Example: a 1000x800 view gives content 900x720; box width 720 gives height
            // 720*1.291767 ≈ 930.1, which is at least 720, so the height becomes 576 and the width
            // 576/1.291767 ≈ 445.9.
            _boxWidth = _contentWidth * 0.8f;
            _boxHeight = Convert.ToSingle(_boxRatio * _boxWidth);
            // When the ratio-derived height does not fit, height is capped at 80% of content
            // height and width is derived back from the ratio so the box keeps its shape.
            if (_boxHeight >= _contentHeight)
            {
                _boxHeight = _contentHeight * 0.8f;
                _boxWidth = Convert.ToSingle((_contentHeight * 0.8f) / _boxRatio);
            }

            // 박스 위치 계산
            float boxStartX = (_pageWidth - _boxWidth) / 2;
            // The box is centred on the page; with the 1000x800 example and a 445.9x576 box it
            // starts at (277.05, 112).
            float boxStartY = (_pageHeight - _boxHeight) / 2;
            RectangleF boxRect = new RectangleF(boxStartX, boxStartY, _boxWidth, _boxHeight);

            // 중앙 Zone박스
            _boxNode = _diagramView.Diagram.Factory.CreateShapeNode(boxRect);
            // The zone colour is read as an OLE colour value and drawn at alpha 50 in a diagonal
            // hatch over white; without SHOW_COLOR the box is plain white.
            if ((bool)Config["SHOW_COLOR"])
            {
                _boxNode.Brush = new HatchBrush(HatchStyle.DiagonalCross, Color.FromArgb(50, ColorTranslator.FromOle(zone.Color)), Color.White);
            }
            else
            {
                _boxNode.Brush = new SolidBrush(Color.White);
            }
            _boxNode.HandlesStyle = HandlesStyle.HatchHandles3;

            // 중앙 Zone 박스 상, 하한선 설정
            double minElevation = zone.MinElevation;
            double maxElevation = zone.MaxElevation;
            // The range is adjusted so the anchor percentages below never divide by zero: equal
            // min and max pull the minimum to 0, and a zero maximum becomes 1; for example min =
            // max = 0 gives the range 0..1.
            if (zone.MinElevation == zone.MaxElevation)
                minElevation = 0;
            if (zone.MaxElevation == 0)
                maxElevation = 1;
            // Count only newly created top and bottom anchors, so their points can be spread
            // evenly along those edges.
            int topCnt = 0;
            int bottomCnt = 0;

            // Box Node AnchorPattern 설정
            _anchorLists = new List<AnchorInfo>();
            
            // InElements
            foreach (BoundaryElement elem in zone.InElements)
            {
                // Stays true when no anchor created so far shares this element's elevation and
                // in/out flag, in which case a new anchor is added.
                bool isAssigned = true;
                foreach (AnchorInfo anchor in _anchorLists)
                {
                    // In elements are matched and stored on OriginalInOut while the other three
                    // groups use InOut; elevation is compared exactly, so 100.0 and 100.0001 form
                    // separate anchors.
                    if (elem.Elevation == anchor.Elevation && elem.OriginalInOut == anchor.InOut)
                    {
                        anchor.Elements.Add(elem);
                        isAssigned = false;
                        break;
                    }
                }
                if (isAssigned)
                {
                    AnchorInfo newAnchor = null;
                    newAnchor = new AnchorInfo(elem.Elevation, ElementDirection.In, elem.OriginalInOut);
                    newAnchor.Elements.Add(elem);
                    _anchorLists.Add(newAnchor);
                }
            }

            // OutElements
            foreach (BoundaryElement elem in zone.OutElements)
            {
                // The search covers every anchor made so far, including those of earlier sides, so
                // an Out element with the same elevation and flag as an In anchor joins that
                // anchor and is drawn on its side.
                bool isAssigned = true;
                foreach (AnchorInfo anchor in _anchorLists)
                {
                    if (elem.Elevation == anchor.Elevation && elem.InOut == anchor.InOut)
                    {
                        anchor.Elements.Add(elem);
                        isAssigned = false;
                        break;
                    }
                }
                if (isAssigned)
                {
                    AnchorInfo newAnchor = new AnchorInfo(elem.Elevation, ElementDirection.Out, elem.InOut);
                    newAnchor.Elements.Add(elem);
                    _anchorLists.Add(newAnchor);
                }
            }

            // TopElements
            foreach (BoundaryElement elem in zone.TopElements)
            {
                // topCnt rises only when a new top anchor is created, not for elements merged into
                // an existing anchor.
                bool isAssigned = true;
                foreach (AnchorInfo anchor in _anchorLists)
                {
                    if (elem.Elevation == anchor.Elevation && elem.InOut == anchor.InOut)
                    {
                        anchor.Elements.Add(elem);
                        isAssigned = false;
                        break;
                    }
                }
                if (isAssigned)
                {
                    AnchorInfo newAnchor = new AnchorInfo(elem.Elevation, ElementDirection.Top, elem.InOut);
                    newAnchor.Elements.Add(elem);
                    topCnt++;
                    _anchorLists.Add(newAnchor);
                }
            }

            // BottomElements
            foreach (BoundaryElement elem in zone.BottomElements)
            {
                // Bottom elements are grouped last, so they can merge into anchors created by any
                // of the three earlier sides.
                bool isAssigned = true;
                foreach (AnchorInfo anchor in _anchorLists)
                {
                    if (elem.Elevation == anchor.Elevation && elem.InOut == anchor.InOut)
                    {
                        anchor.Elements.Add(elem);
                        isAssigned = false;
                        break;
                    }
                }
                if (isAssigned)
                {
                    AnchorInfo newAnchor = new AnchorInfo(elem.Elevation, ElementDirection.Bottom, elem.InOut);
                    newAnchor.Elements.Add(elem);
                    bottomCnt++;
                    _anchorLists.Add(newAnchor);
                }
            }

            // Anchor를 GUI에 연결
            AnchorPointCollection anchorPoints = new AnchorPointCollection();
            // index numbers anchors in list order; the same number is stored on each AnchorInfo so
            // links can later target the matching point.
            int index = 0;
            int topIndex = 0;
            int bottomIndex = 0;
            foreach (AnchorInfo anchor in _anchorLists)
            {
                AnchorPoint point = null;
                switch (anchor.Direction)
                {
                    case ElementDirection.Bottom:
                        // Anchor coordinates are percentages of the box bounds; with three bottom
                        // anchors their x values are 25, 50 and 75 on the bottom edge (y = 100).
                        point = new AnchorPoint(100f * (bottomIndex + 1) / (bottomCnt + 1), 100, true, true, MarkStyle.Cross);
                        bottomIndex++;
                        break;
                    case ElementDirection.Top:
                        // Top anchors use the same even spread along the top edge (y = 0).
                        point = new AnchorPoint(100f * (topIndex + 1) / (topCnt + 1), 0, true, true, MarkStyle.Cross);
                        topIndex++;
                        break;
                    case ElementDirection.In:
                        // In anchors sit on the left edge with higher elevation nearer the top;
                        // with range 0..200 an elevation of 50 gives 100 - 25 = 75% down, and
                        // elevations outside the range fall outside the box.
                        point = new AnchorPoint(0, Convert.ToSingle(100 - (anchor.Elevation - minElevation) * 100 / (maxElevation - minElevation)), true, true, MarkStyle.Cross);
                        break;
                    case ElementDirection.Out:
                        // Out anchors use the same elevation mapping on the right edge.
                        point = new AnchorPoint(100, Convert.ToSingle(100 - (anchor.Elevation - minElevation) * 100 / (maxElevation - minElevation)), true, true, MarkStyle.Cross);
                        break;
                }
                // Keeps anchor.Index equal to the point's position in anchorPoints, which the
                // drawers read back through AnchorPattern.Points.
                anchor.Index = index++;
                anchorPoints.Add(point);
            }
            _boxNode.AnchorPattern = new AnchorPattern(anchorPoints);

            // 중앙 박스 텍스트
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Far;
            // The rounded maximum is placed with its bottom-right corner at the box's top-left
            // corner; the minimum label below sits with its top-right corner at the box's
            // bottom-left corner.
            string strMax = Math.Round(maxElevation) + " " + _lengthUnit;
            SizeF sizeMax = _diagramView.Diagram.MeasureString(strMax, _boundTextFont, Convert.ToInt32(_boxWidth), format);
            ShapeNode textNodeMax = CreateTextNode(strMax, boxStartX - sizeMax.Width, boxStartY - sizeMax.Height, _boundTextFont, format);
            // Attaching to the box makes the label move with it when the box is dragged.
            textNodeMax.AttachTo(_boxNode, AttachToNode.TopLeft);

            StringFormat format2 = new StringFormat();
            format2.Alignment = StringAlignment.Center;
            format2.LineAlignment = StringAlignment.Near;
            string strMin = Math.Round(minElevation) + " " + _lengthUnit;
            SizeF sizeMin = _diagramView.Diagram.MeasureString(strMin, _boundTextFont, Convert.ToInt32(_boxWidth), format2);
            ShapeNode textNodeMin = CreateTextNode(strMin, boxStartX - sizeMin.Width, boxStartY + _boxHeight, _boundTextFont, format2);
            textNodeMin.AttachTo(_boxNode, AttachToNode.TopLeft);

            // Zone Title
            StringFormat format3 = new StringFormat();
            format3.Alignment = StringAlignment.Center;
            // The title's top is offset from the box top by 30% of the box width, not its height,
            // and it is centred horizontally using its measured width.
            string strTitle = "Zone ID: " + zone.ZoneID;
            SizeF titleSize = _diagramView.Diagram.MeasureString(strTitle, _summaryTitleFont, Convert.ToInt32(_boxWidth), format3);
            var titleTextNode = CreateTextNode(strTitle, boxStartX + (_boxWidth - titleSize.Width) / 2,
                Convert.ToSingle(boxStartY + _boxWidth * 0.3), _summaryTitleFont, format3);
            titleTextNode.AttachTo(_boxNode, AttachToNode.TopLeft);
            titleTextNode.Locked = true;

            // Zone Contents
            var contentStartY = Convert.ToSingle(boxStartY + _boxWidth * 0.3) + 40;
            var line = 0;
            // line 1
            string strDesc = "Description: " + zone.Description;
            // Column 0 places text near the left side of the box and column 1 right-aligns it near
            // the right side.
            CreateContentTextNode(strDesc, line, 0, boxStartX, contentStartY);
            line++;

            // line 2
            if (!String.IsNullOrEmpty(zone.OutTime))
            {
                // Output time and pipe length share row 1 and each appears only when present or
                // positive.
                string strOutTime = "Output Time: " + zone.OutTime;
                CreateContentTextNode(strOutTime, line, 0, boxStartX, contentStartY);
            }

            // line 3
            if (zone.PipeLength > 0)
            {
                string strPipeLength = "Pipe Length: " + zone.PipeLength.ToString("f2") + " " + _lengthUnit;
                CreateContentTextNode(strPipeLength, line, 1, boxStartX, contentStartY);
            }
            // The row counter advances even when both items were skipped, so the later rows keep
            // fixed positions.
            line++;

            // line 4
            if (zone.TotalNodes != 0)
            {
                // Node and link totals are shown only when nonzero.
                string strTotalNodes = "Total Nodes: " + zone.TotalNodes;
                CreateContentTextNode(strTotalNodes, line, 0, boxStartX, contentStartY);
            }
            if (zone.TotalLinks != 0)
            {
                string strTotalLinks = "Total Links: " + zone.TotalLinks;
                CreateContentTextNode(strTotalLinks, line, 1, boxStartX, contentStartY);
            }
            line++;

            // line 5
            string strPosDemand = "Pos. Demand: " + zone.PositiveDemand.ToString("f2");
            // "f2" formats to two decimals, for example 12.345 becomes "12.35"; demand and flow
            // values carry no unit text.
            CreateContentTextNode(strPosDemand, line, 0, boxStartX, contentStartY);
            string strNegDemand = "Neg. Demand: " + zone.NegativeDemand.ToString("f2");
            CreateContentTextNode(strNegDemand, line, 1, boxStartX, contentStartY);
            line++;

            // line 6
            string strInflow = "Inflow: " + zone.Inflow.ToString("f2");
            CreateContentTextNode(strInflow, line, 0, boxStartX, contentStartY);
            string strOutflow = "Outflow: " + zone.Outflow.ToString("f2");
            CreateContentTextNode(strOutflow, line, 1, boxStartX, contentStartY);
            line++;

            // line 7
            string strMinElevation = "Min Elevation: " + zone.MinElevation.ToString("f2");
            // These rows show the zone's raw elevations, not the adjusted range used for anchor
            // placement and the box-corner labels.
            CreateContentTextNode(strMinElevation, line, 0, boxStartX, contentStartY);
            string strMaxElevation = "Max Elevation: " + zone.MaxElevation.ToString("f2");
            CreateContentTextNode(strMaxElevation, line, 1, boxStartX, contentStartY);
            line++;

            // line 8
            if (zone.MinPressure != null)
            {
                // Pressure and head values are nullable and each is printed only when present.
                string strMinPressure = "Min Pressure: " + zone.MinPressure.Value.ToString("f2");
                CreateContentTextNode(strMinPressure, line, 0, boxStartX, contentStartY);
            }
            if (zone.MaxPressure != null)
            {
                string strMaxPressure = "Max Pressure: " + zone.MaxPressure.Value.ToString("f2");
                CreateContentTextNode(strMaxPressure, line, 1, boxStartX, contentStartY);
            }
            line++;

            // line 9
            if (zone.MinHead != null)
            {
                string strMinHead = "Min Head: " + zone.MinHead.Value.ToString("f2");
                CreateContentTextNode(strMinHead, line, 0, boxStartX, contentStartY);
            }
            if (zone.MaxHead != null)
            {
                string strMaxHead = "Max Head: " + zone.MaxHead.Value.ToString("f2");
                CreateContentTextNode(strMaxHead, line, 1, boxStartX, contentStartY);
            }
        }
        /// <summary>
        /// Top and bottom anchors each get a running counter so successive ones are placed further
        /// down the space above or below the box; In and Out anchors get a throwaway -1 counter and
        /// count. An infoType other than Schema or Diagram draws no elements.
        /// </summary>
        private void DrawElements(PressureZone zone, PZMInfomationType infoType = PZMInfomationType.Diagram)
        {
            var horizontalIndex = 0;
            var bottomHorizontalIndex = 0;

            #region 요소를 GUI에 연결
            // These equal topCnt and bottomCnt from DrawBox, because every Top or Bottom anchor
            // was created while grouping its own side.
            int topCount = _anchorLists.Where(e => e.Direction == ElementDirection.Top).Count();
            int bottomCount = _anchorLists.Where(e => e.Direction == ElementDirection.Bottom).Count();
            foreach (AnchorInfo anchorInfo in _anchorLists)
            {
                if (infoType == PZMInfomationType.Schema)
                {
                    if (anchorInfo.Direction == ElementDirection.Top)
                    {
                        DrawSchemaElements(anchorInfo, ref horizontalIndex, topCount);
                    }
                    else if (anchorInfo.Direction == ElementDirection.Bottom)
                    {
                        DrawSchemaElements(anchorInfo, ref bottomHorizontalIndex, bottomCount);
                    }
                    else
                    {
                        // For In and Out anchors the drawers take y from the anchor point and
                        // override the label x, so the -1 values are never used in a position, and
                        // -1 keeps the counter from being incremented.
                        int reset = -1; DrawSchemaElements(anchorInfo, ref reset, -1);
                    }
                }
                else if (infoType == PZMInfomationType.Diagram)
                {
                    if (anchorInfo.Direction == ElementDirection.Top)
                    {
                        DrawDiagramElements(anchorInfo, ref horizontalIndex, topCount);
                    }
                    else if (anchorInfo.Direction == ElementDirection.Bottom)
                    {
                        DrawDiagramElements(anchorInfo, ref bottomHorizontalIndex, bottomCount);
                    }
                    else
                    {
                        int reset = -1; DrawDiagramElements(anchorInfo, ref reset, -1);
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Draws one icon per element type present in the anchor, each followed by a label of the
        /// comma-joined IDs of that type, and links the first icon to the anchor's point on the
        /// box. Returns false for a null or empty anchor and true otherwise, even when filtering
        /// leaves nothing to draw.
        /// </summary>
        private bool DrawDiagramElements(AnchorInfo anchorInfo, ref int horizontalIndex, int horizontalCount)
        {
            bool flag = false;
            if (anchorInfo == null)
                return flag;
            IList<BoundaryElement> elemLists = anchorInfo.Elements;
            if (elemLists == null || elemLists.Count == 0)
                return flag;

            // Box origin is recomputed from the same formula DrawBox used, since only the sizes
            // were stored.
            float boxStartX = (_pageWidth - _boxWidth) / 2;
            float boxStartY = (_pageHeight - _boxHeight) / 2;
            float startX = 0;
            float startY = 0;
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            switch (anchorInfo.Direction)
            {
                case ElementDirection.In:
                    // In elements start left of the box by 20% of the side margin; with content
                    // 900 and box 445.9 that is (454.1 / 2) * 0.2 ≈ 45.4 units left of the box.
                    startX = boxStartX - (_contentWidth - _boxWidth) / 2 * 0.2f;
                    // y is the anchor point's real position: box top plus box height times the
                    // stored percentage.
                    startY = Convert.ToSingle(boxStartY + (_boxNode.Bounds.Height * _boxNode.AnchorPattern.Points[anchorInfo.Index].Y / 100));
                    break;
                case ElementDirection.Out:
                    startX = boxStartX + _boxWidth + (_contentWidth - _boxWidth) / 2 * 0.2f;
                    startY = Convert.ToSingle(boxStartY + (_boxNode.Bounds.Height * _boxNode.AnchorPattern.Points[anchorInfo.Index].Y / 100));
                    break;
                case ElementDirection.Top:
                    // Top anchors start right of the box like Out ones, and their rows split the
                    // space above the box; with boxStartY 112 and two top anchors they sit at y ≈
                    // 37.3 and 74.7.
                    startX = boxStartX + _boxWidth + (_contentWidth - _boxWidth) / 2 * 0.2f;
                    startY = (horizontalIndex + 1) * boxStartY / (horizontalCount + 1);
                    break;
                case ElementDirection.Bottom:
                    // Bottom anchors start left of the box and split an equal-height band below
                    // it.
                    startX = boxStartX - (_contentWidth - _boxWidth) / 2 * 0.2f;
                    startY = boxStartY + _boxHeight + (horizontalIndex + 1) * boxStartY / (horizontalCount + 1);
                    break;
            }

            #region 요소
            int index = 0;

            ShapeNode prevNode = null;
            ShapeNode firstNode = null;
            // Types 0 through 4 are cast to PZMElementType, so icons appear in enum order and an
            // element whose Type is outside 0..4 is never drawn.
            for (int elemType = 0; elemType <= 4; elemType++)
            {
                List<BoundaryElement> tmpElemLists = null;
                // With SHOW_ZFLOW false, zero-flow elements are dropped; if none remain for any
                // type the anchor draws nothing but still advances its counter below.
                if ((bool)Config["SHOW_ZFLOW"])
                    tmpElemLists = elemLists.Where(e => (int)e.Type == elemType).ToList();
                else
                    tmpElemLists = elemLists.Where(e => (int)e.Type == elemType && e.Flow != 0).ToList();
                if (tmpElemLists.Count == 0)
                    continue;

                PointF ptNodes = new PointF(startX, startY);
                // In and Bottom rows grow leftwards, so the cursor moves left by an icon width
                // plus padding before the icon is placed.
                if (anchorInfo.Direction == ElementDirection.In || anchorInfo.Direction == ElementDirection.Bottom)
                {
                    startX -= _elemSize.Width + _textPadding;
                    ptNodes.X = startX;
                }
                // On the side edges the icon is centred on the anchor line by its own height; a
                // valve, 10 high, gets its top at startY - 5.
                if (anchorInfo.Direction == ElementDirection.In || anchorInfo.Direction == ElementDirection.Out)
                {
                    ptNodes.Y = startY - GetElementSize((PZMElementType)elemType).Height / 2;
                }

                ShapeNode node = CreateElementNode((PZMElementType)elemType, ptNodes);
                // Only the first drawn type gets the link and elevation label; later icons are
                // chained by attaching each to the previous label.
                if (index == 0)
                {
                    var fromAnchor = -1;
                    // Anchor 3 is the element's right-middle point and anchor 0 its left-middle
                    // point, so elements left of the box link from their right side and the others
                    // from their left.
                    if (anchorInfo.Direction == ElementDirection.In || anchorInfo.Direction == ElementDirection.Bottom)
                    {
                        fromAnchor = 3;
                    }
                    else
                    {
                        fromAnchor = 0;
                    }

                    DiagramLink link = _diagramView.Diagram.Factory.CreateDiagramLink(node, fromAnchor, _boxNode, anchorInfo.Index);
                    // The link starts at the element and ends at the box, so a head arrow points
                    // into the box for In and a base arrow marks the element end for Out; top and
                    // bottom use the first element's OriginalInOut to choose.
                    if (anchorInfo.Direction == ElementDirection.In)
                    {
                        link.BaseShape = null;
                        link.HeadShape = ArrowHeads.Triangle;
                        link.HeadShapeSize = 12;
                        link.HeadBrush = new SolidBrush(Color.Black);
                    }
                    else if (anchorInfo.Direction == ElementDirection.Out)
                    {
                        link.HeadShape = null;
                        link.BaseShape = ArrowHeads.Triangle;
                        link.BaseShapeSize = 12;
                        link.BaseBrush = new SolidBrush(Color.Black);
                    }
                    else
                    {
                        if (tmpElemLists[0].OriginalInOut == PZMInOut.In)
                        {
                            link.BaseShape = null;
                            link.HeadShape = ArrowHeads.Triangle;
                            link.HeadBrush = new SolidBrush(Color.Black);
                            link.HeadShapeSize = 12;
                        }
                        else
                        {
                            link.HeadShape = null;
                            link.BaseShape = ArrowHeads.Triangle;
                            link.BaseBrush = new SolidBrush(Color.Black);
                            link.BaseShapeSize = 12;
                        }
                    }
                    // Math.Round rounds halves to even, so 123.6 gives "124" and 122.5 gives
                    // "122".
                    string strElevation = Math.Round(anchorInfo.Elevation).ToString();
                    SizeF textSize = _diagramView.Diagram.MeasureString(strElevation, _boundTextFont, _diagramView.Width, format);

                    // Default x spreads top and bottom labels across the box width by the same
                    // counter; the first of two top anchors gets boxStartX + boxWidth / 3.
                    float textNodeX = boxStartX + (horizontalIndex + 1) * _boxWidth / (horizontalCount + 1);
                    float textNodeY = startY - textSize.Height / 2;
                    if (anchorInfo.Direction == ElementDirection.In)
                    {
                        textNodeX = boxStartX + _textPadding;
                    }
                    else if (anchorInfo.Direction == ElementDirection.Out)
                    {
                        textNodeX = boxStartX + _boxWidth - textSize.Width - _textPadding;
                    }
                    else if (anchorInfo.Direction == ElementDirection.Top)
                    {
                        // For top and bottom links the second control point is moved to the
                        // label's x at the icon's middle height, bending the line towards the
                        // label on the box edge; this is skipped when the link has only one
                        // control point.
                        if (link.ControlPoints.Count > 1)
                            link.ControlPoints[1] = new PointF(textNodeX, startY + node.Bounds.Height / 2);
                        textNodeX -= textSize.Width / 2;
                        textNodeY = boxStartY;
                    }
                    else
                    {
                        if (link.ControlPoints.Count > 1)
                            link.ControlPoints[1] = new PointF(textNodeX, startY + node.Bounds.Height / 2);
                        textNodeX -= textSize.Width / 2;
                        textNodeY = boxStartY + _boxHeight - textSize.Height;
                    }

                    ShapeNode textNode = CreateTextNode(strElevation, textNodeX, textNodeY, _boundTextFont, format);
                    textNode.AttachTo(_boxNode, AttachToNode.TopLeft);
                    textNode.Locked = true;

                    if (firstNode == null)
                        firstNode = node;
                }
                else
                {
                    // Later icons are attached to the previous label, so moving the first icon
                    // drags the whole row.
                    node.AttachTo(prevNode, AttachToNode.TopLeft);
                }

                // For In and Bottom the icon width was already subtracted, so only padding is
                // stepped; rightward rows step over the icon and padding.
                if (anchorInfo.Direction == ElementDirection.In || anchorInfo.Direction == ElementDirection.Bottom)
                {
                    startX -= _textPadding;
                }
                else
                {
                    startX = startX + _elemSize.Width + _textPadding;
                }

                StringFormat format2 = new StringFormat();
                format2.Alignment = StringAlignment.Near;
                format2.LineAlignment = StringAlignment.Center;
                string strLabel = string.Empty;
                foreach (BoundaryElement elem in tmpElemLists)
                    strLabel += elem.ID + ", ";
                // tmpElemLists is not empty here, so the string ends in ", " and dropping its last
                // two characters leaves "A, B" rather than "A, B, ".
                strLabel = strLabel.Substring(0, strLabel.Length - 2);

                // Measured with the icon's font and the view width as wrap width, so the label
                // node is sized to its text.
                SizeF labelSize = _diagramView.Diagram.MeasureString(strLabel, node.Font, _diagramView.Width, format2);
                PointF ptLabel = new PointF();
                // Leftward rows right-align the label against the cursor by subtracting its width.
                if (anchorInfo.Direction == ElementDirection.In || anchorInfo.Direction == ElementDirection.Bottom)
                {
                    ptLabel.X = startX - labelSize.Width;
                }
                else
                {
                    ptLabel.X = startX;
                }
                // Side labels are centred by the icon's half height so they line up with it; top
                // and bottom labels use startY unchanged.
                if (anchorInfo.Direction == ElementDirection.In || anchorInfo.Direction == ElementDirection.Out)
                {
                    ptLabel.Y = startY - GetElementSize((PZMElementType)elemType).Height / 2;
                }
                else
                {
                    ptLabel.Y = startY;
                }
                ShapeNode labelNode = _diagramView.Diagram.Factory.CreateShapeNode(ptLabel, labelSize);

                labelNode.Text = strLabel;
                labelNode.Locked = true;
                labelNode.Transparent = true;
                // Attached to its icon, and then kept as prevNode so the next type's icon attaches
                // to it.
                labelNode.AttachTo(node, AttachToNode.BottomRight);
                prevNode = labelNode;

                if (anchorInfo.Direction == ElementDirection.In || anchorInfo.Direction == ElementDirection.Bottom)
                {
                    // Moves the cursor past the label and padding so the next type is drawn beyond
                    // it.
                    startX -= labelSize.Width + _textPadding;
                }
                else
                {
                    startX = startX + labelSize.Width + _textPadding;
                }
                index++;
            }

            if (firstNode != null && prevNode != null && firstNode != prevNode)
                firstNode.AttachTo(firstNode, AttachToNode.BottomRight);

            // 이전 요소와 위치 겹침 방지용
            if (horizontalIndex != -1)
                horizontalIndex++;

            // Reached for any non-empty anchor, including one whose elements were all filtered
            // out.
            flag = true;
            #endregion

            return flag;
        }
        /// <summary>
        /// Schema variant: instead of icons it draws one transparent text node per element showing
        /// its Label and the flow unit, stacked vertically from the start point, with the first
        /// node linked to the anchor's box point and each later node attached to the one before.
        /// </summary>
        private bool DrawSchemaElements(AnchorInfo anchorInfo, ref int horizontalIndex, int horizontalCount)
        {
            bool flag = false;
            if (anchorInfo == null)
                return flag;
            IList<BoundaryElement> elemLists = anchorInfo.Elements;
            if (elemLists == null || elemLists.Count == 0)
                return flag;

            float boxStartX = (_pageWidth - _boxWidth) / 2;
            float boxStartY = (_pageHeight - _boxHeight) / 2;
            float startX = 0;
            float startY = 0;
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            switch (anchorInfo.Direction)
            {
                case ElementDirection.In:
                    startX = boxStartX - (_contentWidth - _boxWidth) / 2 * 0.2f;
                    startY = Convert.ToSingle(boxStartY + (_boxNode.Bounds.Height * _boxNode.AnchorPattern.Points[anchorInfo.Index].Y / 100));
                    break;
                case ElementDirection.Out:
                    startX = boxStartX + _boxWidth + (_contentWidth - _boxWidth) / 2 * 0.2f;
                    startY = Convert.ToSingle(boxStartY + (_boxNode.Bounds.Height * _boxNode.AnchorPattern.Points[anchorInfo.Index].Y / 100));
                    break;
                case ElementDirection.Top:
                    startX = boxStartX + _boxWidth + (_contentWidth - _boxWidth) / 2 * 0.2f;
                    startY = (horizontalIndex + 1) * boxStartY / (horizontalCount + 1);
                    break;
                case ElementDirection.Bottom:
                    startX = boxStartX - (_contentWidth - _boxWidth) / 2 * 0.2f;
                    startY = boxStartY + _boxHeight + (horizontalIndex + 1) * boxStartY / (horizontalCount + 1);
                    break;
            }

            #region 요소
            int index = 0;

            ShapeNode prevNode = null;
            ShapeNode firstNode = null;
            for (int elemType = 0; elemType <= 4; elemType++)
            {
                List<BoundaryElement> tmpElemLists = null;
                if ((bool)Config["SHOW_ZFLOW"])
                    tmpElemLists = elemLists.Where(e => (int)e.Type == elemType).ToList();
                else
                    tmpElemLists = elemLists.Where(e => (int)e.Type == elemType && e.Flow != 0).ToList();
                if (tmpElemLists.Count == 0)
                    continue;

                if (anchorInfo.Direction == ElementDirection.In || anchorInfo.Direction == ElementDirection.Bottom)
                {
                    // No icon is drawn here, yet for In and Bottom the cursor still moves left by
                    // an icon width plus padding once for each element type present.
                    startX -= _elemSize.Width + _textPadding;
                }

                foreach (BoundaryElement elem in tmpElemLists)
                {
                    // Text is the element's Label followed by the flow unit label chosen in Init.
                    string strFlow = elem.Label + " " + _flowUnit;
                    // Measured with the diagram's default font, so the node is sized to that
                    // font's text.
                    SizeF flowSize = _diagramView.Diagram.MeasureString(strFlow, _diagramView.Diagram.Font, _diagramView.Width, format);
                    PointF ptNodes = new PointF(startX, startY);
                    if (anchorInfo.Direction == ElementDirection.In || anchorInfo.Direction == ElementDirection.Bottom)
                    {
                        // Leftward sides right-align each text at the cursor by subtracting its
                        // width.
                        ptNodes.X -= flowSize.Width;
                    }
                    if (anchorInfo.Direction == ElementDirection.In || anchorInfo.Direction == ElementDirection.Out)
                    {
                        // Side entries are centred on the current row's y by half the text height.
                        ptNodes.Y -= flowSize.Height / 2;
                    }
                    ShapeNode node = _diagramView.Diagram.Factory.CreateShapeNode(ptNodes, flowSize);

                    node.Text = strFlow;
                    node.Transparent = true;

                    // Gives the text node the four anchor points that fromAnchor 0 and 3 below
                    // refer to.
                    SetNodeAnchor(node);

                    // index counts across all types, so only the very first text of the anchor is
                    // linked to the box.
                    if (index == 0)
                    {
                        var fromAnchor = -1;
                        if (anchorInfo.Direction == ElementDirection.In || anchorInfo.Direction == ElementDirection.Bottom)
                        {
                            fromAnchor = 3;
                        }
                        else
                        {
                            fromAnchor = 0;
                        }
                        DiagramLink link = _diagramView.Diagram.Factory.CreateDiagramLink(node, fromAnchor, _boxNode, anchorInfo.Index);
                        if (anchorInfo.Direction == ElementDirection.In)
                        {
                            link.BaseShape = null;
                            link.HeadShape = ArrowHeads.Triangle;
                            link.HeadShapeSize = 12;
                            link.HeadBrush = new SolidBrush(Color.Black);
                        }
                        else if (anchorInfo.Direction == ElementDirection.Out)
                        {
                            link.HeadShape = null;
                            link.BaseShape = ArrowHeads.Triangle;
                            link.BaseShapeSize = 12;
                            link.BaseBrush = new SolidBrush(Color.Black);
                        }
                        else
                        {
                            if (tmpElemLists[0].OriginalInOut == PZMInOut.In)
                            {
                                link.BaseShape = null;
                                link.HeadShape = ArrowHeads.Triangle;
                                link.HeadBrush = new SolidBrush(Color.Black);
                                link.HeadShapeSize = 12;
                            }
                            else
                            {
                                link.HeadShape = null;
                                link.BaseShape = ArrowHeads.Triangle;
                                link.BaseBrush = new SolidBrush(Color.Black);
                                link.BaseShapeSize = 12;
                            }
                        }
                        string strElevation = Math.Round(anchorInfo.Elevation).ToString();
                        SizeF textSize = _diagramView.Diagram.MeasureString(strElevation, _boundTextFont, _diagramView.Width, format);

                        float textNodeX = boxStartX + (horizontalIndex + 1) * _boxWidth / (horizontalCount + 1);
                        float textNodeY = startY;
                        if (anchorInfo.Direction == ElementDirection.In)
                        {
                            textNodeX = boxStartX + _textPadding;
                            // Side elevation labels are shifted up by half the text height so they
                            // line up with the first text entry.
                            textNodeY -= flowSize.Height / 2;
                            link.ControlPoints.RemoveAt(1);
                        }
                        else if (anchorInfo.Direction == ElementDirection.Out)
                        {
                            textNodeX = boxStartX + _boxWidth - textSize.Width - _textPadding;
                            textNodeY -= flowSize.Height / 2;
                            link.ControlPoints.RemoveAt(1);
                        }
                        else if (anchorInfo.Direction == ElementDirection.Top)
                        {
                            if (link.ControlPoints.Count > 1)
                                link.ControlPoints[1] = new PointF(textNodeX, startY + node.Bounds.Height / 2);
                            textNodeX -= textSize.Width / 2;
                            textNodeY = boxStartY;
                        }
                        else
                        {
                            if (link.ControlPoints.Count > 1)
                                link.ControlPoints[1] = new PointF(textNodeX, startY + node.Bounds.Height / 2);
                            textNodeX -= textSize.Width / 2;
                            textNodeY = boxStartY + _boxHeight - textSize.Height;
                        }

                        ShapeNode textNode = CreateTextNode(strElevation, textNodeX, textNodeY, _boundTextFont, format);
                        textNode.AttachTo(_boxNode, AttachToNode.TopLeft);
                        textNode.Locked = true;
                    }
                    else
                    {
                        // Each later text is attached to the previous one, so the stacked column
                        // moves together.
                        node.AttachTo(prevNode, AttachToNode.BottomRight);
                    }

                    // Rows stack downward; with text height 15 and padding 3 the entries sit at
                    // offsets 0, 18, 36 from the first row.
                    startY += flowSize.Height + _textPadding;

                    if (firstNode == null)
                        firstNode = node;
                    prevNode = node;

                    index++;
                }
            }

            // Attaching the first node to the last closes the attachment chain for multi-entry
            // columns.
            if (firstNode != null && prevNode != null && firstNode != prevNode)
                firstNode.AttachTo(prevNode, AttachToNode.BottomRight);

            // 이전 요소와 위치 겹침 방지용
            if (horizontalIndex != -1)
                horizontalIndex++;

            flag = true;
            #endregion

            return flag;
        }
        /// <summary>
        /// Places one summary text in a two-column grid inside the box: column 0 starts 10% of the
        /// box width from the left edge, and any other column ends 10% from the right edge. Row y
        /// is start + (measured height + 1.5) * line, so with height 16 row 3 sits 52.5 below the
        /// start; rows line up only when texts measure the same height.
        /// </summary>
        private ShapeNode CreateContentTextNode(string text, int line, int column, float boxStartX, float summaryYStart)
        {
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Far;
            format.LineAlignment = StringAlignment.Near;
            var summarySize = _diagramView.Diagram.MeasureString(text, _summaryContentFont, _diagramView.Width, format);
            float lineSpacing = 1.5f;
            float x = 0f;
            if (column == 0)
                x = Convert.ToSingle(boxStartX + _boxWidth * 0.1);
            else
                x = Convert.ToSingle(boxStartX + _boxWidth - _boxWidth * 0.1 - summarySize.Width);
            float y = summaryYStart + (summarySize.Height + lineSpacing) * line;
            var node = CreateTextNode(text, x, y, _summaryContentFont, format);
            node.Locked = true;
            node.AttachTo(_boxNode, AttachToNode.TopLeft);
            return node;
        }

        /// <summary>
        /// Creates a transparent node sized exactly to the measured text at (x, y), wrapping at the
        /// view width; callers position it by its top-left corner.
        /// </summary>
        private ShapeNode CreateTextNode(string text, float x, float y, Font font, StringFormat format)
        {
            SizeF size = _diagramView.Diagram.MeasureString(text, font, _diagramView.Width, format);
            PointF pt = new PointF(x, y);
            ShapeNode node = _diagramView.Diagram.Factory.CreateShapeNode(pt, size);

            node.Transparent = true;
            node.Text = text;
            node.Font = font;
            return node;
        }

        #region 보조 기능
        /// <summary>
        /// Computes a box rectangle by another rule: content keeps a fixed 0.75 ratio taken from
        /// the page's width or height, and the box height may fill the full content height. It also
        /// sets the page, content and box fields, creates a locked full-page node as a side effect,
        /// and returns null if anything throws.
        /// </summary>
        private RectangleF? CalcBoxRect()
        {
            try
            {
                // 배경
                _pageWidth = _diagramView.Width;
                _pageHeight = _diagramView.Height;

                // 컨텐츠 최대 크기 계산 : 페이지 비율 기준
                if (_pageHeight / _pageWidth > _contentRatio)
                {
                    _contentWidth = _pageWidth * 0.9f;
                    _contentHeight = _contentWidth / _contentRatio;
                }
                else
                {
                    _contentHeight = _pageHeight * 0.9f;
                    _contentWidth = _contentHeight * _contentRatio;
                }

                // 박스 크기 계산 : 컨텐츠의 폭과 높이 기준
                _boxWidth = _contentWidth * 0.8f;
                _boxHeight = Convert.ToSingle(_boxRatio * _boxWidth);
                // When capped, the box takes the whole content height rather than the 80% used by
                // DrawBox.
                if (_boxHeight >= _contentHeight)
                {
                    _boxHeight = _contentHeight;
                    _boxWidth = Convert.ToSingle(_contentHeight / _boxRatio);
                }

                // 박스 위치 계산
                float boxStartX = (_pageWidth - _boxWidth) / 2;
                float boxStartY = (_pageHeight - _boxHeight) / 2;

                // 배경
                ShapeNode tmp = _diagramView.Diagram.Factory.CreateShapeNode(0, 0, _pageWidth, _pageHeight);
                tmp.Locked = true;

                // 박스
                RectangleF boxRect = new RectangleF(boxStartX, boxStartY, _boxWidth, _boxHeight);

                return boxRect;
            }
            catch
            {
                return null;
            }
        }
        private Obvebex.MindFusion.Diagramming.Shape GetTankShape()
        {
            // Each element shape gets the same text area, spanning -400..400 across and -150..0
            // down in the shape's 0–100 template space, so node text is drawn above the icon and
            // far wider than it.
            Obvebex.MindFusion.Diagramming.Shape tankShape = Obvebex.MindFusion.Diagramming.Shape.FromId("Cylinder");
            tankShape.TextArea = new ElementTemplate[] { new LineTemplate(-400, -150, 400, -150), new LineTemplate(400, -150, 400, 0), new LineTemplate(400, 0, -400, 0), new LineTemplate(-400, 0, -400, -150) };
            return tankShape;
        }
        private Obvebex.MindFusion.Diagramming.Shape GetReservoirShape()
        {
            Obvebex.MindFusion.Diagramming.Shape reservoirShape = Obvebex.MindFusion.Diagramming.Shape.FromId("DividedEvent");
            reservoirShape.TextArea = new ElementTemplate[] { new LineTemplate(-400, -150, 400, -150), new LineTemplate(400, -150, 400, 0), new LineTemplate(400, 0, -400, 0), new LineTemplate(-400, 0, -400, -150) };
            return reservoirShape;
        }
        private Obvebex.MindFusion.Diagramming.Shape GetPumpShape()
        {
            // Pump outline: an arc over the left two-thirds of the bounds plus a line path forming
            // an outlet along the top right.
            Obvebex.MindFusion.Diagramming.Shape pumpShape = new Shape(new ElementTemplate[] { new ArcTemplate(0, 0, 66, 100, 0, 270),  new LineTemplate(33, 0, 100, 0), new LineTemplate(100, 0, 100, 50), new LineTemplate(100, 50, 66, 50) }, FillMode.Winding, "Pump");
            pumpShape.TextArea = new ElementTemplate[] { new LineTemplate(-400, -150, 400, -150), new LineTemplate(400, -150, 400, 0), new LineTemplate(400, 0, -400, 0), new LineTemplate(-400, 0, -400, -150) };
            return pumpShape;
        }
        private Obvebex.MindFusion.Diagramming.Shape GetValveShape()
        {
            // Valve outline: two diagonals joined by vertical sides form a bow-tie; the second
            // template array adds a stem and a cross bar at the top.
            Obvebex.MindFusion.Diagramming.Shape valveShape = new Shape(new ElementTemplate[] { new LineTemplate(0, 0, 100, 100), new LineTemplate(100, 100, 100, 0), new LineTemplate(100, 0, 0, 100), new LineTemplate(0, 100, 0, 0) }, new ElementTemplate[] { new LineTemplate(50, 50, 50, 0), new LineTemplate(30, 0, 70, 0) }, null, FillMode.Winding, "Valve");
            valveShape.TextArea = new ElementTemplate[] { new LineTemplate(-400, -150, 400, -150), new LineTemplate(400, -150, 400, 0), new LineTemplate(400, 0, -400, 0), new LineTemplate(-400, 0, -400, -150) };
            return valveShape;
        }
        private Obvebex.MindFusion.Diagramming.Shape GetPipeShape()
        {
            Obvebex.MindFusion.Diagramming.Shape pipeShape = Obvebex.MindFusion.Diagramming.Shape.FromId("DirectAccessStorage");
            pipeShape.TextArea = new ElementTemplate[] { new LineTemplate(-400, -150, 400, -150), new LineTemplate(400, -150, 400, 0), new LineTemplate(400, 0, -400, 0), new LineTemplate(-400, 0, -400, -150) };
            return pipeShape;
        }
        /// <summary>
        /// Builds the icon node for one element type with its shape, size and fill colour. A type
        /// outside the five cases leaves node null, so the next property assignment throws.
        /// </summary>
        private ShapeNode CreateElementNode(PZMElementType elemType, PointF point)
        {
            Obvebex.MindFusion.Diagramming.Shape shape = null;
            ShapeNode node = null;
            switch (elemType)
            {
                case PZMElementType.Tank:
                    shape = GetTankShape();
                    node = _diagramView.Diagram.Factory.CreateShapeNode(point, _tankSize, shape);
                    node.Brush = new SolidBrush(Color.Cyan);
                    break;
                case PZMElementType.Reservior:
                    shape = GetReservoirShape();
                    node = _diagramView.Diagram.Factory.CreateShapeNode(point, _reservoirSize, shape);
                    node.Brush = new SolidBrush(Color.Cyan);
                    break;
                case PZMElementType.Pump:
                    shape = GetPumpShape();
                    node = _diagramView.Diagram.Factory.CreateShapeNode(point, _pumpSize, shape);
                    node.Brush = new SolidBrush(Color.Magenta);
                    break;
                case PZMElementType.Valve:
                    shape = GetValveShape();
                    node = _diagramView.Diagram.Factory.CreateShapeNode(point, _valveSize, shape);
                    node.Brush = new SolidBrush(Color.Yellow);
                    break;
                case PZMElementType.Pipe:
                    shape = GetPipeShape();
                    node = _diagramView.Diagram.Factory.CreateShapeNode(point, _pipeSize, shape);
                    node.Brush = new SolidBrush(Color.Blue);
                    break;
            }
            // Only the move handle is enabled, so users can drag icons but not resize them.
            node.HandlesStyle = HandlesStyle.HatchHandles3;
            node.EnabledHandles = AdjustmentHandles.Move;

            AnchorPoint[] anchors = new AnchorPoint[4];
            // The pump's left anchor sits half a width outside its left edge; the other types use
            // the left-middle point.
            if (elemType == PZMElementType.Pump)
            {
                anchors[0] = new AnchorPoint(-50, 50, true, true, MarkStyle.Cross);
            }
            else
            {
                anchors[0] = new AnchorPoint(0, 50, true, true, MarkStyle.Cross);
            }
            // Indices 1 and 2 are the top-middle and bottom-middle points and index 3 the
            // right-middle point; the drawers connect links through indices 0 and 3.
            anchors[1] = new AnchorPoint(50, 0, true, true, MarkStyle.Cross);
            anchors[2] = new AnchorPoint(50, 100, true, true, MarkStyle.Cross);
            anchors[3] = new AnchorPoint(100, 50, true, true, MarkStyle.Cross);
            node.AnchorPattern = new AnchorPattern(anchors);
            return node;
        }
        /// <summary>
        /// Returns the icon size for a type; an unmatched type returns an empty size, which makes
        /// the vertical centring offset zero.
        /// </summary>
        private SizeF GetElementSize(PZMElementType elemType)
        {
            SizeF sizeF = new SizeF();
            switch (elemType)
            {
                case PZMElementType.Tank:
                    sizeF = _tankSize;
                    break;
                case PZMElementType.Reservior:
                    sizeF = _reservoirSize;
                    break;
                case PZMElementType.Pump:
                    sizeF = _pumpSize;
                    break;
                case PZMElementType.Valve:
                    sizeF = _valveSize;
                    break;
                case PZMElementType.Pipe:
                    sizeF = _pipeSize;
                    break;
            }
            return sizeF;
        }
        /// <summary>
        /// Same four-point pattern as CreateElementNode without the pump offset, so text nodes
        /// accept links on indices 0 and 3.
        /// </summary>
        private void SetNodeAnchor(ShapeNode node)
        {
            AnchorPoint[] anchors = new AnchorPoint[4];
            anchors[0] = new AnchorPoint(0, 50, true, true, MarkStyle.Cross);
            anchors[1] = new AnchorPoint(50, 0, true, true, MarkStyle.Cross);
            anchors[2] = new AnchorPoint(50, 100, true, true, MarkStyle.Cross);
            anchors[3] = new AnchorPoint(100, 50, true, true, MarkStyle.Cross);
            node.AnchorPattern = new AnchorPattern(anchors);
        }
        #endregion
    }
}
