using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using NorvaTix.HaPZMSrv.MassBalance.Element;
using ZentaRio.HaMapSrv;
using Obvebex.Common;
using Obvebex.Common.Core;


namespace NorvaTix.HaPZMSrv.MassBalance
{
    public class CHaPZMRendering
    {
        public CHaPZMRendering()
        {
            Init();
        }

        private static CHaPZMRendering singleton = null;

        public static CHaPZMRendering Instance
        {
            get
            {
                if (singleton == null)
                {
                    singleton = new CHaPZMRendering();
                }
                return singleton;
            }
        }

        /// <summary>
        /// picture box which used to draw the pzm
        /// </summary>
        public System.Windows.Forms.PictureBox Page { get; set; }

        /// <summary>
        /// config for rendering. it include the followings.
        /// 1) SHOW_COLOR show the color of the zone
        /// 2) SHOW_ZFLOW show 0 flow node and link
        /// </summary>
        public System.Collections.Generic.IDictionary<string, Object> Config { get; set; }

        /// <summary>
        /// draw the graph of zone into device context Graphics
        /// </summary>
        /// <param name="g">the device context to draw on</param>
        /// <param name="zone">draw which zone</param>
        public void FillGraph( System.Drawing.Graphics g, PressureZone zone, bool bShowSymbol=true )
        {
            DrawBox( g, zone);
            DrawSummary(g, zone);
            DrawElements(g, zone,bShowSymbol);
        }
        private void Init()
        {
            int unit = 0;
            int fotmat = 0;
            CHaMapDBUtl.GetOutputUnit(ref unit, ref fotmat);
            if ((unit >= 0) && (unit <= 4))
            {
                m_velocityUnit = "ft/s";
                m_lengthUnit = "ft";
            }
            else//SI
            {
                m_velocityUnit = "m/s";
                m_lengthUnit = "m";
            }
            m_flowUnit = CHaCommonMapUtl.GetFlowUnit(unit);
            switch (fotmat)
            {

                case 0:
                    m_pressureUnit = "psi";
                    break;
                case 1:
                    m_pressureUnit = "kPa";
                    break;
                case 2:
                    m_pressureUnit = "Meter";
                    break;
            }
            m_symbolWidth = m_symbolSize;
            m_symbolHeight = m_symbolSize;
        }

        public static void Reset()
        {
            singleton = null;
        }

        private void DrawBox(Graphics g, PressureZone zone)
        {
            m_pageWidth = this.Page.Width;
            m_pageHeight = this.Page.Height;

            // The page's width/height ratio is compared with m_contentRatio in floating point. A
            // page narrower than 3:4, such as 600x1000, gives 0.6, so the width limits the content.
            if ((float)m_pageWidth / m_pageHeight < m_contentRatio)
            {
                // The content is 90% of the limiting page side, and the other side comes from
                // m_contentRatio (width/height = 0.75). For an 800 px wide page, the content is
                // 720 wide and 960 high.
                m_contentWidth = m_pageWidth * 0.9F;
                m_contentHeight = m_contentWidth / m_contentRatio;
            }
            else
            {
                // On a landscape or square page the height limits the content. For a page
                // 1000x700, the content is 630 high and 472.5 wide.
                m_contentHeight = m_pageHeight * 0.9F;
                m_contentWidth = m_contentHeight * m_contentRatio;
            }
            // The box takes 80% of the content width, and its height is m_boxRatio (about 1.29)
            // times that width. For a content width of 472.5, the box is 378 wide and about 488
            // high.
            m_boxWidth = m_contentWidth * 0.8F;
            m_boxHeight = System.Convert.ToSingle(m_boxRatio * m_boxWidth);
            // If the box would be taller than the content area, the height is clamped to it and
            // the width shrinks to keep the same box ratio.
            if (m_boxHeight >= m_contentHeight)
            {
                m_boxHeight = m_contentHeight;
                m_boxWidth = System.Convert.ToSingle(m_contentHeight / m_boxRatio);
            }
            // The box is centred on the whole page, not on the content area. DrawSummary and
            // DrawElements compute L and T again from the same fields, so DrawBox must run first
            // in every paint.
            float L = (m_pageWidth - m_boxWidth) / 2;
            float T = (m_pageHeight - m_boxHeight) / 2;
            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, 2);
            // The zone colour is an OLE colour value. It gets alpha 128 so the white hatch
            // background shows through it.
            System.Drawing.Drawing2D.HatchBrush ht = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.DiagonalCross, System.Drawing.Color.FromArgb(128, System.Drawing.ColorTranslator.FromOle(zone.Color)), System.Drawing.Color.White);
            // Config must hold a bool under SHOW_COLOR. A missing key throws, and a value of
            // another type fails the cast.
            if ((bool)Config["SHOW_COLOR"])
            {
                g.FillRectangle(ht, L, T, m_boxWidth, m_boxHeight);
            }
            g.DrawRectangle(pen, L, T, m_boxWidth, m_boxHeight);
            //调整最大和最小标高的值
            double minZ = zone.MinElevation;
            double maxZ = zone.MaxElevation;
            // When a zone has a single elevation, the lower label reads 0 so that the two bounds
            // still differ. Only the local copy changes here; DrawElements uses a local lower
            // bound of 0 for the same case.
            if (zone.MinElevation == zone.MaxElevation)
            {
                minZ = 0;
            }
            System.Drawing.StringFormat sf = new System.Drawing.StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Far;
            // Both bound labels are centred on x = L, the box's left edge. The max label sits
            // above the top edge and the min label sits below the bottom edge.
            g.DrawString(maxZ.ToString() + " " + m_lengthUnit, m_boundTextFont2, m_textBrush, System.Convert.ToSingle(L), System.Convert.ToSingle(T - m_textPadding), sf);
            System.Drawing.StringFormat sf1 = new System.Drawing.StringFormat();
            sf1.Alignment = StringAlignment.Center;
            sf1.LineAlignment = StringAlignment.Near;
            g.DrawString(minZ.ToString() + " " + m_lengthUnit, m_boundTextFont2, m_textBrush, System.Convert.ToSingle(L), System.Convert.ToSingle(T + m_boxHeight + m_textPadding), sf1);
        }

        private void DrawSummary(Graphics g, PressureZone zone)
        {
            // The box position is recomputed from the fields set by DrawBox, so this method relies
            // on DrawBox having run for the same page size.
            double L = (m_pageWidth - m_boxWidth) / 2;
            double T = (m_pageHeight - m_boxHeight) / 2;
            System.Drawing.StringFormat sf = new System.Drawing.StringFormat();
            sf.Alignment = StringAlignment.Center;
            string title1 = "Zone ID: " + zone.ZoneID;
            float x= System.Convert.ToSingle(L + m_boxWidth / 2);
            // The title's vertical position depends on the box width, not its height. It starts
            // 40% of the box width below the top.
            float y = System.Convert.ToSingle(T + m_boxWidth * 0.4);
            g.DrawString(title1, m_summaryTitleFont2, m_textBrush,x, y, sf);
            string sContent = "Description: " + zone.Description;
            SizeF textSize = g.MeasureString(sContent, m_summaryContentFont2);
            System.Drawing.StringFormat sf1 = new System.Drawing.StringFormat();
            sf1.Alignment = StringAlignment.Near;
            float lineSpacing = 1.5F;
            // The two text columns start at 10% and 60% of the box width from its left edge.
            float firstColumnX = System.Convert.ToSingle((L + m_boxWidth * 0.2 / 2));
            float secondColumnX = System.Convert.ToSingle(L + m_boxWidth * 1.2 / 2);
            // Rows are spaced 1.5 line heights apart, measured from the height of the description
            // text. The first data row comes one spacing below the description, which itself sits
            // two spacings below the title.
            float currentY = System.Convert.ToSingle(y + textSize.Height * 2 * lineSpacing);
            g.DrawString(sContent, m_summaryContentFont2, m_textBrush, firstColumnX, currentY, sf1);
            // lineN advances after each row pair even when both entries in the row are skipped. A
            // missing value leaves a gap, and each field keeps a fixed row.
            int lineN = 1;
            if (!string.IsNullOrEmpty(zone.OutTime))
            {
                g.DrawString("Output Time: " + zone.OutTime, m_summaryContentFont2, m_textBrush, firstColumnX, System.Convert.ToSingle(currentY + textSize.Height * lineN * lineSpacing), sf1);
            }
            if (zone.PipeLength > 0)
            {
                g.DrawString("Pipe Length: " + zone.PipeLength.ToString("f2") + " " + m_lengthUnit, m_summaryContentFont2, m_textBrush, secondColumnX, System.Convert.ToSingle(currentY + textSize.Height * lineN * lineSpacing), sf1);
            }
            lineN += 1;
            if (zone.TotalNodes != 0)
            {
                g.DrawString("Total Nodes: " + zone.TotalNodes.ToString(), m_summaryContentFont2, m_textBrush, firstColumnX, System.Convert.ToSingle(currentY + textSize.Height * lineN * lineSpacing), sf1);
            }
            if (zone.TotalLinks != 0)
            {
                g.DrawString("Total Links: " + zone.TotalLinks.ToString(), m_summaryContentFont2, m_textBrush, secondColumnX, System.Convert.ToSingle(currentY + textSize.Height * lineN * lineSpacing), sf1);
            }
            lineN += 1;
            g.DrawString("Pos. Demand: " + zone.PositiveDemand.ToString("f2") + " " + m_flowUnit, m_summaryContentFont2, m_textBrush, firstColumnX, System.Convert.ToSingle(currentY + textSize.Height * lineN * lineSpacing), sf1);
            g.DrawString("Neg. Demand: " + zone.NegativeDemand.ToString("f2") + " " + m_flowUnit, m_summaryContentFont2, m_textBrush, secondColumnX, System.Convert.ToSingle(currentY + textSize.Height * lineN * lineSpacing), sf1);
            lineN += 1;
            g.DrawString("Inflow: " + zone.Inflow.ToString("f2") + " " + m_flowUnit, m_summaryContentFont2, m_textBrush, firstColumnX, System.Convert.ToSingle(currentY + textSize.Height * lineN * lineSpacing), sf1);
            g.DrawString("Outflow: " + zone.Outflow.ToString("f2") + " " + m_flowUnit, m_summaryContentFont2, m_textBrush, secondColumnX, System.Convert.ToSingle(currentY + textSize.Height * lineN * lineSpacing), sf1);
            lineN += 1;
            g.DrawString("Min Elevation: " + zone.MinElevation.ToString("f2") + " " + m_lengthUnit, m_summaryContentFont2, m_textBrush, firstColumnX, System.Convert.ToSingle(currentY + textSize.Height * lineN * lineSpacing), sf1);
            g.DrawString("Max Elevation: " + zone.MaxElevation.ToString("f2") + " " + m_lengthUnit, m_summaryContentFont2, m_textBrush, secondColumnX, System.Convert.ToSingle(currentY + textSize.Height * lineN * lineSpacing), sf1);
            lineN += 1;
            // Pressure and head are nullable. A null value leaves its cell empty instead of
            // showing a number.
            if (zone.MinPressure != null)
            {
                g.DrawString("Min Pressure: " + zone.MinPressure.Value.ToString("f2") + " " + m_pressureUnit, m_summaryContentFont2, m_textBrush, firstColumnX, System.Convert.ToSingle(currentY + textSize.Height * lineN * lineSpacing), sf1);
            }
            if (zone.MaxPressure != null)
            {
                g.DrawString("Max Pressure: " + zone.MaxPressure.Value.ToString("f2") + " " + m_pressureUnit, m_summaryContentFont2, m_textBrush, secondColumnX, System.Convert.ToSingle(currentY + textSize.Height * lineN * lineSpacing), sf1);
            }
            lineN += 1;
            if (zone.MinHead != null)
            {
                g.DrawString("Min Head: " + zone.MinHead.Value.ToString("f2") + " " + m_lengthUnit, m_summaryContentFont2, m_textBrush, firstColumnX, System.Convert.ToSingle(currentY + textSize.Height * lineN * lineSpacing), sf1);
            }
            if (zone.MaxHead != null)
            {
                g.DrawString("Max Head: " + zone.MaxHead.Value.ToString("f2") + " " + m_lengthUnit, m_summaryContentFont2, m_textBrush, secondColumnX, System.Convert.ToSingle(currentY + textSize.Height * lineN * lineSpacing), sf1);
            }
            lineN += 1;
        }

        /// <summary>
        /// The four sides are drawn in a fixed order: top, left, bottom, right. The left and right
        /// sides reuse offset, labelOrder and lastOrder left over from the earlier passes, so
        /// changing the order changes the layout. bShowZeroFlow is not read; zero-flow filtering
        /// comes only from Config["SHOW_ZFLOW"].
        /// </summary>
        private void DrawElements(Graphics g, PressureZone zone,bool bShowSymbol=true, bool bShowZeroFlow = false)
        {
            double L = (m_pageWidth - m_boxWidth) / 2;
            double T = (m_pageHeight - m_boxHeight) / 2;
            double R = L + m_boxWidth;
            double B = T + m_boxHeight;
            //绘上接管,引入的水源连接管道top elements
            double lastEle = -1;
            int lastType = -1;
            int lastinout = -1;
            int shownElements = 0;
            // A local lower bound keeps the divisor below non-zero and is used for the later
            // elevation tests; the zone object itself is not changed.
            double minElevation = zone.MinElevation;
            if (zone.MinElevation == zone.MaxElevation)
            {
                minElevation = 0;
            }
            // i is pixels per elevation unit, so an elevation e maps to y = B - i*(e -
            // MinElevation). For a box 400 px high covering 100..300, i is 2 and e = 200 lands 200
            // px above the bottom.
            double i = m_boxHeight / (zone.MaxElevation - minElevation);
            // This first pass only counts groups. Elements that come one after another with the
            // same whole-number elevation and the same direction share one leader line. A group is
            // counted only where one of those differs from the previous shown element.
            for (int k = 0; k < zone.TopElements.Count; k++)
            {
                BoundaryElement element = zone.TopElements[k];
                if ((bool)Config["SHOW_ZFLOW"] || element.Flow != 0)
                {
                    // Elevations are compared after truncation to Int32, so 100.2 and 100.9 count
                    // as the same level. The starting value of -1 makes the first shown element
                    // always open a group.
                    if ((Int32)lastEle != (Int32)element.Elevation || lastinout != ((Int32)element.InOut))
                    {
                        shownElements += 1;
                    }
                    lastEle = element.Elevation;
                    lastType = (int)element.Type;
                    lastinout = (Int32)element.InOut;
                }
            }
            //得到线段间隔及其方向增量子项目
            double offset = 0;
            double offsetY = (m_contentHeight - m_boxHeight) / 2;
            double offsetX = (m_pageWidth - m_boxWidth) / 2;
            double preX = 0;//上一元素X坐标
            double firstLabelX = offsetX * 0.3;//第一个元素名称的X坐标位置
            int lastOrder = 0;//当前元素与底层元素的距离，得到元素的具体位置
            int labelOrder = 0;//当前元素的名称显示位置
            double elementHeight = 0;//当前元素高度，绘制元素时使用，避免重复更新
            double endY = 0;
            if (shownElements > 0)
            {
                // Leader lines are spaced evenly across the box width, and their horizontal runs
                // are spaced evenly through the gap above the box. With 3 groups on a 400 px wide
                // box, the lines drop at.
                double shapeOffset = m_boxWidth / (shownElements + 1);
                offset = offsetY / (shownElements + 1);//得到元素上升率
                lastEle = -1;
                lastType = -1;
                lastinout = -1;
                for (int k = 0; k < zone.TopElements.Count; k++)
                {
                    BoundaryElement element = zone.TopElements[k];
                    if ((bool)Config["SHOW_ZFLOW"] || element.Flow != 0)
                    {
                        if ((Int32)lastEle != (Int32)element.Elevation || lastinout != ((Int32)element.InOut))
                        {
                            // A new group resets the label cursor and the stack row, and takes the
                            // next line slot.
                            preX = firstLabelX;
                            lastOrder = 0;
                            labelOrder += 1;
                            endY = R - labelOrder * shapeOffset;
                            elementHeight = T - offset * labelOrder;
                            // The arrow direction follows InOut: Out points away from the box, and
                            // every other value points into it.
                            if (element.InOut == PZMInOut.Out)
                            {
                                DrawLineArrow(g, endY, T, R + firstLabelX, elementHeight);
                            }
                            else
                            {
                                DrawLineArrow(g, R + firstLabelX, elementHeight, endY, T);
                            }
                        }
                        // symbolName is always created empty, so in symbol mode it holds at most
                        // the ",". That comma marks an element that continues the previous
                        // element's shape.
                        System.Text.StringBuilder symbolName = new System.Text.StringBuilder();
                        double symbolOffset = 0;
                        if (bShowSymbol)
                        {
                            // Only the first element in a run of the same type, level and
                            // direction draws a shape. The following elements are labelled after
                            // it with a comma prefix.
                            if (lastType != (int)element.Type || (Int32)lastEle != (Int32)element.Elevation || lastinout != ((Int32)element.InOut))
                            {
                                DrawElementShape(g, R + preX + m_textPadding, elementHeight, element);
                                symbolOffset = m_symbolWidth;
                            }
                            else
                            {
                                symbolName.Insert(0, ",");
                                symbolOffset = m_textPadding;
                            }
                            // In is shown in green. Out and any other value are shown in red.
                            SolidBrush T1 = new SolidBrush(Color.FromArgb(0, 128, 0));
                            SolidBrush T2 = new SolidBrush(Color.FromArgb(0, 128, 0));
                            SolidBrush T3 = new SolidBrush(Color.FromArgb(255, 0, 0));
                            System.Drawing.StringFormat sfa = new System.Drawing.StringFormat();
                            sfa.Alignment = StringAlignment.Near;
                            sfa.LineAlignment = StringAlignment.Center;
                            SizeF ElabelSize = g.MeasureString(element.ID, m_boundTextFont2);
                            SizeF symbolSize = g.MeasureString(symbolName.ToString(), m_boundTextFont2);
                            if (element.InOut == PZMInOut.In)
                            {
                                g.DrawString(symbolName.ToString() + "  " + element.ID, m_boundTextFont2, T1, System.Convert.ToSingle(R + preX + symbolOffset + m_textPadding * 2), System.Convert.ToSingle(elementHeight + m_textPadding), sfa);
                            }
                            else if (element.InOut == PZMInOut.Out)
                            {
                                g.DrawString(symbolName.ToString() + "  " + element.ID, m_boundTextFont2, T3, System.Convert.ToSingle(R + preX + symbolOffset + m_textPadding * 2), System.Convert.ToSingle(elementHeight + m_textPadding), sfa);
                            }
                            else
                            {
                                g.DrawString(symbolName.ToString() + "  " + element.ID, m_boundTextFont2, T3, System.Convert.ToSingle(R + preX + symbolOffset + m_textPadding * 2), System.Convert.ToSingle(elementHeight + m_textPadding), sfa);
                            }
                            // preX moves right by the width of the symbol and the label, so the
                            // next label in the group follows on the same line.
                            preX = preX + symbolOffset + ElabelSize.Width + symbolSize.Width + m_textPadding;
                        }
                        else
                        {
                            if (element.AdjacentZone != "")
                            {
                                symbolName.Append("[" + element.AdjacentZone + "]");
                            }
                            symbolName.Append(element.Label + " " + m_flowUnit);
                            SizeF symbolSize = g.MeasureString(symbolName.ToString(), m_boundTextFont2);

                            // Without symbols, the labels of a group stack downward one text row
                            // per element, starting at the group's line height.
                            double symbolY = lastOrder * (symbolSize.Height + m_textPadding) + elementHeight;
                            symbolOffset = R + firstLabelX;
                            //根据名称长度得到显示位置
                            g.DrawString(symbolName.ToString(), m_boundTextFont2, m_textBrush, System.Convert.ToSingle(symbolOffset + m_textPadding), System.Convert.ToSingle(symbolY - symbolSize.Height / 2));
                            preX = preX + m_textPadding + symbolSize.Width;
                        }
                        //绘出元素的标高标签
                        if (lastOrder == 0)
                        {
                            System.Drawing.StringFormat sfa = new System.Drawing.StringFormat();
                            sfa.Alignment = StringAlignment.Center;
                            sfa.LineAlignment = StringAlignment.Near;
                            g.DrawString(((element.Elevation).ToString()), m_boundTextFont2, m_textBrush, System.Convert.ToSingle(endY), System.Convert.ToSingle(T + m_textPadding), sfa);
                        }
                        lastEle = element.Elevation;
                        lastType = (int)element.Type;
                        lastinout = (Int32)element.InOut;
                        lastOrder++;

                    }
                }
            }
            //绘左侧的流入流出连接标识In Elements
            if (zone.InElements.Count > 0)
            {
                // When the top side had shown elements, offset keeps the spacing computed there.
                // Only when it is still 0 is it derived from the left-side count.
                if (offset == 0)
                {
                    offset = offsetY / (zone.InElements.Count + 1);//得到元素上升率
                }
                lastEle = -1;
                lastType = -1;
                for (int k = 0; k < zone.InElements.Count; k++)
                {
                    BoundaryElement element = zone.InElements[k];
                    if ((bool)Config["SHOW_ZFLOW"] || element.Flow != 0)
                    {
                        labelOrder += 1;
                        // On the left side only the truncated elevation starts a new group;
                        // direction is not part of the test.
                        if ((Int32)lastEle != (Int32)element.Elevation)
                        {
                            preX = firstLabelX;
                            lastOrder = 0;
                        }
                        // The label cursor runs leftward from the box edge. endY here is an x
                        // coordinate, reused from the top pass.
                        endY = L - m_textPadding - preX;
                        // This compares the truncated last elevation with the untruncated current
                        // one. A non-integer elevation always redraws the line, even inside a
                        // group.
                        if ((Int32)lastEle != element.Elevation)
                        {
                            elementHeight = B - i * (element.Elevation - minElevation);
                            Pen pl = new Pen(Color.Black);
                            AdjustableArrowCap aL = new AdjustableArrowCap(5, 10);
                            pl.CustomEndCap = aL;
                            g.DrawLine(pl, System.Convert.ToSingle(endY), System.Convert.ToSingle(elementHeight), System.Convert.ToSingle(L - m_textPadding), System.Convert.ToSingle(elementHeight));
                        }
                        System.Text.StringBuilder symbolName = new System.Text.StringBuilder();
                        double symbolOffset = 0;
                        if (bShowSymbol)
                        {
                            SizeF labelSize = g.MeasureString(element.ID, m_boundTextFont2);
                            if (lastType != (int)element.Type || (Int32)lastEle != (Int32)element.Elevation)
                            {
                                DrawElementShape(g, System.Convert.ToSingle(endY - m_symbolWidth), System.Convert.ToSingle(elementHeight), element);
                                symbolOffset = endY - labelSize.Width - m_symbolWidth - m_textPadding;
                            }
                            else
                            {
                                symbolName.Insert(0, ",");
                                symbolOffset = endY - labelSize.Width - m_textPadding;
                            }
                            // Labels are clamped so they never start left of the page margin, even
                            // when they overlap the arrow.
                            if (symbolOffset < m_textPadding)
                            {
                                symbolOffset = m_textPadding;
                            }
                            SolidBrush T1 = new SolidBrush(Color.FromArgb(0, 128, 0));
                            SolidBrush T2 = new SolidBrush(Color.FromArgb(0, 128, 0));
                            SolidBrush T3 = new SolidBrush(Color.FromArgb(255, 0, 0));
                            System.Drawing.StringFormat sfa = new System.Drawing.StringFormat();
                            sfa.Alignment = StringAlignment.Near;
                            sfa.LineAlignment = StringAlignment.Center;
                            if (element.InOut == PZMInOut.In)
                            {
                                g.DrawString(element.ID + symbolName.ToString(), m_boundTextFont2, T1, System.Convert.ToSingle(symbolOffset), System.Convert.ToSingle(elementHeight - m_textPadding), sfa);
                            }
                            else if (element.InOut == PZMInOut.Out)
                            {
                                g.DrawString(element.ID + symbolName.ToString(), m_boundTextFont2, T3, System.Convert.ToSingle(symbolOffset), System.Convert.ToSingle(elementHeight - m_textPadding), sfa);
                            }
                            else
                            {
                                g.DrawString(element.ID + symbolName.ToString(), m_boundTextFont2, T3, System.Convert.ToSingle(symbolOffset), System.Convert.ToSingle(elementHeight - m_textPadding), sfa);
                            }
                            preX = L - symbolOffset;
                        }
                        else
                        {
                            if (element.AdjacentZone != "")
                            {
                                symbolName.Append("[" + element.AdjacentZone + "]");
                            }
                            symbolName.Append(element.Label + " " + m_flowUnit);
                            SizeF symbolSize = g.MeasureString(symbolName.ToString(), m_boundTextFont2);
                            symbolOffset = endY - symbolSize.Width - m_textPadding;
                            double symbolY = lastOrder * symbolSize.Height + elementHeight;
                            if (symbolOffset < m_textPadding)
                            {
                                symbolOffset = m_textPadding;
                            }
                            g.DrawString(symbolName.ToString(), m_boundTextFont2, m_textBrush, System.Convert.ToSingle(symbolOffset), System.Convert.ToSingle(symbolY - symbolSize.Height / 2));
                            preX = L - symbolOffset;
                        }
                        // Elevations equal to the zone bounds are already printed by DrawBox, so
                        // only elevations strictly between the bounds get a label inside the box.
                        if (element.Elevation > minElevation && element.Elevation < zone.MaxElevation)
                        {
                            //绘出元素的标高标签
                            System.Drawing.StringFormat sfr = new System.Drawing.StringFormat();
                            sfr.Alignment = StringAlignment.Near;
                            sfr.LineAlignment = StringAlignment.Center;
                            g.DrawString(element.Elevation.ToString(), m_boundTextFont2, m_textBrush, System.Convert.ToSingle(L + m_textPadding), System.Convert.ToSingle(elementHeight), sfr);
                        }
                        lastEle = element.Elevation;
                        lastType = (int)element.Type;
                        lastOrder++;
                    }
                }
            }
            //绘下部的流入流出连接标识,引出供水管道Bottom Elements
            lastEle = -1;
            lastType = -1;
            lastinout = -1;
            shownElements = 0;
            offset = 0;
            labelOrder = 0;
            for (int t = 0; t < zone.BottomElements.Count; t++)
            {
                BoundaryElement element = zone.BottomElements[t];
                if ((bool)Config["SHOW_ZFLOW"] || element.Flow != 0)
                {
                    if ((Int32)lastEle != (Int32)element.Elevation || lastinout != ((Int32)element.InOut))
                    {
                        shownElements += 1;
                    }
                    lastEle = element.Elevation;
                    lastType = (int)element.Type;
                    lastinout = (Int32)element.InOut;
                }
            }
            if (shownElements > 0)
            {
                double shapeOffset = m_boxWidth / (shownElements + 1);
                offset = offsetY / (shownElements + 1);
                lastEle = -1;
                lastType = -1;
                lastinout = -1;
                lastOrder = 0;
                // Bottom labels begin 60% of the box width to the right of R. They are placed
                // further out than the top labels, which begin at 30% of the side margin.
                firstLabelX = m_boxWidth / 2 * 1.2;
                for (int k = 0; k < zone.BottomElements.Count; k++)
                {
                    BoundaryElement element = zone.BottomElements[k];
                    if ((bool)Config["SHOW_ZFLOW"] || element.Flow != 0)
                    {
                        if ((Int32)lastEle != (Int32)element.Elevation || lastinout != ((Int32)element.InOut))
                        {
                            preX = firstLabelX;
                            labelOrder += 1;
                            lastOrder = 0;
                            endY = R - labelOrder * shapeOffset;
                            // Bottom group lines step downward below the box, mirroring the top
                            // side, which steps upward.
                            elementHeight = B + offset * labelOrder;//得到每条线段的绘制Y坐标相对于坐标零点的关系
                            Pen pl = new Pen(Color.Black);
                            AdjustableArrowCap aL = new AdjustableArrowCap(5, 10);
                            pl.CustomEndCap = aL;
                            if (element.InOut == PZMInOut.Out)
                            {
                                // bIn is false here, so DrawLineArrow draws the vertical leg
                                // first, with the arrowhead away from the box, for a line below it.
                                DrawLineArrow(g, endY, B, R + firstLabelX, elementHeight, false);
                            }
                            else
                            {
                                DrawLineArrow(g, R + firstLabelX, elementHeight, endY, B, false);
                            }
                        }
                        System.Text.StringBuilder symbolName = new System.Text.StringBuilder();
                        double symbolOffset = 0;
                        if (bShowSymbol)
                        {
                            if (lastType != (int)element.Type || (Int32)lastEle != (Int32)element.Elevation || lastinout != ((Int32)element.InOut))
                            {
                                DrawElementShape(g, R + preX + m_textPadding, elementHeight, element);
                                symbolOffset = m_symbolWidth;
                            }
                            else
                            {
                                symbolName.Insert(0, ",");
                                // A continued element advances a fixed 100 px here, where the top
                                // and right sides use the text padding.
                                symbolOffset = 100;
                            }
                            SolidBrush T1 = new SolidBrush(Color.FromArgb(0, 128, 0));
                            SolidBrush T2 = new SolidBrush(Color.FromArgb(0, 128, 0));
                            SolidBrush T3 = new SolidBrush(Color.FromArgb(255, 0, 0));
                            System.Drawing.StringFormat sfa = new System.Drawing.StringFormat();
                            sfa.Alignment = StringAlignment.Near;
                            sfa.LineAlignment = StringAlignment.Center;
                            if (element.InOut == PZMInOut.In)
                            {
                                g.DrawString(element.ID + symbolName.ToString(), m_boundTextFont2, T1, System.Convert.ToSingle(R + preX + symbolOffset + m_textPadding * 2), System.Convert.ToSingle(elementHeight + m_textPadding), sfa);
                            }
                            else if (element.InOut == PZMInOut.Out)
                            {
                                g.DrawString(element.ID + symbolName.ToString(), m_boundTextFont2, T3, System.Convert.ToSingle(R + preX + symbolOffset + m_textPadding * 2), System.Convert.ToSingle(elementHeight + m_textPadding), sfa);
                            }
                            else
                            {
                                g.DrawString(element.ID + symbolName.ToString(), m_boundTextFont2, T3, System.Convert.ToSingle(R + preX + symbolOffset + m_textPadding * 2), System.Convert.ToSingle(elementHeight + m_textPadding), sfa);
                            }
                            SizeF ElabelSize = g.MeasureString(element.ID, m_boundTextFont2);
                            SizeF symbolSize = g.MeasureString(symbolName.ToString(), m_boundTextFont2);
                            preX = preX + symbolOffset + ElabelSize.Width + symbolSize.Width + m_textPadding;
                        }
                        else
                        {
                            if (element.AdjacentZone != "")
                            {
                                symbolName.Append("[" + element.AdjacentZone + "]");
                            }
                            symbolName.Append(element.Label + " " + m_flowUnit);
                            SizeF symbolSize = g.MeasureString(symbolName.ToString(), m_boundTextFont2);

                            double symbolY = lastOrder * (symbolSize.Height + m_textPadding) + elementHeight;
                            symbolOffset = R + firstLabelX;
                            //根据名称长度得到显示位置
                            g.DrawString(symbolName.ToString(), m_boundTextFont2, m_textBrush, System.Convert.ToSingle(symbolOffset + m_textPadding), System.Convert.ToSingle(symbolY - symbolSize.Height / 2));
                            preX = preX + m_textPadding + symbolSize.Width;
                        }
                        // The label uses LineAlignment.Far at B + padding, so it sits just inside
                        // the box above the bottom edge.
                        if (lastOrder == 0)
                        {
                            //绘出元素的标高标签
                            System.Drawing.StringFormat sff = new System.Drawing.StringFormat();
                            sff.Alignment = StringAlignment.Center;
                            sff.LineAlignment = StringAlignment.Far;
                            g.DrawString(element.Elevation.ToString(), m_boundTextFont2, m_textBrush, System.Convert.ToSingle(endY), System.Convert.ToSingle(B + m_textPadding), sff);
                        }
                        lastEle = element.Elevation;
                        lastType = (int)element.Type;
                        lastinout = (int)element.InOut;
                        lastOrder++;
                    }
                }
            }
            //绘右侧的流入流出连接标识,引出供水管道Out Elements
            if (zone.OutElements.Count > 0)
            {
                if (offset == 0)
                {
                    offset = offsetY / (zone.OutElements.Count + 1);//得到元素上升率
                }
                lastEle = -1;
                lastType = -1;
                // The right side starts its labels at 20% of the side margin past the box edge.
                firstLabelX = offsetX * 0.2;
                for (int k = 0; k < zone.OutElements.Count; k++)
                {
                    BoundaryElement element = zone.OutElements[k];
                    if ((bool)Config["SHOW_ZFLOW"] || element.Flow != 0)
                    {
                        labelOrder += 1;
                        if ((Int32)lastEle != (Int32)element.Elevation)
                        {
                            preX = firstLabelX;
                            lastOrder = 0;
                            // An element at the minimum elevation attaches exactly at the bottom
                            // edge. Otherwise it is placed on the same elevation scale as the left
                            // side.
                            if (element.Elevation != minElevation)
                            {
                                elementHeight = B - i * (element.Elevation - minElevation);//最小点等于左下角点
                            }
                            else
                            {//如果和海拔最小值相同，将其连接到最底部的box底部
                                elementHeight = B;
                            }
                            Pen pl = new Pen(Color.Black);
                            AdjustableArrowCap aL = new AdjustableArrowCap(5, 10);
                            pl.CustomEndCap = aL;
                            // The outgoing stub starts 3 px right of the box edge so it clears the
                            // 2 px border.
                            g.DrawLine(pl, System.Convert.ToSingle(R + 3), System.Convert.ToSingle(elementHeight), System.Convert.ToSingle(R + firstLabelX), System.Convert.ToSingle(elementHeight));
                        }
                        System.Text.StringBuilder symbolName = new System.Text.StringBuilder();
                        double symbolOffset = 0;
                        if (bShowSymbol)
                        {
                            if (lastType != (int)element.Type || (Int32)lastEle != (Int32)element.Elevation)
                            {
                                DrawElementShape(g, R + preX + m_textPadding, elementHeight, element);
                                symbolOffset = m_symbolWidth;
                            }
                            else
                            {
                                symbolName.Insert(0, ",");
                                symbolOffset = m_textPadding;
                            }
                            SolidBrush T1 = new SolidBrush(Color.FromArgb(0, 128, 0));
                            SolidBrush T2 = new SolidBrush(Color.FromArgb(0, 128, 0));
                            SolidBrush T3 = new SolidBrush(Color.FromArgb(255, 0, 0));
                            System.Drawing.StringFormat sfa = new System.Drawing.StringFormat();
                            sfa.Alignment = StringAlignment.Near;
                            sfa.LineAlignment = StringAlignment.Center;
                            if (element.InOut == PZMInOut.In)
                            {
                                g.DrawString(symbolName.ToString() + "  " + element.ID, m_boundTextFont2, T1, System.Convert.ToSingle(R + preX + symbolOffset + m_textPadding), System.Convert.ToSingle(elementHeight - m_textPadding), sfa);
                            }
                            else if (element.InOut == PZMInOut.Out)
                            {
                                g.DrawString(symbolName.ToString() + "  " + element.ID, m_boundTextFont2, T3, System.Convert.ToSingle(R + preX + symbolOffset + m_textPadding), System.Convert.ToSingle(elementHeight - m_textPadding), sfa);
                            }
                            else
                            {
                                g.DrawString(symbolName.ToString() + "  " + element.ID, m_boundTextFont2, T3, System.Convert.ToSingle(R + preX + symbolOffset + m_textPadding), System.Convert.ToSingle(elementHeight - m_textPadding), sfa);
                            }
                            SizeF ElabelSize = g.MeasureString(element.ID, m_boundTextFont2);
                            SizeF symbolSize = g.MeasureString(symbolName.ToString(), m_boundTextFont2);
                            // Unlike the top and bottom sides, the right side does not add the
                            // comma width or extra padding when it advances the cursor.
                            preX = preX + symbolOffset + ElabelSize.Width;
                        }
                        else
                        {
                            if (element.AdjacentZone != "")
                            {
                                symbolName.Append("[" + element.AdjacentZone + "]");
                            }
                            symbolName.Append(element.Label + " " + m_flowUnit);
                            SizeF symbolSize = g.MeasureString(symbolName.ToString(), m_boundTextFont2);

                            double symbolY = lastOrder * symbolSize.Height + elementHeight;
                            symbolOffset = R + firstLabelX;
                            //根据名称长度得到显示位置
                            g.DrawString(symbolName.ToString(), m_boundTextFont2, m_textBrush, System.Convert.ToSingle(symbolOffset + m_textPadding), System.Convert.ToSingle(symbolY - symbolSize.Height / 2));
                            preX = preX + m_textPadding + symbolSize.Width;
                        }
                        if (element.Elevation > minElevation && element.Elevation < zone.MaxElevation)
                        {
                            //绘出元素的标高标签
                            System.Drawing.StringFormat sfa = new System.Drawing.StringFormat();
                            sfa.Alignment = StringAlignment.Far;
                            sfa.LineAlignment = StringAlignment.Center;
                            g.DrawString(((element.Elevation).ToString()), m_boundTextFont2, m_textBrush, System.Convert.ToSingle(R - m_textPadding), System.Convert.ToSingle(elementHeight), sfa);
                        }
                        lastEle = element.Elevation;
                        lastType = (int)element.Type;
                        lastinout = (int)element.InOut;
                        lastOrder++;
                    }
                }
            }
        }

        /// <summary>
        /// This draws a two-segment elbow line. The test picks which segment goes first and
        /// where the arrowhead lands, so an outgoing line points away from the box. For an element
        /// above the box (bIn true), the arrow is placed so the vertical leg meets the box's top
        /// edge.
        /// </summary>
        private void DrawLineArrow(Graphics g, double startX, double startY, double endX, double endY, bool bIn=true)
        {
            // The single & on bools evaluates both sides but gives the same result as &&.
            if (((startY > endY) & bIn) || ((startY < endY) && !bIn))
            {
                System.Drawing.Pen pl = new Pen(Color.Black);
                System.Drawing.Drawing2D.AdjustableArrowCap aL = new AdjustableArrowCap(5, 10);
                pl.CustomEndCap = aL;
                // Vertical leg first, with the arrowhead at its end, then the horizontal run at
                // endY.
                g.DrawLine(pl, System.Convert.ToSingle(startX), System.Convert.ToSingle(startY), System.Convert.ToSingle(startX), System.Convert.ToSingle(endY));
                g.DrawLine(System.Drawing.Pens.Black, System.Convert.ToSingle(startX), System.Convert.ToSingle(endY), System.Convert.ToSingle(endX), System.Convert.ToSingle(endY));
            }
            else
            {
                System.Drawing.Pen pl = new Pen(Color.Black);
                System.Drawing.Drawing2D.AdjustableArrowCap aL = new AdjustableArrowCap(5, 10);
                pl.CustomEndCap = aL;
                // Horizontal run first at startY, with the arrowhead at its end, then the vertical
                // leg down or up to endY.
                g.DrawLine(pl, System.Convert.ToSingle(startX), System.Convert.ToSingle(startY), System.Convert.ToSingle(endX), System.Convert.ToSingle(startY));
                g.DrawLine(System.Drawing.Pens.Black, System.Convert.ToSingle(endX), System.Convert.ToSingle(startY), System.Convert.ToSingle(endX), System.Convert.ToSingle(endY));
            }
        }

        /// <summary>
        /// Draw the Element Shape
        /// </summary>
        private void DrawElementShape(Graphics g, double startX, double startY, BoundaryElement element)
        {
            System.Drawing.Pen P = new Pen(Color.Black, 1);
            switch (element.Type)
            {
                case PZMElementType.Tank:
                    // m_symbolHeight is an int, so /3 and /4 truncate. With the default of 28, a
                    // third is 9 px and a quarter is 7 px.
                    startY = startY - m_symbolHeight / 3;//Offset to wonder quickly according center  of shape graphic
                    SolidBrush TK3 = new SolidBrush(Color.FromArgb(128, 255, 255));
                    g.DrawEllipse(P, System.Convert.ToSingle(startX), System.Convert.ToSingle(startY + m_symbolHeight / 3), m_symbolWidth, m_symbolHeight / 3);
                    g.FillEllipse(TK3, System.Convert.ToSingle(startX), System.Convert.ToSingle(startY + m_symbolHeight / 3), m_symbolWidth, m_symbolHeight / 3);
                    g.FillRectangle(TK3, System.Convert.ToSingle(startX), System.Convert.ToSingle(startY - m_symbolHeight / 3 / 2), m_symbolWidth, m_symbolHeight * 2 / 3);
                    g.DrawLine(P, System.Convert.ToSingle(startX), System.Convert.ToSingle(startY - m_symbolHeight / 3 / 2), System.Convert.ToSingle(startX), System.Convert.ToSingle(startY + 1.5 * m_symbolHeight / 3));
                    g.DrawLine(P, System.Convert.ToSingle(startX + m_symbolHeight), System.Convert.ToSingle(startY - m_symbolHeight / 3 / 2), System.Convert.ToSingle(startX + m_symbolWidth), System.Convert.ToSingle(startY + 1.5 * m_symbolHeight / 3));
                    SolidBrush TK2 = new SolidBrush(Color.FromArgb(192, 192, 192));
                    g.DrawEllipse(P, System.Convert.ToSingle(startX), System.Convert.ToSingle(startY - m_symbolHeight / 3), m_symbolWidth, m_symbolHeight / 3);
                    g.FillEllipse(TK2, System.Convert.ToSingle(startX), System.Convert.ToSingle(startY - m_symbolHeight / 3), m_symbolWidth, m_symbolHeight / 3);
                    break;
                case PZMElementType.Valve:
                    startY = startY - m_symbolHeight / 4;//Offset to wonder quickly according center  of shape graphic
                    SolidBrush VV = new SolidBrush(Color.FromArgb(255, 255, 0));
                    // The two triangles cross at the centre and form the bow-tie valve shape. It
                    // is half a symbol high.
                    System.Drawing.PointF[] pVv ={ new PointF(System.Convert.ToSingle(startX), System.Convert.ToSingle(startY)) , new PointF(System.Convert.ToSingle(startX + m_symbolWidth) , System.Convert.ToSingle(startY + m_symbolSize/ 2)) , new PointF(System.Convert.ToSingle(startX + m_symbolWidth) ,System.Convert.ToSingle(startY)) , new PointF(System.Convert.ToSingle(startX) , System.Convert.ToSingle(startY + m_symbolHeight / 2)) };
                    g.FillPolygon(VV, pVv);
                    g.DrawPolygon(P, pVv);
                    g.DrawLine(P, System.Convert.ToSingle(startX + m_symbolWidth / 4), System.Convert.ToSingle(startY), System.Convert.ToSingle(startX + 3 * m_symbolWidth / 4), System.Convert.ToSingle(startY));
                    g.DrawLine(P, System.Convert.ToSingle(startX + m_symbolWidth / 2), System.Convert.ToSingle(startY), System.Convert.ToSingle(startX + m_symbolWidth / 2), System.Convert.ToSingle(startY + m_symbolHeight / 4));
                    break;

                case PZMElementType.Pump:
                    startY = startY - m_symbolHeight / 2;//Offset to wonder quickly according center  of shape graphic
                    SolidBrush PP = new SolidBrush(Color.FromArgb(255, 0, 255));
                    g.FillRectangle(PP, System.Convert.ToSingle(startX + m_symbolWidth / 2), System.Convert.ToSingle(startY), System.Convert.ToSingle(m_symbolWidth / 2), System.Convert.ToSingle(m_symbolHeight / 3));
                    g.DrawRectangle(P, System.Convert.ToSingle(startX + m_symbolWidth / 2), System.Convert.ToSingle(startY), System.Convert.ToSingle(m_symbolWidth / 2), System.Convert.ToSingle(m_symbolHeight / 3));
                    System.Drawing.PointF[] pPp ={ 
                                                     new PointF(System.Convert.ToSingle(startX + m_symbolWidth / 2) , System.Convert.ToSingle(startY + m_symbolHeight / 3)) 
                                                    , new PointF(System.Convert.ToSingle(startX + m_symbolWidth / 4) , System.Convert.ToSingle(startY + m_symbolHeight * 3 / 4)) 
                                                    , new PointF(System.Convert.ToSingle(startX + m_symbolWidth * 3 / 4) , System.Convert.ToSingle(startY + m_symbolHeight * 3 / 4)) 
                                                    };
                    g.FillPolygon(PP, pPp);
                    g.DrawPolygon(P, pPp);
                    g.FillEllipse(PP, System.Convert.ToSingle(startX + m_symbolWidth / 6), System.Convert.ToSingle(startY), System.Convert.ToSingle(m_symbolWidth  * 2 / 3), System.Convert.ToSingle(m_symbolHeight * 2 / 3));
                    g.DrawEllipse(P, System.Convert.ToSingle(startX + m_symbolWidth / 6), System.Convert.ToSingle(startY), System.Convert.ToSingle(m_symbolWidth * 2 / 3), System.Convert.ToSingle(m_symbolHeight * 2 / 3));
                    break;

                case PZMElementType.Reservior:
                    startY = startY - m_symbolHeight / 2;//Offset to wonder quickly according center  of shape graphic
                    SolidBrush RR = new SolidBrush(Color.FromArgb(0, 255, 255));
                    g.FillRectangle(RR, System.Convert.ToSingle(startX), System.Convert.ToSingle(startY + m_symbolHeight / 3), System.Convert.ToSingle(m_symbolWidth), System.Convert.ToSingle(m_symbolHeight - m_symbolHeight / 3));
                    g.DrawRectangle(P, System.Convert.ToSingle(startX), System.Convert.ToSingle(startY + m_symbolHeight / 3), System.Convert.ToSingle(m_symbolWidth), System.Convert.ToSingle(m_symbolHeight - m_symbolHeight / 3));
                    g.DrawLine(P, System.Convert.ToSingle(startX), System.Convert.ToSingle(startY), System.Convert.ToSingle(startX), System.Convert.ToSingle(startY + m_symbolHeight));
                    g.DrawLine(P, System.Convert.ToSingle(startX + m_symbolWidth), System.Convert.ToSingle(startY), System.Convert.ToSingle(startX + m_symbolWidth), System.Convert.ToSingle(startY + m_symbolHeight));
                    double x = startX + m_symbolWidth / 2;
                    double y = startY + m_symbolHeight / 3;
                    // This local offset hides the layout field of the same name only inside this
                    // case.
                    double offset = m_symbolWidth / 4;
                    System.Drawing.PointF[] pRr ={ 
                                                                               new PointF(System.Convert.ToSingle(x) , System.Convert.ToSingle(y))  
                                                                              ,new PointF(System.Convert.ToSingle(x + offset) , System.Convert.ToSingle(y - offset)) 
                                                                              ,new PointF(System.Convert.ToSingle(x - offset) , System.Convert.ToSingle(y - offset)) 
                                                                              };
                    g.FillPolygon(RR, pRr);
                    g.DrawPolygon(P, pRr);
                    g.DrawLine(P, System.Convert.ToSingle(x - m_symbolWidth / 4), System.Convert.ToSingle(y + m_symbolHeight / 8), System.Convert.ToSingle(x + m_symbolWidth / 4), System.Convert.ToSingle(y + m_symbolHeight / 8)) ;
                    g.DrawLine(P, System.Convert.ToSingle(x - m_symbolWidth / 6), System.Convert.ToSingle(y + m_symbolHeight * 2 / 8) , System.Convert.ToSingle(x + m_symbolWidth / 6), System.Convert.ToSingle(y + m_symbolHeight * 2 / 8)) ;
                    break;

                case PZMElementType.Pipe:
                    startY = startY - m_symbolHeight / 4;//Offset to wonder quickly according center  of shape graphic
                    SolidBrush PI = new SolidBrush(Color.FromArgb(0, 0, 255));
                    g.FillRectangle(PI, System.Convert.ToSingle(startX + m_symbolWidth / 8), System.Convert.ToSingle(startY), System.Convert.ToSingle(m_symbolWidth - m_symbolHeight / 8), System.Convert.ToSingle(m_symbolHeight / 2));
                    g.DrawRectangle(P, System.Convert.ToSingle(startX + m_symbolWidth / 8), System.Convert.ToSingle(startY), System.Convert.ToSingle(m_symbolWidth - m_symbolHeight / 8), System.Convert.ToSingle(m_symbolHeight / 2));
                    g.FillEllipse(PI, System.Convert.ToSingle(startX + m_symbolWidth - m_symbolWidth / 8), System.Convert.ToSingle(startY), System.Convert.ToSingle(2 * m_symbolWidth / 8), System.Convert.ToSingle(m_symbolHeight / 2));
                    SolidBrush PII = new SolidBrush(Color.FromArgb(192, 192, 192));
                    g.FillEllipse(PII, System.Convert.ToSingle(startX), System.Convert.ToSingle(startY), System.Convert.ToSingle(2 * m_symbolWidth / 8), System.Convert.ToSingle(m_symbolHeight / 2));
                    g.DrawEllipse(P, System.Convert.ToSingle(startX), System.Convert.ToSingle(startY), System.Convert.ToSingle(2 * m_symbolWidth / 8), System.Convert.ToSingle(m_symbolHeight / 2));
                    break;
            }
        }

        private int m_pageWidth;
        private int m_pageHeight;

        private float m_contentWidth;
        private float m_contentHeight;

        private float m_boxWidth;
        private float m_boxHeight;

        /// <summary>
        /// Content width divided by content height. 0.75 gives a 3:4 portrait area.
        /// </summary>
        private float m_contentRatio=0.75F;//宽高比设计
        /// <summary>
        /// Box height divided by box width. The box is about 29% taller than it is wide.
        /// </summary>
        private float m_boxRatio = 1.29167F;
        private Font m_boundTextFont = new Font("Calibri", 12);
        public Font m_summaryTitleFont = new Font("Calibri", 16);
        public Font m_summaryContentFont = new Font("Calibri", 12);
        private Font m_boundTextFont2 = new Font("Calibri", 10);
        private Font m_summaryTitleFont2 = new Font("Calibri", 14);
        private Font m_summaryContentFont2 = new Font("Calibri", 10);
        private SolidBrush m_textBrush = new SolidBrush(Color.Black);
        private float m_textPadding = 3;
        /// <summary>
        /// Symbols are square. Init copies this size into both the height and the width.
        /// </summary>
        private int m_symbolSize = 28;
        private int m_symbolHeight;
        private int m_symbolWidth;
        private string m_flowUnit;
        private string m_velocityUnit;
        private string m_pressureUnit;
        private string m_lengthUnit;
    }
}
