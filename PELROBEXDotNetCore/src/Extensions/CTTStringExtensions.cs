using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace PELROBEXDotNetCore.Extensions;

public static class CTTStringExtensions
{
    /// <summary>
    /// The SHA-256 of the UTF-8 bytes as 64 lower-case hex digits.
    /// </summary>
    public static string ToSHA256(this string value) => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(value)));

    /// <summary>
    /// Reads the XML from a string, so the declared encoding (utf-16 for text written through a
    /// StringBuilder) does not matter. Throws on bad input.
    /// </summary>
    public static T XmlDeserialize<T>(this string xml)
    {
        using var reader = new StringReader(xml);
        return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
    }

    /// <summary>
    /// The first maxLength characters, one less when that would split a surrogate pair.
    /// </summary>
    public static string TruncateAtLength(this string value, int maxLength)
    {
        if (value == null || value.Length <= maxLength)
        {
            return value;
        }
        int length = maxLength > 0 && char.IsHighSurrogate(value[maxLength - 1]) ? maxLength - 1 : maxLength;
        return value.Substring(0, length);
    }

    /// <summary>
    /// The longest prefix whose UTF-8 form has at most maxBytes bytes, without splitting a
    /// character.
    /// </summary>
    public static string CutToUTF8ByteLength(this string value, int maxBytes)
    {
        if (value == null || Encoding.UTF8.GetByteCount(value) <= maxBytes)
        {
            return value;
        }
        int bytes = 0;
        int length = 0;
        foreach (var rune in value.EnumerateRunes())
        {
            bytes += rune.Utf8SequenceLength;
            if (bytes > maxBytes)
            {
                break;
            }
            length += rune.Utf16SequenceLength;
        }
        return value.Substring(0, length);
    }
}
