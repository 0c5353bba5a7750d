/*
 * Runs the tab bar and the profile controls on a started scene. A tab tap moves the highlight
 * sprite and fades panels on the frames that follow. Repeating the current tab does nothing, and
 * the menu fades only when moving between certain tabs. The back key closes an open sub-panel
 * before it returns to the shop. The rest covers the nickname, avatar, colour and language panels,
 * the sound and music toggles with their sources' mute, the rate-us timer and the frame-rate
 * component.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Navigation, the back key, the profile, rate us, sounds and the frame rate (jobs 11, 12, 16, 17, 18).
public class NavigationTests : SceneTest
{
    private Animation Anim( UIPanel panel )
    {
        // The fade clips for a panel are on an Animation component on the panel's own object.
        return panel.GetComponent< Animation >();
    }

    [Fact]
    public void TheTabsSwitchPanelsWithTheirFadesAndTheHighlightEases()
    {
        Start();
        GameController gc = scene.gameController;
        TapOnly( "Inventory" );
        // Right after TapOnly nothing is animating yet; the fades and the highlight move begin on
        // the next frame.
        Assert.False( Anim( gc.shop ).isPlaying );
        Engine.Step();
        // After one frame the highlight sprite sits at x = -270, checked to two decimals.
        Assert.Equal( -270f, gc.currentWindowSprite.localPosition.x, 2 );
        Assert.True( Anim( gc.inventory ).IsPlaying( "FadeIn" ) );
        string screen = Do( "" );
        Assert.Contains( "== Inventory ==", screen );
        Assert.DoesNotContain( "== Shop ==", screen );

        foreach ( string tab in new[] { "Top", "Profile", "Donate", "Shop" } )
        {
            // The Top tab shows the Roulette panel, although its state is still named Top.
            Assert.Contains( "== " + ( tab == "Top" ? "Roulette" : tab ) + " ==", Do( "tap " + tab ) );
            Assert.Equal( tab == "Top" ? "Top" : tab, gc.GetState().ToString() );
        }
    }

    [Fact]
    public void ARepeatedTabDoesNothingAndTheMenuFadesOnlyAroundItsOwnTabs()
    {
        Start();
        GameController gc = scene.gameController;
        Do( "tap Inventory" );
        // Tapping the tab that is already open starts no fade.
        TapOnly( "Inventory" );
        Assert.False( Anim( gc.inventory ).isPlaying );
        TapOnly( "Top" );
        Engine.RunSeconds( 0.5f );
        // Going from Inventory to Top leaves the menu still, while leaving for Profile fades it
        // out and returning to Shop fades it back in.
        Assert.False( Anim( gc.menu ).isPlaying );
        Do( "" );

        TapOnly( "Profile" );
        Assert.True( Anim( gc.menu ).IsPlaying( "FadeOut" ) );
        Do( "" );
        TapOnly( "Shop" );
        Engine.RunSeconds( 0.5f );
        Assert.True( Anim( gc.menu ).IsPlaying( "FadeIn" ) );
    }

    [Fact]
    public void TheBackKeyClosesASubPanelElseReturnsToTheShopWhereItDoesNothing()
    {
        Start();
        Do( "tap Profile" );
        Assert.Contains( "== ChangeNicknamePanel ==", Do( "tap ChangeNickname" ) );
        string screen = Do( "key escape" );
        Assert.DoesNotContain( "ChangeNicknamePanel", screen );
        Assert.Contains( "== Profile ==", screen );

        screen = Do( "key escape" );
        Assert.Contains( "== Shop ==", screen );
        Assert.DoesNotContain( "== Profile ==", screen );

        // In the shop, Escape starts no animation and the state stays Shop.
        Engine.PressKey( KeyCode.Escape );
        Engine.Step();
        Assert.False( Anim( scene.gameController.shop ).isPlaying );
        Assert.Equal( GameController.GameState.Shop, scene.gameController.GetState() );
    }

    [Fact]
    public void TheProfileChangesNicknameAvatarColoursLanguageAndToggles()
    {
        Start();
        Player pl = scene.player;
        Do( "tap Profile" );
        Do( "tap ChangeNickname" );
        Do( "type NicknameInput Alice" );
        Do( "tap ChangeNickName" );
        Assert.DoesNotContain( "ChangeNicknamePanel", Do( "tap Close" ) );
        // Every nickname label across the panels takes the new name.
        Assert.All( pl.nicknameLabels, label => Assert.Equal( "Alice", label.text ) );

        Do( "tap ChangeAvatar" );
        Do( "tap ChangeAvatar avatar_31" );
        // avatar_31 is in the second atlas, so each avatar sprite changes atlas along with its
        // sprite name.
        Assert.All( pl.avatars, sprite => Assert.Equal( ( "avatar_31", pl.avatarAtlases[ 1 ] ), ( sprite.spriteName, sprite.atlas ) ) );
        Do( "tap Close" );
        Do( "tap ChangeAvatarGlowColor" );
        Do( "tap ChangeAvatarGlow Red" );
        // The colour buttons set fixed colours, checked as hex values with alpha FF.
        Assert.All( pl.avatarsGlows, sprite => Assert.Equal( "E63946FF", sprite.color.ToHex() ) );
        Do( "tap Close" );
        Do( "tap BackgroundColor" );
        Do( "tap ChangeBackgroundColor Blue" );
        Assert.All( pl.backgroundColorSprites, sprite => Assert.Equal( "457B9DFF", sprite.color.ToHex() ) );
        Do( "tap Close" );

        Do( "tap ChangeLanguage" );
        Do( "tap Rus" );
        Assert.Equal( ( "Русский", "lang_ru" ), ( Localization.language, pl.languageSprite.spriteName ) );
        Do( "tap Eng" );
        Assert.Equal( ( "English", "lang_eng" ), ( Localization.language, pl.languageSprite.spriteName ) );
        Do( "tap Close" );

        TapOnly( "TurnOnOffSound" );
        // Turning sound off slides the toggle right and mutes the sound source; a second tap
        // slides it left and unmutes.
        Assert.True( scene.gameController.soundToggle.IsPlaying( "SlideRight" ) );
        Assert.Equal( ( false, true ), ( pl.sound, scene.gameController.soundSource.mute ) );
        TapOnly( "TurnOnOffSound" );
        Assert.True( scene.gameController.soundToggle.IsPlaying( "SlideLeft" ) );
        Assert.Equal( ( true, false ), ( pl.sound, scene.gameController.soundSource.mute ) );
        TapOnly( "TurnOnOffMusic" );
        Assert.Equal( ( false, true ), ( pl.music, scene.gameController.musicSource.mute ) );

        // KappaPride toggles the picture: the first tap shows it and the second hides it.
        Assert.Contains( "KappaPridePicture: kappa_pride | Kappa Pride", Do( "tap KappaPride" ) );
        Assert.DoesNotContain( "KappaPridePicture", Do( "tap KappaPride" ) );
        Do( "tap ShowInfoAboutDota" );
        // The site button is checked only by its OpenURL line in the log.
        Do( "tap ShowDota2Site" );
        Assert.Contains( "Application.OpenURL: http://www.dota2.com", log.ToString() );
    }

    [Fact]
    public void RateUsOpensAfterItsMinutesAndTheStorePageClosesIt()
    {
        Start();
        // Rate us opens at 180 seconds: at 179.5 no sub-panel is open, and one more second brings
        // it up.
        Engine.RunSeconds( 179.5f );
        Assert.Equal( GameController.SubState.None, scene.gameController.GetSubState() );
        Assert.Contains( "== RateUsPanel ==", Do( "wait 1" ) );
        Assert.DoesNotContain( "RateUsPanel", Do( "tap ShowRateUsSite" ) );
        Assert.Contains( "Application.OpenURL: https://play.google.com/store/apps/details?id=", log.ToString() );
    }

    [Fact]
    public void RateUsWaitsForAnOpenSubPanelToClose()
    {
        Start();
        Do( "tap Profile" );
        Do( "tap ChangeAvatar" );
        // While ChangeAvatar is open the rate-us time passes without replacing it; once the panel
        // closes, rate us opens within about a second.
        Engine.RunSeconds( 200f );
        Assert.Equal( GameController.SubState.ChangeAvatar, scene.gameController.GetSubState() );
        Do( "tap Close" );
        Engine.RunSeconds( 1.1f );
        Assert.Equal( GameController.SubState.RateUs, scene.gameController.GetSubState() );
    }

    [Fact]
    public void TheSoundsPlayOnTheirSourcesAndAMutedSourceStaysSilent()
    {
        Start();
        Assert.Contains( "AudioSource.Play: main theme", log.ToString() );
        // PlayAudio chooses the clip by rarity, so Arcana plays "arcana".
        scene.gameController.PlayRouletteSound();
        scene.gameController.PlayAudio( AppData.Rare.Arcana );
        Assert.EndsWith( "AudioSource.Play: roulette\nAudioSource.Play: arcana", log.ToString().Replace( "\r", "" ).Trim() );

        scene.gameController.TurnOnOffSound();
        scene.gameController.TurnOnOffMusic();
        // With both sources muted, the log length stays unchanged across the sell sound and the
        // main theme, because a muted source logs no Play.
        int before = log.ToString().Length;
        scene.gameController.PlaySellSound();
        scene.gameController.PlayMainTheme();
        Assert.Equal( before, log.ToString().Length );
    }

    [Fact]
    public void TheFrameRateSettingSetsTheFramesLength()
    {
        Start();
        // The started scene turns vSync off and targets 60 frames per second.
        Assert.Equal( ( 0, 60 ), ( QualitySettings.vSyncCount, Application.targetFrameRate ) );

        Engine.NewScene();
        TargetFrameRate rate = new GameObject( "TargetFrameRate" ).AddComponent< TargetFrameRate >();
        rate.targetFrameRate = 30;
        Engine.Play();
        Engine.Step();
        Assert.Equal( 30, Application.targetFrameRate );
        // The first frame runs at 1/60 s before the component sets 30, so after the second frame
        // Time.time is 1/60 + 1/30 = 0.05 s.
        Engine.Step();
        Assert.Equal( 1f / 30f, Time.deltaTime, 5 );
        Assert.Equal( 1f / 60f + 1f / 30f, Time.time, 5 );
    }
}
