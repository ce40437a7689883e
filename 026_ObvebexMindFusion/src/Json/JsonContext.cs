/*
 * Converts drawing values such as points, sizes, rectangles, colors, pens, brushes, fonts, images,
 * string formats and enums to and from JsonValue and JsonObject trees, and passes whole documents
 * to Parser and Serializer. Brushes and images are written either inline or, when the matching
 * inplace flag is false, as integer indexes into the shared brushes and images lists. Those lists
 * are emitted or loaded once through WriteBrushes/ReadBrushes and WriteImages/ReadImages. When
 * writing, every WriteBrush and WriteImage call must come before the matching list writer. When
 * reading, the list reader must run before any indexed ReadBrush or ReadImage.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using Obvebex.MindFusion.Json;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text;
using Brush = Obvebex.MindFusion.Drawing.Brush;
using Pen = Obvebex.MindFusion.Drawing.Pen;
using SolidBrush = Obvebex.MindFusion.Drawing.SolidBrush;
using LinearGradientBrush = Obvebex.MindFusion.Drawing.LinearGradientBrush;
using PathGradientBrush = Obvebex.MindFusion.Drawing.PathGradientBrush;
using HatchBrush = Obvebex.MindFusion.Drawing.HatchBrush;

namespace Obvebex.MindFusion.Json
{
	/// <summary>
  /// Serializes and deserializes drawing objects
  /// to and from JSON format.
	/// </summary>
	public class JsonContext
	{
    /// <summary>
    /// Constructs a new instance of the <b>JsonContext</b> class.
    /// </summary>
    public JsonContext()
    {
      // Brushes default to inline content and images default to indexed references. Both flags are
      // protected fields that every brush and image method below consults.
      inplaceResources = true;
      inplaceImages = false;
      brushes = new List<Brush>();
      images = new List<Image>();
    }

    // Reads value as object.
    public object ReadObject(JsonValue value)
    {
      // A null JSON value maps to a null object; otherwise the wrapped value is returned
      // unchanged.
      if (value == null) return null;
      return value.Value;
    }

    // Reads PointF from JSON object value
    public PointF ReadPointF(JsonValue value)
    {
      // A missing value yields PointF.Empty, (0,0), so an absent point reads the same as a point
      // at the origin.
      if (value == null) return PointF.Empty;

      PointF point = new PointF();
      // Expects an object with numeric "x" and "y" members, the layout that WritePointF produces.
      JsonObject jsonPoint = (JsonObject)value;
      point.X = (float)jsonPoint["x"];
      point.Y = (float)jsonPoint["y"];

      return point;
    }

    // Reads list of points from JSON string value
    public List<PointF> ReadPointString(JsonValue value)
    {
      List<PointF> points = new List<PointF>();
      // Null gives a new empty list rather than null. Otherwise the whole list is parsed from one
      // string by Converter.FromPointString, the counterpart of WritePointString.
      if (value == null) return points;

      return Converter.FromPointString(value.ToString());
    }

    // Reads JSON array value to array of floats
    public float[] ReadFloatArray(JsonValue value)
    {
      if (value == null) return null;
      // Each element is converted through its string form with Converter.ToSingle, so the result
      // has exactly as many entries as the JSON array.
      System.Collections.ArrayList floatValues = value.ToArrayList();
      float[] array = new float[floatValues.Count];
      for (int i = 0; i < floatValues.Count; i++)
        array[i] = Converter.ToSingle(floatValues[i].ToString());

      return array;
    }

    // Reads SizeF from JSON object value
    public SizeF ReadSizeF(JsonValue value)
    {
      // A missing size yields SizeF.Empty. The "width" and "height" members mirror WriteSizeF.
      if (value == null) return SizeF.Empty;

      SizeF size = new SizeF();
      JsonObject jsonSize = (JsonObject)value;
      size.Width = (float)jsonSize["width"];
      size.Height = (float)jsonSize["height"];

      return size;
    }

    // Reads RectangleF from JSON object value
    public RectangleF ReadRectangleF(JsonValue value)
    {
      if (value == null) return RectangleF.Empty;

      RectangleF rect = new RectangleF();
      JsonObject jsonRect = (JsonObject)value;
      // Reads the four members written by WriteRectangleF; a null value yields RectangleF.Empty.
      rect.X = (float)jsonRect["x"];
      rect.Y = (float)jsonRect["y"];
      rect.Width = (float)jsonRect["width"];
      rect.Height = (float)jsonRect["height"];

      return rect;
    }

    // Reads enum value from JSON integer value
    public object ReadEnum(JsonValue value)
    {
      if (value == null) return null;
      // Returns the boxed integer; callers such as ReadStringFormat cast it to the concrete enum
      // type.
      return (int)value;
    }

    // Reads color from JSON string value
    public Color ReadColor(JsonValue value)
    {
      // An absent color defaults to black.
      return ReadColor(value, Color.Black);
    }

    public Color ReadColor(JsonValue value, Color defaultValue)
    {
      if (value == null) return defaultValue;
      // Colors are stored as strings and parsed by Converter.ToColor, the inverse of
      // Converter.FromColor used on the writing side.
      return Converter.ToColor((string)value);
    }

    // Reads pen from JSON string value
    public Pen ReadPen(JsonValue value)
    {
      return ReadPen(value, (Pen)null);
    }

    public Pen ReadPen(JsonValue value, Pen defaultPen)
    {
      if (value == null) return defaultPen;
      // Only the color is read back, because WritePen writes nothing else.
      return new Pen(Converter.ToColor(value.ToString()));
    }

    // Reads color blend from JSON string value
    public ColorBlend ReadColorBlend(JsonValue value)
    {
      if (value == null) return null;

      // Example: [{"position":0,"color":c1},{"position":1,"color":c2}] gives Positions {0,1} and
      // Colors {c1,c2}. Entries with the same index form one stop.
      ColorBlend colorBlend = new ColorBlend();
      ArrayList stops = value.ToArrayList();
      float[] positions = new float[stops.Count];
      Color[] colors = new Color[stops.Count];
      for (int i = 0; i < stops.Count; i++)
      {
        JsonObject stop = (JsonObject)stops[i];
        positions[i] = (float)stop["position"];
        colors[i] = Converter.ToColor((string)stop["color"]);
      }
      colorBlend.Positions = positions;
      colorBlend.Colors = colors;
    
      return colorBlend;
    }

    // Reads object from JSON string value
    public Brush ReadBrush(JsonValue value)
    {
      return ReadBrush(value, (Brush)null);
    }

    public Brush ReadBrush(JsonValue value, Brush defaultValue)
    {
      if (value == null) return defaultValue;

      // In inline mode the value holds the brush description itself. Otherwise it is an integer
      // index into brushes, which ReadBrushes must have filled first.
      if (inplaceResources)
        return ReadBrushContent(value);

      int num = (int)value;

      // An index past the end falls back to defaultValue. For example, index 3 with two loaded
      // brushes returns defaultValue.
      if (brushes.Count <= num)
        return defaultValue;

      return brushes[num];
    }

    public void ReadBrushes(JsonValue value)
    {
      // In inline mode there is no separate brushes section, so nothing is loaded.
      if (inplaceResources) return;

      if (value == null)
        throw new Exception("Brushes section not found.");

      ArrayList list = value.ToArrayList();
      // Brushes are appended in array order, which is the order WriteBrushes emitted them. Entries
      // that ReadBrushContent turns into null are not added.
      foreach (JsonObject jsonBrush in list)
      {
        Brush brush = ReadBrushContent((JsonValue)jsonBrush);
        if (brush != null)
          brushes.Add(brush);
      }
    }

    // Reads object from JSON object value
    internal Brush ReadBrushContent(JsonValue value)
    {
      Brush brush = null;

      JsonObject jsonBrush = (JsonObject)value;
      // When the cast yields no object, the value is read as a color and wrapped in a SolidBrush.
      if (jsonBrush == null) return new SolidBrush(ReadColor(value));

      // The "type" member selects the brush class; an unrecognized type leaves brush null.
      String type = jsonBrush["type"].ToString();
      switch (type)
      {
        case "SolidBrush":
          {
            brush = new SolidBrush(ReadColor(jsonBrush["color"]));
            break;
          }
        case "LinearGradientBrush":
          {
            brush = new LinearGradientBrush(
              ReadColor(jsonBrush["color1"]),
              ReadColor(jsonBrush["color2"]),
              (float)jsonBrush["angle"]);    

            // "colorStops" is optional. When present, it supplies a multi-stop InterpolationColors
            // blend on top of the two end colors.
            if (jsonBrush.GetValue("colorStops") != null)
            {
              ((LinearGradientBrush)brush).InterpolationColors =
                ReadColorBlend(jsonBrush["colorStops"]);
            }
            break;
          }
        case "RadialGradientBrush":
          {
            PointF center = new PointF();
            // "x1" and "y1" are optional, and the center stays at (0,0) when they are absent. This
            // matches WriteBrushContent, which omits them for an empty center point.
            if (jsonBrush.GetValue("x1") != null)
              center.X = (float)jsonBrush["x1"];

            if (jsonBrush.GetValue("y1") != null)
              center.Y = (float)jsonBrush["y1"];

            // The JSON name is RadialGradientBrush but a PathGradientBrush is built. The writer
            // stores CenterColor as "color1" and SurroundingColor as "color2".
            brush = new PathGradientBrush(
              ReadColor(jsonBrush["color1"]),
              ReadColor(jsonBrush["color2"]));

            ((PathGradientBrush)brush).CenterPoint = center;
            if (jsonBrush.GetValue("colorStops") != null)
            {
              ((PathGradientBrush)brush).InterpolationColors =
                ReadColorBlend(jsonBrush["colorStops"]);
            }
            break;
          }
      }

      return brush;
    }

    // Reads solid color from JSON string value
    public Brush ReadBrushColor(JsonValue value)
    {
      // Reads a single color string into a SolidBrush; WriteBrushColor produces that string.
      if (value == null) return null;
      return new SolidBrush(Converter.ToColor(value.ToString()));
    }

    // Reads font from JSON object value
    public Font ReadFont(JsonObject obj)
    {
      return ReadFont(obj, null);
    }

    public virtual Font ReadFont(JsonObject obj, Font defaultFont)
    {
      // Once obj is not null, all five members are read: name, size, bold, italic and underline.
      if (obj == null) return defaultFont;

      String name = (String)obj["name"];
      float size = (float)obj["size"];
      bool bold = (bool)obj["bold"];
      bool italic = (bool)obj["italic"];
      bool underline = (bool)obj["underline"];

      // Example: bold true, italic false and underline true give FontStyle.Bold |
      // FontStyle.Underline.
      FontStyle style = FontStyle.Regular;
      if (bold) style |= FontStyle.Bold;
      if (italic) style |= FontStyle.Italic;
      if (underline) style |= FontStyle.Underline;

      return new Font(name, size, style);
    }

    // Reads image from JSON string value
    public Image ReadImage(JsonValue value)
    {
      if (value == null) return null;

      // Works like ReadBrush but is governed by inplaceImages: either inline encoded content or an
      // index into images filled by ReadImages.
      if (inplaceImages)
        return ReadImageContent(value);

      int num = (int)value;

      // An index past the end yields null.
      if (images.Count <= num)
        return null;

      return images[num];
    }

    // Reads images
    public void ReadImages(JsonValue value)
    {
      if (inplaceImages) return;

      if (value == null)
        throw new Exception("Images section not found.");

      ArrayList array = value.ToArrayList();
      // Each entry is a string of encoded image content. Its position in the array is the index
      // that WriteImage handed out.
      foreach (string jsonImage in array)
      {
        Image image = ReadImageContent((JsonValue)jsonImage);
        if (image != null)
          images.Add(image);
      }
    }

    // Reads image from JSON string value
    internal Image ReadImageContent(JsonValue value)
    {
      // Converter.ToImage is the counterpart of Converter.FromImage in WriteImageContent.
      return Converter.ToImage(value.ToString());
    }

    // Reads string format from JSON object value
    public StringFormat ReadStringFormat(JsonValue value)
    {
      if (value == null) return null;

      JsonObject obj = (JsonObject)value;
      StringFormat format = new StringFormat();
      // Each member is an integer read through ReadEnum and cast to the matching System.Drawing
      // enum. The key names mirror WriteStringFormat.
      format.Alignment = (StringAlignment)ReadEnum(obj["alignment"]);
      format.FormatFlags = (StringFormatFlags)ReadEnum(obj["flags"]);
      format.LineAlignment = (StringAlignment)ReadEnum(obj["lineAlignment"]);
      format.Trimming = (StringTrimming)ReadEnum(obj["trimming"]);

      return format;
    }

    // Encode object to JSON string.
    public JsonValue WriteObject(object o)
    {
      // Wraps the value as is. Serializer later chooses the JSON form from its runtime type.
      return new JsonValue(o);
    }

    // Encode PointF to JSON object
    public JsonObject WritePointF(PointF point)
    {
      JsonObject obj = new JsonObject();
      obj.Add("x", point.X);
      obj.Add("y", point.Y);

      return obj;
    }

    // Encodes point list to JSON string
    public JsonValue WritePointString(List<PointF> points)
    {
      // The whole point list becomes a single string, not a JSON array.
      return new JsonValue(Converter.ToPointString(points));
    }

    // Encode SizeF to JSON object
    public JsonObject WriteSizeF(SizeF size)
    {
      JsonObject obj = new JsonObject();
      obj.Add("width", size.Width);
      obj.Add("height", size.Height);

      return obj;
    }

    // Encode RectangleF to JSON object
    public JsonObject WriteRectangleF(RectangleF rectangle)
    {
      JsonObject obj = new JsonObject();
      obj.Add("x", rectangle.X);
      obj.Add("y", rectangle.Y);
      obj.Add("width", rectangle.Width);
      obj.Add("height", rectangle.Height);
 
      return obj;
    }

    // Encodes object to JSON string
    public JsonValue WriteBrush(Brush brush)
    {
      // A null brush is written as a JSON null in either mode.
      if (brush == null) return new JsonValue((string)null);

      if (inplaceResources)
      {
        return WriteBrushContent(brush);
      }
      else
      {
        int index;
        // Reusing a brush returns its existing index. Example: writing A, B, A gives 0, 1, 0 and
        // leaves brushes holding [A, B].
        if (brushes.Contains(brush))
        {
          index = brushes.IndexOf(brush);
        }
        else
        {
          index = brushes.Count;
          brushes.Add(brush);
        }
        return new JsonValue(index);
      }
    }

    // Encodes brushes array to JSON
    public JsonValue WriteBrushes()
    {
      // Used only in indexed mode, and it must run after all WriteBrush calls. Array position i
      // then holds the brush that WriteBrush reported as index i.
      if (inplaceResources)
        return new JsonValue((string)null);

      ArrayList brushArray = new ArrayList();
      foreach (Brush brush in brushes)
      {
        brushArray.Add(WriteBrushContent(brush));
      }

      return new JsonValue(brushArray);
    }

    // Encodes object to JSON object
    internal JsonObject WriteBrushContent(Brush brush)
    {
      JsonObject obj = new JsonObject();

      // The types are tested in this order: SolidBrush, LinearGradientBrush, PathGradientBrush.
      if (brush is SolidBrush)
      {
        obj.Add("type", "SolidBrush");
        obj.Add("color", Converter.FromColor(((SolidBrush)brush).Color));

        return obj;
      }

      if (brush is LinearGradientBrush)
      {
        LinearGradientBrush linearBrush = (LinearGradientBrush)brush;

        obj.Add("type", "LinearGradientBrush");
        // Only the two end colors, the angle and the optional color stops are stored.
        obj.Add("color1", Converter.FromColor(linearBrush.LinearColors[0]));
        obj.Add("color2", Converter.FromColor(linearBrush.LinearColors[1]));
        obj.Add("angle", linearBrush.Angle);

        if (linearBrush.InterpolationColors != null)
          obj.Add("colorStops", WriteColorBlend(linearBrush.InterpolationColors));

        return obj;
      }

      if (brush is PathGradientBrush)
      {
        PathGradientBrush radialBrush = (PathGradientBrush)brush;

        obj.Add("type", "RadialGradientBrush");
        obj.Add("color1", Converter.FromColor(radialBrush.CenterColor));
        obj.Add("color2", Converter.FromColor(radialBrush.SurroundingColor));

        // The center is written only when it is not empty. The reader leaves an absent center at
        // (0,0), so both cases read back the same.
        if (!radialBrush.CenterPoint.IsEmpty)
        {
          obj.Add("x1", radialBrush.CenterPoint.X);
          obj.Add("y1", radialBrush.CenterPoint.Y);
          obj.Add("x2", radialBrush.CenterPoint.X);
          obj.Add("y2", radialBrush.CenterPoint.Y);
        }

        if (radialBrush.InterpolationColors != null)
          obj.Add("colorStops", WriteColorBlend(radialBrush.InterpolationColors));

        return obj;
      }

      // Any other brush type, such as HatchBrush, yields null.
      return null;
    }

    // Encodes solid color to JSON string
    public JsonValue WriteBrushColor(Brush brush)
    {
      if (brush == null) return new JsonValue((string)null);

      // Reduces any brush to one representative color. That color is the solid color, the first
      // linear color, the path gradient's surrounding color or the hatch background; any other
      // type gives Transparent.
      Color color = Color.Transparent;
      if (brush is SolidBrush)
        color = ((SolidBrush)brush).Color;
      else if (brush is LinearGradientBrush)
        color = ((LinearGradientBrush)brush).LinearColors[0];
      else if (brush is PathGradientBrush)
        color = ((PathGradientBrush)brush).SurroundingColor;
      else if (brush is HatchBrush)
        color = ((HatchBrush)brush).BackgroundColor;

      return Converter.FromColor(color);
    }

    // Encodes color blend to JSON object
    public JsonValue WriteColorBlend(ColorBlend blend)
    {
      ArrayList stops = new ArrayList();
      // Positions and Colors are walked in step, and index i of each forms one stop object.
      for (int i = 0; i < blend.Positions.Length; i++)
      {
        JsonObject stop = new JsonObject();
        stop.Add("position", blend.Positions[i]);
        stop.Add("color", Converter.FromColor(blend.Colors[i]));
        stops.Add(stop);
      }

      return new JsonValue(stops);
    }

    // Encodes pen to JSON string
    public JsonValue WritePen(Pen pen)
    {
      if (pen == null) return new JsonValue((string)null);

      // Only the pen color is written, as a color string.
      return Converter.FromColor(pen.Color);
    }

    // Encodes font to JSON object
    public virtual JsonObject WriteFont(Font font)
    {
      if (font == null) return (JsonObject)new JsonValue((string)null);

      JsonObject obj = new JsonObject();
      // Writes the five members that ReadFont reads back.
      obj.Add("name", font.Name);
      obj.Add("size", font.Size);
      obj.Add("bold", font.Bold);
      obj.Add("italic", font.Italic);
      obj.Add("underline", font.Underline);

      return obj;
    }

    // Encodes image to JSON string
    public JsonValue WriteImage(Image image)
    {
      if (image == null) return new JsonValue((string)null);

      // Mirrors WriteBrush, using inplaceImages and the images list; a repeated image instance
      // reuses its index.
      if (inplaceImages)
      {
        return WriteImageContent(image);
      }
      else
      {
        int index;
        if (images.Contains(image))
        {
          index = images.IndexOf(image);
        }
        else
        {
          index = images.Count;
          images.Add(image);
        }
        return new JsonValue(index);
      }
    }

    // Encodes images array to JSON
    public JsonValue WriteImages()
    {
      // Used only in indexed mode. It must run after every WriteImage call so that array positions
      // match the indexes handed out.
      if (inplaceImages)
        return new JsonValue((string)null);

      ArrayList imageArray = new ArrayList();
      foreach (Image image in images)
      {
        imageArray.Add(WriteImageContent(image));
      }

      return new JsonValue(imageArray);
    }

    // Encodes image to JSON string
    internal JsonValue WriteImageContent(Image image)
    {
      return new JsonValue(Converter.FromImage(image));
    }

    // Encodes enum value to JSON integer
    public JsonValue WriteEnum(object enumValue)
    {
      if (enumValue == null) return new JsonValue((string)null);
      // Unboxing to int works for enums whose underlying type is int; for example,
      // StringAlignment.Center is written as 1.
      return new JsonValue((int)enumValue);
    }

    // Encodes color to JSON string.
    public virtual JsonValue WriteColor(Color color)
    {
      return Converter.FromColor(color);
    }

    // Encodes string format to JSON object
    public JsonValue WriteStringFormat(StringFormat stringFormat)
    {
      if (stringFormat == null) return new JsonValue((string)null);

      JsonObject obj = new JsonObject();
      // The key names must match those read by ReadStringFormat.
      obj.Add("alignment", WriteEnum(stringFormat.Alignment));
      obj.Add("flags", WriteEnum(stringFormat.FormatFlags));
      obj.Add("lineAlignment", WriteEnum(stringFormat.LineAlignment));
      obj.Add("trimming", WriteEnum(stringFormat.Trimming));

      return obj;
    }

    /// <summary>
    /// Parses JSON string to JsonObject and initializes it with corresponding JsonValue elements.
    /// </summary>
    public JsonObject Parse(string json)
    {
      // A new Parser is created for each call and given this context.
      Parser parser = new Parser();
      return parser.ReadJsonObject(json, this);
    }

    /// <summary>
    /// Serialize JsonObject to JSON string.
    /// </summary>
    public string Serialize(JsonObject obj)
    {
      // A new Serializer is created for each call and given this context.
      Serializer serializer = new Serializer();
      return serializer.Serialize(obj, this);
    }

    internal static string EncodeString(String value)
    {
      // Null or empty input yields an empty string.
      if (String.IsNullOrEmpty(value))
        return String.Empty;

      StringBuilder sb = new StringBuilder();
      for (int i = 0; i < value.Length; i++)
      {
        Char c = value[i];
        // Example: a"b becomes a\"b, and a newline character becomes the two characters \n.
        switch (c)
        {
          case '"':
            sb.Append("\\\"");
            break;

          case '\\':
            sb.Append("\\\\");
            break;

          case '\b':
            sb.Append("\\b");
            break;

          case '\f':
            sb.Append("\\f");
            break;

          case '\n':
            sb.Append("\\n");
            break;

          case '\r':
            sb.Append("\\r");
            break;

          case '\t':
            sb.Append("\\t");
            break;

          case '\'':
          case '>':
          case '<':
            sb.Append("\\u");
            sb.Append(((Int32)c).ToString("x4", CultureInfo.InvariantCulture));
            break;

          // All other characters are copied unchanged.
          default:
            sb.Append(c);
            break;
        }
      }

      return sb.ToString();
    }

    /// <summary>
    /// Lowercases only the first character, so "FillColor" becomes "fillColor". Null or empty text
    /// is returned as is.
    /// </summary>
    protected static string ToCamelCase(String text)
    {
      String result = text;
      if (!String.IsNullOrEmpty(text))
        result = Char.ToLower(text[0]) + text.Substring(1);
      return result;
    }

    /// <summary>
    /// Uppercases only the first character, so "fillColor" becomes "FillColor". Null or empty text
    /// is returned as is.
    /// </summary>
    protected static string ToPascalCase(String text)
    {
      String result = text;
      if (!String.IsNullOrEmpty(text))
        result = Char.ToUpper(text[0]) + text.Substring(1);
      return result;
    }

    /// <summary>
    /// Text is turned into UTF-8 bytes and then into Base64; Base64Decode reverses both steps.
    /// </summary>
    protected static String Base64Encode(String plainText)
    {
      var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
      return System.Convert.ToBase64String(plainTextBytes);
    }

    protected static String Base64Decode(String base64EncodedData)
    {
      var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
      return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
    }

    /// <summary>
    /// A DateTime is serialized as the string "Date(" followed by milliseconds since the Unix epoch
    /// and ")".
    /// </summary>
    internal const String dtPrefix = "Date(";
    internal const String dtSuffix = ")";

    /// <summary>
    /// The tick count of 1970-01-01 00:00 UTC, set once by the static constructor.
    /// </summary>
    internal static long dtOrigin;
    protected bool inplaceResources;
    protected bool inplaceImages;

    /// <summary>
    /// Holds the brushes in indexed mode and is shared by WriteBrush/WriteBrushes and
    /// ReadBrushes/ReadBrush. Nothing in this class clears it, so indexes accumulate over the
    /// context's lifetime.
    /// </summary>
    protected List<Brush> brushes;
    /// <summary>
    /// Works the same way for images under inplaceImages.
    /// </summary>
    private List<Image> images;

    static JsonContext()
    {
      DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
      dtOrigin = origin.Ticks;
    }
	}
}
