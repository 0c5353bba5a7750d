/*
 * Checks that quitting saves the profile and inventory and that the next Start restores them from
 * PlayerPrefs into a freshly built scene. It also loads a profile stored only under the
 * defaultPlayer key. It checks that the rewarded-ad count is reset once the last ad is more than
 * six hours old.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// Save and restore of the profile and the inventory (job 13).
public class SaveTests : SceneTest
{
    private List< string > Inventory()
    {
        // Opens the inventory and keeps only its tile lines.
        return Panel( Do( "tap Inventory" ), "Inventory" ).Where( l => l.EndsWith( "[OpenTreasure]" ) ).ToList();
    }

    [Fact]
    public void APausedProfileComesBackOnTheNextStart()
    {
        Start();
        // The commands set every profile option, then return to the shop and open chest 1, whose
        // $2.50 cost leaves $97.5.
        foreach ( string command in new[] { "tap Profile", "tap ChangeNickname", "type NicknameInput Alice", "tap ChangeNickName", "tap Close",
            "tap ChangeAvatarGlowColor", "tap ChangeAvatarGlow Red", "tap Close", "tap BackgroundColor", "tap ChangeBackgroundColor Green", "tap Close",
            "tap ChangeAvatar", "tap ChangeAvatar avatar_31", "tap Close", "tap ChangeLanguage", "tap Rus", "tap Close", "tap TurnOnOffSound", "tap Shop", "tap 1", "tap OpenTreasure" } )
            Do( command );
        Win( "item", 6 );
        Win( "item", 6 );
        Win( "treasure", 2 );
        // An ad time three minutes ahead should come back as a running countdown of 02:xx or
        // 03:xx.
        scene.player.nextAdDateTime = DateTime.UtcNow.AddMinutes( 3 );
        List< string > tiles = Inventory();
        Do( "quit" );

        Start();
        // The restored tiles match the saved ones in content and order, including the stacked
        // Hunter Bow.
        Assert.Equal( tiles, Inventory() );
        Assert.Contains( "[Hunter Bow] item_6 | 2 | $4.25 | (#4B69FF) | line_rare | [OpenTreasure]", tiles );
        Player pl = scene.player;
        Assert.All( pl.nicknameLabels, label => Assert.Equal( "Alice", label.text ) );
        Assert.All( pl.moneyLabels, label => Assert.Equal( "$97.5", label.text ) );
        Assert.All( pl.avatarsGlows, sprite => Assert.Equal( "E63946FF", sprite.color.ToHex() ) );
        Assert.All( pl.backgroundColorSprites, sprite => Assert.Equal( "2A9D8FFF", sprite.color.ToHex() ) );
        Assert.All( pl.avatars, sprite => Assert.Equal( "avatar_31", sprite.spriteName ) );
        Assert.Equal( ( false, true ), ( pl.sound, scene.gameController.soundSource.mute ) );
        Assert.Equal( ( "Русский", "lang_ru" ), ( Localization.language, pl.languageSprite.spriteName ) );
        Assert.True( scene.myUnityAds.nextIn.gameObject.activeSelf );
        Assert.False( scene.myUnityAds.watchVideoAndGetMoneyLabel.gameObject.activeSelf );
        Assert.Matches( "^0[23]:[0-5][0-9]$", scene.myUnityAds.timing.text );
        // No line containing "Error" may be logged while saving or loading.
        Assert.DoesNotContain( "Error", log.ToString() );
    }

    [Fact]
    public void AProfileSavedWithAnEmptyInventoryLoads()
    {
        Start();
        // An empty inventory must save, load as empty and still accept new prizes.
        Do( "quit" );
        Start();
        Assert.Empty( Inventory() );
        Win( "item", 1 );
        Assert.Single( Inventory() );
        Assert.DoesNotContain( "Error", log.ToString() );
    }

    [Fact]
    public void ADefaultProfileAloneLoads()
    {
        // The profile stores id, count and money as strings, and is Base64 encoded and then AES
        // encrypted before it is stored, which the loader must reverse.
        string json = "{\"inventory\":[{\"type\":\"item\",\"id\":\"5\",\"count\":\"2\"}],\"player\":{\"nickname\":\"Guest\",\"money\":\"50\",\"avatarSpriteName\":\"avatar_1\"}}";
        UnityEngine.PlayerPrefs.SetString( "defaultPlayer", ExtensionMethods.AES.Encrypt( ExtensionMethods.Base64.Encode( json ), "YOUR_ENCRYPTION_KEY" ) );
        Start();
        Assert.Equal( ( "Guest", "$50" ), ( scene.player.shopNicknameLabel.text, scene.player.shopMoneyLabel.text ) );
        // The default profile's two Silver Rings load as one stacked tile.
        Assert.Equal( new[] { "[Silver Ring] item_5 | 2 | $3.50 | (#4B69FF) | line_rare | [OpenTreasure]" }, Inventory() );
    }

    [Fact]
    public void TheRewardedAdCountIsResetSixHoursAfterTheLastAd()
    {
        Start();
        scene.player.countOfRewardedAd = 5;
        // Five hours after the last ad the count is kept; at 6.5 hours it resets to zero on the
        // next start.
        scene.player.lastShowRewardedAd = DateTime.UtcNow.AddHours( -5 );
        Do( "quit" );
        Start();
        Assert.Equal( 5, scene.player.countOfRewardedAd );

        scene.player.lastShowRewardedAd = DateTime.UtcNow.AddHours( -6.5 );
        Do( "quit" );
        Start();
        Assert.Equal( 0, scene.player.countOfRewardedAd );
    }
}
