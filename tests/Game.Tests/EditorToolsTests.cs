/*
 * Exercises the editor-time helpers on a started scene: the shop page builder and its delete, the
 * catalogue print and clear helpers, the inventory pooler's reset and delete, the player's
 * inventory clear, and the Sample component that loads a level once its clip ends. Most checks
 * read child counts of the scroll views or the log that the scene writes to standard error.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The editor-time tools and the Sample component (jobs 19 and 20).
public class EditorToolsTests : SceneTest
{
    [Fact]
    public void TheShopBuilderAddsOnlyTheWantedPagesAndDeletesThem()
    {
        Start();
        Treasures treasures = scene.treasures;
        Transform view = treasures.treasuresScrollView.transform;
        // With no argument the builder logs its warning about the Scroll View's children and
        // leaves two pages; after the delete, an argument of 1 builds one page of eight chests.
        treasures.AddTreasuresOnScene();
        Assert.Contains( "Удали всех детей объекта Scroll View", log.ToString() );
        Assert.Equal( 2, view.childCount );

        treasures.DeleteTreasuresFromScene();
        Assert.Equal( 0, view.childCount );
        treasures.AddTreasuresOnScene( 1 );
        Assert.Equal( 1, view.childCount );
        Assert.Equal( 8, view.GetChild( 0 ).childCount );
    }

    [Fact]
    public void TheCataloguesPrintTheirFirstEntryAndEmpty()
    {
        Start();
        scene.items.AddItem();
        scene.sets.AddItem();
        // Dropping "\r" and trimming make the check independent of line endings; the last two
        // logged lines must both be "Null".
        Assert.EndsWith( "Null\nNull", log.ToString().Replace( "\r", "" ).Trim() );
        scene.sets.ClearSetsFromTextures();
        Assert.All( scene.sets.setsList, set => Assert.Null( set.image ) );
        scene.items.DeleteItems();
        scene.sets.DeleteItems();
        Assert.Empty( scene.items.itemsList );
        Assert.Empty( scene.sets.setsList );
    }

    [Fact]
    public void ThePoolerAndThePlayerClearTheInventoryObjects()
    {
        Start();
        Win( "item", 1 );
        Win( "item", 2 );
        InventoryItemsPooler pooler = scene.inventoryItemsPooler;
        pooler.TurnOffAllPulledObjects();
        Assert.All( pooler.pooledObjects, tile => Assert.False( tile.activeSelf ) );
        Assert.All( pooler.active, used => Assert.False( used ) );

        pooler.DeleteAllInventoryItemsGO();
        // After the delete the page list is empty, and each pooled tile compares equal to null
        // under Unity's rule for destroyed objects.
        Assert.Empty( pooler._pages );
        Assert.All( pooler.pooledObjects, tile => Assert.True( tile == null ) );

        // A second Start rebuilds the scene, so the player's clear is tested on fresh tiles;
        // winning item 2 afterwards shows the inventory still fills after a clear.
        Start();
        Win( "item", 1 );
        scene.player.ClearInventory();
        Assert.Empty( scene.player.inventory );
        Assert.Equal( 0, scene.player.inventoryItemsScrollView.transform.childCount );
        Win( "item", 2 );
        Assert.Contains( "[Leather Boots] item_2 | 1 | $0.75 | (#B0C3D9) | line_common | [OpenTreasure]", Panel( Do( "tap Inventory" ), "Inventory" ) );
    }

    [Fact]
    public void SampleLoadsItsLevelOnceItsClipHasPlayed()
    {
        Engine.NewScene();
        GameObject go = new GameObject( "Sample" );
        Sample sample = go.AddComponent< Sample >();
        sample.myAnimation = go.AddComponent< Animation >();
        Engine.Play();
        Engine.Step();
        Assert.True( sample.myAnimation.IsPlaying( "Название твоей анимации" ) );
        // The clip is still playing just before its length, so no level load is logged until the
        // 0.1 second step crosses its end.
        Engine.RunSeconds( AnimationClip.placeholderLength - 0.05f );
        Assert.DoesNotContain( "LoadLevel", log.ToString() );
        Engine.RunSeconds( 0.1f );
        Assert.Contains( "Application.LoadLevel: Название твоего уровня", log.ToString() );
    }
}
