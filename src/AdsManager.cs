using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded video through Unity Ads. Each reward has its own channel: the bonus video (also the
/// offline-income offer) raises OnAdFinished, the tako video OnAdTakoFinished, and the celengan
/// offer one of OnAdsOfferFinished, OnAdsOfferSkipped or OnAdsOfferFailed. Only a video watched to
/// the end pays.
/// </summary>
public class AdsManager : MonoBehaviour
{
    public string GameId = "0000000";
    public string RewardedPlacement = "rewardedVideo";
    public bool TestMode;

    public UnityAction OnAdFinished = () => { };
    public UnityAction OnAdTakoFinished = () => { };
    public UnityAction OnAdsOfferFinished = () => { };
    public UnityAction OnAdsOfferSkipped = () => { };
    public UnityAction OnAdsOfferFailed = () => { };

    void Awake()
    {
        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize(GameId, TestMode);
        }
    }

    public bool IsAdReady()
    {
        return CheckTakoReady(RewardedPlacement);
    }

    public bool CheckTakoReady(string placement)
    {
        return Advertisement.IsReady(placement);
    }

    /// <summary>
    /// The bonus panel's video button and the offline notification's ad button.
    /// </summary>
    public void ShowBonusVideo()
    {
        ShowRewarded(result =>
        {
            if (result == ShowResult.Finished)
            {
                OnAdFinished();
            }
        });
    }

    /// <summary>
    /// The tako ad panel's watch button. A video not watched to the end counts as declining the
    /// tako, which leaves with its small reward.
    /// </summary>
    public void ShowTakoVideo()
    {
        UIManager.Instance.OpenAdPanel(false);
        ShowRewarded(result =>
        {
            if (result == ShowResult.Finished)
            {
                OnAdTakoFinished();
            }
            else
            {
                UIManager.Instance.TakoController.RejectTako();
            }
        });
    }

    public void ShowAdsTHRBoosted()
    {
        ShowRewarded(result =>
        {
            if (result == ShowResult.Finished)
            {
                OnAdsOfferFinished();
            }
            else if (result == ShowResult.Skipped)
            {
                OnAdsOfferSkipped();
            }
            else
            {
                OnAdsOfferFailed();
            }
        });
    }

    private void ShowRewarded(Action<ShowResult> onResult)
    {
        if (!IsAdReady())
        {
            onResult(ShowResult.Failed);
            return;
        }
        ShowOptions options = new ShowOptions();
        options.resultCallback = onResult;
        Advertisement.Show(RewardedPlacement, options);
    }
}
