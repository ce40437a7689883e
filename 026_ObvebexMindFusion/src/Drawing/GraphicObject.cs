using System;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace Obvebex.MindFusion.Drawing
{
    /// <summary>
    /// Provides the abstract class <see cref="GraphicObject"/> that is the base for all graphic 
    /// objects used by MindFusion library(Charting, Scheduling, Pivot and Diagramming).
    /// </summary>
    public abstract class GraphicObject : ICloneable
    {
        #region ICloneable Members
        /// <summary>
        ///"Clones" the graphic object.
        /// </summary>
        public abstract object Clone();
        #endregion

        /// <summary>
        /// Stores the current <see cref="GraphicObject"/> instance into a string.
        /// </summary>
        internal abstract string Store();

        /// <summary>
        /// Restores the current <see cref="GraphicObject"/> instance from a string.
        /// </summary>
        internal abstract void Restore(string image);

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        public override int GetHashCode()
        {
            // The hash is taken from the stored text, so it changes whenever a stored property
            // changes. Do not change an object while it is a dictionary key or a set member.
            return Store().GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object. 
        /// </summary>
        public override bool Equals(object obj)
        {
            // Two objects are equal only when their runtime types are exactly the same and their
            // stored texts are identical.
            if (obj == null)
                return false;
            else if (obj.GetType() != GetType())
                return false;
            else
                return (obj as GraphicObject).Store() == Store();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static string Serialize(GraphicObject obj)
        {
            // Null serializes to an empty string, and Deserialize turns that back into null.
            if (obj == null)
                return "";

            string prefix = "";

            // Each prefix must match a case in Deserialize, or the round trip will not rebuild the
            // same type.
            if (obj is Pen)
                prefix = "n";
            else if (obj is SolidBrush)
                prefix = "s";
            else if (obj is HatchBrush)
                prefix = "h";
            else if (obj is TextureBrush)
                prefix = "t";
            else if (obj is LinearGradientBrush)
                prefix = "l";
            else if (obj is PathGradientBrush)
                prefix = "p";

            StringBuilder sb = new StringBuilder();
            sb.Append(prefix);
            sb.Append(":");
            sb.Append(obj.Store());

            return sb.ToString();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static GraphicObject Deserialize(string image)
        {
            if (image == "")
                return null;

            // The long names, such as "pen;", are used when the text contains no ':'.
            char sep = ':';
            if (image.IndexOf(':') == -1)
                sep = ';';

            // Split into at most two parts so the body keeps its own ';' separators.
            string[] parts = image.Split(new char[] { sep }, 2);
            switch (parts[0])
            {
                case "n":
                case "pen":
                    return new Pen(parts[1]);
                case "s":
                case "solid":
                    return new SolidBrush(parts[1]);
                case "h":
                case "hatch":
                    return new HatchBrush(parts[1]);
                case "t":
                case "texture":
                    return new TextureBrush(parts[1]);
                case "l":
                case "gradient":
                    return new LinearGradientBrush(parts[1]);
                case "p":
                    return new PathGradientBrush(parts[1]);
                default:
                    return null;
            }
        }
    }
}
