/*
 * Evaluates compiled expressions at run time. EvaluationContext resolves identifiers, runs
 * built-in functions by name, converts loosely typed values and formats output, and the Functions
 * helper implements the built-in function set. Identifiers are looked up in this order: "this",
 * the overridable ResolveObject hook, local variables, the true/false literals, and finally the
 * target object's properties, which are cached by name on first use. InvokeFunction converts each
 * argument to the type a built-in expects, using culture-aware converters that turn unparseable
 * text or unsupported types into 0, empty text or the default date. Names that are not built in go
 * to the DispatchFunctionCall event. Local variables and the Functions instance, with its
 * random-number state, last as long as the context, and assigning CultureInfo rebuilds Functions.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Globalization;

namespace Obvebex.MindFusion.Scripting;

/// <summary>
/// Represents the context of a expression evaluation.
/// </summary>
public class EvaluationContext
{
    /// <summary>
    /// Raised when a function call is requested by the byte-code evaluation process.
    /// </summary>
    public event EventHandler<EvaluateFunctionEventArgs> DispatchFunctionCall;

    /// <summary>
    /// Raised when a custom string constant should be parsed to an object of unknown type.
    /// </summary>
    public event EventHandler<ParseObjectEventArgs> ParseObject;

    // Target object for all references.
    object target;
    /// <summary>
    /// Filled on the first EvaluateIdentifier call that reaches the property step, and reused after
    /// that. The target is assigned only in the constructor, so the cache never needs rebuilding.
    /// Keys compare without regard to case.
    /// </summary>
    Dictionary<string, PropertyInfo> targetProperties;

    // Target culture.
    CultureInfo cultureInfo;

    // Function helper.
    Functions functions;

    // Local variables.
    Dictionary<string, object> localVars;

    // The dispatch function param.
    object dispatchFunctionParam;

    /// <summary>
    /// Instantiates an <c>EvaluationContext</c> object.
    /// </summary>
    public EvaluationContext(object target)
        : this(target, CultureInfo.InvariantCulture)
    {
    }

    /// <summary>
    /// Instantiates an <c>EvaluationContext</c> object.
    /// </summary>
    public EvaluationContext(object target, CultureInfo cultureInfo)
    {
        // The target may be null; EvaluateIdentifier and CreateMemberInfo then skip property
        // lookup, and "this" resolves to null.
        this.target = target;
        this.cultureInfo = cultureInfo;

        // Functions receives the same culture, so its converters (used by CBool, CDbl and the
        // rest) parse text the same way as this context's converters.
        functions = new Functions(cultureInfo);
        // Starts empty and is filled by AssignIdentifier or through the LocalVars property.
        // Entries survive across evaluations for as long as this context is reused.
        localVars = new Dictionary<string, object>();

        // Unknown functions throw by default; set this to false to get null instead.
        RaiseExceptions = true;
    }

    /// <summary>
    /// Calls the specified function.
    /// </summary>
    /// <param name="name">Function name.</param>
    /// <param name="p">Function parameters.</param>
    /// <returns>The function result.</returns>
    public virtual object InvokeFunction(string name, params object[] p)
    {
        // The match is ordinal and case-sensitive, so "abs" is not a built-in and goes to the
        // default branch and the event. Built-in names are handled before any handler sees them,
        // so a DispatchFunctionCall handler cannot replace Abs or Min. Cases index p directly
        // without checking its length: fewer arguments than a case reads gives
        // IndexOutOfRangeException, and extra arguments are ignored.
        switch (name)
        {
            // Parameterless functions.
            case "Now":
                // Functions.Now and Today read the clock on each call, so the same compiled
                // expression gives different results over time.
                return functions.Now();
            case "E":
                return functions.E();
            case "PI":
                return functions.PI();
            case "Today":
                return functions.Today();

            // Single parameter functions.
            case "Abs":
                {
                    // GetDouble parses strings with the context culture and returns 0 for null or
                    // unconvertible values, so Abs("x") gives 0 and does not throw.
                    double d = GetDouble(p[0]);
                    return functions.Abs(d);
                }

            case "Asc":
                {
                    // GetString turns null into "", so Asc(null) reaches Functions.Asc as an empty
                    // string and returns -1.
                    string s = GetString(p[0]);
                    return functions.Asc(s);
                }

            case "Atn":
                {
                    // Atn returns radians, like the other trigonometric built-ins.
                    double d = GetDouble(p[0]);
                    return functions.Atn(d);
                }

            case "Chr":
                {
                    // GetInt32 truncates fractions toward zero, so Chr(65.9) passes 65.
                    int i = GetInt32(p[0]);
                    return functions.Chr(i);
                }

            case "CBool":
                {
                    // The conversion built-ins CBool through CStr pass the raw argument through;
                    // Functions applies its own converter with the same culture.
                    return functions.CBool(p[0]);
                }

            case "CDate":
                {
                    return functions.CDate(p[0]);
                }

            case "CDbl":
                {
                    return functions.CDbl(p[0]);
                }

            case "CInt":
                {
                    return functions.CInt(p[0]);
                }

            case "CLong":
                {
                    return functions.CLong(p[0]);
                }

            case "CSng":
                {
                    return functions.CSng(p[0]);
                }

            case "CStr":
                {
                    return functions.CStr(p[0]);
                }

            case "Cos":
                {
                    // Cos, Sin and Tan take radians; a number given as text such as "1.5" is
                    // parsed with the context culture first.
                    double d = GetDouble(p[0]);
                    return functions.Cos(d);
                }

            case "Acos":
                {
                    double d = GetDouble(p[0]);
                    // Math.Acos returns NaN for input outside -1 to 1 rather than throwing.
                    return functions.Acos(d);
                }

            case "Day":
                {
                    // GetDate falls back to the default DateTime (year 1, January 1, midnight) for
                    // values it cannot read, so Day("abc") returns 1 and does not fail.
                    DateTime dt = GetDate(p[0]);
                    return functions.Day(dt);
                }

            case "Exp":
                {
                    double d = GetDouble(p[0]);
                    // Exp of a large value yields positive infinity rather than throwing.
                    return functions.Exp(d);
                }

            case "Hour":
                {
                    DateTime dt = GetDate(p[0]);
                    // Hour of an unreadable value is 0 because of the GetDate fallback.
                    return functions.Hour(dt);
                }

            case "Int":
                {
                    double d = GetDouble(p[0]);
                    // Int floors, whereas CInt truncates: Int(-2.5) is -3 but CInt(-2.5) is -2.
                    return functions.Int(d);
                }

            case "IsDate":
                {
                    // IsDate receives the raw value, so its own GetDate decides; the result is
                    // false whenever conversion ends at tick 0.
                    return functions.IsDate(p[0]);
                }

            case "IsNull":
                {
                    // IsNull receives the raw argument, so only an actual null is true; an empty
                    // string is false.
                    return functions.IsNull(p[0]);
                }

            case "IsNumeric":
                {
                    // IsNumeric also receives the raw value; string checks use the Functions
                    // culture.
                    return functions.IsNumeric(p[0]);
                }

            case "LCase":
                {
                    string s = GetString(p[0]);
                    // LCase and UCase use the current thread culture through ToLower and ToUpper,
                    // not the context culture.
                    return functions.LCase(s);
                }

            case "Len":
                {
                    string s = GetString(p[0]);
                    // Len(null) is 0 because GetString substitutes "".
                    return functions.Len(s);
                }

            case "Log":
                {
                    double d = GetDouble(p[0]);
                    // Log is the natural logarithm; Log(0) is negative infinity and Log(-1) is
                    // NaN.
                    return functions.Log(d);
                }

            case "LTrim":
                {
                    string s = GetString(p[0]);
                    // LTrim and RTrim strip only space, tab, carriage return and line feed; Trim
                    // strips all whitespace.
                    return functions.LTrim(s);
                }

            case "Minute":
                {
                    DateTime dt = GetDate(p[0]);
                    return functions.Minute(dt);
                }

            case "Month":
                {
                    DateTime dt = GetDate(p[0]);
                    return functions.Month(dt);
                }

            case "Pow":
                {
                    double d1 = GetDouble(p[0]);
                    // Pow(2, 10) returns 1024 as a double.
                    double d2 = GetDouble(p[1]);
                    return functions.Pow(d1, d2);
                }

            case "Rnd":
                {
                    // The argument picks the behaviour: a negative value reseeds, 0 repeats the
                    // last value and a positive value draws a new one; see Functions.Rnd.
                    int i = GetInt32(p[0]);
                    return functions.Rnd(i);
                }

            case "RTrim":
                {
                    string s = GetString(p[0]);
                    return functions.RTrim(s);
                }

            case "Second":
                {
                    DateTime dt = GetDate(p[0]);
                    // Second and Minute read from GetDate, so text dates use the context culture's
                    // formats.
                    return functions.Second(dt);
                }

            case "Sgn":
                {
                    double d = GetDouble(p[0]);
                    // Sgn returns -1, 0 or 1 as a double; Math.Sign throws ArithmeticException for
                    // NaN, so Sgn(Log(-1)) fails.
                    return functions.Sgn(d);
                }

            case "Sin":
                {
                    double d = GetDouble(p[0]);
                    return functions.Sin(d);
                }

            case "Asin":
                {
                    double d = GetDouble(p[0]);
                    return functions.Asin(d);
                }

            case "Space":
                {
                    int i = GetInt32(p[0]);
                    // Space with a negative count throws from the string constructor.
                    return functions.Space(i);
                }

            case "Sqr":
                {
                    double d = GetDouble(p[0]);
                    // Sqr and Sqrt are aliases that both call Math.Sqrt.
                    return functions.Sqr(d);
                }

            case "Sqrt":
                {
                    double d = GetDouble(p[0]);
                    return functions.Sqrt(d);
                }

            case "Str":
                {
                    double d = GetDouble(p[0]);
                    // Str formats with the context culture: 1.5 becomes "1,5" under a culture that
                    // uses a comma decimal separator.
                    return functions.Str(d);
                }

            case "StrReverse":
                {
                    string s = GetString(p[0]);
                    // StrReverse reverses UTF-16 code units one by one.
                    return functions.StrReverse(s);
                }

            case "Tan":
                {
                    double d = GetDouble(p[0]);
                    return functions.Tan(d);
                }

            case "Trim":
                {
                    string s = GetString(p[0]);
                    return functions.Trim(s);
                }

            case "UCase":
                {
                    string s = GetString(p[0]);
                    return functions.UCase(s);
                }

            case "Weekday":
                {
                    DateTime dt = GetDate(p[0]);
                    // Weekday returns DayOfWeek as an int, Sunday 0 through Saturday 6.
                    return functions.Weekday(dt);
                }

            case "Year":
                {
                    DateTime dt = GetDate(p[0]);
                    return functions.Year(dt);
                }

            // Two parameter functions.

            case "InStr":
                {
                    string s1 = GetString(p[0]);
                    string s2 = GetString(p[1]);
                    // InStr("hello", "l") is 2: positions are zero-based, and -1 means either
                    // string is empty or there is no match.
                    return functions.InStr(s1, s2);
                }

            case "InStrRev":
                {
                    string s1 = GetString(p[0]);
                    string s2 = GetString(p[1]);
                    // InStrRev("hello", "l") is 3, the zero-based start of the last match.
                    return functions.InStrRev(s1, s2);
                }

            case "Left":
                {
                    string s = GetString(p[0]);
                    int i = GetInt32(p[1]);
                    // Left("abc", 2) is "ab"; a length beyond the string returns it whole.
                    return functions.Left(s, i);
                }

            case "Right":
                {
                    string s = GetString(p[0]);
                    int i = GetInt32(p[1]);
                    // Right("abc", 2) is "bc"; GetString means Functions.Right always gets a
                    // non-null string here.
                    return functions.Right(s, i);
                }

            case "Round":
                {
                    double d = GetDouble(p[0]);
                    int i = GetInt32(p[1]);
                    // Math.Round uses round-half-to-even, so Round(2.5, 0) is 2 and Round(3.5, 0)
                    // is 4; digits outside 0 to 15 throw.
                    return functions.Round(d, i);
                }

            case "StrComp":
                {
                    string s1 = GetString(p[0]);
                    string s2 = GetString(p[1]);
                    // StrComp returns a negative, zero or positive int from String.CompareTo,
                    // which compares with the current thread culture.
                    return functions.StrComp(s1, s2);
                }

            case "String":
                {
                    int i1 = GetInt32(p[0]);
                    int i2 = GetInt32(p[1]);
                    // The first argument is the count and the second the character code, so
                    // String(3, 42) repeats character 42 three times.
                    return functions.String(i1, i2);
                }

            case "DatePart":
                {
                    string s = GetString(p[0]);
                    DateTime dt = GetDate(p[1]);
                    // DatePart's first argument is a one-letter code, with "n" meaning minutes;
                    // other codes give 0.
                    return functions.DatePart(s, dt);
                }

            // Three parameter functions.

            case "DateAdd":
                {
                    string s = GetString(p[0]);
                    double d = GetDouble(p[1]);
                    DateTime dt = GetDate(p[2]);
                    // DateAdd("m", 1.7, d) adds one month because months and years are truncated
                    // to int, while days, hours, minutes and seconds keep fractions.
                    return functions.DateAdd(s, d, dt);
                }

            case "DateDiff":
                {
                    string s = GetString(p[0]);
                    DateTime dt1 = GetDate(p[1]);
                    DateTime dt2 = GetDate(p[2]);
                    // The sign follows first date minus second date, except for "y", which returns
                    // an unsigned difference.
                    return functions.DateDiff(s, dt1, dt2);
                }

            case "DateSerial":
                {
                    int i1 = GetInt32(p[0]);
                    int i2 = GetInt32(p[1]);
                    int i3 = GetInt32(p[2]);
                    // Out-of-range months and days roll over instead of throwing; see
                    // Functions.DateSerial.
                    return functions.DateSerial(i1, i2, i3);
                }

            case "IIf":
                {
                    // Both branch values were already evaluated before the call, so IIf only
                    // chooses between them. The condition uses the context's GetBool: 0.5
                    // truncates to 0 and picks the second branch.
                    bool b = GetBool(p[0]);
                    object o1 = p[1];
                    object o2 = p[2];
                    return functions.IIf(b, o1, o2);
                }

            case "Mid":
                {
                    string s = GetString(p[0]);
                    int i1 = GetInt32(p[1]);
                    int i2 = GetInt32(p[2]);
                    // Mid's position is zero-based: Mid("hello", 1, 3) is "ell".
                    return functions.Mid(s, i1, i2);
                }

            case "Replace":
                {
                    string s = GetString(p[0]);
                    string s1 = GetString(p[1]);
                    string s2 = GetString(p[2]);
                    // GetString turns null arguments into "", so the null checks in
                    // Functions.Replace are not reached from here.
                    return functions.Replace(s, s1, s2);
                }

            case "TypeOf":
                {
                    // TypeOf returns a System.Type, or null for a null argument.
                    return functions.TypeOf(p[0]);
                }

            // Special functions.
            case "Min":
                {
                    double d1 = GetDouble(p[0]);
                    double d2 = GetDouble(p[1]);

                    // Min and Max go straight to Math, with both arguments converted through
                    // GetDouble: Min("3", 2) is 2.0.
                    return Math.Min(d1, d2);
                }

            case "Max":
                {
                    double d1 = GetDouble(p[0]);
                    double d2 = GetDouble(p[1]);

                    return Math.Max(d1, d2);
                }
            default:
                {
                    // The event arguments carry the current DispatchFunctionParam, so a handler
                    // can reach user data without a closure.
                    EvaluateFunctionEventArgs args = new EvaluateFunctionEventArgs(name, p, dispatchFunctionParam);
                    // Every subscribed handler runs; if several assign Result, the last assignment
                    // is the one returned.
                    OnDispatchFunctionCall(args);

                    // IsEvaluated turns true as soon as a handler assigns Result, even to null, so
                    // a handler that yields null still counts as handled.
                    if (args.IsEvaluated)
                        return args.Result;
                    else if (RaiseExceptions)
                    {
                        throw new Exception(string.Format("The function '{0}' is either not implemented or it does not accept operands with the specified number or type.", name));
                    }
                    else
                        return null;
                }
        }
    }

    // Converts the supplied object to DateTime.
    DateTime GetDate(object value)
    {
        // Order: a DateTime passes through, then text parsed with the context culture, then the
        // value read as a tick count. An out-of-range tick count makes the constructor throw; that
        // exception is caught and the default DateTime is returned.
        if (value is DateTime)
            return (DateTime)value;

        try
        {
            // GetString turns null into "", which DateTime.Parse rejects; GetInt64(null) then
            // returns 0, so null becomes the tick-0 date.
            string temp = GetString(value);
            return DateTime.Parse(temp, cultureInfo);
        }
        catch { }

        try
        {
            long temp = GetInt64(value);
            return new DateTime(temp);
        }
        catch { }

        return new DateTime();
    }

    // Converts the supplied object to Boolean.
    bool GetBool(object value)
    {
        // Examples: "TRUE" is true because bool.TryParse ignores case, "2" fails TryParse and then
        // GetInt32 gives 2, so true, "yes" gives 0, so false, and 0.5 truncates to 0, so false.
        if (value is bool)
            return (bool)value;

        bool parsedBool;
        if (value is string && bool.TryParse((string)value, out parsedBool))
            return parsedBool;

        // Apart from boolean text, numbers are tried before text, so any non-zero number is true;
        // GetInt32 never throws, so this branch always returns and the string parse below is never reached.
        try
        {
            int temp = GetInt32(value);
            return temp != 0;
        }
        catch { }

        try
        {
            string temp = GetString(value);
            return bool.Parse(temp);
        }
        catch { }

        return false;
    }

    // Converts the supplied object to Integer.
    int GetInt32(object value)
    {
        // Each numeric type is unboxed to its exact type before casting, because a boxed value can
        // only be unboxed to its own type; casting a boxed long straight to int would throw
        // InvalidCastException.
        if (value is sbyte)
            return (sbyte)value;

        if (value is short)
            return (short)value;

        if (value is int)
            return (int)value;

        // In an unchecked context a long outside the int range keeps its low 32 bits, so
        // 4294967297L becomes 1.
        if (value is long)
            return (int)(long)value;

        if (value is byte)
            return (byte)value;

        if (value is ushort)
            return (ushort)value;

        if (value is uint)
            return (int)(uint)value;

        if (value is ulong)
            return (int)(ulong)value;

        if (value is float)
            return (int)(float)value;

        if (value is double)
            return (int)(double)value;

        // Decimal conversions throw OverflowException when the value is outside the int range
        // instead of wrapping.
        if (value is decimal)
            return (int)(decimal)value;

        // int.Parse comes first so integer text stays exact; text such as "3.9" then goes through
        // double and truncates toward zero to 3, and "-3.9" to -3.
        if (value is string)
        {
            try
            {
                return int.Parse(value as string, cultureInfo);
            }
            catch { }

            try
            {
                return (int)double.Parse(value as string, cultureInfo);
            }
            catch { }
        }

        // Null, unparseable text and other types such as bool or DateTime all end here as 0.
        return 0;
    }

    // Converts the supplied object to Long.
    long GetInt64(object value)
    {
        if (value is sbyte)
            return (sbyte)value;

        if (value is short)
            return (short)value;

        if (value is int)
            return (int)value;

        if (value is long)
            return (long)value;

        if (value is byte)
            return (byte)value;

        if (value is ushort)
            return (ushort)value;

        if (value is uint)
            return (uint)value;

        if (value is ulong)
            return (long)(ulong)value;

        if (value is float)
            return (long)(float)value;

        if (value is double)
            return (long)(double)value;

        if (value is decimal)
            return (long)(decimal)value;

        // Same two-step string parse as GetInt32 with the long range: "12.7" becomes 12.
        if (value is string)
        {
            try
            {
                return long.Parse(value as string, cultureInfo);
            }
            catch { }

            try
            {
                return (long)double.Parse(value as string, cultureInfo);
            }
            catch { }
        }

        return 0;
    }

    // Converts the supplied object to Double.
    double GetDouble(object value)
    {
        // Every integer and floating-point type widens to double implicitly after unboxing;
        // decimal needs the explicit cast below.
        if (value is sbyte)
            return (sbyte)value;

        if (value is short)
            return (short)value;

        if (value is int)
            return (int)value;

        if (value is long)
            return (long)value;

        if (value is byte)
            return (byte)value;

        if (value is ushort)
            return (ushort)value;

        if (value is uint)
            return (uint)value;

        if (value is ulong)
            return (ulong)value;

        if (value is float)
            return (float)value;

        if (value is double)
            return (double)value;

        if (value is decimal)
            return (double)(decimal)value;

        if (value is string)
        {
            try
            {
                // double.Parse with a provider accepts thousands separators and exponents, so
                // "1e3" is 1000 under the invariant culture.
                return double.Parse(value as string, cultureInfo);
            }
            catch { }
        }

        return 0;
    }

    // Converts the supplied object to String.
    string GetString(object value)
    {
        // Convert.ToString uses the context culture, so a double 0.5 becomes "0,5" under a
        // comma-decimal culture; this feeds every string built-in.
        return value == null ? "" : Convert.ToString(value, cultureInfo);
    }

    /// <summary>
    /// Evaluates an identifier.
    /// </summary>
    public virtual object EvaluateIdentifier(string name)
    {
        // Null or empty names resolve to null before any lookup runs.
        if (string.IsNullOrEmpty(name))
            return null;

        // FindObject checks "this", the ResolveObject hook and local variables first, so a local
        // variable named "true" is returned instead of the literal.
        object o = FindObject(name);
        if (o != null)
            return o;

        // Only these two spellings count as literals; "TRUE" falls through to locals and target
        // properties.
        if (name == "true" || name == "True")
            return true;
        else if (name == "false" || name == "False")
            return false;

        object outObj = null;
        // A variable stored with a null value returns null here too, the same result as a name
        // that is not found.
        if (localVars.TryGetValue(name, out outObj))
            return outObj;

        if (target != null)
        {
            // Cache the target properties if calling multiple times.
            PropertyInfo info;
            if (targetProperties == null)
            {
                targetProperties = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
                // NonPublic and Static are included, so expressions can read private and static
                // properties of the target. The dictionary ignores case, so "width" matches a
                // property named Width.
                PropertyInfo[] infos = target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
                foreach (PropertyInfo pi in infos)
                    targetProperties.Add(pi.Name, pi);
            }

            // Properties are read on every call; only the PropertyInfo objects are cached, not
            // their values.
            if (targetProperties.TryGetValue(name, out info))
                return info.GetValue(target, null);
        }

        return null;
    }

    /// <summary>
    /// Evaluates the member of an identifier.
    /// </summary>
    public virtual object EvaluateMember(object target, string name, bool last)
    {
        // Base hook that always returns null; subclasses override it to resolve member access on a
        // value.
        return null;
    }

    /// <summary>
    /// Gets an object associated with the specified name.
    /// </summary>
    public virtual object ResolveObject(string name)
    {
        // Base hook with no objects; an override takes part in FindObject, so it affects
        // EvaluateIdentifier and CreateMemberInfo, and it wins over a same-named local variable.
        return null;
    }

    /// <summary>
    /// Gets a collection of objects.
    /// </summary>
    public virtual object ResolveReference(string target, string[] fields)
    {
        // Base hook returning null for every target and field list; subclasses supply the objects.
        return null;
    }

    /// <summary>
    /// Evaluates a quantity.
    /// </summary>
    public virtual double EvaluateQuantity(double value, string unit)
    {
        // The unit is ignored here, so 5 with "cm" evaluates to 5; an override can scale by unit.
        return value;
    }

    // Assigns a value to the specified variable.
    internal void AssignIdentifier(string name, object value)
    {
        // The indexer adds or overwrites, so assigning the same name twice keeps the later value.
        // Because locals are looked up before target properties, an assigned name hides a property
        // of the same name.
        localVars[name] = value;
    }

    // Formats the specified object.
    internal string Format(object value, string format, CultureInfo culture)
    {
        // Null always formats as an empty string, whatever format is given.
        if (value == null)
            return "";

        // With no format string the culture null check below has not run yet, so Convert.ToString
        // gets the caller's culture argument as given.
        if (string.IsNullOrEmpty(format))
            return Convert.ToString(value, culture);

        // A null culture means the context culture; for example, 3.5 with format "F2" gives "3.50"
        // under the invariant culture.
        if (culture == null)
            culture = cultureInfo;

        // Use fast path only in known scenarios:
        try
        {
            if (value is sbyte)
                return ((sbyte)value).ToString(format, culture);
            if (value is byte)
                return ((byte)value).ToString(format, culture);
            if (value is short)
                return ((short)value).ToString(format, culture);
            if (value is ushort)
                return ((ushort)value).ToString(format, culture);
            if (value is int)
                return ((int)value).ToString(format, culture);
            if (value is uint)
                return ((uint)value).ToString(format, culture);
            if (value is long)
                return ((long)value).ToString(format, culture);
            if (value is ulong)
                return ((ulong)value).ToString(format, culture);
            if (value is float)
                return ((float)value).ToString(format, culture);
            if (value is double)
                return ((double)value).ToString(format, culture);
            if (value is decimal)
                return ((decimal)value).ToString(format, culture);
            // Boolean ToString takes no format string, so the format is ignored for bools.
            if (value is bool)
                return ((bool)value).ToString(culture);
            // An invalid format string throws FormatException inside this try; the catch then
            // falls back to Convert.ToString without the format.
            if (value is DateTime)
                return ((DateTime)value).ToString(format, culture);
        }
        catch { }

        // Default to Convert.ToString() in all other cases
        return Convert.ToString(value, culture);
    }

    // This method finds an object by its name in the evaluation context
    object FindObject(string objectName)
    {
        // "this" returns the target even when the target is null.
        if (objectName == "this")
            return target;

        object found = null;

        // The overridable hook is consulted before local variables, so a subclass can shadow any
        // variable name.
        found = ResolveObject(objectName);
        if (found != null)
            return found;

        if (localVars.TryGetValue(objectName, out found))
            return found;

        return null;
    }

    // This method creates a MemberInfo for a specified object and its property.
    internal MemberInfo CreateMemberInfo(string objectName, string propertyName)
    {
        // FindObject runs first; the target-property fallback below is used only when it gives
        // null.
        object value = FindObject(objectName);
        if (value == null)
        {
            if (target != null)
            {
                // Only public instance properties are searched here, unlike EvaluateIdentifier's
                // cache. The loop does not stop at the first match, so when several names differ
                // only by case the last one wins; with no match, the value stays null.
                PropertyInfo[] infos = target.GetType().GetProperties();
                foreach (PropertyInfo pi in infos)
                {
                    if (string.Compare(pi.Name, objectName, StringComparison.InvariantCultureIgnoreCase) == 0)
                        value = pi.GetValue(target, null);
                }
            }
        }
        // The MemberInfo holds the resolved value, the property name and this context, even when
        // the value is null.
        return new MemberInfo(value, propertyName, this);
    }

    // This method creates a sub-MemberInfo from the supplied one.
    internal MemberInfo CreateMemberInfo(MemberInfo info, string propertyName)
    {
        // Chaining builds nested member paths such as a.b.c by wrapping the previous MemberInfo.
        return new MemberInfo(info, propertyName, this);
    }

    // Assigns a value to the specified member.
    internal object AssignValue(MemberInfo info, object value)
    {
        // With no MemberInfo the value is returned without being stored anywhere.
        if (info == null)
            return value;

        // Assignment goes through MemberInfo.Value; the value is returned so an assignment
        // expression can be used as a value.
        info.Value = value;

        return value;
    }

    // True if the supplied property exists in the target object.
    internal bool IsTargetProperty(string propertyName)
    {
        // GetProperty(string) matches case-sensitively and public properties only, so this can
        // return false for a name that EvaluateIdentifier still resolves.
        if (target != null)
            return target.GetType().GetProperty(propertyName) != null;
        else
            return false;
    }

    // Raises DispatchFunctionCall event.
    protected virtual void OnDispatchFunctionCall(EvaluateFunctionEventArgs e)
    {
        // Protected virtual so a subclass can handle calls before or instead of the event
        // subscribers.
        if (DispatchFunctionCall != null)
            DispatchFunctionCall(this, e);
    }

    // Raises ParseObject event.
    protected virtual void OnParseObject(ParseObjectEventArgs e)
    {
        // With no subscribers the arguments stay unparsed and DoParseObject returns the raw text.
        if (ParseObject != null)
            ParseObject(this, e);
    }

    // This method is used to parse objects.
    internal object DoParseObject(string representation)
    {
        // Creates fresh arguments for each representation, so results from earlier parses are not
        // reused.
        ParseObjectEventArgs e = new ParseObjectEventArgs(representation);
        OnParseObject(e);

        // An unhandled representation comes back as the original string, so custom constants stay
        // text unless a handler assigns Result.
        if (e.IsParsed)
            return e.Result;
        else
            return representation;
    }
    /// <summary>
    /// Gets or sets the default parameter for the EvaluateFunctionEventArgs parameters.
    /// </summary>
    public object DispatchFunctionParam
    {
        get { return dispatchFunctionParam; }
        // Read when each unknown function is dispatched, so a change applies to later calls in the
        // same evaluation.
        set { dispatchFunctionParam = value; }
    }

    /// <summary>
    /// Gets or sets the target culture.
    /// </summary>
    public CultureInfo CultureInfo
    {
        get
        {
            return cultureInfo;
        }
        set
        {
            // String parsing in this context's converters and in Format uses the new culture from
            // the next call on.
            cultureInfo = value;
            // Rebuilding Functions also resets the random generator and the last Rnd value, so
            // Rnd(0) after a culture change does not repeat the earlier value.
            functions = new Functions(value);
        }
    }

    /// <summary>
    /// Gets the collection of local variables.
    /// </summary>
    /// <remarks>
    /// Local variables will be persisted between evaluations of the same ByteCode object.
    /// 
    /// If you don't remove the variables between evaluations you can alternate the values of variables
    /// between different evaluations of the same expression, which can be very useful in some scenarios.
    /// You can manually remove a variable by calling <c>Remove(varName)</c> method of this collection.
    /// </remarks>
    public Dictionary<string, object> LocalVars
    {
        // Returns the live dictionary, so adding or removing entries through it takes effect in
        // the next identifier lookup.
        get { return localVars; }
    }

    /// <summary>
    /// Defines if unhandled functions cause exceptions or not. Default is <c>true</c>.
    /// </summary>
    /// <remarks>
    /// <para>
    /// A function is usually unhandled if it is not implemented between the functions
    /// of the scripting engine, and also the function has not been caught from the
    /// DispatchFunctionCall event of the evaluation context.
    /// </para>
    /// <para>
    /// If you set this variable to false, the evaluation context will silently return null value if
    /// a function is not handled. This could be useful if you want to conditionally evaluate
    /// an expression with functions for which you are not sure they are always supported.
    /// </para>
    /// </remarks>
    public bool RaiseExceptions
    {
        get;
        set;
    }
}

/// <summary>
/// Specifies the arguments for the DispatchFunctionCall event.
/// </summary>
/// <remarks>
/// By handling this event, you can extend the scripting capabilities with your own functions
/// or just intercept existing function calls and process them.
/// 
/// To specify the result of the function call, just assign a value to the Result property of the
/// EvaluateFunctionEventArgs object. The event handler signals to the infrastructure if the function
/// was called by setting the IsEvaluated property to <c>true</c>.
/// 
/// Use the Param property to initialize the parameter and access it from your event handler method.
/// </remarks>
public class EvaluateFunctionEventArgs : EventArgs
{
    /// <summary>
    /// Name and arguments are fixed at construction; handlers read them through the getters.
    /// </summary>
    string name;
    object[] arguments;
    object param;

    /// <summary>
    /// Starts false and becomes true only through the Result setter; no setter clears it.
    /// </summary>
    bool isEvaluated;
    object result;

    /// <summary>
    /// Instantiates an EvaluateFunctionEventArgs object.
    /// </summary>
    /// <param name="name">Function name.</param>
    /// <param name="arguments">Function arguments.</param>
    /// <param name="param">User defined data.</param>
    public EvaluateFunctionEventArgs(string name, object[] arguments, object param)
    {
        this.name = name;
        // Handlers see the same array the context received.
        this.arguments = arguments;
        this.param = param;

        this.isEvaluated = false;
        this.result = null;
    }

    /// <summary>
    /// Gets the function name.
    /// </summary>
    public string Name
    {
        get
        {
            return name;
        }
    }

    /// <summary>
    /// Gets the function arguments.
    /// </summary>
    public object[] Arguments
    {
        get
        {
            return arguments;
        }
    }

    /// <summary>
    /// Gets or sets the function result.
    /// </summary>
    public object Result
    {
        get
        {
            // Reading before any handler has assigned Result throws, which keeps an unset result
            // apart from an assigned null.
            if (!isEvaluated)
                throw new InvalidOperationException("The function result has not been evaluated.");

            return result;
        }
        set
        {
            result = value;
            // Any assignment, null included, marks the call as handled, and the context then
            // returns the assigned value.
            isEvaluated = true;
        }
    }

    /// <summary>
    /// Internal, so only the context checks whether a handler responded; handlers signal by
    /// assigning Result.
    /// </summary>
    internal bool IsEvaluated
    {
        get
        {
            return isEvaluated;
        }
    }

    /// <summary>
    /// Gets the user-defined parameter object.
    /// </summary>
    public object Param
    {
        // Holds the context's DispatchFunctionParam as it was when these arguments were created.
        get { return param; }
    }
}

/// <summary>
/// Specifies the arguments for the ParseObject event.
/// </summary>
public class ParseObjectEventArgs : EventArgs
{
    /// <summary>
    /// The text of the custom constant, the handled flag and the parsed value, in the same pattern
    /// as EvaluateFunctionEventArgs.
    /// </summary>
    string valueAsString;
    bool isParsed;
    object result;

    /// <summary>
    /// Instantiates a <c>ParseObjectEventArgs</c> object.
    /// </summary>
    public ParseObjectEventArgs(string valueAsString)
    {
        this.valueAsString = valueAsString;
        this.isParsed = false;
        this.result = null;
    }

    /// <summary>
    /// Gets the value as string.
    /// </summary>
    public string ValueAsString
    {
        get
        {
            return valueAsString;
        }
    }

    internal bool IsParsed
    {
        get
        {
            return isParsed;
        }
    }

    /// <summary>
    /// Gets or sets the object value.
    /// </summary>
    public object Result
    {
        get
        {
            // Reading before any handler assigns Result throws, just as with function results.
            if (!isParsed)
                throw new InvalidOperationException("The object has not been parsed.");

            return result;
        }
        set
        {
            result = value;
            // Assigning, even null, marks the text as parsed, so DoParseObject returns the
            // assigned value and not the text.
            isParsed = true;
        }
    }
}

// Helper class for the functions supported by the parser.
class Functions
{
    // Holds culture settings.
    CultureInfo cultureInfo;

    // Holds the last random number.
    double lastRandomNumber;

    // Random number generator.
    Random random;

    /// <summary>
    /// One instance per context culture; it holds the random generator and the last Rnd value.
    /// </summary>
    public Functions(CultureInfo cultureInfo)
    {
        this.cultureInfo = cultureInfo;
        // Seeded with the current millisecond (0 to 999), so two instances created in the same
        // millisecond give the same sequence.
        random = new Random(DateTime.Now.Millisecond);
        // Next() gives a non-negative integer, not a fraction, so Rnd(0) before any positive call
        // returns that integer.
        lastRandomNumber = random.Next();
    }

    // Parameterless functions.
    public DateTime Now()
    {
        return DateTime.Now;
    }

    public double E()
    {
        return Math.E;
    }

    public double PI()
    {
        return Math.PI;
    }

    public DateTime Today()
    {
        return DateTime.Today;
    }

    // Single parameter functions.
    public double Abs(double value)
    {
        return Math.Abs(value);
    }

    public double Asc(string value)
    {
        if (value == null)
            return -1;

        if (value.Length == 0)
            return -1;

        // The first UTF-16 code unit becomes a double: Asc("ab") is the code of 'a'.
        return value[0];
    }

    public double Atn(double value)
    {
        return Math.Atan(value);
    }

    public string Chr(int c)
    {
        // The int is cast straight to a UTF-16 char and wrapped in a one-character string.
        return new string((char)c, 1);
    }

    public bool CBool(object value)
    {
        return GetBool(value);
    }

    public DateTime CDate(object value)
    {
        return GetDate(value);
    }

    public double CDbl(object value)
    {
        return GetDouble(value);
    }

    public int CInt(object value)
    {
        return GetInt32(value);
    }

    public long CLong(object value)
    {
        return GetInt64(value);
    }

    public float CSng(object value)
    {
        // Converts through double and then narrows, so precision beyond float is dropped.
        return (float)GetDouble(value);
    }

    public string CStr(object value)
    {
        return GetString(value);
    }

    public double Cos(double value)
    {
        return Math.Cos(value);
    }

    public double Acos(double value)
    {
        return Math.Acos(value);
    }

    public int Day(DateTime date)
    {
        return date.Day;
    }

    public double Exp(double value)
    {
        return Math.Exp(value);
    }

    public double Hour(DateTime date)
    {
        return date.Hour;
    }

    public int Int(double value)
    {
        // Floors before truncating to int, so negatives round down: -0.1 gives -1.
        return (int)Math.Floor(value);
    }

    public bool IsDate(object value)
    {
        // Any input that falls back to the default DateTime reports false, and so does a genuine
        // tick count of 0.
        return GetDate(value).Ticks != 0;
    }

    public bool IsNull(object value)
    {
        return value == null;
    }

    /// <summary>
    /// Null and text that doesn't parse as a number return false; other values return true.
    /// </summary>
    public bool IsNumeric(object value)
    {
        if (value == null)
            return false;

        if (value is string)
        {
            double parsed;
            // Text is checked with NumberStyles.Float plus thousands separators in the Functions
            // culture, so "1,234.5" is numeric under the invariant culture.
            if (!double.TryParse((string)value, NumberStyles.Float | NumberStyles.AllowThousands, cultureInfo, out parsed))
                return false;
        }
        // Conversions turn unknown types into 0 rather than throwing, so a bool or DateTime
        // reaches true. Only casting exceptions cause false: a decimal of 1e20 overflows int, so
        // IsNumeric returns false.
        try
        {
            GetInt32(value);
        }
        catch
        {
            return false;
        }

        try
        {
            GetInt64(value);
        }
        catch
        {
            return false;
        }

        try
        {
            GetDouble(value);
        }
        catch
        {
            return false;
        }

        return true;
    }

    public string LCase(string value)
    {
        return value == null ? null : value.ToLower();
    }

    public int Len(string value)
    {
        return value == null ? 0 : value.Length;
    }

    public double Log(double value)
    {
        return Math.Log(value);
    }

    public string LTrim(string value)
    {
        // Trims only space, tab, carriage return and line feed from the start; other whitespace is
        // kept.
        return value == null ? null : value.TrimStart(new char[] { ' ', '\t', '\r', '\n' });
    }

    public int Minute(DateTime date)
    {
        return date.Minute;
    }

    public int Month(DateTime date)
    {
        return date.Month;
    }

    public double Pow(double value, double power)
    {
        return Math.Pow(value, power);
    }

    public double Rnd(int type)
    {
        // A fresh generator with the argument as seed gives a repeatable value, so Rnd(-1) gives
        // the same number on every call.
        if (type < 0)
            return new Random(type).NextDouble();

        // Returns the value stored by the last positive call, or the constructor's integer if
        // there was none.
        if (type == 0)
            return lastRandomNumber;

        // Draws a value in [0, 1) and stores it for later Rnd(0) calls.
        return (lastRandomNumber = random.NextDouble());
    }

    public string RTrim(string value)
    {
        return value == null ? null : value.TrimEnd(new char[] { ' ', '\t', '\r', '\n' });
    }

    public int Second(DateTime date)
    {
        return date.Second;
    }

    public double Sgn(double value)
    {
        return Math.Sign(value);
    }

    public double Sin(double value)
    {
        return Math.Sin(value);
    }

    public double Asin(double value)
    {
        return Math.Asin(value);
    }

    public string Space(int count)
    {
        // A negative count makes the string constructor throw ArgumentOutOfRangeException.
        return new string(' ', count);
    }

    public double Sqr(double value)
    {
        return Math.Sqrt(value);
    }

    public double Sqrt(double value)
    {
        return Math.Sqrt(value);
    }

    public string Str(double value)
    {
        // Uses the culture given at construction, which is the context's culture.
        return Convert.ToString(value, cultureInfo);
    }

    public string StrReverse(string value)
    {
        if (value == null)
            return null;

        char[] temp = value.ToCharArray();
        Array.Reverse(temp);

        return new string(temp);
    }

    public double Tan(double value)
    {
        return Math.Tan(value);
    }

    public string Trim(string value)
    {
        return value == null ? null : value.Trim();
    }

    public string UCase(string value)
    {
        return value == null ? null : value.ToUpper();
    }

    public int Weekday(DateTime date)
    {
        // Sunday is 0 and Saturday is 6.
        return (int)date.DayOfWeek;
    }

    public int Year(DateTime date)
    {
        return date.Year;
    }

    // Two parameter functions.
    public int InStr(string a, string b)
    {
        if (string.IsNullOrEmpty(a))
            return -1;

        if (string.IsNullOrEmpty(b))
            return -1;

        // Zero-based, and -1 if there is no match or either string is empty.
        return a.IndexOf(b);
    }

    public int InStrRev(string a, string b)
    {
        if (string.IsNullOrEmpty(a))
            return -1;

        if (string.IsNullOrEmpty(b))
            return -1;

        // LastIndexOf gives the zero-based start of the final match: InStrRev("abab", "ab") is 2.
        return a.LastIndexOf(b);
    }

    public string Left(string a, int length)
    {
        if (a == null)
            return null;

        // Lengths longer than the string return it unchanged instead of throwing.
        if (length > a.Length)
            return a;

        return a.Substring(0, length);
    }

    public string Right(string a, int length)
    {
        if (length > a.Length)
            return a;

        // Right("hello", 3) is "llo", taken from index 5 - 3 = 2.
        return a.Substring(a.Length - length);
    }

    public double Round(double value, int digits)
    {
        // Round-half-to-even: Round(0.125, 2) can give 0.12 because of the double representation
        // and the midpoint rule.
        return Math.Round(value, digits);
    }

    public int StrComp(string a, string b)
    {
        return a.CompareTo(b);
    }

    public string String(int count, int c)
    {
        // The count comes first and the character code second, the reverse of Chr's single
        // argument.
        return new string((char)c, count);
    }

    public int DatePart(string part, DateTime date)
    {
        // Codes are case-sensitive single letters; "M" or "yyyy" falls to the default and returns
        // 0.
        switch (part)
        {
            case "y":
                return date.Year;

            case "m":
                return date.Month;

            case "d":
                return date.Day;

            case "h":
                return date.Hour;

            case "n":
                return date.Minute;

            case "s":
                return date.Second;

            default:
                return 0;
        }
    }

    // Three parameter functions.
    public DateTime DateAdd(string type, double count, DateTime date)
    {
        switch (type)
        {
            case "y":
                // Years and months are truncated to int, so 1.9 years adds one year; AddMonths
                // clamps the day, so one month after the 31st lands on the last day of a shorter
                // month.
                return date.AddYears((int)count);

            case "m":
                return date.AddMonths((int)count);

            case "d":
                return date.AddDays(count);

            case "h":
                return date.AddHours(count);

            case "n":
                return date.AddMinutes(count);

            case "s":
                return date.AddSeconds(count);

            default:
                // An unknown code returns the date unchanged rather than failing.
                return date;
        }
    }

    public long DateDiff(string part, DateTime a, DateTime b)
    {
        // The span is taken before the month case rewrites a, so the day, hour, minute and second
        // cases use the original dates.
        TimeSpan diff = a - b;

        switch (part)
        {
            case "y":
                // Compares only calendar year numbers and drops the sign: the last day of one year
                // against the first day of the next gives 1.
                return Math.Abs(a.Year - b.Year);

            case "m":
                {
                    long diffMonths = 0;

                    // Walks a one month at a time toward b and counts the steps, negative when a
                    // is earlier. For a on 15 March and b on 20 January of the same year, a steps
                    // to 1 February and then 1 January, so the result is 2.
                    if (a < b)
                    {
                        while (a.Year != b.Year || a.Month != b.Month)
                        {
                            int month = a.Month;
                            int year = a.Year;

                            if (month == 12)
                            {
                                month = 1;
                                year++;
                            }
                            else
                                month++;

                            // Resetting to day 1 keeps every step valid; keeping day 31 while
                            // stepping into a shorter month would make the DateTime constructor
                            // throw.
                            a = new DateTime(year, month, 1);
                            diffMonths--;
                        }
                    }
                    else
                    {
                        while (a.Year != b.Year || a.Month != b.Month)
                        {
                            int month = a.Month;
                            int year = a.Year;

                            if (month == 1)
                            {
                                month = 12;
                                year--;
                            }
                            else
                                month--;

                            a = new DateTime(year, month, 1);
                            diffMonths++;
                        }
                    }

                    return diffMonths;
                }

            case "d":
                // Truncates toward zero, so 1.9 days gives 1 and -1.9 gives -1.
                return (long)diff.TotalDays;

            case "h":
                return (long)diff.TotalHours;

            case "n":
                return (long)diff.TotalMinutes;

            case "s":
                return (long)diff.TotalSeconds;

            default:
                return 0;
        }

    }

    public DateTime DateSerial(int year, int month, int day)
    {
        int realyear = year;
        int realmonth = month;

        // Folds out-of-range months into the year: month 0 becomes December of the previous year
        // and month 14 becomes February of the next.
        while (realmonth <= 0)
        {
            realmonth += 12;
            realyear--;
        }

        while (realmonth > 12)
        {
            realmonth -= 12;
            realyear++;
        }

        DateTime date = new DateTime(realyear, realmonth, 1);
        // The day is added as an offset from the 1st, so day 0 is the last day of the previous
        // month; DateSerial(Y, 13, 0) becomes 1 January of Y+1 minus a day, which is 31 December
        // of Y.
        date = date.AddDays(day - 1);

        return date;
    }

    public object IIf(bool condition, object a, object b)
    {
        return (condition ? a : b);
    }

    public string Mid(string value, int pos, int length)
    {
        if (value == null)
            return null;

        // The position is zero-based; a position equal to the length reaches Substring below and
        // gives "".
        if (pos > value.Length)
            return "";

        // Overlong lengths return the rest: Mid("hello", 3, 10) is "lo".
        if ((pos + length) > value.Length)
            return value.Substring(pos);

        return value.Substring(pos, length);
    }

    public string Replace(string value, string oldValue, string newValue)
    {
        if (value == null)
            return null;

        if (oldValue == null)
            return null;

        // Any null argument gives null rather than a partly replaced string.
        if (newValue == null)
            return null;

        return value.Replace(oldValue, newValue);
    }

    /// <summary>
    /// Same order as the context's GetDate, using the Functions culture; CDate and IsDate rely on
    /// it.
    /// </summary>
    DateTime GetDate(object value)
    {
        if (value is DateTime)
            return (DateTime)value;

        try
        {
            string temp = GetString(value);
            return DateTime.Parse(temp, cultureInfo);
        }
        catch { }

        try
        {
            long temp = GetInt64(value);
            return new DateTime(temp);
        }
        catch { }

        return new DateTime();
    }

    // Converts the supplied object to bool value
    bool GetBool(object value)
    {
        // CBool converts the raw argument here, so CBool(0.9) is false because 0.9 truncates to 0
        // before the comparison.
        if (value is bool)
            return (bool)value;

        bool parsedBool;
        if (value is string && bool.TryParse((string)value, out parsedBool))
            return parsedBool;

        try
        {
            int temp = GetInt32(value);
            return temp != 0;
        }
        catch { }

        try
        {
            string temp = GetString(value);
            return bool.Parse(temp);
        }
        catch { }

        return false;
    }

    // Converts the supplied object to Integer.
    int GetInt32(object value)
    {
        // Mirrors the context's GetInt32, including the exact-type unboxing each numeric type
        // needs.
        if (value is sbyte)
            return (sbyte)value;

        if (value is short)
            return (short)value;

        if (value is int)
            return (int)value;

        if (value is long)
            return (int)(long)value;

        if (value is byte)
            return (byte)value;

        if (value is ushort)
            return (ushort)value;

        if (value is uint)
            return (int)(uint)value;

        if (value is ulong)
            return (int)(ulong)value;

        if (value is float)
            return (int)(float)value;

        if (value is double)
            return (int)(double)value;

        // Decimal is handled as in the context's version.
        if (value is decimal)
            return (int)(decimal)value;
        if (value is string)
        {
            try
            {
                return int.Parse(value as string, cultureInfo);
            }
            catch { }

            try
            {
                return (int)double.Parse(value as string, cultureInfo);
            }
            catch { }
        }

        return 0;
    }

    // Converts the supplied object to Long.
    long GetInt64(object value)
    {
        // Mirrors the context's GetInt64; CLong and the tick-count step of GetDate use it.
        if (value is sbyte)
            return (sbyte)value;

        if (value is short)
            return (short)value;

        if (value is int)
            return (int)value;

        if (value is long)
            return (long)value;

        if (value is byte)
            return (byte)value;

        if (value is ushort)
            return (ushort)value;

        if (value is uint)
            return (uint)value;

        if (value is ulong)
            return (long)(ulong)value;

        if (value is float)
            return (long)(float)value;

        if (value is double)
            return (long)(double)value;

        if (value is decimal)
            return (long)(decimal)value;

        if (value is string)
        {
            try
            {
                return long.Parse(value as string, cultureInfo);
            }
            catch { }

            try
            {
                return (long)double.Parse(value as string, cultureInfo);
            }
            catch { }
        }

        return 0;
    }

    // Converts the supplied object to double value
    double GetDouble(object value)
    {
        // Mirrors the context's GetDouble; CDbl and CSng go through it.
        if (value is sbyte)
            return (sbyte)value;

        if (value is short)
            return (short)value;

        if (value is int)
            return (int)value;

        if (value is long)
            return (long)value;

        if (value is byte)
            return (byte)value;

        if (value is ushort)
            return (ushort)value;

        if (value is uint)
            return (uint)value;

        if (value is ulong)
            return (ulong)value;

        if (value is float)
            return (float)value;

        if (value is double)
            return (double)value;

        if (value is decimal)
            return (double)(decimal)value;

        if (value is string)
        {
            try
            {
                return double.Parse(value as string, cultureInfo);
            }
            catch { }
        }

        return 0;
    }

    string GetString(object value)
    {
        // Null becomes "", so CStr(null) is an empty string, not null.
        return value == null ? "" : Convert.ToString(value, cultureInfo);
    }

    public Type TypeOf(object value)
    {
        if (value == null)
            return null;

        // Returns the runtime type of the value, so a boxed int gives System.Int32.
        return value.GetType();
    }
} // End of the Functions class.
