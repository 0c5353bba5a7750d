/*
 * Checks the first screen of a fresh profile: the default nickname, $100, and the shop's first
 * page of chests with a page count of two. The coming-soon chest appears only on the second page,
 * and its line starts with "12:" rather than a bracketed tap target.
 */
using Xunit;

public class LaunchTests : SceneTest
{
    [Fact]
    public void TheShopShowsTheChestsAndANewProfile()
    {
        Start();
        string screen = Play.Screen( scene );

        Assert.Contains( "== Shop ==", screen );
        Assert.Contains( "Nickname: Player", screen );
        Assert.Contains( "Money: $100", screen );
        Assert.Contains( "[11] treasure_11 | Ancient Chest | $40", screen );
        Assert.Contains( "[4] treasure_4 | Silver Chest | $6", screen );
        Assert.Contains( "Page: 1", screen );
        Assert.Contains( "PagesCount:  / 2", screen );
        Assert.DoesNotContain( "Mystery Chest", screen );

        screen = Do( "swipe Chests next" );
        Assert.Contains( "[1] treasure_1 | Wooden Chest | $2.5", screen );
        Assert.Contains( "12: treasure_12 | Mystery Chest | $99 | Coming soon", screen );
    }
}
