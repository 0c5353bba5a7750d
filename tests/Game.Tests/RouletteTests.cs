/*
 * Tests the roulette box on the Top tab. A spin charges the box cost, shows a fader while it runs,
 * turns the strip of regular gifts until the last prize sits in the centre, and then shows each
 * prize in turn. The win table maps cumulative band edges to rewards. The random rewards come
 * first, so a roll below 0.08 hits one of them, and the rest is split evenly among four regular
 * gifts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The roulette box: its bands, the spin and the prizes (job 10).
public class RouletteTests : SceneTest
{
    // The regular gift the strip shows in the centre.
    private string Centre()
    {
        // The strip gift whose local x becomes zero after the int cast is the one in the centre.
        return scene.roulette.regularGiftsGO.transform.GetChild( Enumerable.Range( 0, scene.roulette.regularGiftsGO.transform.childCount )
            .First( i => Mathf.Abs( ( int ) scene.roulette.regularGiftsGO.transform.GetChild( i ).localPosition.x ) == 0 ) ).name;
    }

    private string Name( MyDictionary prize )
    {
        // A prize dictionary holds one key, and any prize not keyed "set" is looked up as an item.
        return prize.ContainsKey( "set" ) ? scene.sets.GetItem( prize[ "set" ] ).name : scene.items.GetItem( prize[ "item" ] ).name;
    }

    [Fact]
    public void SpinningPaysTurnsTheStripAndRevealsThePrizes()
    {
        Start();
        List< string > top = Panel( Do( "tap Top" ), "Roulette" );
        Assert.Equal( new[] { "BoxName: Lucky Box", "BoxSprite: roulette_0", "BoxCost: $5", "[SpinRoulette] Buy and spin",
            "Dragon Axe @ 0 item_9 | frame | 1 / 20", "Ranger Set @ 200 set_3 | frame | 1 / 50", "Star Crown @ 400 item_12 | frame | 1 / 100" }, top.Take( 7 ) );
        // The lines after the seven header lines are the strip's regular gifts, each read up to "
        // @".
        Assert.Equal( new[] { "Wooden Sword", "Leather Boots", "Iron Helmet", "Steel Shield" }, top.Skip( 7 ).Select( l => l.Substring( 0, l.IndexOf( " @" ) ) ) );

        // Seeding Random makes the spin's rolls repeatable.
        Random.InitState( 3 );
        TapOnly( "SpinRoulette" );
        // $100 less the $5 box cost.
        Assert.All( scene.player.moneyLabels, label => Assert.Equal( "$95", label.text ) );
        // The fader is on right after the tap and off once Do has run the following frames.
        Assert.True( scene.roulette.faderOnSpin.activeSelf );
        string screen = Do( "" );
        Assert.False( scene.roulette.faderOnSpin.activeSelf );
        Assert.Contains( "AudioSource.Play: roulette", log.ToString() );

        List< MyDictionary > prizes = scene.roulette.prizes;
        // The strip stops on the last prize.
        Assert.Equal( Name( prizes.Last() ), Centre() );
        Assert.Equal( prizes.Select( Name ).OrderBy( n => n ), scene.player.inventory.Select( e => e.name ).OrderBy( n => n ) );
        foreach ( MyDictionary prize in prizes )
        {
            Assert.Contains( "Name: " + Name( prize ), Panel( screen, "AcceptItemsInRoulettePanel" ) );
            // Each AnimateAcceptItemsShow tap moves to the next prize, and the panel closes after
            // the last one.
            screen = Do( "tap AnimateAcceptItemsShow" );
        }
        Assert.DoesNotContain( "AcceptItemsInRoulettePanel", screen );
    }

    [Fact]
    public void TheBandsGiveEachRandomRewardOneInItsChanceAndShareTheRest()
    {
        Start();
        float[] keys = scene.roulette.winList.Keys.ToArray();
        // Chances of 1/20, 1/50 and 1/100 give edges of 0.05, 0.07 and 0.08; the remaining 0.92
        // splits into four bands 0.23 wide, ending at 0.31, 0.54, 0.77 and 1.
        float regular = ( 1f - 0.08f ) / 4f;
        float[] expected = { 0.05f, 0.07f, 0.08f, 0.08f + regular, 0.08f + 2 * regular, 0.08f + 3 * regular, 1f };
        Assert.Equal( expected.Length, keys.Length );
        for ( int i = 0; i < keys.Length; i++ )
            Assert.Equal( expected[ i ], keys[ i ], 4 );
    }

    [Fact]
    public void ARandomRewardHitAddsARegularGiftThatTheStripStopsOn()
    {
        Start();
        // Raising the first random reward's chance value and rebuilding the box on the scene makes
        // the seeded roll land in item 9's band.
        scene.roulette._rouletteRewards[ 0 ].giftsRandomRewards[ 0 ][ "chance" ] = 2;
        scene.roulette.AddRouletteRewardOnScene( 0 );
        Do( "tap Top" );
        Random.InitState( 3 );
        Do( "tap SpinRoulette" );
        List< MyDictionary > prizes = scene.roulette.prizes;
        Assert.Equal( 2, prizes.Count );
        Assert.Equal( 9, prizes[ 0 ][ "item" ] );
        // A random-reward hit still adds one regular gift, and the strip stops on that gift.
        Assert.Contains( prizes[ 1 ][ "item" ], new[] { 1, 2, 3, 4 } );
        Assert.Equal( Name( prizes[ 1 ] ), Centre() );
    }

    [Fact]
    public void WithoutEnoughMoneyOnlyTheWarningPlays()
    {
        Start();
        // $4 is below the $5 box cost.
        scene.player._money = 4f;
        Do( "tap Top" );
        AssertOnlyTheWarning( "SpinRoulette", scene.roulette.notEnoughMoneyAnim );
        Assert.False( scene.roulette.faderOnSpin.activeSelf );
    }
}
