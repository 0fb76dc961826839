/*
 * Runs a character that flies across the screen now and then and, when tapped, offers either a
 * timed double-income bonus or an instant income reward, through an ad panel or a tutorial. Start
 * places the spawn point just below the top UI, subscribes to purchase, ad pop-up and ad-finished
 * events, and then either schedules a spawn or resumes a saved bonus. Each spawn waits, retries
 * until a rewarded ad is ready, then tweens the character in, back and forth a few passes, and
 * out. Accepting (AdFinished) or rejecting (RejectTako) either starts a bonus whose start time and
 * length are saved, counted down in Update and rechecked against the clock, or fires an
 * instant-income event and respawns after five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Events;
using ScottGarland;

public class FlyingMultiplierController : MonoBehaviour
{
    #region Public_Variable
    /// <summary>
    /// Passed to DOMove as the duration in seconds of each side-to-side pass, so a larger value
    /// means a slower flight.
    /// </summary>
    public float SpineSpeed = 4f;
    /// <summary>
    /// Duration in seconds of the entry tween, the exit tween and the fly-up after a choice.
    /// </summary>
    public float ExitSpeed = 2f;
    /// <summary>
    /// Delay in seconds before each spawn attempt, including retries while no rewarded ad is ready.
    /// </summary>
    public float WaitingTime;
    /// <summary>
    /// Accepting passes the full value to OnInstantIncomeGetPositive and rejecting passes a tenth
    /// to OnInstantIncomeGetNegative; the tap's income preview truncates it to an int.
    /// </summary>
    public float BonusIncomeMultiplier = 300f;
    /// <summary>
    /// Seconds of double income granted on accepting; rejecting grants a tenth.
    /// </summary>
    public float BonusTime;
    public RectTransform CanvasUI;
    public RectTransform TopUI;
    public SkeletonAnimation SpineObject;
    public string[] SpineAnimations;
    public TakoTutorialManager Tutorial;
    public AdsManager AdsManager;
    public InAppPurchaser IAP;
    
    public GameObject PassiveX2;
    public GameObject InstantIncome;
    public Text IncomeVideo;
    public Text IncomeCancel;
    #endregion

    #region Protected_Variable
    #endregion

    #region Private_Variable
    /// <summary>
    /// Passes left before the character leaves; MoveObjectIn sets it to 2 to 4, and a tap adds 2.
    /// </summary>
    private int _flyIteration;
    private ObscuredInt _hasBoughtPermanent;
    private bool _isAdShown;
    /// <summary>
    /// 1 while a timed bonus runs or while an instant-income exit is in progress, -1 otherwise.
    /// </summary>
    private ObscuredInt _hasTakoBonus = -1;
    /// <summary>
    /// Rolled at each spawn once the tutorial is done: true means the tap offers instant income
    /// instead of the timed bonus.
    /// </summary>
    private bool _incomeChance;
    private ObscuredFloat _2XTime;
    /// <summary>
    /// Taps count only after the character has finished flying in.
    /// </summary>
    private bool _isTakoIn;
    private bool _skipTutorial;
    private bool _onPlayTutorial;

    private Vector3 _startPosition;
    private Vector3 _targetPosition;
    private Vector3 _objectDirection;

    /// <summary>
    /// Empty default delegates let these events be invoked without null checks.
    /// </summary>
    public UnityAction On2XTakoEnabled = delegate() { };
    public UnityAction On2XTakoDisabled = delegate() { };
    public UnityAction<float> OnInstantIncomeGetPositive = delegate (float time) { };
    public UnityAction<float> OnInstantIncomeGetNegative = delegate (float time) { };
    public UnityAction OnClickTako = delegate () { };
    public UnityAction OnTakoReject = delegate () { };




    // The hold set during an instant-income exit leaves no bonus time, so it is no bonus.
    public bool HasTakoBonus { get { return _hasTakoBonus == 1 && _2XTime > 0f; } }
    #endregion

    #region Public_Function
    #endregion

    #region Unity_Function
    private void Awake()
    {
        // Read in Awake so that Start already knows whether spawning is disabled.
        _hasBoughtPermanent = ObscuredPrefs.GetInt("tm_2x_permanent", -1);
        if(_hasBoughtPermanent ==1)
            _skipTutorial = true;
    }
    // Start is called before the first frame update
    void Start()
    {
        _startPosition = gameObject.transform.position;
        // Fraction of the half-canvas height from the centre to 20 units below the top UI. For
        // example, a 1920 canvas with a 200 top bar gives (960 - 220) / 960 ≈ 0.77, which is then
        // scaled by the camera's orthographic size.
        Vector3 offset = new Vector3(
            0f,
            (CanvasUI.sizeDelta.y / 2 - (TopUI.sizeDelta.y + 20f)) / (CanvasUI.sizeDelta.y / 2),
            0f);
        _startPosition.y = offset.y * Camera.main.orthographicSize;

        IAP.OnPermanentBought += BoughtPermanent;
        UIManager.Instance.OnAdPopUp += ShowPopUp;
        AdsManager.OnAdTakoFinished += AdFinished;
        if (_hasBoughtPermanent != 1)
        {
            _skipTutorial = PlayerPrefs.GetInt("tm_tutorial_tako", 0) == 1;
            Tutorial.OnTutorialFinish += FinishTutorial;
            // A saved value of 1 means a bonus was running when the app last closed, so its
            // remaining time is restored instead of spawning.
            _hasTakoBonus = ObscuredPrefs.GetInt("tm_2x_tako", -1);
            if (_hasTakoBonus != 1)
            {
                SpawnCharacter();
            }
            else
            {
                CheckBonusTime();
            }
        }
        else
            _skipTutorial = true;
    }
    private void Update()
    {
        if (_hasTakoBonus == 1 && _2XTime > 0f)
        {
            _2XTime -= Time.deltaTime;
            // The bonus ends once 0.1 seconds or less remain. Clearing the saved flag keeps
            // CheckBonusTime from restoring it on the next launch.
            if (_2XTime <= 0.1f)
            {
                _2XTime = 0f;
                ObscuredPrefs.SetInt("tm_2x_tako", -1);
                _hasTakoBonus = -1;
                On2XTakoDisabled();
                SpawnCharacter();
            }
        }
    }
    private void OnApplicationPause(bool pauseStatus)
    {
        // On resume, a timed bonus is rechecked against the wall clock because frames were not
        // ticking while paused.
        if(!pauseStatus)
        {
            if (HasTakoBonus)
                CheckBonusTime();
        }
    }

    private void OnMouseDown()
    {
        // While another UI is open, taps are ignored unless the tutorial is running.
        if (UIManager.Instance.IsUiOpened && !_onPlayTutorial)
            return;

        if (_hasTakoBonus!= 1 && _hasBoughtPermanent != 1 && _isTakoIn)
        {
            // Extra passes keep the character on screen while the player decides.
            _flyIteration += 2;

            SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.TakoClick);
            if (_incomeChance)
            {
                BigInteger cpc = new BigInteger(ClickerManager.Instance.KenekInstance.CPC.ToString());
                // Worked example: passive 50000 gives 50, plus CPC 10 × 5 gives 100, times 300
                // gives 30000; the declined amount is 50 × 30 = 1500. Both are then raised to
                // their configured minimums.
                BigInteger income = ClickerManager.Instance.GetTotalPassiveCPS() / 1000;

                BigInteger declinedIncome = new BigInteger(income.ToString());
                income = income + cpc * 5;
                income *= (int)BonusIncomeMultiplier;
                declinedIncome *= ((int)BonusIncomeMultiplier / 10);
                if (income < (int)ClickerManager.Instance.BonusTakoYesMin)
                    income = (int)ClickerManager.Instance.BonusTakoYesMin;
                if (declinedIncome < (int)ClickerManager.Instance.BonusTakoNoMin)
                    declinedIncome = (int)ClickerManager.Instance.BonusTakoNoMin;
                IncomeVideo.text = NumberModifier.ModifyNumber(income.ToString(), true);
                IncomeCancel.text = NumberModifier.ModifyNumber(declinedIncome.ToString(), true);
                InstantIncome.SetActive(true);
                PassiveX2.SetActive(false);

            }
            else
            {
                InstantIncome.SetActive(false);
                PassiveX2.SetActive(true);

            }
            // The first tap shows the tutorial; later taps open the ad panel directly.
            if (_skipTutorial)
                UIManager.Instance.OpenAdPanel(true);
            else
                Tutorial.ShowTutorial();
            OnClickTako();
        }
    }
    #endregion

    #region Action_Function
    public void RejectTako()
    {
        SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.TakoFly);
        if (!_incomeChance)
        {
            // Rejection still grants a bonus, but one tenth as long.
            ActivateTako(BonusTime / 10);
        }
        else
        {
            transform.DOKill();
            _targetPosition.y = 10f;
            transform.DOMove(_targetPosition, ExitSpeed)
                .SetEase(Ease.Linear)
                .OnComplete(ClearAnimation);
            // Set to 1 so that ClearAnimation does not respawn after the fly-up; WaitTakoFly
            // resets it and respawns.
            _hasTakoBonus = 1;
            OnInstantIncomeGetNegative(BonusIncomeMultiplier / 10);
            StartCoroutine("WaitTakoFly");
        }
        OnTakoReject();
    }

    /// <summary>
    /// Clears any saved timed bonus and marks the tutorial as done; SpawnCharacter and
    /// MoveObjectAround stop scheduling flights once the permanent flag is 1.
    /// </summary>
    private void BoughtPermanent()
    {
        _hasBoughtPermanent = 1;
        ObscuredPrefs.SetInt("tm_2x_tako", -1);
        _hasTakoBonus = -1;
        _2XTime = 0f;
        FinishTutorial();
    }
    #endregion

    #region Protected_Function
    #endregion

    #region Private_Function
    private void ShowPopUp(bool value)
    {
        _isAdShown = value;
    }
    /// <summary>
    /// The rewarded-ad counterpart of RejectTako: it grants the full BonusTime, or the full instant
    /// multiplier.
    /// </summary>
    private void AdFinished()
    {
        Debug.Log("MASUK AD FINISH TAKO");
        SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.TakoFly);
        if (!_incomeChance)
        {
            ActivateTako(BonusTime);
        }
        else
        {
            transform.DOKill();
            _targetPosition.y = 10f;
            transform.DOMove(_targetPosition, ExitSpeed)
                .SetEase(Ease.Linear)
                .OnComplete(ClearAnimation);
            _hasTakoBonus = 1;
            OnInstantIncomeGetPositive(BonusIncomeMultiplier);
            StartCoroutine("WaitTakoFly");
        }
    }
    /// <summary>
    /// Gives the instant-income fly-up time to finish before the next spawn cycle starts.
    /// </summary>
    private IEnumerator WaitTakoFly()
    {
        yield return new WaitForSeconds(5f);
        _hasTakoBonus = -1;
        SpawnCharacter();
    }
    /// <summary>
    /// Restores a saved bonus using the Unix-second stamp written by ActivateTako. For example, a
    /// stamp of 1000, a current time of 1400 and a saved length of 600 give an idle time of 400 and
    /// leave 200 seconds. With no saved stamp the current time is used, so the idle time is 0.
    /// </summary>
    private void CheckBonusTime()
    {
        int timeStamp = (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
        int timeStampOld = ObscuredPrefs.GetInt("tm_tako_timestamp", timeStamp);
        float bonusTime = ObscuredPrefs.GetFloat("tm_2x_tako_time", BonusTime);
        int idleCheck = timeStamp - timeStampOld;
        if (idleCheck > bonusTime)
        {
            _2XTime = 0;
            ObscuredPrefs.SetInt("tm_2x_tako", -1);
            _hasTakoBonus = -1;
            SpawnCharacter();
            On2XTakoDisabled();
        }
        else
        {
            _2XTime = bonusTime - idleCheck;
            _hasTakoBonus = 1;
            On2XTakoEnabled();
        }
    }
    /// <summary>
    /// Stops running tweens and snaps the character back to the start point, where it cannot be
    /// tapped, before scheduling the next attempt.
    /// </summary>
    private void SpawnCharacter()
    {
        transform.DOKill();
        gameObject.transform.position = _startPosition;
        _isTakoIn = false;
        if (_hasBoughtPermanent !=1)
            StartCoroutine("WaitForSpawn");
    }
    private IEnumerator WaitForSpawn()
    {
        yield return new WaitForSeconds(WaitingTime);
        // With no rewarded ad ready, it loops back through SpawnCharacter and waits WaitingTime
        // again.
        if(!AdsManager.CheckTakoReady("rewardedVideo"))
        {
            SpawnCharacter();
        }
        else if (_skipTutorial)
        {
            // About a 40% chance of an instant-income offer.
            float chance = Random.Range(0f, 1f);
            if (chance < 0.4f)
            {
                _incomeChance = true;
            }
            else
            {
                _incomeChance = false;
            }
            MoveObjectIn();
        }
        else
        {
            // During the tutorial, the character comes in only when no other UI is open.
            if (!UIManager.Instance.IsUiOpened && _hasBoughtPermanent != 1)
            {
                MoveObjectIn();
            }
            else
            {
                SpawnCharacter();
            }
        }
    }
    [ContextMenu("Spawn")]
    private void MoveObjectIn()
    {
        bool forward = Random.Range(0, 2) == 0;
        if (!_skipTutorial)
            forward = true;
        _flyIteration = Random.Range(2, 5);
        _targetPosition = _startPosition;
        _objectDirection = gameObject.transform.localScale;
        if (forward)
        {
            if (_objectDirection.x > 0)
                _objectDirection.x *= -1;
            _targetPosition.x = 5;
        }
        else
        {
            if (_objectDirection.x < 0)
                _objectDirection.x *= -1;
            _targetPosition.x = -5;
        }
        gameObject.transform.position = _targetPosition;
        gameObject.transform.localScale = _objectDirection;
        if (_targetPosition.x > 0)
            _targetPosition.x = 2.3f;
        else
            _targetPosition.x = -2.3f;

        SpineObject.state.SetAnimation(0, SpineAnimations[0],true);
        if (_skipTutorial)
        {
            transform.DOMove(_targetPosition, ExitSpeed)
                .SetEase(Ease.Linear)
                .OnComplete(MoveObjectAround);
        }
        else
        {
            transform.DOMove(_targetPosition, ExitSpeed)
                .SetEase(Ease.Linear)
                .OnComplete(GoToTutorial);
        }
    }
    
    /// <summary>
    /// Sends the character off the side it is nearest to, then ClearAnimation.
    /// </summary>
    private void MoveObjectOut()
    {
        if (_targetPosition.x < 0)
            _targetPosition.x = -5;
        else
            _targetPosition.x = 5;
        transform.DOMove(_targetPosition, ExitSpeed)
            .SetEase(Ease.Linear)
            .OnComplete(ClearAnimation);
    }
    /// <summary>
    /// Flips the target to the opposite side on each pass. A pass taken while the ad pop-up is
    /// shown does not use up an iteration.
    /// </summary>
    private void MoveObjectAround()
    {
        _isTakoIn = true;
        _targetPosition.x *= -1;
        
        if (_flyIteration > 0 && _hasBoughtPermanent != 1)
        {
            if(!_isAdShown)
            {
                _flyIteration--;
            }
            transform.DOMove(_targetPosition, SpineSpeed)
                .SetEase(Ease.Linear)
                .OnComplete(ChangeDirection);
        }
        else if(_hasBoughtPermanent == 1)
        {
            MoveObjectOut();
        }
    }
    /// <summary>
    /// Flips the sprite's facing after each pass, then either flies again or exits when no passes
    /// remain.
    /// </summary>
    private void ChangeDirection()
    {
        if(_flyIteration>0)
        {
            _objectDirection.x *= -1;
            gameObject.transform.localScale = _objectDirection;
            MoveObjectAround();
        }
        else
        {
            _isTakoIn = false;
            MoveObjectOut();
        }
       
    }
    /// <summary>
    /// Respawns only when no bonus or instant-income exit is active, and only without the permanent
    /// purchase.
    /// </summary>
    private void ClearAnimation()
    {
        SpineObject.state.ClearTracks();
        if (_hasTakoBonus !=1 && _hasBoughtPermanent !=1)
            SpawnCharacter();
    }

    /// <summary>
    /// Saves the start time, the flag and the length so that CheckBonusTime can resume the bonus
    /// after a restart or a pause.
    /// </summary>
    private void ActivateTako(float time)
    {
        _hasTakoBonus = 1;
        int timeStamp = (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
        ObscuredPrefs.SetInt("tm_tako_timestamp", timeStamp);
        ObscuredPrefs.SetInt("tm_2x_tako", 1);
        ObscuredPrefs.SetFloat("tm_2x_tako_time", time);
        transform.DOKill();
        _targetPosition.y = 10f;
        transform.DOMove(_targetPosition, ExitSpeed)
            .SetEase(Ease.Linear)
            .OnComplete(ClearAnimation);
        _2XTime = time;
        On2XTakoEnabled();
    }
    [ContextMenu("Check Position")]
    private void GoToTutorial()
    {
        if (_hasBoughtPermanent != 1)
        {
            _isTakoIn = true;
            _onPlayTutorial = true;
            Tutorial.StartTutorial(gameObject.transform.position);
        }
        else
            MoveObjectOut();
        
    }
    /// <summary>
    /// Saves the tutorial flag so later launches skip it, and allows random sides and
    /// instant-income offers from then on.
    /// </summary>
    private void FinishTutorial()
    {
        MyAnalytics.Instance.SendDayData("FinishedTakoTutorialFinal", "Tako Tutorial");
        _skipTutorial = true;
        _onPlayTutorial = false;
        PlayerPrefs.SetInt("tm_tutorial_tako", 1);
    }
    #endregion

}
