/*
 * Tests rewarded ads and in-app purchases through SceneTest. Each test calls Start, then runs
 * commands with Do (taps and waits), uses Panel to take one panel's lines from the output, or
 * calls the private HandleShowResult by reflection. The assertions read the player's money,
 * rewarded-ad count and next-ad time, the money labels, and lines counted in the captured log.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// Rewarded ads and purchases (jobs 14 and 15).
public class AdsTests : SceneTest
{
    /// <summary>
    /// Carriage returns are dropped before splitting, so CRLF and LF logs count alike; the count
    /// covers all of log's text, not just the last command's output.
    /// </summary>
    private int Count( string line )
    {
        return log.ToString().Replace( "\r", "" ).Split( '\n' ).Count( l => l.StartsWith( line ) );
    }

    [Fact]
    public void ARewardedAdPaysAndCountsDownToTheNextOne()
    {
        Start();
        // 0.02 minutes is 1.2 seconds, so right after the tap the countdown reads 00:01 or 00:00,
        // and the later 2.5-second wait outlasts it and brings the button back.
        scene.myUnityAds.showAdEveryMinutes = 0.02f;
        var shop = Panel( Do( "tap ShowRewardedAds" ), "Shop" );
        Assert.Equal( 1, Count( "Advertisement.Show: rewardedVideoZone" ) );
        // The $100 start plus one finished ad's 25 gives $125 on every money label.
        Assert.All( scene.player.moneyLabels, label => Assert.Equal( "$125", label.text ) );
        Assert.Equal( 1, scene.player.countOfRewardedAd );
        Assert.Contains( "NextIn: Next video in", shop );
        Assert.Contains( shop, l => l == "Timing: 00:01" || l == "Timing: 00:00" );
        Assert.DoesNotContain( shop, l => l.StartsWith( "[ShowRewardedAds]" ) );

        shop = Panel( Do( "wait 2.5" ), "Shop" );
        Assert.Contains( "[ShowRewardedAds] Watch a video: +$25", shop );
        Assert.DoesNotContain( shop, l => l.StartsWith( "NextIn" ) );
    }

    [Fact]
    public void PastTheCapTheWaitIsTwelveHours()
    {
        Start();
        scene.player.countOfRewardedAd = scene.myUnityAds.maxCountOfRewardedAd;
        var shop = Panel( Do( "tap ShowRewardedAds" ), "Shop" );
        // At the cap, the next ad is twelve hours away; the 11.99 lower bound leaves 36 seconds
        // for the time spent between the tap and this check.
        Assert.InRange( ( scene.player.nextAdDateTime - DateTime.UtcNow ).TotalHours, 11.99, 12 );
        Assert.Contains( shop, l => l.StartsWith( "Timing: 11:59:" ) );
    }

    [Fact]
    public void OnlyAFinishedAdPays()
    {
        Start();
        // HandleShowResult is private, so it is fetched with the NonPublic and Instance flags.
        MethodInfo handle = typeof( MyUnityAds ).GetMethod( "HandleShowResult", BindingFlags.Instance | BindingFlags.NonPublic );
        handle.Invoke( scene.myUnityAds, new object[] { ShowResult.Skipped } );
        handle.Invoke( scene.myUnityAds, new object[] { ShowResult.Failed } );
        Assert.Equal( 100f, scene.player.GetMoney() );
        handle.Invoke( scene.myUnityAds, new object[] { ShowResult.Finished } );
        Assert.Equal( 125f, scene.player.GetMoney() );
    }

    [Fact]
    public void OfflineTheNoConnectionPanelOpensAndNothingCounts()
    {
        Start();
        DateTime next = scene.player.nextAdDateTime;
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.Contains( "== NoInternetConnectionAdvPanel ==", Do( "tap ShowRewardedAds" ) );
        Assert.Equal( 0, Count( "Advertisement.Show" ) );
        // The next-ad time must equal the value read before the tap.
        Assert.Equal( ( 100f, 0, next ), ( scene.player.GetMoney(), scene.player.countOfRewardedAd, scene.player.nextAdDateTime ) );
    }

    [Fact]
    public void APurchaseAnswersUnpaidAndTheMoneyStays()
    {
        Start();
        Do( "tap Donate" );
        // Without SetPaidForTests(true), each of the six taps is expected to log one Purchase
        // failed line and leave money and noAds unchanged.
        foreach ( string pack in new[] { "150", "450", "1000", "2500", "15000", "50000" } )
            Do( "tap Purchase" + pack + "Dollars" );
        Assert.Equal( 6, Count( "Purchase failed" ) );
        Assert.Equal( ( 100f, false ), ( scene.player.GetMoney(), scene.player.noAds ) );
    }

    [Fact]
    public void APaidPurchaseAddsItsDollarsAndStopsTheInterstitials()
    {
        Start();
        OnePF.OpenIAB.SetPaidForTests( true );
        Do( "tap Donate" );
        Do( "tap Purchase450Dollars" );
        // 450 dollars on the $100 start gives 550, and the paid purchase sets noAds.
        Assert.Equal( ( 550f, true ), ( scene.player.GetMoney(), scene.player.noAds ) );
        Assert.Equal( "$550", scene.player.shopMoneyLabel.text );

        Do( "tap Shop" );
        Do( "tap 1" );
        // Three treasure openings, each closed with two AnimateAcceptItemsShow taps, must log no
        // Advertisement.Show line once noAds is set.
        for ( int i = 0; i < 3; i++ )
        {
            Do( "tap OpenTreasure" );
            Do( "tap AnimateAcceptItemsShow" );
            Do( "tap AnimateAcceptItemsShow" );
        }
        Assert.Equal( 0, Count( "Advertisement.Show" ) );
    }
}
