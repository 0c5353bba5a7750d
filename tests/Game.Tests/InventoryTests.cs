/*
 * Drives the inventory panel through the text screen. Winning prizes adds stacked tiles, and
 * tapping a tile opens an info panel with sell-one and sell-all buttons. The sort buttons reorder
 * the tiles while a pointer animation plays. Each tile line reads as name, image, count, price,
 * colour, line sprite and an OpenTreasure button. After sells, the tests check that tile order
 * stays in step with player.inventory.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

// The inventory: tiles and their info, selling, sorting, opening a won chest (jobs 7 to 9).
public class InventoryTests : SceneTest
{
    /// <summary>
    /// Keeps only tile lines, which end with the OpenTreasure button, and cuts out the bracketed
    /// name; "[Wooden Sword] item_1 | ..." gives "Wooden Sword".
    /// </summary>
    private List< string > Tiles( string screen )
    {
        return Panel( screen, "Inventory" ).Where( l => l.EndsWith( "[OpenTreasure]" ) ).Select( l => l.Substring( 1, l.IndexOf( ']' ) - 1 ) ).ToList();
    }

    [Fact]
    public void TheInventoryShowsATilePerEntryAndItsInfo()
    {
        Start();
        Win( "item", 5 );
        Win( "item", 1 );
        // Item 5 won twice stacks into one tile with count 2, so three wins leave two tiles.
        Win( "item", 5 );
        List< string > inventory = Panel( Do( "tap Inventory" ), "Inventory" );
        Assert.Contains( "[Wooden Sword] item_1 | 1 | $0.50 | (#B0C3D9) | line_common | [OpenTreasure]", inventory );
        Assert.Contains( "[Silver Ring] item_5 | 2 | $3.50 | (#4B69FF) | line_rare | [OpenTreasure]", inventory );
        Assert.Equal( 2, Tiles( Do( "" ) ).Count );

        List< string > info = Panel( Do( "tap Silver Ring" ), "InventoryItemInfoPanel" );
        // The sell-all button shows the count times the unit price: 2 × $3.50 = $7.00.
        Assert.Equal( new[] { "Sprite: item_5", "Name: Silver Ring", "Rarity: Rare (#4B69FF)", "[SellItem] $3.50", "[SellAllItems] $7.00 (2)", "[Close]" }, info );
    }

    [Fact]
    public void SellingOneAllOfAnEntryOrEverythingPays()
    {
        Start();
        Win( "item", 5 );
        Win( "item", 5 );
        Win( "set", 1 );
        Win( "item", 1 );
        Do( "tap Inventory" );
        Do( "tap Silver Ring" );
        string screen = Do( "tap SellItem" );
        // Starting money of $100 plus one Silver Ring at $3.50 makes every money label read
        // $103.5.
        Assert.All( scene.player.moneyLabels, label => Assert.Equal( "$103.5", label.text ) );
        Assert.Contains( "[Silver Ring] item_5 | 1 | $3.50 | (#4B69FF) | line_rare | [OpenTreasure]", Panel( screen, "Inventory" ) );
        Assert.EndsWith( "AudioSource.Play: sell", log.ToString().Trim() );

        // Selling the last Silver Ring removes its tile and closes the info panel.
        screen = Do( "tap SellItem" );
        Assert.Equal( new[] { "Wooden Sword", "Traveler Set" }, Tiles( screen ) );
        Assert.DoesNotContain( "InventoryItemInfoPanel", screen );

        Do( "tap Traveler Set" );
        Assert.Equal( new[] { "Wooden Sword" }, Tiles( Do( "tap SellAllItems" ) ) );
        // After the second ring the money is $107, so selling Traveler Set pays $6 to reach $113;
        // SellAllInventory then adds Wooden Sword's $0.50 for $113.5.
        Assert.Equal( "$113", scene.player.shopMoneyLabel.text );

        Assert.Empty( Tiles( Do( "tap SellAllInventory" ) ) );
        Assert.Empty( scene.player.inventory );
        Assert.Equal( "$113.5", scene.player.settingsMoneyLabel.text );
    }

    [Fact]
    public void SellingTheLastOfAnEntryKeepsTheOtherTilesInStep()
    {
        Start();
        Win( "item", 1 );
        Win( "item", 3 );
        Win( "item", 5 );
        Win( "item", 7 );
        Do( "tap Inventory" );
        Do( "tap Iron Helmet" );
        string screen = Do( "tap SellItem" );
        // Selling Iron Helmet, the second of four tiles, must shift the later tiles down so that
        // Mystic Staff's tile and info still match its entry.
        Assert.Equal( new[] { "Wooden Sword", "Silver Ring", "Mystic Staff" }, Tiles( screen ) );
        Assert.Equal( Tiles( screen ), scene.player.inventory.Select( e => e.name ) );
        Assert.Contains( "[Mystic Staff] item_7 | 1 | $8.00 | (#8847FF) | line_mythical | [OpenTreasure]", Panel( screen, "Inventory" ) );
        Assert.Contains( "Name: Mystic Staff", Panel( Do( "tap Mystic Staff" ), "InventoryItemInfoPanel" ) );
    }

    [Fact]
    public void TheSortsReorderTheTilesWithThePointersAnimation()
    {
        Start();
        Win( "item", 7 );
        Win( "item", 2 );
        Win( "set", 2 );
        Win( "item", 6 );
        Do( "tap Inventory" );

        TapOnly( "SortByHighCost" );
        Assert.True( scene.player.sortPointerAnim.IsPlaying( "LC-HC" ) );
        // Dearest first: Knight Set $15, Mystic Staff $8, Hunter Bow $4.25, Leather Boots $0.75.
        Assert.Equal( new[] { "Knight Set", "Mystic Staff", "Hunter Bow", "Leather Boots" }, Tiles( Do( "" ) ) );

        // By rarity, the rarer entry comes after; equal rarities go by cost.
        TapOnly( "SortByRare" );
        Assert.True( scene.player.sortPointerAnim.IsPlaying( "HC-Rare" ) );
        Assert.Equal( new[] { "Leather Boots", "Hunter Bow", "Knight Set", "Mystic Staff" }, Tiles( Do( "" ) ) );
        // A second tap on the sort already in use starts no pointer animation.
        TapOnly( "SortByRare" );
        Assert.False( scene.player.sortPointerAnim.isPlaying );

        TapOnly( "SortByLowCost" );
        Assert.True( scene.player.sortPointerAnim.IsPlaying( "Rare-LC" ) );
        // Cheapest first: $0.75, $4.25, $8, $15.
        Assert.Equal( new[] { "Leather Boots", "Hunter Bow", "Mystic Staff", "Knight Set" }, Tiles( Do( "" ) ) );

        // Typing Name into SortLabel and then tapping Sort orders the tiles alphabetically.
        Do( "type SortLabel Name" );
        Assert.Equal( new[] { "Hunter Bow", "Knight Set", "Leather Boots", "Mystic Staff" }, Tiles( Do( "tap Sort" ) ) );
    }

    [Fact]
    public void AWonChestsTileOpensItsContents()
    {
        Start();
        Win( "treasure", 2 );
        Do( "tap Inventory" );
        // The path "Iron Chest/OpenTreasure" targets the OpenTreasure button inside that chest's
        // tile.
        List< string > chest = Panel( Do( "tap Iron Chest/OpenTreasure" ), "TreasureOpener" );
        Assert.Contains( "TreasureName: Iron Chest", chest );
        Assert.Contains( "[Silver Ring] item_5 | Very Rare", chest );
    }
}
