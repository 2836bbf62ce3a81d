using System.Security.Cryptography;
using System.Text;

public static class StringExtension
{
    /// <summary>
    /// The MD5 of the string's UTF-8 bytes as 32 lower-case hex digits, e.g. a file name for a URL.
    /// </summary>
    public static string MD5Encrypt(this string text)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
            StringBuilder sb = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
