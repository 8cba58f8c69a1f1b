/*
 * Shows the two players' life counts in a battle as number labels and progress bars, and changes
 * them when one of two static events fires. A correct answer from one player takes one life from
 * the opponent, spawns a hit particle at the edge of the opponent's bar fill and tweens that bar
 * down. A recovery raises a player's life, capped at the starting life. Each change also spawns a
 * floating "+n" or "-1" label under energyEffect. The label text is the only store of the current
 * life, so every handler parses it back and the labels must hold plain integers.
 */
using UnityEngine;
using System.Collections;

public class PlaySceneLifeBar : MonoBehaviour {

    #region properties
    /// <summary>
    /// Starting life, read from PlayerPrefs key "QuestionNo" (default 10) in Start; it is the cap
    /// for recovery and the divisor for bar fill.
    /// </summary>
    int initLife;
    public UIProgressBar redLifeBar;
    public UIProgressBar blueLifeBar;
    public UILabel redLifeLabel;
    public UILabel blueLifeLabel;
    /// <summary>
    /// Target bar fraction handed to the running red tween.
    /// </summary>
    private float TempRedLife= 0;
    private float TempBlueLife = 0;
    public GameObject energyEffect;
    public GameObject MinusEffectR;
    public GameObject MinusEffectB;
    public GameObject PlusEffectR;
    public GameObject PlusEffectB;
    public GameObject hpMinusParticle;
    /// <summary>
    /// Set in the inspector to keep this bar active in Practice mode.
    /// </summary>
    public bool isPracticeCounter = false;
    #endregion

    #region MonoBehavior methods
    void Awake(){

        // In Practice mode an unflagged bar is disabled before subscribing, so none of its
        // handlers ever run.
        if (DataHelper.CurrentPlayMode == "Practice" && !isPracticeCounter) {
            gameObject.SetActive(false);
            return;
        }
        GameController.OnCorrectAnswerReceived += onCorrectAnswerReceived;
        BattleController.OnPlayerRecovered += onPlayerRecovered;
    }

    /// <summary>
    /// Removing a handler that was never added is a no-op for C# events, so this holds for disabled
    /// objects too.
    /// </summary>
    void OnDestroy(){
        GameController.OnCorrectAnswerReceived -= onCorrectAnswerReceived;
        BattleController.OnPlayerRecovered -= onPlayerRecovered;
    }

    void Start () {
        // Both labels start at initLife; the bars are not set here, so their first fill is
        // whatever the scene gives them.
        initLife = PlayerPrefs.GetInt("QuestionNo", 10);
        redLifeLabel.text = initLife.ToString();
        blueLifeLabel.text = initLife.ToString();
	}

    #endregion

    #region event handlers
    private void onPlayerRecovered(GameController.playerEnum player, int amount){
        if (player == GameController.playerEnum.Red){
            int redLifeAmount = int.Parse(redLifeLabel.text);
            // A running damage tween would pull the bar back to its lower target.
            StopCoroutine("TweenProgressRed");
            // Recovery is added only while below the starting value, and is capped at it; for
            // example, with a starting value of 10, a life of 9 and an amount of 3, the result is 10.
            if (initLife > redLifeAmount){
                redLifeAmount = Mathf.Min(redLifeAmount + amount, initLife);
                redLifeLabel.text = redLifeAmount.ToString();
                // Fill is life over starting life; for example, 7 of 10 gives 0.7.
                redLifeBar.value = (float)redLifeAmount / initLife;
            }
            else{
                // At or above the starting value the label is reset to it and the bar is shown
                // full.
                redLifeLabel.text = initLife.ToString();
                redLifeBar.value = 1;
            }
        }
        else if (player == GameController.playerEnum.Blue){
            int blueLifeAmount = int.Parse(blueLifeLabel.text);
            // A running damage tween would pull the bar back to its lower target.
            StopCoroutine("TweenProgressBlue");
            if (initLife > blueLifeAmount){
                blueLifeAmount = Mathf.Min(blueLifeAmount + amount, initLife);
                blueLifeLabel.text = blueLifeAmount.ToString();
                blueLifeBar.value = (float)blueLifeAmount / initLife;
            }
            else{
                blueLifeLabel.text = initLife.ToString();
                blueLifeBar.value = 1;
            }
        }
        // A non-negative amount picks the plus effect, shown as "+amount".
        showEnergyEffect(player, amount);
    }

    /// <summary>
    /// The player who answered correctly damages the other one, so Red's answer lowers Blue's life
    /// and Blue's answer lowers Red's. Both labels are parsed first, whichever side is hit.
    /// </summary>
    private void onCorrectAnswerReceived(GameController.playerEnum player){
        int redLifeAmount = int.Parse(redLifeLabel.text);
        int blueLifeAmount = int.Parse(blueLifeLabel.text);
        if (player == GameController.playerEnum.Red){
            // An invincible opponent takes no damage, and the return also skips the floating "-1"
            // effect.
            if(BattleController.sharedInstance().blueProfile.isInvincible)
                return;

            GameObject tempobj = NGUITools.AddChild(blueLifeBar.gameObject, hpMinusParticle);
            // Offset of the fill edge, fill fraction times sprite width; for example, a value of
            // 0.6 and a width of 200 move the particle 120 units right of its prefab position.
            float pos = blueLifeBar.value * blueLifeBar.GetComponent<UISprite>().width;
            if (energyEffect.transform.localPosition.y < 0)
            {
                tempobj.transform.localPosition += Vector3.right * pos;
            }
            else
            {
                tempobj.transform.localPosition += Vector3.right * pos;
            }
            // The particle object is destroyed once its particle system stops playing.
            StartCoroutine("destroyParticle", tempobj);
            // Life drops by exactly one; for example, a label of "5" with a starting life of 10
            // becomes "4", with a target fill of 0.4.
            blueLifeLabel.text =  (blueLifeAmount - 1).ToString();
            TempBlueLife =  (float)(blueLifeAmount - 1) / initLife;
            // Stopping by name first keeps one tween per bar. The string form only stops
            // coroutines started with the string form, which is how these are started.
            StopCoroutine("TweenProgressBlue");
            StartCoroutine("TweenProgressBlue", TempBlueLife);

        }
        else if (player == GameController.playerEnum.Blue){

            if (BattleController.sharedInstance().redProfile.isInvincible)
                return;

            GameObject tempobj = NGUITools.AddChild(redLifeBar.gameObject, hpMinusParticle);
            float pos = redLifeBar.value * redLifeBar.GetComponent<UISprite>().width;
            if (energyEffect.transform.localPosition.y < 0)
            { 
                tempobj.transform.localPosition += Vector3.right * pos;
            }
            else
            {
                tempobj.transform.localPosition += Vector3.right * pos;
            }
            StartCoroutine("destroyParticle", tempobj);
            redLifeLabel.text = (redLifeAmount - 1).ToString();
            TempRedLife =  (float)(redLifeAmount - 1) / initLife;
            StopCoroutine("TweenProgressRed");
            StartCoroutine("TweenProgressRed", TempRedLife);

        }
        // Passing -1 selects the minus effect.
        showEnergyEffect(player, -1);
    }
    #endregion

    /// <summary>
    /// Each frame moves the bar from its current value toward the target by the fraction t. t grows
    /// from 0 to 1 over about 1.5 seconds, and the loop ends once t reaches 1.
    /// </summary>
    private IEnumerator TweenProgressRed(float value)
    {
        float time = 1.5f;
        float t = 0;
        while (t < 1f)
        {
            redLifeBar.value = Mathf.Lerp(redLifeBar.value, value, t);
            t += Time.deltaTime * 1f / time;

            // Yielding any plain value waits one frame.
            yield return 1;
        }
    }
    private IEnumerator TweenProgressBlue(float value)
    {
        float time = 1.5f;
        float t = 0;
        while (t < 1f)
        {
            blueLifeBar.value = Mathf.Lerp(blueLifeBar.value, value, t);
            t += Time.deltaTime * 1f / time;

            yield return 1;
        }
    }

    /// <summary>
    /// Polls on every fixed update until the particle system on the first child stops playing, then
    /// destroys the whole spawned object. The prefab's first child must carry that particle system.
    /// </summary>
    private IEnumerator destroyParticle(GameObject obj) 
    {
        while (obj.transform.GetChild(0).particleSystem.isPlaying == true) 
        {
            yield return new WaitForFixedUpdate();
        }
        Destroy(obj);
    }

    #region methods
    /// <summary>
    /// A negative value spawns a minus effect, and zero or more spawns a plus effect. The minus
    /// prefab used belongs to the damaged side, so Red's correct answer spawns MinusEffectB. When
    /// energyEffect sits below its parent's origin (local y &lt; 0), the tween start and end points
    /// are copied from the opposite colour's prefab.
    /// </summary>
    private void showEnergyEffect(GameController.playerEnum player, int value)
    {
        if (value < 0)
        {
            if (player == GameController.playerEnum.Red)
            {
                GameObject subject = NGUITools.AddChild(energyEffect, MinusEffectB);

                // The value is already negative, so ToString gives its sign, for example "-1".
                subject.GetComponent<UILabel>().text = value.ToString();

                if (energyEffect.transform.localPosition.y < 0)
                {
                    subject.GetComponent<TweenPosition>().from = MinusEffectR.GetComponent<TweenPosition>().from;
                    subject.GetComponent<TweenPosition>().to = MinusEffectR.GetComponent<TweenPosition>().to;
                }

                StartCoroutine("onTweenDestroy", subject);
            }
            else if (player == GameController.playerEnum.Blue)
            {
                GameObject subject = NGUITools.AddChild(energyEffect, MinusEffectR);

                subject.GetComponent<UILabel>().text = value.ToString();

                if (energyEffect.transform.localPosition.y < 0)
                {
                    subject.GetComponent<TweenPosition>().from = MinusEffectB.GetComponent<TweenPosition>().from;
                    subject.GetComponent<TweenPosition>().to = MinusEffectB.GetComponent<TweenPosition>().to;
                }

                StartCoroutine("onTweenDestroy", subject);
            }
        }
        else
        {
            if (player == GameController.playerEnum.Red)
            {
                GameObject subject = NGUITools.AddChild(energyEffect, PlusEffectR);

                // The sign is added by hand; an amount of 3 shows "+3", and 0 shows "+0".
                subject.GetComponent<UILabel>().text = "+" + value.ToString();

                if (energyEffect.transform.localPosition.y < 0)
                {
                    subject.GetComponent<TweenPosition>().from = PlusEffectB.GetComponent<TweenPosition>().from;
                    subject.GetComponent<TweenPosition>().to = PlusEffectB.GetComponent<TweenPosition>().to;
                }

                StartCoroutine("onTweenDestroy", subject);
            }
            else if (player == GameController.playerEnum.Blue)
            {
                GameObject subject = NGUITools.AddChild(energyEffect, PlusEffectB);

                subject.GetComponent<UILabel>().text = "+" + value.ToString();

                if (energyEffect.transform.localPosition.y < 0)
                {
                    subject.GetComponent<TweenPosition>().from = PlusEffectR.GetComponent<TweenPosition>().from;
                    subject.GetComponent<TweenPosition>().to = PlusEffectR.GetComponent<TweenPosition>().to;
                }

                StartCoroutine("onTweenDestroy", subject);
            }
        }
    }

    /// <summary>
    /// Waits until the spawned label's TweenPosition component is disabled, checking on each fixed
    /// update, then destroys the label.
    /// </summary>
    private IEnumerator onTweenDestroy(GameObject obj)
    {
        while (obj.GetComponent<TweenPosition>().enabled == true)
        {
            yield return new WaitForFixedUpdate();
        }
        Destroy(obj);
    }
    #endregion
}
