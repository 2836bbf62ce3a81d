using System;
using System.Globalization;
using System.Reflection;
using System.Xml;

/// <summary>
/// Fills an object's public fields from the attributes of an XML node with the same names.
/// </summary>
public class ObjectParser
{
    public enum Result
    {
        OK,
        NullNode,
        BadValue,
    }

    /// <summary>
    /// Strings, numbers, booleans, enums (by name or number) and string arrays (split on ',') are
    /// read; a field without an attribute keeps its value. A value that does not convert leaves the
    /// field as it was and gives BadValue, the other fields are still read.
    /// </summary>
    public static Result Parse(XmlNode node, ref object obj, Type type)
    {
        if (node == null || node.Attributes == null)
        {
            return Result.NullNode;
        }
        if (obj == null)
        {
            obj = Activator.CreateInstance(type);
        }
        Result result = Result.OK;
        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            XmlAttribute attr = node.Attributes[field.Name];
            if (attr == null)
            {
                continue;
            }
            try
            {
                field.SetValue(obj, Convert(attr.Value, field.FieldType));
            }
            catch (Exception)
            {
                result = Result.BadValue;
            }
        }
        return result;
    }

    private static object Convert(string value, Type type)
    {
        if (type == typeof(string))
        {
            return value;
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, value, true);
        }
        if (type == typeof(bool))
        {
            return value == "1" || (value != "0" && bool.Parse(value));
        }
        if (type == typeof(string[]))
        {
            return value.Split(',');
        }
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }
}
