// Stand-in for Z.ExtensionMethods, which is not served here: the string extensions this program
// calls, in the global namespace as the library has them.
using System;
using System.Security.Cryptography;
using System.Text;

public static class ZExtensionMethods
{
    public static string Right(this string text, int length) => text.Substring(Math.Max(0, text.Length - length));

    public static string Left(this string text, int length) => text.Substring(0, Math.Min(Math.Max(0, length), text.Length));

    // The text between the first `before` and the next `after`, or "" where either is missing.
    public static string GetBetween(this string text, string before, string after)
    {
        int start = text.IndexOf(before, StringComparison.Ordinal);
        if (start < 0) return "";
        start += before.Length;
        int end = text.IndexOf(after, start, StringComparison.Ordinal);
        return end < 0 ? "" : text.Substring(start, end - start);
    }

    public static string[] Split(this string text, string separator, StringSplitOptions options) => text.Split(new[] { separator }, options);

    public static string EncryptRSA(this string text, string keyName)
    {
        using (var rsa = KeyStore(keyName)) return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(text), true));
    }

    public static string DecryptRSA(this string text, string keyName)
    {
        using (var rsa = KeyStore(keyName)) return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(text), true));
    }

    // The RSA key kept in the user's key store under that name; an empty name is one stable key too.
    static RSACryptoServiceProvider KeyStore(string keyName) =>
        new RSACryptoServiceProvider(new CspParameters { KeyContainerName = string.IsNullOrEmpty(keyName) ? "ZExtensionMethods" : keyName }) { PersistKeyInCsp = true };
}
