// Stand-in for the Amazon GameCircle plug-in's player response (sign-in service; not on this machine): exists for the signature.
public class AGSPlayer
{
	public string playerId;
}

public class AGSRequestPlayerResponse
{
	public string error;
	public AGSPlayer player;

	public bool IsError()
	{
		return !string.IsNullOrEmpty(error);
	}
}
