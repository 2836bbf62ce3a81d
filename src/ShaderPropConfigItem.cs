/*
 * Config item keyed by name, whose property text is split into parts after parsing.
 */
using System;

public class ShaderPropConfigItem : ConfigItem
{
    public string name;
    public string property;
    public string[] props;

    public override string GetKey()
    {
        return name;
    }

    public override void OnItemParsed()
    {
        base.OnItemParsed();
        if (property != null)
        {
            // For example, a:b becomes the two entries a and b. A null property leaves props
            // unset.
            props = property.Split(':');
        }
    }
}
