/*
 * Turns a JsonObject tree into JSON text by recursive descent. An object emits its key/value
 * pairs, each value is printed according to its runtime type, and arrays recurse element by
 * element. All output goes into one StringBuilder created for each Serialize call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

namespace Obvebex.MindFusion.Json
{
  public class Serializer
  {
    public Serializer()
    {
    }
      
    public string Serialize(JsonObject obj, JsonContext context) 
    {
      // The context is replaced on every call.
      this.context = context;
      StringBuilder sb = new StringBuilder();
      SerializeJsonObject(obj, sb);
      return sb.ToString();
    }

    private void SerializeJsonObject(JsonObject value, StringBuilder sb)
    {
      bool first = true;
      sb.Append("{");
      foreach (KeyValuePair<String, JsonValue> item in value)
      {
        // A comma goes before every pair except the first.
        if (!first) sb.Append(",");
        first = false;

        // Keys are quoted and escaped like any other string.
        SerializeString(item.Key, sb);
        sb.Append(":");

        SerializeJsonValue(item.Value, sb);
      }
      sb.Append("}"); 
    }

    private void SerializeJsonValue(JsonValue obj, StringBuilder sb)
    {
      // Checks run in this order: null, string, bool, DateTime, Int32, Int64, Single, Double,
      // ArrayList, JsonObject, JsonValue, then a quoted ToString. A boxed enum is not an Int32, so
      // an enum not passed through WriteEnum ends up as its quoted name.
      Object value = obj.Value;

      if (value == null)
      {
        sb.Append("null");
        return;
      }

      String stringValue = value as String;
      if (stringValue != null)
      {
        SerializeString(stringValue, sb);
        return;
      }

      if (value is Boolean)
      {
        if ((Boolean)value)
        {
          sb.Append("true");
        }
        else
        {
          sb.Append("false");
        }
        return;
      }

      if (value is DateTime)
      {
        SerializeDateTime((DateTime)value, sb);
        return;
      }
      if (value is Int32)
      {
        sb.Append(Converter.FromInt32((Int32)value));
        return;
      }
      if (value is Int64)
      {
        sb.Append(Converter.FromInt64((Int64)value));
        return;
      }
      if (value is Single)
      {
        sb.Append(Converter.FromSingle((Single)value));
        return;
      }
      if (value is Double)
      {
        sb.Append(Converter.FromDouble((Double)value));
        return;
      }

      ArrayList array = value as ArrayList;
      if (array != null)
      {
        SerializeArray(array, sb);
        return;
      }

      JsonObject jsonValue = value as JsonObject;
      if (jsonValue != null)
      {
        SerializeJsonObject(jsonValue, sb);
        return;
      }

      JsonValue val = value as JsonValue;
      if (val != null)
      {
        // A nested JsonValue is unwrapped and dispatched again.
        SerializeJsonValue(val, sb);
        return;
      }

      SerializeObject(value, sb);
    }

    private void SerializeString(String value, StringBuilder sb)
    {
      sb.Append('\"');
      sb.Append(JsonContext.EncodeString(value));
      sb.Append('\"');
    }

    private void SerializeDateTime(DateTime value, StringBuilder sb)
    {
      StringBuilder temp = new StringBuilder();
      temp.Append(JsonContext.dtPrefix);
      // Ticks are 100 ns units, so dividing by 10000 gives milliseconds. For example, one second
      // after the epoch is 10,000,000 ticks, which is written as "Date(1000)".
      temp.Append((value.ToUniversalTime().Ticks - JsonContext.dtOrigin) / 10000);
      temp.Append(JsonContext.dtSuffix);

      SerializeString(temp.ToString(), sb);
    }

    private void SerializeArray(ArrayList value, StringBuilder sb)
    {
      bool first = true;

      sb.Append('[');

      foreach (object elem in value)
      {
        if (!first)
        {
          sb.Append(',');
        }

        // Each raw element is wrapped in a JsonValue so it goes through the same type dispatch.
        SerializeJsonValue(new JsonValue(elem), sb);
        first = false;
      }

      sb.Append(']');
    }

    private void SerializeObject(object value, StringBuilder sb)
    {
      if (value.Equals(null))
        sb.Append("null");
      else
      {
        // The fallback writes the value's ToString() inside quotes.
        sb.Append('\"');
        sb.Append(value.ToString());
        sb.Append('\"');
      }
    }

    private JsonContext context;
  }
}
