/*
 * Shows a meter of signal sprites for one player that gains one lit signal per correct answer.
 * When the last signal lights, it plays a scale and color effect, spawns a particle wave that is
 * destroyed once stopped, and 0.7 seconds later raises the skill recovery event. That event, and
 * any wrong answer outside Practice, grey every signal, reset the count and disable the button.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PlayerRecoveryButton : MonoBehaviour
{
  public List<UISprite> signals;
  public GameController.playerEnum player;

  /// <summary>
  /// Number of lit signals, from 0 up to signals.Count.
  /// </summary>
  private int numSignalOn = 0;

  public GameObject buttonEffect_parent;
  public GameObject buttonEffect;
  public GameObject recoveryBtnEffect;

  private void Awake ()
  {
    addListener();
  }

  private void OnDestroy ()
  {
    removeListener();
  }

  private void addListener() {
    BattleController.OnPlayerSkillRecovered += onPlayerSkillRecovered;
    GameController.OnCorrectAnswerReceived += onCorrectAnswerReceived;
    GameController.OnWrongAnswerReceived += onWrongAnswerReceived;
  }

  private void removeListener() {
    BattleController.OnPlayerSkillRecovered -= onPlayerSkillRecovered;
    GameController.OnCorrectAnswerReceived -= onCorrectAnswerReceived;
    GameController.OnWrongAnswerReceived -= onWrongAnswerReceived;
  }

  private void onPlayerSkillRecovered(GameController.playerEnum p)
  {
    if (player == p)
      CloseSignal();
  }

  private void onCorrectAnswerReceived(GameController.playerEnum p) {
    if (player == p) {
      SignalOn();
    }
  }

  private void onWrongAnswerReceived(GameController.playerEnum p) {
    if (DataHelper.CurrentPlayMode == "Practice") return;
    if (player == p) {
      CloseSignal();
    }
  }

  private void OnClick()
  {
  }

  private void SignalOn()
  {
      // Bounded so extra correct answers after the meter is full light nothing more, and do not
      // fire recovery again before CloseSignal resets it.
      if (numSignalOn <= (signals.Count-1)) {
        signals[numSignalOn].color = Color.white;
        numSignalOn++;
      }
      else return;

      // Only the answer that lights the last signal reaches this; with three signals it is the
      // third.
      if (numSignalOn == signals.Count) {
        recoveryBtnEffect.SetActive(true);
        recoveryBtnEffect.GetComponent<TweenColor>().ResetToBeginning();
        recoveryBtnEffect.GetComponent<TweenColor>().Play();
        // When the grow finishes, swapButtonScale eases the effect back to unit scale.
        iTween.ScaleTo(recoveryBtnEffect, iTween.Hash("x", 1.4f, "y", 1.4f, "time", 0.4f, "easetype", iTween.EaseType.easeOutCubic, "oncomplete", "swapButtonScale", "oncompletetarget", gameObject));


        GameObject wave = NGUITools.AddChild(buttonEffect_parent, buttonEffect);
        StartCoroutine(StartRecoveryEffect(wave));

        Invoke("StartRecovery", 0.7f);
      }
  }

  private void swapButtonScale () 
  {
    iTween.ScaleTo(recoveryBtnEffect, iTween.Hash("x", 1f, "y", 1f, "time", 0.3f, "easetype", iTween.EaseType.easeInQuart));
  }

  IEnumerator StartRecoveryEffect(GameObject wave) {
    // Checked once per fixed update until the particle system stops.
    while (!wave.GetComponent<ParticleSystem>().isStopped) {

      yield return new WaitForFixedUpdate();
    }

    Destroy(wave);
  }

  public void endTween() {
    recoveryBtnEffect.SetActive(false);
  }

  private void StartRecovery()
  {
    // This instance's own handler is subscribed to this event, so raising it also clears this
    // meter.
    BattleController.OnPlayerSkillRecovered(player);

    SoundController.sharedInstance().PlaySFX("skillRecovery_1");
  }

  private void CloseSignal()
  {
    GetComponent<UIButton>().isEnabled = false;
    numSignalOn = 0;
    foreach(UISprite sprite in signals)
    {
      sprite.color = Color.grey;
    }
  }
}
