/*
 * Builds two lookup tables from inspector-filled id and clip lists when the component awakes, then
 * hands out clips by id. Voice entries are first appended to the sound-effect list, so they land
 * in the sound-effect table and are fetched through getSFX.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioContainer : MonoBehaviour {
	[System.Serializable]
	public class AudioInfo {
		public string audioId;
		public AudioClip audioClip;
	}
	
	//use for list instead of dict;
	public List<AudioInfo> sfxList;
	public List<AudioInfo> bgmList;
    public List<AudioInfo> sfxList_voice;

    Dictionary<string, AudioClip> sfxDict;
    Dictionary<string, AudioClip> bgmDict;
    Dictionary<string, AudioClip> voiceSfxDict;

	void Awake() {
		sfxDict = new Dictionary<string, AudioClip>();

        for (int i = 0; i < sfxList_voice.Count; i++) {
            sfxList.Add(sfxList_voice[i]);
        }

		bgmDict = new Dictionary<string, AudioClip>();

		// When an id appears twice, the indexer overwrites, so the later entry's clip is the one
		// kept.
		foreach (AudioInfo info in sfxList)
		{
            sfxDict[info.audioId] = info.audioClip;
        }
		foreach (AudioInfo info in bgmList)
		{
			bgmDict[ info.audioId ] = info.audioClip;
		}
    }
	
	public AudioClip getBGM(string id) {
		AudioClip clip;
		bgmDict.TryGetValue(id, out clip);
		return clip;
	}
	
	public AudioClip getSFX(string id) {
		AudioClip clip;
		sfxDict.TryGetValue(id, out clip);
		return clip;
	}
}
