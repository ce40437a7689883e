/*
 * Converts pens to and from strings and InstanceDescriptors for design-time editing and code
 * persistence. String output comes from GraphicObject.Serialize, giving "n:" plus the pen's
 * Store() text, and string input goes through GraphicObject.Deserialize.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using SysDrawing = System.Drawing;

namespace Obvebex.MindFusion.Drawing
{
    internal class PenConverter : TypeConverter
    {
        ///<inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
                return true;
            else if (destinationType == typeof(string))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        ///<inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A value that is not a Pen becomes null here; converting null to string yields an
            // empty string.
            Pen pen = value as Pen;

            if (destinationType == typeof(string))
                return GraphicObject.Serialize(pen);

            if (destinationType == typeof(InstanceDescriptor) && value != null)
            {
                // Find constructor that takes a string argument.
                ConstructorInfo ci = pen.GetType().GetConstructor(new Type[] { typeof(string) });
                // If no such constructor exists, the request falls through to the base converter.
                if (ci != null)
                {
                    // The descriptor carries Store() without the "n:" prefix, because the string
                    // constructor takes the stored form directly.
                    return new InstanceDescriptor(ci, new object[] { pen.Store() });
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        ///<inheritdoc/>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        ///<inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // An empty string or an unrecognised prefix yields null, and a non-pen prefix such as
            // "s:" yields a brush, not a Pen.
            if (value is string)
                return GraphicObject.Deserialize(value as string);

            return base.ConvertFrom(context, culture, value);
        }
    }
}
