/*
 * Turns an SVG transform attribute into command entries stored on an SvgElement, then folds those
 * entries into a System.Drawing Matrix that is applied to the element's path or pen. Creating the
 * parser replaces the element's TransformCommands with an empty list, and every ParseTransform
 * call appends to that list. Each entry is an object array holding the command name, its parsed
 * arguments and a flag that is true when the entry was written by an SvgContainer. GetTransform
 * uses that flag to include or leave out inherited container entries.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace Obvebex.MindFusion.Svg
{
	/// <summary>
	/// Parses SVG transform commands
	/// </summary>
	internal class TransformParser
	{
		/// <summary>
		/// Element whose TransformCommands list and Path this parser reads and rewrites.
		/// </summary>
		private SvgElement svgElement;

		public TransformParser(SvgElement element)
		{
			svgElement = element;
			// Clears any earlier entries, because ParseTransform only ever appends.
			svgElement.TransformCommands = new ArrayList();
		}

		/// <summary>
		/// Builds the matrix by walking the entries in list order, using the GDI+ default prepend
		/// order, so later commands act on points first, as in SVG. For example, [translate(10,0),
		/// scale(2)] maps point (1,0) to (2,0) and then to (12,0). Unknown names are skipped.
		/// </summary>
		public static Matrix GetTransform(SvgElement svgElement, bool getContainerTransform, bool getContainerOnly)
		{
			Matrix m = new Matrix();

			foreach (object[] svgTransformCommand in svgElement.TransformCommands)
			{
				// With getContainerTransform false, entries flagged as coming from a container are
				// skipped.
				if (getContainerTransform != true)
				{
					if ((bool)(svgTransformCommand[2]) == true)
						continue;
				}

				// With getContainerOnly true, only flagged entries survive. Passing false and true
				// together therefore yields the identity matrix.
				if (getContainerOnly == true)
				{
					if ((bool)(svgTransformCommand[2]) != true)
						continue;
				}

				if (svgTransformCommand[0].ToString() == "matrix")
					m.Multiply(svgTransformCommand[1] as Matrix);
				else if (svgTransformCommand[0].ToString() == "translate")
				{
					float[] translateXY = (float[])(svgTransformCommand[1]);
					m.Translate(translateXY[0], translateXY[1]);
				}
				else if (svgTransformCommand[0].ToString() == "scale")
				{
					float[] scaleXY = (float[])(svgTransformCommand[1]);
					m.Scale(scaleXY[0], scaleXY[1]);
				}
				else if (svgTransformCommand[0].ToString() == "skewX")
				{
					float skewAngle = (float)(svgTransformCommand[1]);
					// skewX becomes a horizontal shear of tan(angle). At 45 degrees the factor is
					// 1, so x grows by y.
					m.Shear(Convert.ToSingle(Math.Tan(GdiHelper.DegToRad(skewAngle))), 0);
				}
				else if (svgTransformCommand[0].ToString() == "skewY")
				{
					float skewAngle = (float)(svgTransformCommand[1]);
					m.Shear(0, Convert.ToSingle(Math.Tan(GdiHelper.DegToRad(skewAngle))));
				}
				else if (svgTransformCommand[0].ToString() == "rotate")
				{
					float[] rotateAngle = (float[])(svgTransformCommand[1]);
					
					// One value rotates about the origin. Three values rotate about (cx, cy). The
					// angle stays in degrees, as RotateAt expects.
					if (rotateAngle.Length == 1)
						m.RotateAt(rotateAngle[0], new System.Drawing.PointF(0, 0));
					else
						m.RotateAt(rotateAngle[0], new System.Drawing.PointF(rotateAngle[1],rotateAngle[2]));
				}
			}

			return m;
		}

		/// <summary>
		/// Transforms the path in place with a matrix the caller supplies. It does nothing when the
		/// element has no path.
		/// </summary>
		public static void ApplyTransform(Matrix m, SvgElement svgElement)
		{
			if(svgElement.Path != null)
				svgElement.Path.Transform(m);
		}

		public void ApplyTransform()
		{
			// Uses the full transform, inherited container entries included.
			Matrix m = GetTransform(svgElement, true, false);

			if(svgElement.Path != null)
				svgElement.Path.Transform(m);
		}

		/// <summary>
		/// Folds the stroke width into the pen's matrix. For width 6 the transform is scaled by 3
		/// and the width is set to 2, so the stroke stays 6 wide before the element transform
		/// widens or narrows it. Pens of width 0, and elements without entries, are returned
		/// unchanged. NonScalingStroke keeps only the width scaling.
		/// </summary>
		public static Pen ApplyPenTransform(SvgElement svgElement, Pen pen)
		{
			if (svgElement.TransformCommands.Count > 0)
			{
				if (pen.Width != 0)
				{
					Matrix penTransform = new Matrix();

					if (!svgElement.NonScalingStroke)
						penTransform = GetTransform(svgElement, true, false);

					penTransform.Scale(pen.Width / 2, pen.Width / 2);
					pen.Width = 2;
					pen.Transform = penTransform;
				}
			}
			return pen;
		}

		/// <summary>
		/// Same width folding, but the caller's matrix is itself scaled in place and then assigned
		/// to the pen.
		/// </summary>
		public static Pen ApplyPenTransform(Matrix matrix, Pen pen)
		{
			if (pen.Width != 0)
			{
				matrix.Scale(pen.Width / 2, pen.Width / 2);
				pen.Width = 2;
				pen.Transform = matrix;
			}

			return pen;
		}

		/// <summary>
		/// Splits the attribute into one piece per command and appends a parsed entry for each.
		/// Inherited container entries go first, so the container transform ends up outermost in
		/// GetTransform.
		/// </summary>
		public void ParseTransform(string transformString)
		{
			if (svgElement.Attributes != null)
			{
				string transformCommand = transformString;
				StringBuilder sb = new StringBuilder(transformCommand);
				sb.Replace("\n", "");
				sb.Replace("\r", "");
				string[] svgTransformCommands = 
						new string[6]{"matrix", "translate", "scale", "rotate", "skewX", "skewY"};

				foreach (string command in svgTransformCommands)
				{
					// Puts a ':' before every keyword so that splitting on ':' gives one piece per
					// command, for example ":translate(1,2) :scale(2)".
					sb.Replace(command, ":" + command);
				}

				// Pieces can keep separators, as in "translate(10,20) , ". The per-command parsers
				// trim those away.
				string[] transformCommands = sb.ToString().Split(new char[]{':'}, StringSplitOptions.RemoveEmptyEntries);

				// Copies the container's existing entries, flags included, so GetTransform can
				// still filter them.
				if (svgElement.Container != null)
				{
					if (svgElement.Container.TransformCommands != null)
						svgElement.TransformCommands.AddRange(svgElement.Container.TransformCommands);
				}

				foreach (string command in transformCommands)
				{
					// The keywords do not contain one another, so each piece matches at most one
					// branch.
					if (command.Contains("matrix"))
					{
						svgElement.TransformCommands.Add(
							new object[] {"matrix", ParseMatrixCommand(command), svgElement is SvgContainer});
					}

					if (command.Contains("translate"))
					{
						svgElement.TransformCommands.Add(
							new object[] {"translate", ParseTranslateCommand(command), svgElement is SvgContainer});
					}

					if (command.Contains("scale"))
					{
						svgElement.TransformCommands.Add(
							new object[] {"scale", ParseScaleCommand(command), svgElement is SvgContainer});
					}

					if (command.Contains("rotate"))
					{
						svgElement.TransformCommands.Add(
							new object[] {"rotate", ParseRotateCommand(command), svgElement is SvgContainer});
					}

					if (command.Contains("skewX"))
					{
						svgElement.TransformCommands.Add(
							new object[] {"skewX", ParseSkewXCommand(command), svgElement is SvgContainer});
					}

					if (command.Contains("skewY"))
					{
						svgElement.TransformCommands.Add(
							new object[] {"skewY", ParseSkewYCommand(command), svgElement is SvgContainer});
					}
				}
			}
		}

		/// <summary>
		/// Works like the overload above, except that container entries are inherited only on
		/// request.
		/// </summary>
		public void ParseTransform(string transformString, bool getContainerTransform)
		{
			if (svgElement.Attributes != null)
			{
				string transformCommand = transformString;
				StringBuilder sb = new StringBuilder(transformCommand);

				sb.Replace("\n", "");
				sb.Replace("\r", "");

				string[] svgTransformCommands = 
					new string[6]{"matrix", "translate", "scale", "rotate", "skewX", "skewY"};

				foreach (string command in svgTransformCommands)
				{
					sb.Replace(command, ":" + command);
				}

				string[] transformCommands = sb.ToString().Split(new char[]{':'}, StringSplitOptions.RemoveEmptyEntries);

				if (getContainerTransform == true)
				{
					if (svgElement.Container != null)
					{
						// Entries of a container of type Svg are never inherited here.
						if ((svgElement.Container is Svg) == false)
						{
							if (svgElement.Container.TransformCommands != null)
								svgElement.TransformCommands.AddRange(svgElement.Container.TransformCommands);
						}
					}
				}

				foreach (string command in transformCommands)
				{
					if (command.Contains("matrix"))
					{
						svgElement.TransformCommands.Add(
							new object[] {"matrix", ParseMatrixCommand(command), svgElement is SvgContainer});
					}

					if (command.Contains("translate"))
					{
						svgElement.TransformCommands.Add(
							new object[] {"translate", ParseTranslateCommand(command), svgElement is SvgContainer});
					}

					if (command.Contains("scale"))
					{
						svgElement.TransformCommands.Add(
							new object[] {"scale", ParseScaleCommand(command), svgElement is SvgContainer});
					}

					if (command.Contains("rotate"))
					{
						svgElement.TransformCommands.Add(
							new object[] {"rotate", ParseRotateCommand(command), svgElement is SvgContainer});
					}

					if (command.Contains("skewX"))
					{
						svgElement.TransformCommands.Add(
							new object[] {"skewX", ParseSkewXCommand(command), svgElement is SvgContainer});
					}

					if (command.Contains("skewY"))
					{
						svgElement.TransformCommands.Add(
							new object[] {"skewY", ParseSkewYCommand(command), svgElement is SvgContainer});
					}
				}
			}
		}

		/// <summary>
		/// Strips the 7-character "matrix(" and the closing ")". It needs six values, which fill
		/// Matrix(m11, m12, m21, m22, dx, dy) in the SVG a–f order.
		/// </summary>
		private Matrix ParseMatrixCommand(string command) //matrix(.98,0,0,1.02,-.9455,-16.223)
		{
			// Removes spaces and commas left around the piece by the split, so that the closing
			// parenthesis is the last character.
			command = command.Trim(new char[]{' ', ','});
			string arguments = PathParser.Normalize(command.Substring(7, command.Length - 8));
			string[] values = arguments.Split(new char[]{',',}, StringSplitOptions.RemoveEmptyEntries);
			Matrix m = new Matrix(Convert.ToSingle(values[0]), Convert.ToSingle(values[1]), Convert.ToSingle(values[2]),
				Convert.ToSingle(values[3]), Convert.ToSingle(values[4]), Convert.ToSingle(values[5]));
			return m;
		}

		private float[] ParseTranslateCommand(string command) //translate(0,-2)
		{
			command = command.Trim(new char[]{' ', ','});
			// 10 is the length of "translate(". The extra 1 drops the trailing ")".
			string arguments = PathParser.Normalize(command.Substring(10, command.Length - 11));
			string[] values = arguments.Split(new char[]{',',}, StringSplitOptions.RemoveEmptyEntries);
			float x = Convert.ToSingle(values[0]);
			float y = 0;

			// A single value leaves y at zero.
			if (values.Length == 1)
				y = 0;
			else
				y = Convert.ToSingle(values[1]);

			float[] translateXY = {x, y};
			return translateXY;
		}

		private float[] ParseScaleCommand(string command) //scale(.5)
		{
			command = command.Trim(new char[]{' ', ','});
			string arguments = PathParser.Normalize(command.Substring(6, command.Length - 7));
			string[] values = arguments.Split(new char[]{',',}, StringSplitOptions.RemoveEmptyEntries);
			float x = Convert.ToSingle(values[0]);
			float y = 0;

			// A single value gives uniform scaling. For example, scale(.5) yields {0.5, 0.5}.
			if (values.Length == 1)
				y = x;
			else
				y = Convert.ToSingle(values[1]);

			float[] scaleXY = {x, y};
			return scaleXY;
		}

		/// <summary>
		/// The result has one slot per value. It expects either the angle alone or the angle, cx
		/// and cy, which is the layout GetTransform reads.
		/// </summary>
		private float[] ParseRotateCommand(string command) //rotate(45 5 5) 
		{
			command = command.Trim(new char[]{' ', ','});
			string arguments = PathParser.Normalize(command.Substring(7, command.Length - 8));
			string[] values = arguments.Split(new char[]{',',}, StringSplitOptions.RemoveEmptyEntries);
			float[] angleXY = new float[values.Length];
			angleXY[0] = Convert.ToSingle(values[0]);

			// A three-value form fills the rotation centre. Exactly two values would overrun the
			// array at index 2.
			if (angleXY.Length > 1)
			{
				angleXY[1] = Convert.ToSingle(values[1]);
				angleXY[2] = Convert.ToSingle(values[2]);
			}

			return angleXY;
		}

		/// <summary>
		/// The whole argument text is a single angle in degrees. Conversion to radians happens
		/// later, in GetTransform.
		/// </summary>
		private float ParseSkewXCommand(string command) //skewX(45)
		{
			command = command.Trim(new char[]{' ', ','});
			string arguments = PathParser.Normalize(command.Substring(6, command.Length - 7));
			float angle = Convert.ToSingle(arguments);
			return angle;
		}

		private float ParseSkewYCommand(string command) //skewY(30)
		{
			command = command.Trim(new char[]{' ', ','});
			string arguments = PathParser.Normalize(command.Substring(6, command.Length - 7));
			float angle = Convert.ToSingle(arguments);
			return angle;
		}
	}
}
