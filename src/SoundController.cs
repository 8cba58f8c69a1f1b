/*
 * Plays music, sound effects and voice through three AudioSources, and adds short-lived extra
 * sources so effects can overlap. Clips come from AudioContainer by id. Volumes load from
 * PlayerPrefs in Start and are scaled by fade ratios inside two coroutines. Scene switches choose
 * the music, countdown events play numbered effects, and losing app focus fades everything out
 * until focus returns. The first instance wins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundController : MonoBehaviour {
	static SoundController _instance;
	
	public AudioContainer audioContainer;
	
	private AudioSource audioSource;
	private AudioSource sfxSource;
	private List<AudioSource> sfxSources;
	private AudioSource talkSource;
	
	private float volume;
	public float clipVolume_Bgm;
	private float volume_Sfx;
	private float volume_VoiceOver;
	
	public bool isBSpeaking = false;
	public bool isRSpeaking = false;
	

	private float currentSFXVolumeRatio = 1.0f;
	private float currentVolumeRatio = 1.0f;
	private bool wasFadeOut = false;

    /// <summary>
    /// Both toggles read the string stored under this GameObject's name, defaulting to "ON"; any
    /// other value switches both off together.
    /// </summary>
    public bool isSfxOn
    {
        get {
            if (PlayerPrefs.GetString(this.name, "ON") == "ON")
            {
                return true;
            }
            return false;
        }
    }
    public bool isBgmOn
    {
        get
        {
            if (PlayerPrefs.GetString(this.name, "ON") == "ON")
            {
                return true;
            }
            return false;
        }
    }

	public static SoundController sharedInstance() {
		if (_instance == null) {
			Debug.LogError("Sound Conroller not Initialized");
		}
		return _instance;
	}

	void Awake() {
		if (_instance != null) {
            Debug.LogWarning("Multiple Sound Conroller Instance");
            Destroy(this.gameObject);
			return;
		}
		
		_instance = this;
		DontDestroyOnLoad(this.gameObject);
		
		// The BGM source must already be on this object. The effect and voice sources are added
		// here, before Start sets their volumes.
		audioSource = GetComponent<AudioSource>();
		sfxSource = gameObject.AddComponent<AudioSource>();
        sfxSources = new List<AudioSource>(); 
		talkSource = gameObject.AddComponent<AudioSource>();
		
		addListener();
	}
	
	void Start() {
		volume = PlayerPrefs.GetFloat("AUDIO_BGM_VOLUME", 1f);
		volume_Sfx =  PlayerPrefs.GetFloat("AUDIO_SFX_VOLUME", 1f);
		volume_VoiceOver = PlayerPrefs.GetFloat("AUDIO_VO_VOLUME", 1f);
		
		audioSource.volume = volume*clipVolume_Bgm;
		sfxSource.volume = volume_Sfx;
		talkSource.volume = volume_VoiceOver;
	}
	
	void OnDestroy() {
		removeListener();
	}
	
	private void addListener(){
		AppController.OnSwitchScene += this.onSwitchScene;
        GameController.OnStartCountDown += onStartCountDown;
	}
	
	private void removeListener(){
		AppController.OnSwitchScene -= this.onSwitchScene;
        GameController.OnStartCountDown -= onStartCountDown;
	}

    /// <summary>
    /// Losing focus fades to ratio 0 over 1 s and marks wasFadeOut. Regaining focus fades back to 1
    /// only after such a fade.
    /// </summary>
    private void OnApplicationFocus(bool isFocus) {
        if (!isFocus) {
            FadeInOutAudio(false, 0.0f, 1.0f);
        } else {
            if (wasFadeOut) {
                FadeInOutAudio(true, 1.0f, 1.0f);
            }
        }
    }
	
	public void onSwitchScene(AppController.SceneType lastScene, AppController.SceneType nextScene){
		if(nextScene == AppController.SceneType.GamePlay){
            // Gameplay music starts 14.5 s into its clip, while home music starts from the
            // beginning.
            PlayBGM("bgm_play", true, 14.5f);
		}else if(nextScene == AppController.SceneType.Home){
            PlayBGM("bgm_home", true, 0f);
		}
	}

    public void onStartCountDown(int second) {
        // The id is built from the count, so 3 gives "countdown_3".
        PlaySFX("countdown_" + second.ToString(), false, 0f);
    }
	
	public void EndGame(GameController.playerEnum player){
		
	}
	
	public void onCorrectAnswerReceived(GameController.playerEnum player) {}
	
	public void onWrongAnswerReceived(GameController.playerEnum player) {}
	
	/// <summary>
	/// A missing id leaves the music source with a null clip and a warning. Even with rewind false,
	/// the current clip is replaced.
	/// </summary>
	public void PlayBGM(string clip, bool rewind = false, float scheduleTime = 0) {
        if (!isBgmOn) {
            return;
        }
        if (rewind) audioSource.Stop();
		
		audioSource.clip = audioContainer.getBGM(clip);
		if(audioSource.clip == null){
			Debug.LogWarning("audioClip: "+clip + " not found");
			return;
		}
		
		audioSource.time = scheduleTime;
		audioSource.volume = volume*clipVolume_Bgm;
		audioSource.Play();
	}
	
	public void PlaySFX(string clip, bool rewind = false, float scheduleTime = 0)
	{
		if (!isSfxOn)
        {
			return;
		}
		
		// While the main source is busy, the sound goes to a fresh source so the playing effect is
		// not cut off.
		if(sfxSource.isPlaying){
			PlaySFXAtNewClip(clip, rewind, scheduleTime);
			return;
		}
		
		if(rewind) sfxSource.Stop();
		
		sfxSource.clip = audioContainer.getSFX(clip);
		
		if(sfxSource.clip == null){
			Debug.LogWarning("audioClip: "+clip + " not found");
			return;
		}
		
		sfxSource.time = scheduleTime;
		sfxSource.Play();
	}


    /// <summary>
    /// Calling Stop on a just-created source has no effect. If the clip is missing the added
    /// component is removed again.
    /// </summary>
    private void PlaySFXAtNewClip(string clip, bool rewind = false, float scheduleTime = 0) {
        AudioSource newSFXSource = gameObject.AddComponent<AudioSource>();

        if (rewind) newSFXSource.Stop();

        newSFXSource.clip = audioContainer.getSFX(clip);

        if (newSFXSource.clip == null) {
            Debug.LogWarning("audioClip: " + clip + " not found");
            Destroy(newSFXSource);
            return;
        }

        newSFXSource.time = scheduleTime;
        newSFXSource.volume = sfxSource.volume;
        newSFXSource.Play();
        sfxSources.Add(newSFXSource);
        StartCoroutine(WaitForSourceClipEnd(newSFXSource));
    }


    /// <summary>
    /// Counts scaled frame time up to the clip's full length, ignoring scheduleTime, then drops the
    /// source from the fade list and destroys it.
    /// </summary>
    IEnumerator WaitForSourceClipEnd(AudioSource source) {
        float timer = 0;
        while (timer <= source.clip.length) {
            timer += Time.deltaTime;
            yield return 1;
        }
        sfxSources.Remove(source);
        Destroy(source);
    }

    private void TempAudioSourceEnd(AudioSource source) {
        sfxSources.Remove(source);
    }
	
	/// <summary>
	/// Voice ids are looked up in the sound-effect table, where AudioContainer merged them. Unlike
	/// music and effects, no on/off toggle is checked.
	/// </summary>
	public void PlayTalk(string clip, bool rewind = false, float scheduleTime = 0) {
		if(rewind) talkSource.Stop();
		
		talkSource.clip = audioContainer.getSFX(clip);
		if(talkSource.clip == null){
			Debug.LogWarning("audioClip: "+clip + " not found");
			return;
		}
		
		talkSource.time = scheduleTime;
		talkSource.volume = volume_VoiceOver;
		talkSource.Play();
	}
	
	public void setVolume(float value) {
		volume = value;	
		audioSource.volume = volume*clipVolume_Bgm;
	}
	
	/// <summary>
	/// Extra sources already playing keep their old volume until a fade copies the main volume to
	/// them.
	/// </summary>
	public void setSFXVolume(float value) {
		volume_Sfx = value;
		sfxSource.volume = volume_Sfx;	
	}
	
	public void setTalkVolume(float value) {
		volume_VoiceOver = value;
		talkSource.volume = volume_VoiceOver;	
	}

    /// <summary>
    /// The string overloads are used so a running FadeSFX can be stopped by name before the new one
    /// starts.
    /// </summary>
    public void FadeInOutSFXVolume(bool isFadeIn, float fadeRatio, float fadeTime) {
        currentSFXVolumeRatio = fadeRatio;
        StopCoroutine("FadeSFX");
        StartCoroutine("FadeSFX", fadeTime);
    }

    IEnumerator FadeSFX(float fadeTime) {
        
        float target = volume_Sfx * currentSFXVolumeRatio;
        float i = 0;
        // Each frame lerps from the current volume rather than the start value, so the curve is
        // faster than linear. With fadeTime 1 at 60 fps, t grows by about 1/60 per frame.
        while (i < 1) {
            sfxSource.volume = Mathf.Lerp(sfxSource.volume, target, i);

            foreach (AudioSource source in sfxSources) {
                source.volume = sfxSource.volume;
            }
            
            i += Time.deltaTime * 1 / fadeTime;
            yield return 1;
        }
        if (talkSource.isPlaying) {
            yield return 1;
        }

        // After a fade below full ratio, restores SFX to full ratio over 1 s; that fade-back
        // ends here.
        if (currentSFXVolumeRatio < 1.0f) {
            FadeInOutSFXVolume(true, 1.0f, 1.0f);
        }
    }
	public void FadeInOutAudio(bool isFadeIn, float fadeRatio, float fadeTime) {
		currentVolumeRatio = fadeRatio;
		wasFadeOut = !isFadeIn;
		StopCoroutine("FadeAudio");
		StartCoroutine("FadeAudio", fadeTime);
	}

    /// <summary>
    /// With a fadeTime of 0 the step is infinite, so the loop runs once with t = 0 and the volumes
    /// stay unchanged.
    /// </summary>
    IEnumerator FadeAudio(float fadeTime) {

        float sfxTarget = volume_Sfx * currentVolumeRatio;
        // BGM keeps its per-clip factor, so a fade back to ratio 1 leaves it at volume*clipVolume_Bgm.
        float bgmTarget = volume * clipVolume_Bgm * currentVolumeRatio;
        float voTarget = volume_VoiceOver * currentVolumeRatio;
        float i = 0;
        while (i < 1) {
            sfxSource.volume = Mathf.Lerp(sfxSource.volume, sfxTarget, i);
            audioSource.volume = Mathf.Lerp(audioSource.volume, bgmTarget, i);
            talkSource.volume = Mathf.Lerp(talkSource.volume, voTarget, i);

            foreach (AudioSource source in sfxSources) {
                source.volume = sfxSource.volume;
            }

            i += Time.deltaTime * 1 / fadeTime;
            yield return 1;
        }

    }
}
