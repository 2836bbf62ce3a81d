// Replacement for the sproto library's SpObject: a value, a table of named values or an array, as messages carry them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class SpObject
{
    public enum ArgType
    {
        Null,
        Table,
        Array,
        Int,
        Long,
        Boolean,
        String,
        Double,
    }

    private ArgType m_type;
    private object m_value;
    private Dictionary<string, SpObject> m_table;
    private List<SpObject> m_array;

    public SpObject() : this(ArgType.Null) { }

    public SpObject(ArgType type)
    {
        m_type = type;
        if (type == ArgType.Table) m_table = new Dictionary<string, SpObject>();
        else if (type == ArgType.Array) m_array = new List<SpObject>();
    }

    /// <summary>A table from name, value pairs, or an array from its items.</summary>
    public SpObject(ArgType type, params object[] args) : this(type)
    {
        if (args == null) return;
        if (type == ArgType.Table)
        {
            if (args.Length % 2 != 0) throw new ArgumentException("SpObject table needs name, value pairs");
            for (int i = 0; i < args.Length; i += 2) Insert((string)args[i], args[i + 1]);
        }
        else if (type == ArgType.Array)
        {
            foreach (var a in args) Append(a);
        }
        else if (args.Length > 0)
        {
            SetValue(args[0]);
        }
    }

    public SpObject(object value)
    {
        SetValue(value);
    }

    public ArgType type { get { return m_type; } }
    public object Value { get { return m_value; } }
    public bool IsTable { get { return m_type == ArgType.Table; } }
    public bool IsArray { get { return m_type == ArgType.Array; } }
    public int Count { get { return m_table != null ? m_table.Count : m_array != null ? m_array.Count : 0; } }

    public SpObject this[string key]
    {
        get
        {
            SpObject v;
            return m_table != null && key != null && m_table.TryGetValue(key, out v) ? v : null;
        }
        set { Insert(key, value); }
    }

    public SpObject this[int index]
    {
        get { return m_array != null && index >= 0 && index < m_array.Count ? m_array[index] : null; }
    }

    public IEnumerable<KeyValuePair<string, SpObject>> AsTable()
    {
        return m_table ?? new Dictionary<string, SpObject>();
    }

    public static SpObject Wrap(object value)
    {
        return value as SpObject ?? new SpObject(value);
    }

    public void Insert(string key, object value)
    {
        if (m_type == ArgType.Null)
        {
            m_type = ArgType.Table;
            m_table = new Dictionary<string, SpObject>();
        }
        if (m_table == null) throw new InvalidOperationException("SpObject of type " + m_type + " is not a table");
        m_table[key] = Wrap(value);
    }

    public void Append(object value)
    {
        if (m_type == ArgType.Null)
        {
            m_type = ArgType.Array;
            m_array = new List<SpObject>();
        }
        if (m_array == null) throw new InvalidOperationException("SpObject of type " + m_type + " is not an array");
        m_array.Add(Wrap(value));
    }

    public void SetValue(object value)
    {
        m_table = null;
        m_array = null;
        m_value = value;
        if (value == null) m_type = ArgType.Null;
        else if (value is int || value is short || value is byte || value is Enum) { m_type = ArgType.Int; m_value = Convert.ToInt32(value); }
        else if (value is long) m_type = ArgType.Long;
        else if (value is bool) m_type = ArgType.Boolean;
        else if (value is string) m_type = ArgType.String;
        else if (value is float || value is double) { m_type = ArgType.Double; m_value = Convert.ToDouble(value); }
        else if (value is SpObject)
        {
            var o = (SpObject)value;
            m_type = o.m_type;
            m_value = o.m_value;
            m_table = o.m_table;
            m_array = o.m_array;
        }
        else throw new ArgumentException("SpObject cannot hold a " + value.GetType().Name);
    }

    public int AsInt()
    {
        if (m_value == null) return 0;
        if (m_value is bool) return (bool)m_value ? 1 : 0;
        return Convert.ToInt32(m_value, CultureInfo.InvariantCulture);
    }
    public long AsLong()
    {
        if (m_value == null) return 0;
        if (m_value is bool) return (bool)m_value ? 1 : 0;
        return Convert.ToInt64(m_value, CultureInfo.InvariantCulture);
    }
    public bool AsBoolean()
    {
        if (m_value is bool) return (bool)m_value;
        return m_value != null && Convert.ToInt64(m_value, CultureInfo.InvariantCulture) != 0;
    }
    public string AsString()
    {
        return m_value == null ? null : Convert.ToString(m_value, CultureInfo.InvariantCulture);
    }
    public double AsDouble()
    {
        return m_value == null ? 0 : Convert.ToDouble(m_value, CultureInfo.InvariantCulture);
    }
    public List<SpObject> AsArray()
    {
        return m_array;
    }

    // The member's value, or the default when the member is missing; logMissing reports a missing one.
    public int AsInt(string key, int defaultValue, bool logMissing)
    {
        var v = Member(key, logMissing);
        return v != null ? v.AsInt() : defaultValue;
    }
    public long AsLong(string key, long defaultValue, bool logMissing)
    {
        var v = Member(key, logMissing);
        return v != null ? v.AsLong() : defaultValue;
    }
    public bool AsBoolean(string key, bool defaultValue, bool logMissing)
    {
        var v = Member(key, logMissing);
        return v != null ? v.AsBoolean() : defaultValue;
    }
    public string AsString(string key, string defaultValue, bool logMissing)
    {
        var v = Member(key, logMissing);
        return v != null ? v.AsString() : defaultValue;
    }
    public static int AsInt(SpObject obj, string key, int defaultValue, bool logMissing)
    {
        return obj != null ? obj.AsInt(key, defaultValue, logMissing) : defaultValue;
    }
    public static long AsLong(SpObject obj, string key, long defaultValue, bool logMissing)
    {
        return obj != null ? obj.AsLong(key, defaultValue, logMissing) : defaultValue;
    }
    public static bool AsBoolean(SpObject obj, string key, bool defaultValue, bool logMissing)
    {
        return obj != null ? obj.AsBoolean(key, defaultValue, logMissing) : defaultValue;
    }
    public static string AsString(SpObject obj, string key, string defaultValue, bool logMissing)
    {
        return obj != null ? obj.AsString(key, defaultValue, logMissing) : defaultValue;
    }

    private SpObject Member(string key, bool logMissing)
    {
        var v = this[key];
        if (v == null && logMissing) UnityEngine.Debug.LogError("SpObject: no member " + key);
        return v;
    }

    public override string ToString()
    {
        var sb = new StringBuilder();
        Dump(sb, 0);
        return sb.ToString();
    }

    /// <summary>Writes the object as indented text, a member or item a line.</summary>
    public void Dump(StringBuilder sb, int indent)
    {
        switch (m_type)
        {
            case ArgType.Table:
                sb.Append("{\n");
                foreach (var kv in m_table)
                {
                    sb.Append(' ', (indent + 1) * 2).Append(kv.Key).Append(" = ");
                    kv.Value.Dump(sb, indent + 1);
                    sb.Append('\n');
                }
                sb.Append(' ', indent * 2).Append('}');
                break;
            case ArgType.Array:
                sb.Append("[\n");
                foreach (var v in m_array)
                {
                    sb.Append(' ', (indent + 1) * 2);
                    v.Dump(sb, indent + 1);
                    sb.Append('\n');
                }
                sb.Append(' ', indent * 2).Append(']');
                break;
            case ArgType.String:
                sb.Append('"').Append((string)m_value).Append('"');
                break;
            case ArgType.Null:
                sb.Append("nil");
                break;
            default:
                sb.Append(AsString());
                break;
        }
    }
}
