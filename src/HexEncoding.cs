using System;
using System.Text;

/// <summary>
/// Turns hex text (either case) into bytes, two digits a byte; characters that are not hex digits
/// are skipped, and an odd last digit is dropped.
/// </summary>
public static class HexEncoding
{
	/// <summary>
	/// discarded counts the characters that were not hex digits, e.g. "0A-1b" gives two bytes and 1.
	/// </summary>
	public static byte[] GetBytes(string hexString, out int discarded)
	{
		discarded = 0;
		StringBuilder digits = new StringBuilder();
		foreach (char c in hexString)
		{
			if (Uri.IsHexDigit(c))
				digits.Append(c);
			else
				discarded++;
		}
		byte[] bytes = new byte[digits.Length / 2];
		for (int i = 0; i < bytes.Length; i++)
		{
			bytes[i] = Convert.ToByte(digits.ToString(i * 2, 2), 16);
		}
		return bytes;
	}
}
