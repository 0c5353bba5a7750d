/*
 * Shows Unity Ads videos in two ways: an interstitial after every numOfOpeningForAd treasure
 * openings unless the player has no-ads, and a rewarded video that pays moneyForAd when watched to
 * the end. Rewarded ads are rate-limited through state kept on Player.instance: a count of
 * rewarded ads, the time of the last one and the UTC time when the next is allowed.
 * ShowRewardedAds updates that state, then CheckForAvailabilityOfAd starts the CheckAdTime
 * coroutine, which updates an NGUI countdown once a second and brings back the watch-video label
 * when the wait ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using System;

public class MyUnityAds : MonoBehaviour
{
    public enum AdvertismentResource { UnityAds, Vungle };

    //counter of opened treasures
    public int numOfOpening;
    public int numOfOpeningForAd;
    public AdvertismentResource advertismentResource;
    public float moneyForAd;    //money for ad to user

    public string zoneId;   //id of video zone (interstitialZone or rewardedVideoZone)

    private int advertismentResourcesCount;
    private bool adShowed;

    public float showAdEveryMinutes;
    //Widgets for the rewarded ad countdown
    public UILabel nextIn;
    public UILabel timing;
    public UILabel watchVideoAndGetMoneyLabel;

    public int numOfAdsViewToChangeAdvertismentResource = 2;
    public int maxCountOfRewardedAd = 10;

    DateTime curDateTime;
    TimeSpan deltDateTime;

    void Start()
    {
        // Holds the number of enum members, two here.
        advertismentResourcesCount = Enum.GetNames(typeof(AdvertismentResource)).Length;
    }


    //date time logic
    public void CheckForAvailabilityOfAd()
    {
        curDateTime = DateTime.UtcNow;
        // Positive while nextAdDateTime is still in the future; once it has passed, every
        // component of the span is zero or negative.
        deltDateTime = Player.instance.nextAdDateTime - curDateTime;

        // Any positive component means the wait is still running, so the countdown widgets are
        // shown and the watch-video label is hidden.
        if (deltDateTime.Seconds > 0
            || deltDateTime.Minutes > 0
            || deltDateTime.Hours > 0
            || deltDateTime.Days > 0)
        {
            StartCoroutine(CheckAdTime());

            NGUITools.SetActive(nextIn.gameObject, true);
            NGUITools.SetActive(timing.gameObject, true);
            NGUITools.SetActive(watchVideoAndGetMoneyLabel.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(nextIn.gameObject, false);
            NGUITools.SetActive(timing.gameObject, false);
            NGUITools.SetActive(watchVideoAndGetMoneyLabel.gameObject, true);
        }
    }

    public IEnumerator CheckAdTime()
    {
        // Loops until the wait is over, recomputing the remaining span on each pass.
        while (deltDateTime.Seconds > 0
        || deltDateTime.Minutes > 0
        || deltDateTime.Hours > 0
        || deltDateTime.Days > 0)
        {
            curDateTime = DateTime.UtcNow;
            deltDateTime = Player.instance.nextAdDateTime - curDateTime;

            // The format depends only on the Hours component: 1h 5m 3s shows as "01:05:03", while
            // 4m 7s shows as "04:07".
            if (deltDateTime.Hours != 0)
            {
                timing.text = string.Format("{0:00}", deltDateTime.Hours) + ":" + string.Format("{0:00}", deltDateTime.Minutes) + ":" + string.Format("{0:00}", deltDateTime.Seconds);
            }
            else
            {
                timing.text = string.Format("{0:00}", deltDateTime.Minutes) + ":" + string.Format("{0:00}", deltDateTime.Seconds);
            }
            // Updates the countdown once a second instead of every frame.
            yield return new WaitForSeconds(1.0f);
        }

        if (deltDateTime.Seconds <= 0
            && deltDateTime.Minutes <= 0
            && deltDateTime.Hours <= 0
            && deltDateTime.Days <= 0)
        {
            print("Ad can be showed");

            //if a day or more has passed since the last rewarded ad, reset the count of rewarded ads
            TimeSpan deltaDateTime = DateTime.UtcNow - Player.instance.lastShowRewardedAd;
            // A nonzero Days component of the elapsed span means at least 24 hours have passed
            // since the last rewarded ad, so the daily count starts again from zero.
            if (deltaDateTime.Days != 0)
            {
                Player.instance.countOfRewardedAd = 0;
            }
            NGUITools.SetActive(nextIn.gameObject, false);
            NGUITools.SetActive(timing.gameObject, false);
            NGUITools.SetActive(watchVideoAndGetMoneyLabel.gameObject, true);
            StopCoroutine(CheckAdTime());
        }
    }


    public void CheckForAdsOpeningTreasures()
    {   
        if (!Player.instance.noAds)
        {
            numOfOpening++;
            // numOfOpeningForAd must be nonzero for this modulo; with 3, an ad is tried on the
            // 3rd, 6th, 9th opening, and skipped silently if none is ready.
            if (numOfOpening % numOfOpeningForAd == 0)
            {
                print("Load Unity Ad");
                adShowed = false;
                if (Advertisement.IsReady())
                {
                    Advertisement.Show(zoneId);
                }
            }
        }
    }

    public void ShowRewardedAds()
    {
        // Both the limit check and the state changes happen only when a network is reachable;
        // otherwise the game switches to the no-connection substate.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            //less than maxCountOfRewardedAd
            if (Player.instance.countOfRewardedAd < maxCountOfRewardedAd)
            {
                //count rewarded ad
                Player.instance.countOfRewardedAd++;
                //set time limit for showing rewarded ads
                Player.instance.nextAdDateTime = DateTime.UtcNow.AddMinutes(showAdEveryMinutes);
                Player.instance.lastShowRewardedAd = DateTime.UtcNow;
                // Called after nextAdDateTime is set, so the countdown starts at once.
                CheckForAvailabilityOfAd();
                ShowRewardedUnityAd();
            }
            //limit reached
            else
            {
                // Once maxCountOfRewardedAd is reached, the next ad waits 12 hours instead of
                // showAdEveryMinutes, and this ad is still counted and shown.
                Player.instance.nextAdDateTime = DateTime.UtcNow.AddHours(12);
                Player.instance.countOfRewardedAd++;
                CheckForAvailabilityOfAd();
                ShowRewardedUnityAd();
            }
        }
        else
        {
            print("NoConnection");
            GameController.instance.SetSubstate("NoInternetConnectionAdv");
        }
    }

    private void ShowRewardedUnityAd()
    {
        if (Advertisement.IsReady("rewardedVideoZone"))
        {
            ShowOptions options = new ShowOptions();
            // The result arrives later through this callback, which decides whether a reward is
            // paid.
            options.resultCallback = HandleShowResult;

            Advertisement.Show("rewardedVideoZone", options);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            // Only a finished view pays moneyForAd; skipped or failed views pay nothing.
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                Player.instance.AddMoney(moneyForAd);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
