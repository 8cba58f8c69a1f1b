/*
 * Converts strings to hex ciphertext and back with a 64-bit block cipher keyed by an MD5 digest of
 * a passphrase. It also holds a scene-wide settings component. TEA.Encrypt hashes the key with
 * clsMd5 and packs the digest into four words with FormatKey. It then zero-pads the ASCII bytes to
 * a multiple of eight, runs code on each block of two little-endian words, and appends sixteen hex
 * digits per block. Decrypt parses the hex, runs decode on each block and drops NUL characters.
 * InGameSettings exposes tuning values through a static instance set by the first Awake.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public sealed class TEA : iTEA
{
	public TEA()
	{

	}

	/// <summary>
	/// Example: "abc" gives three ASCII bytes, padded with five zeros into one 8-byte block, so the
	/// result is 16 hex digits; Encoding.ASCII writes characters outside ASCII as '?'.
	/// </summary>
	public string Encrypt(string Data, string Key)
	{
		// Any exception, such as a null Data or Key reaching Encoding.GetBytes, is logged and
		// becomes an empty string instead of propagating.
		try
		{
			//formatting the key to be used
			clsMd5 CMD5 = new clsMd5();
			uint[] EncryKey = FormatKey(CMD5.Encrypt(Key));

			byte[] ByteData = Encoding.ASCII.GetBytes(Data);
			// Rounds the length up to the next multiple of eight, for example 13 to 16;
			// ReDimPreserve creates a new zeroed array, so the added bytes are 0.
			if (ByteData.Length % 8 != 0)
			{
				int NewSize = ByteData.Length;
				while (NewSize % 8 != 0)
				{
					NewSize = NewSize + 1;
				}
				ByteData = (byte[])ArrayHelper.ReDimPreserve(ByteData, NewSize);
			}

			string EncryData = string.Empty;
			uint[] TempData = new uint[2];
			// Each 8-byte block becomes two little-endian words, is enciphered in place by code,
			// and is written out low byte first.
			for (int i = 0; i < ByteData.Length; i += 8)
			{
				TempData[0] = this.ConvertBytesToUInt(ByteData[i], ByteData[i + 1], ByteData[i + 2], ByteData[i + 3]);
				TempData[1] = this.ConvertBytesToUInt(ByteData[i + 4], ByteData[i + 5], ByteData[i + 6], ByteData[i + 7]);
				code(TempData, EncryKey);
				EncryData += ConvertUIntToHexString(TempData[0]) + ConvertUIntToHexString(TempData[1]);
			}
			return EncryData;
		}
		catch (Exception Err)
		{
            Debug.LogError(Err.Message);
            return string.Empty;
		}

	}

	/// <summary>
	/// Reverses Encrypt and needs the same key; HexEncoding.GetBytes turns the input into bytes
	/// before each block is deciphered.
	/// </summary>
	public string Decrypt(string Data, string Key)
	{
		try
		{
			//formatting the key to be used
			clsMd5 CMD5 = new clsMd5();
			uint[] EncryKey = FormatKey(CMD5.Encrypt(Key));

			int ResultSize = 0;
			byte[] ByteData = HexEncoding.GetBytes(Data, out ResultSize);
			// Ciphertext from Encrypt is already a multiple of eight; any other length is
			// zero-padded so the last block can still be read.
			if (ByteData.Length % 8 != 0)
			{
				int NewSize = ByteData.Length;
				while (NewSize % 8 != 0)
					NewSize = NewSize + 1;
				ByteData = (byte[])ArrayHelper.ReDimPreserve(ByteData, NewSize);
			}
			string DecryData = string.Empty;
			uint[] TempData = new uint[2];
			for (int i = 0; i < ByteData.Length; i += 8)
			{
				TempData[0] = this.ConvertBytesToUInt(ByteData[i], ByteData[i + 1], ByteData[i + 2], ByteData[i + 3]);
				TempData[1] = this.ConvertBytesToUInt(ByteData[i + 4], ByteData[i + 5], ByteData[i + 6], ByteData[i + 7]);
				decode(TempData, EncryKey);
				// Each deciphered word yields four characters, low byte first, mirroring how
				// Encrypt packed them.
				DecryData += ConvertUIntToString(TempData[0]) + ConvertUIntToString(TempData[1]);
			}
			// Removes the zero padding Encrypt added; any NUL that was part of the plaintext is
			// removed with it.
			return DecryData.Replace("\0", string.Empty);
		}
		catch (Exception Err)
		{
            Debug.LogError(Err.Message);
            return string.Empty;
		}
	}

	/// <summary>
	/// Enciphers one block in place over eight rounds. sum grows by delta each round until it
	/// equals 8*delta in wrapping uint arithmetic. The key word index comes from sum's low two bits
	/// for y and from bits 11 and 12 for z.
	/// </summary>
	private void code(uint[] v, uint[] k)
	{
		uint y = v[0];
		uint z = v[1];
		uint sum = 0;
		uint delta = 0x9e3779b9;
		uint n = (8 * delta);

		while (sum != n)
		{
			// Shifts bind tighter than +, and + binds tighter than ^, so this reads ((z<<4 ^ z>>5)
			// + z) ^ (sum + k[sum & 3]).
			y += (z << 4 ^ z >> 5) + z ^ sum + k[sum & 3];
			sum += delta;
			z += (y << 4 ^ y >> 5) + y ^ sum + k[sum >> 11 & 3];
		}
		v[0] = y;
		v[1] = z;
	}

	/// <summary>
	/// Undoes code by starting from the final sum, 8*delta, and running the rounds backwards: it
	/// updates z before y and subtracts what code added. Because delta is odd, n reaches zero after
	/// exactly eight steps.
	/// </summary>
	private void decode(uint[] v, uint[] k)
	{
		uint y = v[0];
		uint z = v[1];
		uint delta = 0x9e3779b9;
		uint n = (8 * delta);

		while (n > 0)
		{
			z -= (y << 4 ^ y >> 5) + y ^ n + k[n >> 11 & 3];
			n -= delta;
			y -= (z << 4 ^ z >> 5) + z ^ n + k[n & 3];
		}
		v[0] = y;
		v[1] = z;
	}

	/// <summary>
	/// Example: 0x00636261 becomes the characters a, b, c and NUL, in that order.
	/// </summary>
	private string ConvertUIntToString(uint Input)
	{
		StringBuilder RetVal = new StringBuilder();
		RetVal.Append((char)(Input & 0xff));
		RetVal.Append((char)((Input >> 8) & 0xff));
		RetVal.Append((char)((Input >> 16) & 0xff));
		RetVal.Append((char)((Input >> 24) & 0xff));
		return RetVal.ToString();
	}

	/// <summary>
	/// Writes the bytes low first as two lowercase hex digits each; for example, 0x00636261 gives
	/// 61626300.
	/// </summary>
	private string ConvertUIntToHexString(uint Input)
	{
		StringBuilder RetVal = new StringBuilder();
		RetVal.Append(ConvertByteToHex((byte)(Input & 0xff)));
		RetVal.Append(ConvertByteToHex((byte)((Input >> 8) & 0xff)));
		RetVal.Append(ConvertByteToHex((byte)((Input >> 16) & 0xff)));
		RetVal.Append(ConvertByteToHex((byte)((Input >> 24) & 0xff)));
		return RetVal.ToString();
	}

	/// <summary>
	/// Formats the byte as two lowercase hex digits; for example, 10 gives 0a.
	/// </summary>
	private string ConvertByteToHex(byte bByte)
	{
		string RetVal = string.Empty;
		int iTemp = (int)bByte;
		RetVal += string.Format("{0:x2}", Convert.ToUInt32(iTemp.ToString()));
		return RetVal;
	}

	/// <summary>
	/// Packs the first four characters little-endian; a string shorter than four throws
	/// IndexOutOfRangeException.
	/// </summary>
	private uint ConvertStringToUInt_OLD(string Input)
	{
		uint RetVal = (uint)Input[0];
		RetVal += (((uint)Input[1]) << 8);
		RetVal += (((uint)Input[2]) << 16);
		RetVal += (((uint)Input[3]) << 24);
		return RetVal;
	}

	/// <summary>
	/// Builds a word from the first four bytes that HexEncoding.GetBytes yields for the text,
	/// lowest byte first.
	/// </summary>
	private uint ConvertHexStringToUInt(string Input)
	{
		int ResSize = 0;
		byte[] ByteArray = HexEncoding.GetBytes(Input, out ResSize);
		uint RetVal = (uint)ByteArray[0];
		RetVal += (((uint)ByteArray[1]) << 8);
		RetVal += (((uint)ByteArray[2]) << 16);
		RetVal += (((uint)ByteArray[3]) << 24);
		return RetVal;
	}

	/// <summary>
	/// Combines four bytes little-endian, with a lowest; for example, 0x61, 0x62, 0x63, 0x00 gives
	/// 0x00636261.
	/// </summary>
	private uint ConvertBytesToUInt(byte a, byte b, byte c, byte d)
	{
		uint RetVal;
		char ch = (char)a;
		RetVal = (uint)ch;
		ch = (char)b;
		RetVal += (uint)((int)ch << 8);
		ch = (char)c;
		RetVal += (uint)((int)ch << 16);
		ch = (char)d;
		RetVal += (uint)((int)ch << 24);
		return RetVal;
	}

	/// <summary>
	/// clsMd5.Encrypt yields 16 bytes as hyphen-joined hex pairs. Removing the hyphens leaves 32
	/// hex digits, which split into four 8-digit chunks, one for each key word.
	/// </summary>
	private uint[] FormatKey(string Key)
	{
		// Only an empty key is rejected here; the exception is caught by the calling Encrypt or
		// Decrypt.
		if (Key.Length == 0)
		{
			throw new ArgumentException("Key must be between 1 and 16 characters in length");
		}
		//removing the hypen chars
		Key = Key.Replace("-", string.Empty);
		//ensuring the key will cast into 4 uint parts trimming longer then 32 and adding chars if less then 32
		Key = Key.PadRight(32, ' ').Substring(0, 32);
		//the key is 4 uints long
		uint[] RetVal = new uint[4];
		//the counter for the returned uints
		int Counter = 0;
		//go through the keystring in steps of 8 (8 chars convert into 1 unit each)
		for (int i = 0; i < Key.Length; i = i + 8)
		{
			//add the uint to the collection
			RetVal[Counter++] = ConvertHexStringToUInt(Key.Substring(i, 8));
		}
		return RetVal;
	}
}

/// <summary>
/// A MD5 Message Digest Algorithm hashing utility
/// </summary>
public sealed class clsMd5
{
    /// <summary>
    /// Create a new instance of the clsMd5 class. clsMd5 provides a method to
    /// hash text based on the MD5 Message Digest Algorithm
    /// </summary>
	public clsMd5()
	{
	   
	}
    /// <summary>
    /// Used to hash a string. The string is hashed using a standard implementation of MD5
    /// </summary>
    /// <param name="originalData">The string that you want to hash</param>
    /// <returns>A string containing the hyphen-separated hex digest</returns>
    public string Encrypt(string originalData) 
    {
        // Hashes the bytes from Encoding.Default and returns BitConverter's uppercase
        // hyphen-separated form, 47 characters for the 16-byte digest.
        byte[] key, data;

		System.Security.Cryptography.MD5 MsgDigest = new System.Security.Cryptography.MD5CryptoServiceProvider();
        data = System.Text.Encoding.Default.GetBytes(originalData);
        key = MsgDigest.ComputeHash(data);
        return BitConverter.ToString(key);

    }
}

public class InGameSettings : MonoBehaviour {

	/// <summary>
	/// Only the first instance to wake becomes the shared one; sharedInstance returns null before
	/// any Awake has run.
	/// </summary>
	private static InGameSettings _instance;

	public int startCountdownSec = 3;
	public float questionDelaySecond = 0.5f;
	public float questionShowDelaySecond = 0.5f;

	public float panelLockDuration = 3.5f;
	public float answerEffectDuration = 1f;

	public enum ScoreCalculationMode{
		SinlgePoint,
		SinglePointWithProb,
		MultiplePoint
	}

	public int maxPracticeLevelGrade = 3;
	public float[] TimeGrade = new float[2] {0.3f, 0.6f};

	public float rateusPromoteRatio = 0.6f;

	/// <summary>
	/// Ten skill pairs kept in a List, so repeated keys are allowed; SwapOX is the key in four of
	/// them.
	/// </summary>
	public List<KeyValuePair<GameController.PlayerSkill,GameController.PlayerSkill>> trialSkillDict = 
			new List<KeyValuePair<GameController.PlayerSkill, GameController.PlayerSkill>>(){
				new KeyValuePair<GameController.PlayerSkill, GameController.PlayerSkill>(GameController.PlayerSkill.SwapOX, GameController.PlayerSkill.ReflectQuestion),
				new KeyValuePair<GameController.PlayerSkill, GameController.PlayerSkill>(GameController.PlayerSkill.Shield, GameController.PlayerSkill.CrackScreen),
				new KeyValuePair<GameController.PlayerSkill, GameController.PlayerSkill>(GameController.PlayerSkill.SwapOX, GameController.PlayerSkill.AddLife),
				new KeyValuePair<GameController.PlayerSkill, GameController.PlayerSkill>(GameController.PlayerSkill.ReflectQuestion, GameController.PlayerSkill.CrackScreen),
				new KeyValuePair<GameController.PlayerSkill, GameController.PlayerSkill>(GameController.PlayerSkill.Shield, GameController.PlayerSkill.AddLife),
				new KeyValuePair<GameController.PlayerSkill, GameController.PlayerSkill>(GameController.PlayerSkill.SwapOX, GameController.PlayerSkill.CrackScreen),
				new KeyValuePair<GameController.PlayerSkill, GameController.PlayerSkill>(GameController.PlayerSkill.ReflectQuestion, GameController.PlayerSkill.Shield),
				new KeyValuePair<GameController.PlayerSkill, GameController.PlayerSkill>(GameController.PlayerSkill.CrackScreen, GameController.PlayerSkill.AddLife),
				new KeyValuePair<GameController.PlayerSkill, GameController.PlayerSkill>(GameController.PlayerSkill.SwapOX, GameController.PlayerSkill.Shield),
				new KeyValuePair<GameController.PlayerSkill, GameController.PlayerSkill>(GameController.PlayerSkill.ReflectQuestion, GameController.PlayerSkill.AddLife)
	};

	/// <summary>
	/// Serializable so Unity can store the PlayerSkillList entries with the component.
	/// </summary>
	[System.Serializable]
	public class SkillInfo{
		public GameController.PlayerSkill skillname;
		public string redSpriteName;
		public string blueSpriteName;
	}

	public List<SkillInfo> PlayerSkillList; // Skill Info List for UI

	private Dictionary<GameController.PlayerSkill, SkillInfo> PlayerSkillDict; // Skill Info Dictionary for fast access


	// Case UI is requested as default, which UI to load 
	public ThemeController.ThemeStyle InitUITheme = ThemeController.ThemeStyle.Xmas;

	public static InGameSettings sharedInstance()
	{
		return _instance;
	}

	private void Awake()
	{
		if(_instance == null)
		{
			_instance = this;
		}

	}
}
