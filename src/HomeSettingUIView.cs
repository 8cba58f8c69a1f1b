/*
 * Loads the three saved audio volumes into their sliders and SoundController at start, sends each
 * slider change to SoundController as it happens, and writes the slider values back to PlayerPrefs
 * when the view is destroyed or the app loses focus. With the premium package unlocked, the
 * restore button is hidden and the other buttons are moved to x = 0. This happens at once in
 * Start, or through a half-second fade and slide in switchPremium.
 */
using UnityEngine;

public class HomeSettingUIView :UIView {

	public GameObject menuItem;
	public UISlider music_slider;
	public UISlider sfx_slider;
	public UISlider talk_slider;
	public GameObject restoreButton;
	public Transform staticButtonsGroup;
	
	void Start () {

		SoundController sharedInstance = SoundController.sharedInstance();
		// Each volume is 1.0 when nothing has been saved under its key yet.
		float volume = PlayerPrefs.GetFloat("AUDIO_BGM_VOLUME", 1.0f); //< @brief	Setting bgm volume via last player value
		music_slider.value = volume;
		sharedInstance.setVolume(volume);
		
		sharedInstance = SoundController.sharedInstance();
		volume = PlayerPrefs.GetFloat("AUDIO_SFX_VOLUME", 1.0f); //< @brief	Setting sfx volume via last player value
		sfx_slider.value = volume;
		sharedInstance.setSFXVolume(volume);

		sharedInstance = SoundController.sharedInstance();
		volume = PlayerPrefs.GetFloat("AUDIO_VO_VOLUME", 1.0f); //< @brief	Setting talk volume via last player value
		talk_slider.value = volume;
		sharedInstance.setTalkVolume(volume);
		
		// Only x is set to 0; y and z stay the same, which is where switchPremium slides the
		// group.
		if (DataHelper.isPremiumPackageUnlock) {
			restoreButton.SetActive(false);
			staticButtonsGroup.localPosition = new Vector3(0f, staticButtonsGroup.localPosition.y, staticButtonsGroup.localPosition.z);
		}
	}

	void OnDestroy()
	{


		// These are the same keys Start reads, so the next Start shows the last slider positions.
		PlayerPrefs.SetFloat("AUDIO_BGM_VOLUME", music_slider.value);
		PlayerPrefs.SetFloat("AUDIO_SFX_VOLUME", sfx_slider.value);
		PlayerPrefs.SetFloat("AUDIO_VO_VOLUME", talk_slider.value);
	
	}
	// for the in-game setting page to set the audio 
	void OnApplicationFocus(bool isFocus)
	{
		if(!isFocus)
		{
			//< Store audio volume on device via playerpref, in case of user switching to other application
			Debug.Log("SET IN GAME AUDIO VOLUME");
			PlayerPrefs.SetFloat("AUDIO_BGM_VOLUME", music_slider.value);
			PlayerPrefs.SetFloat("AUDIO_SFX_VOLUME", sfx_slider.value);
			PlayerPrefs.SetFloat("AUDIO_VO_VOLUME", talk_slider.value);
		}
	}	
	
	
	public override void SetEnable (bool m_active)
	{
		menuItem.SetActive(m_active);
		m_enable = m_active;
	}

	public void switchPremium()
	{
		// Turning off the collider stops the button from being pressed while it fades; it is
		// deactivated only when the fade ends.
		restoreButton.collider.enabled = false;
		EventDelegate.Set(TweenAlpha.Begin(restoreButton, 0.5f, 0f).onFinished, OnSwitchPremiumEnd);
		iTween.MoveTo(staticButtonsGroup.gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutCubic));
	}

	void OnSwitchPremiumEnd () {
		restoreButton.SetActive(false);
	}
	
	public void OnSliderChange() {
		
		// The slider value goes straight to SoundController; PlayerPrefs is written only on
		// destroy or focus loss.
		float tempSliderVal = music_slider.value;
		SoundController.sharedInstance().setVolume(tempSliderVal);
		Debug.Log(tempSliderVal);
		
	}
	
	public void OnSliderChange_SFX() {
		float tempSliderVal = sfx_slider.value;
		SoundController.sharedInstance().setSFXVolume(tempSliderVal);
		Debug.Log(tempSliderVal);
		
	}
	
	public void OnSliderChange_TALK() {
		float tempSliderVal = talk_slider.value;
		SoundController.sharedInstance().setTalkVolume(tempSliderVal);
		Debug.Log(tempSliderVal);
	}
	
}
