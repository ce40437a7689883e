/*
 * Converts SVG path data, given as one string per command letter with its numbers, into a GDI+
 * GraphicsPath and a parallel list of PathDecriptorData entries that Parse hands to the
 * SvgElement. Parse first runs the array Normalize, which rewrites each command's numbers as
 * comma-separated text and splits commands carrying repeated argument groups into one command per
 * group, so every handler can read its arguments at fixed positions. Each command is then
 * dispatched by letter to a handler that resolves relative values against LastPoint, adds segments
 * to Path, appends descriptor entries and moves LastPoint. The handlers share three pieces of
 * state between calls: LastPoint as the current point, firstPoint as the target of a close, and
 * ControlPoint as the last curve control used for reflection by T and S, so commands must be fed
 * in path order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Text;
using System.Globalization;

namespace Obvebex.MindFusion.Svg
{
    /// <summary>
    /// Holds the state of one parse; its Path and PathDescriptor start empty and are only appended
    /// to, so a second Parse call on the same instance continues the same path from the same
    /// LastPoint.
    /// </summary>
    internal class PathParser
    {
        public PathParser()
        {
            // Both collections are created once here; every handler appends to them, and Parse
            // returns Path and passes on PathDescriptor at the end.
            Path = new GraphicsPath();
            PathDescriptor = new ArrayList();
        }

        //#N# Parser :
        public GraphicsPath Parse(string[] commands, SvgElement element)
        {
            // Normalizing first leaves each entry with its command letter followed by exactly one
            // argument group, e.g. "L1,2,3,4" becomes "L1,2" and "L3,4", which the handlers rely
            // on when reading fixed indexes.
            commands = Normalize(commands);
            for (int i = 0; i < commands.Length; i++)
            {
                char command = commands[i][0];
                // Only Q, T, C and S keep the previous curve's control point; any other command
                // clears it, so a T or S that follows, say, an L finds ControlPoint empty and uses
                // its fallback instead of reflecting.
                if ("QqTtCcSs".IndexOf(command) < 0)
                    ControlPoint = PointF.Empty;
                switch (command)
                {
                    case 'M':
                    case 'm':
                        // Char.IsUpper selects absolute coordinates for upper-case letters and
                        // relative ones for lower case; the same holds for every case below.
                        ParseMoveCommand(commands[i], Char.IsUpper(command));
                        break;

                    case 'L':
                    case 'l':
                        ParseLineCommand(commands[i], Char.IsUpper(command));
                        break;

                    case 'H':
                    case 'V':
                    case 'h':
                    case 'v':
                        ParseShortLineCommand(commands[i], Char.IsUpper(command));
                        break;

                    case 'Q':
                    case 'q':
                        ParseQuadrBezierCommand(commands[i], Char.IsUpper(command));
                        break;

                    case 'T':
                    case 't':
                        ParseShortQuadrBezierCommand(commands[i], Char.IsUpper(command));
                        break;

                    case 'C':
                    case 'c':
                        ParseCubicBezierCommand(commands[i], Char.IsUpper(command));
                        break;

                    case 'S':
                    case 's':
                        ParseShortCubicBezierCommand(commands[i], Char.IsUpper(command));
                        break;

                    case 'A':
                    case 'a':
                        ParseArcCommand(commands[i], Char.IsUpper(command));
                        break;

                    case 'Z':
                    case 'z':
                        ParseCloseCommand();
                        break;

                    default:
                        break;
                }

            }
            // The descriptor list is handed to the element only after every command has been
            // processed.
            element.PathDescriptor = this.PathDescriptor;
            return Path;
        }

        /// <summary>
        /// Cleans a free-form number list into comma-separated tokens. Upper-case "E-" is parked as
        /// "*" so the minus step cannot split an exponent, while lower-case "e" is rejoined by the
        /// "e," step. Trace for "1E-5  -3": spaces collapse to "1E-5 -3", then "1*5 -3", "1*5,-3",
        /// "1*5,,-3", "1*5,-3" and finally "1E-5,-3". A leading minus keeps the comma placed before
        /// it, so "-3" comes out as ",-3".
        /// </summary>
        internal static string Normalize(string value)
        {
            // Runs of spaces are collapsed first so each gap becomes a single comma below.
            while (value.IndexOf("  ") > -1)
                value = value.Replace("  ", " ");
            value = value.Replace("E-", "*");
            value = value.Replace(" ", ",");
            value = value.Replace("-", ",-");
            value = value.Replace(",,", ",");
            value = value.Replace("e,", "e");
            value = value.Replace("*", "E-");
            // Carriage returns, line feeds and tabs are deleted last, after spaces have already
            // become commas.
            value = value.Replace("\r", "");
            value = value.Replace("\n", "");
            value = value.Replace("\t", "");

            return value;
        }
        /// <summary>
        /// Array form used by Parse: each entry must start with its command letter, and an empty
        /// entry throws when its first character is read. The first loop normalizes the numbers
        /// after the letter much as the string form does; the second splits entries with repeated
        /// argument groups into one entry per group.
        /// </summary>
        internal static string[] Normalize(string[] commands)
        {
            string commandData;

            for (int i = 0; i < commands.Length; i++)
            {
                char command = commands[i][0];
                commandData = commands[i].Remove(0, 1);
                commandData = commandData.Trim();
                // Only the text after the letter is rewritten; a letter with nothing after it,
                // such as Z, keeps its entry as it was.
                if (commandData != "")
                {
                    while (commandData.IndexOf("  ") > -1)
                        commandData = commandData.Replace("  ", " ");

                    commandData = commandData.Replace(" ", ",");
                    // A minus sign also separates numbers, as in "10-5". The comma pushed in front
                    // of it is removed again after an exponent by the "e," and "E," steps.
                    commandData = commandData.Replace("-", ",-");
                    // Collapses the double comma left where a space was followed by a minus, as in
                    // "10 -5" becoming "10,,-5" and then "10,-5".
                    commandData = commandData.Replace(",,", ",");
                    commandData = commandData.Replace("e,", "e");
                    commandData = commandData.Replace("E,", "E");

                    // A leading minus leaves a comma right after the letter, as in "M,-5,3".
                    // Removing it keeps the first number attached to the letter, so after the
                    // split below data[0] is "M-5" rather than a bare "M" that would shift every
                    // index by one.
                    if (commandData[0] == ',')
                        commandData = commandData.Remove(0, 1);
                    commands[i] = command + commandData;
                }
            }
            // A letter that matches none of the blocks below is never added to this list, so such
            // commands are dropped here. The letters are distinct, so at most one block runs per
            // entry.
            List<string> list = new List<string>();
            for (int i = 0; i < commands.Length; i++)
            {
                char cmd = commands[i][0];
                // Splitting the whole entry leaves the command letter glued to the first number,
                // which the next line strips.
                string[] data = commands[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                data[0] = data[0].Remove(0, 1);

                if (cmd == 'A' || cmd == 'a')
                {
                    // Arcs take seven numbers each. With more than seven, one entry is rebuilt per
                    // whole group; the integer division leaves out a trailing partial group, so
                    // sixteen numbers give two arcs. Seven or fewer keeps the entry unchanged.
                    if (data.Length > 7)
                    {
                        for (int j = 0; j < data.Length / 7; j++)
                        {
                            int pos = j * 7;
                            StringBuilder sb = new StringBuilder();
                            sb.Append(cmd);
                            sb.Append(data[pos]);
                            sb.Append(",");
                            sb.Append(data[pos + 1]);
                            sb.Append(",");
                            sb.Append(data[pos + 2]);
                            sb.Append(",");
                            sb.Append(data[pos + 3]);
                            sb.Append(",");
                            sb.Append(data[pos + 4]);
                            sb.Append(",");
                            sb.Append(data[pos + 5]);
                            sb.Append(",");
                            sb.Append(data[pos + 6]);
                            list.Add(sb.ToString());
                        }
                    }
                    else
                        list.Add(commands[i]);
                }
                // Cubic curves take six numbers: two control points and an end point.
                if (cmd == 'C' || cmd == 'c')
                {
                    if (data.Length > 6)
                    {
                        for (int j = 0; j < data.Length / 6; j++)
                        {
                            int pos = j * 6;
                            StringBuilder sb = new StringBuilder();
                            sb.Append(cmd);
                            sb.Append(data[pos]);
                            sb.Append(",");
                            sb.Append(data[pos + 1]);
                            sb.Append(",");
                            sb.Append(data[pos + 2]);
                            sb.Append(",");
                            sb.Append(data[pos + 3]);
                            sb.Append(",");
                            sb.Append(data[pos + 4]);
                            sb.Append(",");
                            sb.Append(data[pos + 5]);
                            list.Add(sb.ToString());
                        }
                    }
                    else
                        list.Add(commands[i]);
                }
                // S and Q both take four numbers, a control point and an end point.
                if (cmd == 'S' || cmd == 's' || cmd == 'Q' || cmd == 'q')
                {
                    if (data.Length > 4)
                    {
                        for (int j = 0; j < data.Length / 4; j++)
                        {
                            int pos = j * 4;
                            StringBuilder sb = new StringBuilder();
                            sb.Append(cmd);
                            sb.Append(data[pos]);
                            sb.Append(",");
                            sb.Append(data[pos + 1]);
                            sb.Append(",");
                            sb.Append(data[pos + 2]);
                            sb.Append(",");
                            sb.Append(data[pos + 3]);
                            list.Add(sb.ToString());
                        }
                    }
                    else
                        list.Add(commands[i]);
                }
                // T and L take a single point each.
                if (cmd == 'T' || cmd == 't' || cmd == 'L' || cmd == 'l')
                {
                    if (data.Length > 2)
                    {
                        for (int j = 0; j < data.Length / 2; j++)
                        {
                            int pos = j * 2;
                            StringBuilder sb = new StringBuilder();
                            sb.Append(cmd);
                            sb.Append(data[pos]);
                            sb.Append(",");
                            sb.Append(data[pos + 1]);
                            list.Add(sb.ToString());
                        }
                    }
                    else
                        list.Add(commands[i]);
                }
                // After the first pair of a move, further pairs become line-tos: M turns into L
                // and m into l, so "m1,2,3,4" yields "m1,2" and "l3,4", the second measured from
                // the point the move reached.
                if (cmd == 'M' || cmd == 'm')
                {
                    if (data.Length > 2)
                    {
                        for (int j = 0; j < data.Length / 2; j++)
                        {
                            int pos = j * 2;
                            StringBuilder sb = new StringBuilder();
                            if (pos > 0)
                            {
                                if (cmd == 'M')
                                    sb.Append("L");
                                else
                                    sb.Append("l");
                            }
                            else
                                sb.Append(cmd);
                            sb.Append(data[pos]);
                            sb.Append(",");
                            sb.Append(data[pos + 1]);
                            list.Add(sb.ToString());
                        }
                    }
                    else
                        list.Add(commands[i]);
                }
                // H and V take one number each, so every number becomes its own entry: "H1,2,3"
                // yields "H1", "H2" and "H3".
                if (cmd == 'H' || cmd == 'h' || cmd == 'V' || cmd == 'v')
                {
                    if (data.Length > 1)
                    {
                        for (int j = 0; j < data.Length; j++)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(cmd);
                            sb.Append(data[j]);
                            list.Add(sb.ToString());
                        }
                    }
                    else
                        list.Add(commands[i]);
                }
                // Close takes no numbers and is passed through as it is.
                if (cmd == 'Z' || cmd == 'z')
                {
                    list.Add(commands[i]);

                }
            }
            commands = new string[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                commands[i] = list[i];
            }
            return commands;
        }
        //#N# Functions :
        private PointF GetAbsPoint(PointF p1, PointF p2)
        {
            // Turns a relative offset into an absolute point by adding the current point: offset
            // (5,-2) from (10,10) gives (15,8).
            return NRoundPoint((p1.X + p2.X), (p1.Y + p2.Y));
        }


        //#N# Commands :
        private void ParseMoveCommand(string command, bool abs)
        {
            // Only the first two numbers are read; Normalize has already moved any further pairs
            // into separate line entries.
            command = command.Remove(0, 1);
            string x = command.Split(',')[0];
            string y = command.Split(',')[1];
            PointF res = NRoundPoint(x, y);
            // When LastPoint is still (0,0), treating a relative move as absolute gives the same
            // point, since adding (0,0) changes nothing.
            if ((LastPoint.IsEmpty) | abs)
                LastPoint = res;
            else
                LastPoint = GetAbsPoint(res, LastPoint);
            // Every move starts a new subpath, so the point a later close returns to is reset
            // here.
            firstPoint = LastPoint;
            // StartFigure keeps the next segment from being joined to the previous figure; with no
            // points yet there is nothing to separate. A move adds no descriptor entry.
            if (Path.PointCount != 0)
            {
                Path.StartFigure();
                
            }
        }
        private void ParseCloseCommand()
        {
            // Close records the current point, then the subpath's first point, as a line back to
            // the start. The path's own CloseFigure draws the matching segment.
            this.pathDescriptor.Add(new PathDecriptorData(this.LastPoint, (byte)PathPointType.Line));
            this.pathDescriptor.Add(new PathDecriptorData(firstPoint, (byte)PathPointType.Line));
            Path.CloseFigure();
            // Moving the current point back to the subpath start means a relative command after
            // the close is measured from there.
            LastPoint = firstPoint;
        }
        #region LinetoCommands
        private void ParseLineCommand(string command, bool abs)
        {
            command = command.Remove(0, 1);
            string[] data = command.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string x = data[0];
            string y = data[1];
            // A relative end point is resolved against LastPoint before LastPoint is advanced
            // below.
            PointF point = abs ? NRoundPoint(x, y) : GetAbsPoint(NRoundPoint(x, y), LastPoint);
            Path.AddLine(LastPoint, point);
            // firstPoint is set by each move, or by the first drawing command when no move came
            // first, so close returns to the start of the current subpath.
            if (firstPoint == PointF.Empty)
                firstPoint = LastPoint;

              // Each line is recorded as its start and end point, both tagged Line.
              this.pathDescriptor.Add(new PathDecriptorData(this.lastPoint, (byte)PathPointType.Line));

              this.pathDescriptor.Add(new PathDecriptorData(point, (byte)PathPointType.Line));
           
            // LastPoint is advanced only after the path and the descriptor have used the old start
            // point.
            LastPoint = point;
        }


        /// <summary>
        /// Horizontal and vertical lines reuse the other coordinate of the current point. Example
        /// from (10,20): "h5" reads offset (5,0) and ends at (15,20); "V7" ends at (10,7).
        /// </summary>
        private void ParseShortLineCommand(string command, bool abs)
        {
            string x, y;
            PointF point;
            if (command[0] == 'H' || command[0] == 'h')
            {
                x = command.Remove(0, 1);
                // The kept coordinate goes through text with the invariant culture so that
                // NRoundPoint, which parses with the same culture, reads it back.
                y = LastPoint.Y.ToString(CultureInfo.InvariantCulture);
                // A relative step fills the unused axis with "0", so only one coordinate moves.
                point = abs ? NRoundPoint(x, y) : GetAbsPoint(NRoundPoint(x, "0"), LastPoint);
            }
            else
            {
                x = LastPoint.X.ToString(CultureInfo.InvariantCulture);
                y = command.Remove(0, 1);
                point = abs ? NRoundPoint(x, y) : GetAbsPoint(NRoundPoint("0", y), LastPoint);
            }
            Path.AddLine(LastPoint, point);
            if (firstPoint == PointF.Empty)
                firstPoint = LastPoint;

            this.pathDescriptor.Add(new PathDecriptorData(this.LastPoint, (byte)PathPointType.Line));

            this.pathDescriptor.Add(new PathDecriptorData(point, (byte)PathPointType.Line));

            LastPoint = point;
        }
        #endregion

        #region BezierCommands
        /// <summary>
        /// Both the control point and the end point of a relative Q are measured from the same
        /// starting LastPoint, which changes only at the end.
        /// </summary>
        private void ParseQuadrBezierCommand(string command, bool abs)
        {
            command = command.Remove(0, 1);
            string[] data = command.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string x = data[0];
            string y = data[1];
            // The quadratic control point is kept in ControlPoint so a following T can reflect it.
            ControlPoint = abs ? NRoundPoint(x, y) : GetAbsPoint(NRoundPoint(x, y), LastPoint);
            string x1 = data[2];
            string y1 = data[3];
            // The relative end point is added to the current point. The quadratic curve is drawn
            // as the same cubic, whose control points lie two thirds of the way from each end to
            // the quadratic control point.
            PointF nextPoint = abs ? NRoundPoint(x1, y1) : GetAbsPoint(NRoundPoint(x1, y1), LastPoint);
            Path.AddBezier(LastPoint, GetCubicHandle(LastPoint, ControlPoint), GetCubicHandle(nextPoint, ControlPoint), nextPoint);
            if (firstPoint == PointF.Empty)
                firstPoint = LastPoint;


            // Recorded as start, control point and end; the control point is tagged Start and the
            // two ends Line.
            this.pathDescriptor.Add(new PathDecriptorData(this.LastPoint, (byte)PathPointType.Line));
           
            this.pathDescriptor.Add(new PathDecriptorData(this.ControlPoint, (byte)PathPointType.Start));
              this.pathDescriptor.Add(new PathDecriptorData(nextPoint, (byte)PathPointType.Line));

            LastPoint = nextPoint;
        }
        /// <summary>
        /// T gives only an end point; its control point is the previous curve's control reflected
        /// through the current point.
        /// </summary>
        private void ParseShortQuadrBezierCommand(string command, bool abs)
        {
            command = command.Remove(0, 1);
            string x = command.Split(',')[0];
            string y = command.Split(',')[1];

            PointF endPoint = abs ? NRoundPoint(x, y) : GetAbsPoint(NRoundPoint(x, y), LastPoint);
            PointF controlPoint;
            // With no stored control point the end point itself serves as control, so all four
            // cubic points lie on the segment from LastPoint to endPoint and the curve is drawn
            // straight.
            if (ControlPoint.IsEmpty)
                controlPoint = endPoint;
            else
                controlPoint = GetReflectedPoint();
            // The curve ends at endPoint, and LastPoint moves there. It is drawn as the same cubic,
            // as for Q.
            Path.AddBezier(LastPoint, GetCubicHandle(LastPoint, controlPoint), GetCubicHandle(endPoint, controlPoint), endPoint);
            if (firstPoint == PointF.Empty)
                firstPoint = LastPoint;

            this.pathDescriptor.Add(new PathDecriptorData(this.LastPoint, (byte)PathPointType.Line));

            this.pathDescriptor.Add(new PathDecriptorData(controlPoint, (byte)PathPointType.Start));
            this.pathDescriptor.Add(new PathDecriptorData(endPoint, (byte)PathPointType.Line));

            // Storing the control point used here lets a chain of T commands keep reflecting.
            ControlPoint = controlPoint;
            LastPoint = endPoint;
        }
        /// <summary>
        /// All three points of a relative C are measured from the same starting LastPoint.
        /// </summary>
        private void ParseCubicBezierCommand(string command, bool abs)
        {
            command = command.Remove(0, 1);
            string[] data = command.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string x = data[0];
            string y = data[1];
            ControlPoint = abs ? NRoundPoint(x, y) : GetAbsPoint(NRoundPoint(x, y), LastPoint);
            string x1 = data[2];
            string y1 = data[3];
            PointF nextPoint = abs ? NRoundPoint(x1, y1) : GetAbsPoint(NRoundPoint(x1, y1), LastPoint);
            string x2 = data[4];
            string y2 = data[5];
            PointF endPoint = abs ? NRoundPoint(x2, y2) : GetAbsPoint(NRoundPoint(x2, y2), LastPoint);
            // AddBezier takes start, first control, second control and end in that order.
            Path.AddBezier(LastPoint, ControlPoint, nextPoint, endPoint);
            if (firstPoint == PointF.Empty)
                firstPoint = LastPoint;

            this.pathDescriptor.Add(new PathDecriptorData(this.lastPoint, (byte)PathPointType.Line));

            // Both control points are tagged Start and the two ends Line.
            this.pathDescriptor.Add(new PathDecriptorData(this.ControlPoint, (byte)PathPointType.Start));
            this.pathDescriptor.Add(new PathDecriptorData(nextPoint, (byte)PathPointType.Start));
            this.pathDescriptor.Add(new PathDecriptorData(endPoint, (byte)PathPointType.Line));

            // The second control point, next to the end, is what a following S or T reflects.
            ControlPoint = nextPoint;
            LastPoint = endPoint;

        }
        /// <summary>
        /// S gives its second control point first and its end point second; the first control point
        /// is not given and is derived below.
        /// </summary>
        private void ParseShortCubicBezierCommand(string command, bool abs)
        {
            command = command.Remove(0, 1);
            string[] data = command.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // data[2] and data[3] hold the end point and data[0] and data[1] the second control
            // point, both resolved against the same LastPoint.
            string x = data[2];
            string y = data[3];
            PointF endPoint = abs ? NRoundPoint(x, y) : GetAbsPoint(NRoundPoint(x, y), LastPoint);
            string x1 = data[0];
            string y1 = data[1];
            PointF nextPoint = abs ? NRoundPoint(x1, y1) : GetAbsPoint(NRoundPoint(x1, y1), LastPoint);
            PointF controlPoint;
            // Without a previous control point the first control point coincides with the start
            // point.
            if (ControlPoint.IsEmpty)
                controlPoint = LastPoint;
            else
                controlPoint = GetReflectedPoint();
            Path.AddBezier(LastPoint, controlPoint, nextPoint, endPoint);
            if (firstPoint == PointF.Empty)
                firstPoint = LastPoint;

            this.pathDescriptor.Add(new PathDecriptorData(this.lastPoint, (byte)PathPointType.Line));

            this.pathDescriptor.Add(new PathDecriptorData(controlPoint, (byte)PathPointType.Start));
            this.pathDescriptor.Add(new PathDecriptorData(nextPoint, (byte)PathPointType.Start));
            this.pathDescriptor.Add(new PathDecriptorData(endPoint, (byte)PathPointType.Line));

            // Kept so a following S can reflect this curve's second control point in turn.
            ControlPoint = nextPoint;
            LastPoint = endPoint;
        }
        #endregion

        /// <summary>
        /// Draws an elliptical arc from LastPoint to the given end point. The numbers are rx, ry,
        /// rotation in degrees, large-arc flag, sweep flag, x and y. The centre and angles are
        /// computed from the two end points, and the arc is drawn as cubic Bezier pieces of at most
        /// a quarter turn each.
        /// </summary>
        private void ParseArcCommand(string command, bool abs)
        {
            command = command.Remove(0, 1);
            string[] data = command.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // An arc with fewer than seven numbers is skipped: nothing is drawn and LastPoint
            // stays.
            if (data.Length < 7)
                return;
            float rx = Convert.ToSingle(data[0], CultureInfo.InvariantCulture);
            float ry = Convert.ToSingle(data[1], CultureInfo.InvariantCulture);
            float x = Convert.ToSingle(data[5], CultureInfo.InvariantCulture);
            float y = Convert.ToSingle(data[6], CultureInfo.InvariantCulture);
            if (!abs)
            {
                PointF point = GetAbsPoint(NRoundPoint(x, y), LastPoint);
                x = point.X;
                y = point.Y;
            }
            float angle = Convert.ToSingle(data[2], CultureInfo.InvariantCulture);
            // A flag is on only when its token is exactly "1"; any other text, "0" included,
            // counts as off.
            bool fa = data[3] == "1";
            bool fs = data[4] == "1";
            float x1 = LastPoint.X;
            float y1 = LastPoint.Y;

            // Start and end at the same place add a zero-length line.
            if (x1 == x && y1 == y)
            {
                Path.AddLine(x1, y1, x, y);
                if (firstPoint == PointF.Empty)
                    firstPoint = LastPoint;
            }
            else if (rx == 0f || ry == 0f)
            {
                Path.AddLine(x1, y1, x, y);
                if (firstPoint == PointF.Empty)
                    firstPoint = LastPoint;
            }
            else
            {
                // Only the size of a radius matters, so a negative radius is used as positive.
                if (rx < 0f)
                    rx = -rx;
                if (ry < 0f)
                    ry = -ry;
                // The rotation is given in degrees and is converted to radians for Sin and Cos.
                double sinr = Math.Sin(angle * 0.017453292519944444);
                double cosr = Math.Cos(angle * 0.017453292519944444);
                // xd1r, yd1r is half the vector from end to start, turned into the ellipse's
                // unrotated frame. Example: start (0,0), end (10,0), angle 0 gives (-5,0).
                double xd1r = cosr * (x1 - x) / 2d + sinr * (y1 - y) / 2d;
                double yd1r = -sinr * (x1 - x) / 2d + cosr * (y1 - y) / 2d;
                // lamda is negative when the radii are too small for an ellipse of this shape to
                // pass through both points. With rx = ry = 1 and the half vector (-5,0), lamda = 1
                // - 0 - 25 = -24.
                double lamda = rx * rx * ry * ry - rx * rx * yd1r * yd1r - ry * ry * xd1r * xd1r;
                double co;
                if (lamda < 0.0)
                {
                    // Scales both radii up so the ellipse just reaches both points; the centre
                    // then lies at the chord's midpoint, which co = 0 gives. For the example, c1 =
                    // sqrt(1 + 24) = 5, so rx = ry = 5 and the centre is (5,0).
                    float c1 = (float)Math.Sqrt(1.0 - lamda / (double)(rx * rx * ry * ry));
                    rx *= c1;
                    ry *= c1;
                    co = 0f;
                }
                else
                {
                    // Two centres fit the radii; the sign picks one, negative when the large-arc
                    // and sweep flags are equal and positive otherwise.
                    co = (fa == fs ? -1.0 : 1.0) * Math.Sqrt(lamda / (rx * rx * yd1r * yd1r + ry * ry * xd1r * xd1r));
                }
                // sxd, syd is the centre in the unrotated frame, relative to the chord midpoint;
                // xr and yr rotate it back and add the midpoint.
                double sxd = co * rx * yd1r / ry;
                double syd = -co * ry * xd1r / rx;
                double xr = cosr * sxd - sinr * syd + (x1 + x) / 2d;
                double yr = sinr * sxd + cosr * syd + (y1 + y) / 2d;
                // theta is the start angle on the ellipse scaled to a unit circle; delta is the
                // sweep from the start vector to the end vector, first taken in [0, 2π) by
                // CalcVectorAngle.
                double theta = CalcVectorAngle(1.0, 0.0, (xd1r - sxd) / rx, (yd1r - syd) / ry);
                double delta = CalcVectorAngle((xd1r - sxd) / rx, (yd1r - syd) / ry, (-xd1r - sxd) / rx, (-yd1r - syd) / ry);
                // Without the sweep flag a positive sweep loses a full turn and becomes negative,
                // drawing the other way round; with it a negative sweep gains a full turn.
                if (!fs && delta > 0.0)
                    delta -= 6.28318530718;
                else
                    if (fs && delta < 0.0)
                        delta += 6.28318530718;
                // Each piece spans at most a quarter turn. A half circle, delta = π, gives two
                // pieces of π/2.
                int segments = (int)Math.Ceiling(Math.Abs(delta / 1.570796326795));
                double deltap = delta / segments;
                // t scales the tangent at each piece end to get the Bezier handle length. For a
                // quarter turn t = 8/3 · sin²(π/8) / sin(π/4) ≈ 0.5523.
                double t = 2.6666666666666665 * Math.Sin(deltap / 4d) * Math.Sin(deltap / 4d) / Math.Sin(deltap / 2d);
                for (int i = 0; i < segments; i++)
                {
                    double cosphi1 = Math.Cos(theta);
                    double sinphi1 = Math.Sin(theta);
                    double theta2 = theta + deltap;
                    double cosphi2 = Math.Cos(theta2);
                    double sinphi2 = Math.Sin(theta2);
                    // xe, ye is the piece's end point on the rotated ellipse at angle theta2.
                    double xe = cosr * rx * cosphi2 - sinr * ry * sinphi2 + xr;
                    double ye = sinr * rx * cosphi2 + cosr * ry * sinphi2 + yr;
                    // dx1, dy1 is the handle from the piece's start along the ellipse tangent at
                    // theta; dxe, dye is the handle back from the end, against the tangent at
                    // theta2.
                    double dx1 = t * (-cosr * rx * sinphi1 - sinr * ry * cosphi1);
                    double dy1 = t * (-sinr * rx * sinphi1 + cosr * ry * cosphi1);
                    double dxe = t * (cosr * rx * sinphi2 + sinr * ry * cosphi2);
                    double dye = t * (sinr * rx * sinphi2 - cosr * ry * cosphi2);
                    // Only the first and last pieces are recorded in the descriptor: the first
                    // with its start tagged Line and the rest Start, the last ending with its end
                    // point tagged Line. Pieces in between add no entries, and with a single piece
                    // both blocks run, so it is recorded twice.
                    if (i == 0)
                    {
                        if (firstPoint == PointF.Empty)
                            firstPoint = LastPoint;

                        this.pathDescriptor.Add(new PathDecriptorData(this.LastPoint, (byte)PathPointType.Line));

                            this.pathDescriptor.Add(new PathDecriptorData(new PointF((float)(x1 + dx1), (float)(y1 + dy1)), (byte)PathPointType.Start));
                            this.pathDescriptor.Add(new PathDecriptorData(new PointF((float)(xe + dxe), (float)(ye + dye)), (byte)PathPointType.Start));
                            this.pathDescriptor.Add(new PathDecriptorData(new PointF((float)xe, (float)ye), (byte)PathPointType.Start));
                    }
                    // LastPoint here is still the start of this piece, since Curveto advances it
                    // only afterwards.
                    if (i == segments - 1)
                    {
                        this.pathDescriptor.Add(new PathDecriptorData(this.LastPoint, (byte)PathPointType.Start));
                        
                        this.pathDescriptor.Add(new PathDecriptorData(new PointF((float)(x1 + dx1), (float)(y1 + dy1)), (byte)PathPointType.Start));
                        this.pathDescriptor.Add(new PathDecriptorData(new PointF((float)(xe + dxe), (float)(ye + dye)), (byte)PathPointType.Start));
                        this.pathDescriptor.Add(new PathDecriptorData(new PointF((float)xe, (float)ye), (byte)PathPointType.Line));
                    }
                    // Curveto takes the end point first, then the two handles, and advances
                    // LastPoint to the end, so the next piece starts where this one stopped.
                    Curveto((float)xe, (float)ye, (float)(x1 + dx1), (float)(y1 + dy1), (float)(xe + dxe), (float)(ye + dye));
                    theta = theta2;
                    // x1, y1 follow the same point as LastPoint so the next piece's first handle
                    // is measured from it.
                    x1 = (float)xe;
                    y1 = (float)ye;
                }
            }
        }

        /// <summary>
        /// Arguments are end point, first control, second control; AddBezier receives them
        /// reordered as start, controls, end, with LastPoint as the start.
        /// </summary>
        private void Curveto(float x, float y, float x1, float y1, float x2, float y2)
        {
            Path.AddBezier(LastPoint.X, LastPoint.Y, x1, y1, x2, y2, x, y);
            LastPoint = NRoundPoint(x, y);
        }
        /// <summary>
        /// Returns the counter-clockwise angle from u to v in [0, 2π). Example: u = (1,0), v =
        /// (0,-1) gives end = -π/2 below start = 0, so the result is 2π - π/2 = 3π/2.
        /// </summary>
        private double CalcVectorAngle(double ux, double uy, double vx, double vy)
        {
            double start = Math.Atan2(uy, ux);
            double end = Math.Atan2(vy, vx);
            if (end >= start)
                return end - start;
            else
                return 6.28318530718 - (start - end);
        }
        // The cubic handle at an end of a quadratic curve lies two thirds of the way from that end
        // to the quadratic control point.
        private static PointF GetCubicHandle(PointF end, PointF control)
        {
            return new PointF((end.X + 2f * control.X) / 3f, (end.Y + 2f * control.Y) / 3f);
        }
        /// <summary>
        /// Mirrors ControlPoint through LastPoint, so it must be called before LastPoint moves.
        /// From LastPoint (10,10) with ControlPoint (6,8) it gives (14,12).
        /// </summary>
        private PointF GetReflectedPoint()
        {
            return new PointF(LastPoint.X + (LastPoint.X - ControlPoint.X), LastPoint.Y + (LastPoint.Y - ControlPoint.Y));
        }
        /// <summary>
        /// The parse uses the invariant culture, so a dot is always the decimal separator.
        /// </summary>
        private PointF NRoundPoint(string x, string y)
        {
            return new PointF((float)Convert.ToDouble(x, CultureInfo.InvariantCulture), (float)Convert.ToDouble(y, CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// Builds the point from the given floats unchanged; the LastPoint setter passes every
        /// value through it.
        /// </summary>
        private PointF NRoundPoint(float x, float y)
        {
            return new PointF(x, y);
        }

        //Accessors:
        public PointF LastPoint { get { return lastPoint; } set { lastPoint = NRoundPoint(value.X, value.Y); } }
        public PointF ControlPoint { get { return controlPoint; } set { controlPoint = value; } }
        public GraphicsPath Path { get { return path; } set { path = value; } }
        public ArrayList PathDescriptor { get { return pathDescriptor; } set { pathDescriptor = value; } }

        //variables :

        private PointF firstPoint;
        /// <summary>
        /// The current point; relative coordinates are added to it and each segment starts from it.
        /// </summary>
        private PointF lastPoint;
        /// <summary>
        /// The last curve control point in absolute coordinates; PointF.Empty, which is (0,0),
        /// stands for none.
        /// </summary>
        private PointF controlPoint;
        private GraphicsPath path;
        /// <summary>
        /// Flat list of PathDecriptorData entries, appended to in path order by the drawing
        /// handlers.
        /// </summary>
        private ArrayList pathDescriptor;
    }
    /// <summary>
    /// One recorded point with a type taken from PathPointType and stored as a byte; both values
    /// are fixed at construction and only read afterwards.
    /// </summary>
    class PathDecriptorData
    {

        private PointF point;
        private byte type;

        public PathDecriptorData(PointF point, byte type)
        {
            this.point = point;
            this.type = type;
        }

        public PointF Point
        {
            get
            {
                return this.point;
            }
        }

        public byte Type 
        { get
            {
                return this.type;
            }
        
        }
    }
}
