// Replacement for the sproto library's schema side: the types and protocols of a .sproto text and the parser that reads it.
using System;
using System.Collections.Generic;
using System.Globalization;

public class SpField
{
    public string Name;
    public int Tag;
    /// <summary>integer, boolean, string, binary, double or a type's full name.</summary>
    public string TypeName;
    public bool IsArray;
    /// <summary>For a map (*type(key)), the member of the item type that keys it.</summary>
    public string Key;
    public SpType Type;

    public bool IsInteger { get { return TypeName == "integer"; } }
    public bool IsBoolean { get { return TypeName == "boolean"; } }
    public bool IsString { get { return TypeName == "string" || TypeName == "binary"; } }
    public bool IsDouble { get { return TypeName == "double"; } }
}

public class SpType
{
    public string Name;
    public readonly List<SpField> Fields = new List<SpField>();

    public SpType(string name) { Name = name; }

    public SpField GetFieldByName(string name)
    {
        foreach (var f in Fields) if (f.Name == name) return f;
        return null;
    }
    public SpField GetFieldByTag(int tag)
    {
        foreach (var f in Fields) if (f.Tag == tag) return f;
        return null;
    }
}

public class SpProtocol
{
    public string Name;
    public int Tag;
    public SpType Request;
    public SpType Response;
    /// <summary>True when the protocol declares a response, even an empty one.</summary>
    public bool HasResponse;

    public SpProtocol(string name, int tag) { Name = name; Tag = tag; }
}

/// <summary>
/// The types and protocols of one schema. Comments start with # or --; nested types are named
/// parent.child.
/// </summary>
public class SpTypeManager
{
    private readonly Dictionary<string, SpType> m_types = new Dictionary<string, SpType>();
    private readonly Dictionary<string, SpProtocol> m_protocolsByName = new Dictionary<string, SpProtocol>();
    private readonly Dictionary<int, SpProtocol> m_protocolsByTag = new Dictionary<int, SpProtocol>();
    private int m_anon;

    public static SpTypeManager Import(string schema)
    {
        var m = new SpTypeManager();
        new Parser(m, schema).Parse();
        m.Resolve();
        m.ResolveProtocols();
        return m;
    }

    public SpType GetType(string name)
    {
        SpType t;
        return name != null && m_types.TryGetValue(name, out t) ? t : null;
    }
    public SpProtocol GetProtocolByName(string name)
    {
        SpProtocol p;
        return name != null && m_protocolsByName.TryGetValue(name, out p) ? p : null;
    }
    public SpProtocol GetProtocolByTag(int tag)
    {
        SpProtocol p;
        return m_protocolsByTag.TryGetValue(tag, out p) ? p : null;
    }
    public IEnumerable<SpProtocol> Protocols { get { return m_protocolsByName.Values; } }

    private void Resolve()
    {
        foreach (var t in m_types.Values)
        {
            foreach (var f in t.Fields)
            {
                if (f.IsInteger || f.IsBoolean || f.IsString || f.IsDouble) continue;
                f.Type = Lookup(t.Name, f.TypeName);
                if (f.Type == null) throw new FormatException("sproto: unknown type " + f.TypeName + " in " + t.Name + "." + f.Name);
            }
        }
    }

    // A name is looked up from the innermost enclosing type outwards, as sproto scopes it.
    private SpType Lookup(string scope, string name)
    {
        for (string s = scope; ; )
        {
            var t = GetType(s.Length > 0 ? s + "." + name : name);
            if (t != null) return t;
            if (s.Length == 0) return null;
            int dot = s.LastIndexOf('.');
            s = dot < 0 ? "" : s.Substring(0, dot);
        }
    }

    private class Parser
    {
        private readonly SpTypeManager m_mgr;
        private readonly List<string> m_tokens = new List<string>();
        private int m_pos;

        public Parser(SpTypeManager mgr, string text)
        {
            m_mgr = mgr;
            Tokenize(text);
        }

        private void Tokenize(string s)
        {
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '#' || (c == '-' && i + 1 < s.Length && s[i + 1] == '-'))
                {
                    while (i < s.Length && s[i] != '\n') i++;
                    continue;
                }
                if ("{}:*()".IndexOf(c) >= 0) { m_tokens.Add(c.ToString()); i++; continue; }
                int start = i;
                while (i < s.Length && !char.IsWhiteSpace(s[i]) && "{}:*()#".IndexOf(s[i]) < 0) i++;
                m_tokens.Add(s.Substring(start, i - start));
            }
        }

        private string Peek() { return m_pos < m_tokens.Count ? m_tokens[m_pos] : null; }
        private string Next()
        {
            if (m_pos >= m_tokens.Count) throw new FormatException("sproto: unexpected end of schema");
            return m_tokens[m_pos++];
        }
        private void Expect(string t)
        {
            var n = Next();
            if (n != t) throw new FormatException("sproto: expected '" + t + "' but found '" + n + "'");
        }
        private static int Number(string t)
        {
            int n;
            if (!int.TryParse(t, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) throw new FormatException("sproto: bad number '" + t + "'");
            return n;
        }

        public void Parse()
        {
            while (Peek() != null)
            {
                var t = Next();
                if (t.StartsWith(".")) ParseType(t.Substring(1), "");
                else ParseProtocol(t);
            }
        }

        private SpType ParseType(string name, string scope)
        {
            string full = scope.Length > 0 ? scope + "." + name : name;
            var type = new SpType(full);
            if (m_mgr.m_types.ContainsKey(full)) throw new FormatException("sproto: type " + full + " defined twice");
            m_mgr.m_types.Add(full, type);
            Expect("{");
            while (Peek() != "}")
            {
                var t = Next();
                if (t.StartsWith(".")) { ParseType(t.Substring(1), full); continue; }
                var f = new SpField { Name = t, Tag = Number(Next()) };
                Expect(":");
                if (Peek() == "*") { Next(); f.IsArray = true; }
                f.TypeName = Next();
                // Any word in parentheses after a field's type is kept as Key, so a sproto
                // fixed-point field such as integer(2) only keeps "2" as Key here, while sproto
                // reads that number as the count of decimal digits.
                if (Peek() == "(") { Next(); f.Key = Next(); Expect(")"); }
                if (type.GetFieldByTag(f.Tag) != null) throw new FormatException("sproto: tag " + f.Tag + " used twice in " + full);
                type.Fields.Add(f);
            }
            Next();
            type.Fields.Sort((a, b) => a.Tag.CompareTo(b.Tag));
            return type;
        }

        private void ParseProtocol(string name)
        {
            var p = new SpProtocol(name, Number(Next()));
            if (m_mgr.m_protocolsByName.ContainsKey(name) || m_mgr.m_protocolsByTag.ContainsKey(p.Tag))
                throw new FormatException("sproto: protocol " + name + " defined twice");
            Expect("{");
            while (Peek() != "}")
            {
                var part = Next();
                SpType t = null;
                if (Peek() == "{") t = ParseType("_" + name + "_" + part + (m_mgr.m_anon++), "");
                else
                {
                    var typeName = Next();
                    if (typeName != "nil") t = new SpType(typeName) { Name = typeName };
                }
                if (part == "request") p.Request = t;
                else if (part == "response") { p.Response = t; p.HasResponse = true; }
                else throw new FormatException("sproto: unknown part " + part + " in " + name);
            }
            Next();
            m_mgr.m_protocolsByName.Add(name, p);
            m_mgr.m_protocolsByTag.Add(p.Tag, p);
            m_mgr.m_pending.Add(p);
        }
    }

    private readonly List<SpProtocol> m_pending = new List<SpProtocol>();

    // Protocol parts that name a type are joined to it once the whole schema is read.
    internal void ResolveProtocols()
    {
        foreach (var p in m_pending)
        {
            if (p.Request != null && !m_types.ContainsValue(p.Request)) p.Request = Need(p.Request.Name);
            if (p.Response != null && !m_types.ContainsValue(p.Response)) p.Response = Need(p.Response.Name);
        }
        m_pending.Clear();
    }
    private SpType Need(string name)
    {
        var t = GetType(name);
        if (t == null) throw new FormatException("sproto: unknown type " + name);
        return t;
    }
}
