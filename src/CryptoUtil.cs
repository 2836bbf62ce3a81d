using System;
using System.Text;

/// <summary>
/// Base64 of a string's UTF-8 bytes, used to keep tokens out of plain sight in the saved data.
/// </summary>
public class CryptoUtil
{
    public static string EncodeBase64(string text)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
    }

    /// <summary>
    /// Text that is not Base64 comes back as it is.
    /// </summary>
    public static string DecodeBase64(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }
        try
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }
        catch (FormatException)
        {
            return text;
        }
    }
}
