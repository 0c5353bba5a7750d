/*
 * Covers the shop screen: page swipes, the price sort toggle, tapping a chest to open the
 * TreasureOpener with its regular gifts and paged rare gifts, gift info panels, and buying a
 * chest. Opening a chest charges its price, rolls one or two prizes into the inventory and reveals
 * them one per tap, each with its rarity and sound. Every third opening shows an interstitial
 * unless noAds is set. Two tests seed Random and set the very-rare chance so the roll falls inside
 * or past that band.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Shop pages and sort, chest contents, gift info and opening a chest (jobs 2 to 6).
public class ShopTests : SceneTest
{
    private static List< string > Chests( string screen )
    {
        // A chest line is recognised by "Chest |" after its name, as in "[7] treasure_7 | Ruby
        // Chest | $15".
        return Panel( screen, "Shop" ).Where( l => l.Contains( "Chest |" ) ).ToList();
    }

    [Fact]
    public void SwipingTheShopChangesThePageLabel()
    {
        Start();
        Assert.Contains( "Page: 2", Do( "swipe Chests next" ) );
        Assert.Contains( "Page: 1", Do( "swipe Chests prev" ) );
    }

    [Fact]
    public void TheSortFlipsBetweenHighAndLowPriceAndLeavesComingSoonLast()
    {
        Start();
        TapOnly( "ChangeSortInShop" );
        Assert.True( scene.gameController.curSortSpriteAnim.IsPlaying( "SlideRight" ) );
        List< string > high = Chests( Do( "" ) );
        // The last "|" field is the price; the high sort fills page one with the eight dearest
        // chests.
        Assert.Equal( new[] { "$40", "$25", "$20", "$15", "$12", "$10", "$8", "$6" }, high.Select( l => l.Split( '|' ).Last().Trim() ) );
        Assert.Equal( "[7] treasure_7 | Ruby Chest | $15", high[ 3 ] );

        TapOnly( "ChangeSortInShop" );
        Assert.True( scene.gameController.curSortSpriteAnim.IsPlaying( "SlideLeft" ) );
        List< string > low = Chests( Do( "" ) );
        // In the low sort the coming-soon chest stays last on page two, even though its $99 is the
        // highest price.
        Assert.Equal( new[] { "$2.5", "$3", "$4", "$6", "$8", "$10", "$12", "$15" }, low.Select( l => l.Split( '|' ).Last().Trim() ) );
        List< string > second = Chests( Do( "swipe Chests next" ) );
        Assert.Equal( "12: treasure_12 | Mystery Chest | $99 | Coming soon", second.Last() );
    }

    [Fact]
    public void AComingSoonChestTakesNoTap()
    {
        Start();
        Do( "swipe Chests next" );
        // The coming-soon chest has no tap target, so the command only logs that nothing matched
        // and the shop stays open.
        string screen = Do( "tap 12" );
        Assert.Contains( "Nothing to tap named 12", log.ToString() );
        Assert.Contains( "== Shop ==", screen );
        Assert.DoesNotContain( "== TreasureOpener ==", screen );
    }

    [Fact]
    public void TappingAChestShowsItsGiftsAndRarePages()
    {
        Start();
        List< string > chest = Panel( Do( "tap 4" ), "TreasureOpener" );
        // The first rare page holds the very rare and ultra rare gifts and a right arrow; the
        // extremely rare gift is on the next page.
        Assert.Equal( new[] { "TreasureName: Silver Chest", "TreasureImage: treasure_4", "[Iron Helmet] item_3", "[Silver Ring] item_5", "[Hunter Bow] item_6",
            "(RareGifts, page RarePage0)", "[Traveler Set] set_1 | Very Rare", "[Mystic Staff] item_7 | Ultra Rare", "[MoveRight] arrow_right", "[OpenTreasure] Open" }, chest );

        chest = Panel( Do( "tap MoveRight" ), "TreasureOpener" );
        Assert.Contains( "[Iron Chest] treasure_2 | Extremely Rare", chest );
        Assert.Contains( "[MoveLeft] arrow_left", chest );
        // On the last page only the left arrow is shown.
        Assert.DoesNotContain( "[MoveRight] arrow_right", chest );
        Assert.Contains( "[MoveRight] arrow_right", Panel( Do( "tap MoveLeft" ), "TreasureOpener" ) );

        // Back in the shop, a chest without rare gifts shows the notice and its first rare page.
        Do( "key escape" );
        chest = Panel( Do( "tap 1" ), "TreasureOpener" );
        Assert.Contains( "NoRandomRewards: No random rewards", chest );
        // Chest 1 has no rare gifts, so it shows no arrows and no rarity lines.
        Assert.DoesNotContain( chest, l => l.StartsWith( "[Move" ) || l.EndsWith( "Rare" ) );
    }

    [Fact]
    public void TheRarePagesStartAtTheFirstForEachChest()
    {
        Start();
        Do( "tap 7" );
        Do( "tap MoveRight" );
        Do( "key escape" );
        // Chest 7 was left on its second rare page, yet chest 4 opens at page 0.
        List< string > chest = Panel( Do( "tap 4" ), "TreasureOpener" );
        Assert.Contains( "(RareGifts, page RarePage0)", chest );
        Assert.Contains( "[MoveRight] arrow_right", chest );
        Assert.Contains( "[Iron Chest] treasure_2 | Extremely Rare", Panel( Do( "tap MoveRight" ), "TreasureOpener" ) );
    }

    [Fact]
    public void TappingAGiftShowsItsInfoAndTheBackKeyClosesIt()
    {
        Start();
        scene.giftsPooler.enabled = false;
        // After the pooler is toggled off and on, a later tap on Hunter Bow must still log its
        // info line only once.
        scene.giftsPooler.enabled = true;
        Do( "tap 4" );
        List< string > info = Panel( Do( "tap Mystic Staff" ), "ItemInfoPanel" );
        // Mystic Staff's info shows the rarity Mythical, while the chest lists it as Ultra Rare.
        Assert.Equal( new[] { "Sprite: item_7", "Name: Mystic Staff", "Rarity: Mythical (#8847FF)", "Cost: $8", "[Close]" }, info );
        Assert.DoesNotContain( "ItemInfoPanel", Do( "key escape" ) );
        Do( "tap Hunter Bow" );
        Assert.Single( log.ToString().Split( '\n' ), l => l.StartsWith( "Open item info: Hunter Bow" ) );
    }

    [Fact]
    public void OpeningAChestPaysRollsAndRevealsEachPrize()
    {
        Start();
        Do( "tap 4" );
        string screen = Do( "tap OpenTreasure" );
        // $100 less chest 4's $6.
        Assert.All( scene.player.moneyLabels, label => Assert.Equal( "$94", label.text ) );
        List< MyDictionary > prizes = scene.treasureOpener.prizes;
        // One regular gift always, plus the rare gift when a rare band is hit, so one or two
        // prizes.
        Assert.InRange( prizes.Count, 1, 2 );
        Assert.Equal( prizes.Count, scene.player.inventory.Count );
        foreach ( MyDictionary prize in prizes )
            Assert.Contains( scene.player.inventory, e => prize.ContainsKey( e is Set ? "set" : e is Item ? "item" : "treasure" ) && prize.Values.First() == e.id );

        // One prize per tap, each named with its rarity and its sound, then the panel closes.
        for ( int i = 0; i < prizes.Count; i++ )
        {
            Entity shown = scene.player.inventory.First( e => prizes[ i ].Values.First() == e.id && prizes[ i ].ContainsKey( e is Set ? "set" : e is Item ? "item" : "treasure" ) );
            List< string > accept = Panel( screen, "AcceptItemsPanel" );
            Assert.Contains( "Name: " + shown.name, accept );
            Assert.Contains( accept, l => l.StartsWith( "Rarity: " + shown.rare + " (#" ) );
            // The sound clip is named after the lower-cased rarity.
            Assert.EndsWith( "AudioSource.Play: " + shown.rare.ToLower(), log.ToString().Trim() );
            screen = Do( "tap AnimateAcceptItemsShow" );
        }
        Assert.DoesNotContain( "AcceptItemsPanel", screen );
    }

    // Opens the Iron Chest, whose one very rare gift is item 5, with that band's chance.
    private List< MyDictionary > OpenIronChest( float chanceOfVeryRare )
    {
        Start();
        // With seed 1 the roll falls under a very-rare chance of 0.99 and above one of 0.0001.
        scene.treasureOpener.chanceOfVeryRare = chanceOfVeryRare;
        Do( "tap 2" );
        Random.InitState( 1 );
        Do( "tap OpenTreasure" );
        return scene.treasureOpener.prizes;
    }

    [Fact]
    public void ARollInARareBandGivesThatGiftAndOneRegularGift()
    {
        List< MyDictionary > prizes = OpenIronChest( 0.99f );
        Assert.Equal( 2, prizes.Count );
        Assert.Equal( 5, prizes[ 0 ][ "item" ] );
        // The rare gift comes first and the regular gift second; Iron Chest's regular gifts are
        // items 2, 3 and 4.
        Assert.Contains( prizes[ 1 ][ "item" ], new[] { 2, 3, 4 } );
    }

    [Fact]
    public void ARollPastTheRareBandsGivesARegularGiftAlone()
    {
        List< MyDictionary > prizes = OpenIronChest( 0.0001f );
        Assert.Single( prizes );
        Assert.Contains( prizes[ 0 ][ "item" ], new[] { 2, 3, 4 } );
    }

    [Fact]
    public void WithoutEnoughMoneyOnlyTheWarningPlays()
    {
        Start();
        // $5 is below chest 4's $6.
        scene.player._money = 5f;
        Do( "tap 4" );
        AssertOnlyTheWarning( "OpenTreasure", scene.treasureOpener.notEnoughMoneyAnim );
    }

    [Fact]
    public void EveryThirdOpeningShowsAnInterstitialUnlessNoAds()
    {
        Start();
        Do( "tap 1" );
        for ( int i = 0; i < 3; i++ )
        {
            Do( "tap OpenTreasure" );
            Do( "tap AnimateAcceptItemsShow" );
            Do( "tap AnimateAcceptItemsShow" );
        }
        // Three openings of chest 1, each followed by two accept taps, log exactly one video
        // interstitial.
        Assert.Single( log.ToString().Split( '\n' ), l => l == "Advertisement.Show: video" );

        scene.player.noAds = true;
        for ( int i = 0; i < 3; i++ )
        {
            Do( "tap OpenTreasure" );
            Do( "tap AnimateAcceptItemsShow" );
            Do( "tap AnimateAcceptItemsShow" );
        }
        // With noAds set, three more openings add no interstitial.
        Assert.Single( log.ToString().Split( '\n' ), l => l == "Advertisement.Show: video" );
    }
}
