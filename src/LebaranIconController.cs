/*
 * Shows a bonus icon whose Spine animation and countdown text follow LebaranBonusTapController.
 * Start subscribes to OnBonusStarted, then a coroutine waits until the controller reports IsLoaded
 * before the first CheckBonus, and resuming from pause checks again. The active state takes the
 * remaining time from BonusTime, shows the timer holder and starts counting. Update then lowers
 * that value each frame and redraws the text until it reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class LebaranIconController : MonoBehaviour {
    public GameObject TimerHolder;
    public Text Timer;
    public SkeletonGraphic BonusIcon;
    public string AnimationPrefix = "vfx_2xmp";
    public string EmptySuffix = "_00_empty";
    public string IdleSuffix = "_01_idle";
    public string InSuffix = "_01_in";

    private bool _isEventAssigned;
    private float _countDownTime;
    private bool _isCounting;

    private void Start() {
        LebaranBonusTapController.Instance.OnBonusStarted += ShowBonus;
        _isEventAssigned = true;

        StartCoroutine(WaitLebaranController());
    }

    private void OnDestroy() {
        // The null check covers the controller instance being gone by the time this object is
        // destroyed.
        if (_isEventAssigned && LebaranBonusTapController.Instance != null) {
            LebaranBonusTapController.Instance.OnBonusStarted -= ShowBonus;
            _isEventAssigned = false;
        }
    }

    private void OnApplicationPause(bool isPause) {
        if (!isPause) {
            CheckBonus();
        }
    }

    private void Update() {
        if (_isCounting) {
            _countDownTime -= Time.deltaTime;
            // Reaching zero only stops counting; UpdateTimer still runs this frame and writes
            // "00:00:00", and the animation is not switched to empty here.
            if (_countDownTime <= 0f) {
                _isCounting = false;
            }

            UpdateTimer();
        }
    }

    private System.Collections.IEnumerator WaitLebaranController() {
        yield return new WaitUntil(() => LebaranBonusTapController.Instance.IsLoaded);
        CheckBonus();
    }

    private void CheckBonus() {
        if (LebaranBonusTapController.Instance.IsBonusTime) {
            _countDownTime = LebaranBonusTapController.Instance.BonusTime;
            AnimateActive();
        } else {
            AnimateEmpty();
        }
    }

    private void ShowBonus(bool isStarted) {
        if (isStarted) {
            _countDownTime = LebaranBonusTapController.Instance.BonusTime;
            AnimateActive();
        } else {
            AnimateEmpty();
        }
    }

    private void AnimateActive() {
        BonusIcon.AnimationState.SetAnimation(0, AnimationPrefix + InSuffix, false);
        // The idle loop is queued on the same track after a 0.833 second delay, so it follows the
        // one-shot in animation.
        BonusIcon.AnimationState.AddAnimation(0, AnimationPrefix + IdleSuffix, true, 0.833f);
        // Apply poses the skeleton immediately with the new animation.
        BonusIcon.AnimationState.Apply(BonusIcon.Skeleton);

        TimerHolder.SetActive(true);
        _isCounting = true;
    }

    private void AnimateEmpty() {
        BonusIcon.AnimationState.SetAnimation(0, AnimationPrefix + EmptySuffix, true);
        BonusIcon.AnimationState.Apply(BonusIcon.Skeleton);

        TimerHolder.SetActive(false);
        _isCounting = false;
    }

    private void UpdateTimer() {
        if (_countDownTime > 0) {
            string countDown = string.Empty;

            // The float is truncated before splitting, so 3725.9 gives 1 hour, 2 minutes and 5
            // seconds, shown as "01:02:05".
            int hours = (int)_countDownTime / 3600;
            int minutes = ((int)_countDownTime - hours * 3600) / 60;
            int seconds = (int)_countDownTime - hours * 3600 - minutes * 60;

            // hour
            if (hours > 0) {
                if (hours < 10) countDown = "0";
                countDown += hours + ":";
            }

            // minute
            if (minutes == 0) countDown += "00:";
            else {
                if (minutes < 10) countDown += "0";
                countDown += minutes + ":";
            }

            // second
            if (seconds == 0) countDown += "00";
            else {
                if (seconds < 10) countDown += "0";
                countDown += seconds;
            }

            Timer.text = countDown;
        } else {
            Timer.text = "00:00:00";
        }
    }
}
