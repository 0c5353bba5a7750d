/*
 * Builds a bare scene with only the three catalogue components and has each one load its data. It
 * then checks one set, one item and one chest field by field, including the chest's four gift
 * lists, whose dictionaries are keyed by "item", "set" or "treasure". Each record pairs a rarity
 * string with an Entity.Rare value, and chest 12 must carry the coming-soon flag.
 */
using UnityEngine;
using Xunit;

public class CatalogueTests : SceneTest
{
    [Fact]
    public void TheLoadersReadTheThreeCataloguesFromStreamingAssets()
    {
        Engine.NewScene();
        Sets sets = new GameObject( "Sets" ).AddComponent< Sets >();
        Items items = new GameObject( "Items" ).AddComponent< Items >();
        Treasures treasures = new GameObject( "Treasures" ).AddComponent< Treasures >();

        // The lookups below assume all three loaders have already run.
        sets.LoadSets();
        items.LoadItems();
        treasures.LoadAllTreasures();

        Set set = sets.GetItem( 2 );
        Assert.Equal( ( 2, "Knight Set", "Rare", Entity.Rare.Rare, 15f, "set_2" ), ( set.id, set.name, set.rare, set.rare2, set.cost, set.image ) );
        Item item = items.GetItem( 6 );
        Assert.Equal( ( 6, "Hunter Bow", "Rare", Entity.Rare.Rare, 4.25f, "item_6", "weapon" ), ( item.id, item.name, item.rare, item.rare2, item.cost, item.image, item.slot ) );
        Treasure chest = treasures.GetTreasure( 4 );
        Assert.Equal( ( 4, "Silver Chest", "Rare", Entity.Rare.Rare, 6f, "treasure_4" ), ( chest.id, chest.name, chest.rare, chest.rare2, chest.cost, chest.image ) );
        // ConvertAll maps each regular gift to its "item" id, so this check also fixes their
        // order: 3, 5, 6.
        Assert.Equal( new[] { 3, 5, 6 }, chest.giftsRegular.ConvertAll( g => g[ "item" ] ) );
        Assert.Equal( 1, chest.giftsVeryRare[ 0 ][ "set" ] );
        Assert.Equal( 7, chest.giftsUltraRare[ 0 ][ "item" ] );
        Assert.Equal( 2, chest.giftsExtremelyRare[ 0 ][ "treasure" ] );
        Assert.True( treasures.GetTreasure( 12 ).comingSoon );
    }
}
