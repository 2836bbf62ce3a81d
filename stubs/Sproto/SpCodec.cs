// Replacement for the sproto library's codec: the sproto wire format of a typed SpObject, and the zero packing of a package.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public static class SpCodec
{
    // A message: a 16-bit field count, 16-bit field words, then the data part. An even word holds a
    // small value ((v + 1) * 2) or 0 for "in the data part"; an odd word skips (w + 1) / 2 tags.
    public static byte[] Encode(SpType type, SpObject obj)
    {
        var words = new List<int>();
        var data = new MemoryStream();
        int lastTag = -1;
        foreach (var f in type.Fields)
        {
            var v = obj != null ? obj[f.Name] : null;
            if (v == null || v.type == SpObject.ArgType.Null) continue;
            int skip = f.Tag - lastTag - 1;
            if (skip > 0) words.Add(skip * 2 - 1);
            lastTag = f.Tag;
            int inline;
            if (TryInline(f, v, out inline))
            {
                words.Add((inline + 1) * 2);
                continue;
            }
            words.Add(0);
            byte[] chunk = f.IsArray ? EncodeArray(f, v) : EncodeValue(f, v);
            WriteUInt32(data, (uint)chunk.Length);
            data.Write(chunk, 0, chunk.Length);
        }
        var ms = new MemoryStream();
        WriteUInt16(ms, words.Count);
        foreach (var w in words) WriteUInt16(ms, w);
        data.WriteTo(ms);
        return ms.ToArray();
    }

    private static bool TryInline(SpField f, SpObject v, out int value)
    {
        value = 0;
        if (f.IsArray) return false;
        if (f.IsBoolean) { value = v.AsBoolean() ? 1 : 0; return true; }
        if (f.IsInteger)
        {
            long n = v.AsLong();
            if (n >= 0 && n < 0x7fff) { value = (int)n; return true; }
        }
        return false;
    }

    private static byte[] EncodeValue(SpField f, SpObject v)
    {
        if (f.IsInteger) return EncodeInteger(v.AsLong());
        if (f.IsDouble) return BitConverter.GetBytes(v.AsDouble());
        if (f.IsString) return Encoding.UTF8.GetBytes(v.AsString() ?? "");
        if (f.IsBoolean) return new[] { (byte)(v.AsBoolean() ? 1 : 0) };
        return Encode(f.Type, v);
    }

    private static byte[] EncodeInteger(long n)
    {
        return n >= int.MinValue && n <= int.MaxValue ? BitConverter.GetBytes((int)n) : BitConverter.GetBytes(n);
    }

    private static byte[] EncodeArray(SpField f, SpObject v)
    {
        var items = ArrayItems(f, v);
        var ms = new MemoryStream();
        if (items.Count == 0) return new byte[0];
        if (f.IsInteger)
        {
            bool wide = false;
            foreach (var i in items) { long n = i.AsLong(); if (n < int.MinValue || n > int.MaxValue) wide = true; }
            ms.WriteByte((byte)(wide ? 8 : 4));
            foreach (var i in items)
            {
                var b = wide ? BitConverter.GetBytes(i.AsLong()) : BitConverter.GetBytes(i.AsInt());
                ms.Write(b, 0, b.Length);
            }
        }
        else if (f.IsBoolean)
        {
            foreach (var i in items) ms.WriteByte((byte)(i.AsBoolean() ? 1 : 0));
        }
        else
        {
            foreach (var i in items)
            {
                byte[] b = EncodeValue(f, i);
                WriteUInt32(ms, (uint)b.Length);
                ms.Write(b, 0, b.Length);
            }
        }
        return ms.ToArray();
    }

    // A map (*type(key)) may be given as a table of items; it goes on the wire as their array.
    private static List<SpObject> ArrayItems(SpField f, SpObject v)
    {
        if (v.IsArray) return v.AsArray();
        var r = new List<SpObject>();
        if (v.IsTable) foreach (var kv in v.AsTable()) r.Add(kv.Value);
        return r;
    }

    public static SpObject Decode(SpType type, byte[] buf)
    {
        int pos = 0;
        return Decode(type, buf, ref pos, buf.Length);
    }

    /// <summary>Decodes a message at pos; pos ends past it. Fields unknown to the type are skipped.</summary>
    public static SpObject Decode(SpType type, byte[] buf, ref int pos, int end)
    {
        var obj = new SpObject(SpObject.ArgType.Table);
        int fn = ReadUInt16(buf, ref pos, end);
        int dataPos = pos + fn * 2;
        if (dataPos > end) throw new FormatException("sproto: message too short");
        int tag = -1;
        for (int i = 0; i < fn; i++)
        {
            int w = ReadUInt16(buf, ref pos, end);
            if ((w & 1) != 0) { tag += (w + 1) / 2; continue; }
            tag++;
            var f = type.GetFieldByTag(tag);
            if (w != 0)
            {
                if (f == null) continue;
                int value = w / 2 - 1;
                if (f.IsBoolean) obj.Insert(f.Name, value != 0);
                else obj.Insert(f.Name, value);
                continue;
            }
            int size = (int)ReadUInt32(buf, ref dataPos, end);
            int chunkEnd = dataPos + size;
            if (chunkEnd > end || size < 0) throw new FormatException("sproto: field " + tag + " runs past the message");
            if (f != null) obj.Insert(f.Name, f.IsArray ? DecodeArray(f, buf, dataPos, chunkEnd) : DecodeValue(f, buf, dataPos, chunkEnd));
            dataPos = chunkEnd;
        }
        pos = dataPos;
        return obj;
    }

    private static SpObject DecodeValue(SpField f, byte[] buf, int start, int end)
    {
        int size = end - start;
        if (f.IsInteger)
        {
            if (size == 4) return new SpObject(BitConverter.ToInt32(buf, start));
            if (size == 8) return new SpObject(BitConverter.ToInt64(buf, start));
            throw new FormatException("sproto: integer of " + size + " bytes");
        }
        if (f.IsDouble) return new SpObject(BitConverter.ToDouble(buf, start));
        if (f.IsString) return new SpObject(Encoding.UTF8.GetString(buf, start, size));
        if (f.IsBoolean) return new SpObject(size > 0 && buf[start] != 0);
        int p = start;
        return Decode(f.Type, buf, ref p, end);
    }

    private static SpObject DecodeArray(SpField f, byte[] buf, int start, int end)
    {
        var arr = new SpObject(SpObject.ArgType.Array);
        if (start == end) return arr;
        int p = start;
        if (f.IsInteger)
        {
            int width = buf[p++];
            if (width != 4 && width != 8) throw new FormatException("sproto: integer array of width " + width);
            for (; p + width <= end; p += width)
                arr.Append(width == 4 ? (object)BitConverter.ToInt32(buf, p) : BitConverter.ToInt64(buf, p));
            return arr;
        }
        if (f.IsBoolean)
        {
            for (; p < end; p++) arr.Append(buf[p] != 0);
            return arr;
        }
        while (p < end)
        {
            int size = (int)ReadUInt32(buf, ref p, end);
            if (size < 0 || p + size > end) throw new FormatException("sproto: array item runs past the field");
            arr.Append(DecodeValue(f, buf, p, p + size));
            p += size;
        }
        return arr;
    }

    // Zero packing: each group of 8 bytes becomes a bit mask of its non-zero bytes and those bytes;
    // a run of full groups is written as 0xff, a count and the raw bytes.
    public static byte[] Pack(byte[] src)
    {
        int len = (src.Length + 7) / 8 * 8;
        var buf = new byte[len];
        Array.Copy(src, buf, src.Length);
        var ms = new MemoryStream();
        for (int i = 0; i < len;)
        {
            int mask = 0, nz = 0;
            for (int j = 0; j < 8; j++) if (buf[i + j] != 0) { mask |= 1 << j; nz++; }
            // Runs of 0xff groups start here at any group with seven or more non-zero bytes and
            // grow over such groups. The sproto library starts a run only at a fully non-zero
            // group and then lets groups of six or seven join it, so packed bytes can differ,
            // though Unpack reads both.
            if (nz < 7)
            {
                ms.WriteByte((byte)mask);
                for (int j = 0; j < 8; j++) if (buf[i + j] != 0) ms.WriteByte(buf[i + j]);
                i += 8;
                continue;
            }
            int n = 1;
            while (n < 256 && i + n * 8 < len && Dense(buf, i + n * 8)) n++;
            ms.WriteByte(0xff);
            ms.WriteByte((byte)(n - 1));
            ms.Write(buf, i, n * 8);
            i += n * 8;
        }
        return ms.ToArray();
    }

    private static bool Dense(byte[] buf, int at)
    {
        int nz = 0;
        for (int j = 0; j < 8; j++) if (buf[at + j] != 0) nz++;
        return nz >= 7;
    }

    public static byte[] Unpack(byte[] src)
    {
        var ms = new MemoryStream();
        for (int i = 0; i < src.Length;)
        {
            int mask = src[i++];
            if (mask == 0xff)
            {
                if (i >= src.Length) throw new FormatException("sproto: bad packed data");
                int n = (src[i++] + 1) * 8;
                if (i + n > src.Length) throw new FormatException("sproto: bad packed data");
                ms.Write(src, i, n);
                i += n;
                continue;
            }
            for (int j = 0; j < 8; j++)
            {
                if ((mask & (1 << j)) == 0) { ms.WriteByte(0); continue; }
                if (i >= src.Length) throw new FormatException("sproto: bad packed data");
                ms.WriteByte(src[i++]);
            }
        }
        return ms.ToArray();
    }

    private static void WriteUInt16(Stream s, int v) { s.WriteByte((byte)v); s.WriteByte((byte)(v >> 8)); }
    private static void WriteUInt32(Stream s, uint v) { for (int i = 0; i < 4; i++) s.WriteByte((byte)(v >> (8 * i))); }
    private static int ReadUInt16(byte[] b, ref int pos, int end)
    {
        if (pos + 2 > end) throw new FormatException("sproto: message too short");
        int v = b[pos] | (b[pos + 1] << 8);
        pos += 2;
        return v;
    }
    private static uint ReadUInt32(byte[] b, ref int pos, int end)
    {
        if (pos + 4 > end) throw new FormatException("sproto: message too short");
        uint v = (uint)(b[pos] | (b[pos + 1] << 8) | (b[pos + 2] << 16) | (b[pos + 3] << 24));
        pos += 4;
        return v;
    }
}
