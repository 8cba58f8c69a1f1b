// Stand-in for Prime31's Google Play Game Services plug-in (PlayGameServices, GPGManager, GPGAchievementMetadata;
// sign-in service, not on this machine): signs in a local player; unlocked achievements stay with the player's
// service account, kept here in GameServicesUnlocked.txt in the data folder (the game's totals rely on them across runs).
using System;
using System.Collections.Generic;
using System.IO;

public class GPGAchievementMetadata
{
	public string achievementId;
	public string name;
	public int state; // 0 unlocked, 1 not yet
}

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;
	public static event Action userSignedOutEvent;
	public static event Action<string> reloadDataForKeySucceededEvent;
	public static event Action<string> reloadDataForKeyFailedEvent;

	internal static void Authenticated(string playerId)
	{
		if (authenticationSucceededEvent != null)
			authenticationSucceededEvent(playerId);
	}

	internal static void DataReloaded(string key)
	{
		if (reloadDataForKeySucceededEvent != null)
			reloadDataForKeySucceededEvent(key);
	}
}

public static class PlayGameServices
{
	public const string LocalPlayerId = "local-player";
	// Ids of the achievements the service defines; the start fills it.
	public static readonly List<string> DefinedAchievements = new List<string>();
	static bool signedIn;

	static string UnlockedFile
	{
		get { return Path.Combine(UnityEngine.Application.persistentDataPath, "GameServicesUnlocked.txt"); }
	}

	static HashSet<string> Unlocked()
	{
		return File.Exists(UnlockedFile) ? new HashSet<string>(File.ReadAllLines(UnlockedFile)) : new HashSet<string>();
	}

	public static void authenticate()
	{
		signedIn = true;
		GPGManager.Authenticated(LocalPlayerId);
		GPGManager.DataReloaded("achievements");
	}

	public static bool isSignedIn()
	{
		return signedIn;
	}

	public static void showAchievements()
	{
		Console.WriteLine("game services: achievements screen opened");
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		if (!Unlocked().Contains(achievementId))
			File.AppendAllText(UnlockedFile, achievementId + "\n");
	}

	public static List<GPGAchievementMetadata> getAllAchievementMetadata()
	{
		List<GPGAchievementMetadata> list = new List<GPGAchievementMetadata>();
		HashSet<string> unlocked = Unlocked();
		HashSet<string> seen = new HashSet<string>();
		foreach (string id in DefinedAchievements)
			if (seen.Add(id))
			{
				GPGAchievementMetadata data = new GPGAchievementMetadata();
				data.achievementId = id;
				data.name = id;
				data.state = unlocked.Contains(id) ? 0 : 1;
				list.Add(data);
			}
		return list;
	}

	// Signs out and empties DefinedAchievements (fill it again after calling Reset).
	public static void Reset()
	{
		signedIn = false;
		DefinedAchievements.Clear();
	}
}
