/// <summary>
/// String encryption with a text key, as TEA does it.
/// </summary>
public interface iTEA
{
	string Encrypt(string Data, string Key);
	string Decrypt(string Data, string Key);
}
