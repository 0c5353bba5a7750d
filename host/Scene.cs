// The start's scene: stands in for the Unity scene and its prefabs, built in code in the plainest
// form the scripts need. There is no art: sprite, atlas and clip names are placeholders.
using System.Collections.Generic;
using UnityEngine;

public class Scene
{
    /// <summary>
    /// root is the top of everything Play walks; prefabs is an inactive holder, so templates under
    /// it are never printed or found.
    /// </summary>
    public GameObject root, prefabs;
    public GameController gameController;
    public Player player;
    public Items items;
    public Sets sets;
    public Treasures treasures;
    public TreasureOpener treasureOpener;
    public Roulette roulette;
    public GiftsPooler giftsPooler;
    public InventoryItemsPooler inventoryItemsPooler;
    public MyUnityAds myUnityAds;
    public TreasureSimulatorIAB billing;
    public TargetFrameRate targetFrameRate;
    /// <summary>
    /// Filled by SubPanel in creation order; Play.Find searches the active ones before the root.
    /// </summary>
    public readonly List< UIPanel > subPanels = new List< UIPanel >();

    // Builds the scene in edit mode, runs the editor-time builders whose results a Unity scene
    // stores, then plays it: the first frame runs the Starts, and the theme begins.
    public static Scene Build()
    {
        Engine.NewScene();
        Scene s = new Scene();
        // The loaders below are methods on components that Create makes and stores in these
        // fields, so Create must run first or the fields are still null.
        s.Create();
        s.sets.LoadSets();
        s.items.LoadItems();
        s.treasures.LoadAllTreasures();
        s.treasures.AddTreasuresOnScene();
        s.roulette.LoadRouletteDrop();
        // Both poolers are filled before Play, so their pooled objects already exist when the
        // first frame runs.
        s.giftsPooler.FullFillPooledObjects();
        s.inventoryItemsPooler.FullFillPooledObjects();
        Engine.Play();
        Engine.Step();
        s.gameController.PlayMainTheme();
        return s;
    }

    #region Helpers

    /// <summary>
    /// SetParent with false keeps the new object's default local position instead of adjusting it
    /// for the parent. An object made inactive here, or placed under an inactive parent, is skipped
    /// by Find and Screen.
    /// </summary>
    private static GameObject Go( string name, GameObject parent, bool active = true )
    {
        GameObject go = new GameObject( name );
        if ( parent != null )
            go.transform.SetParent( parent.transform, false );
        if ( !active )
            go.SetActive( false );
        return go;
    }

    private static T Add< T >( GameObject go ) where T : Component, new()
    {
        return go.AddComponent< T >();
    }

    /// <summary>
    /// With the default empty text the label prints nothing until a script sets it.
    /// </summary>
    private static UILabel Label( GameObject parent, string name, string text = "" )
    {
        UILabel label = Add< UILabel >( Go( name, parent ) );
        label.text = text;
        return label;
    }

    private static UISprite Sprite( GameObject parent, string name, string spriteName = "" )
    {
        UISprite sprite = Add< UISprite >( Go( name, parent ) );
        sprite.spriteName = spriteName;
        return sprite;
    }

    /// <summary>
    /// field names a member of obj whose value is passed, as "color" in ColourChoices; with the
    /// empty default obj itself is passed, so P(null) passes null.
    /// </summary>
    private static EventDelegate.Parameter P( Object obj, string field = "" )
    {
        return new EventDelegate.Parameter { obj = obj, field = field };
    }

    private static UIButton Button( GameObject go, MonoBehaviour target, string method, params EventDelegate.Parameter[] parameters )
    {
        // Reuses a UIButton already on the object, so a second call appends another delegate to
        // the same onClick list; the sell buttons use this to also play the sell sound.
        UIButton button = go.GetComponent< UIButton >() ?? Add< UIButton >( go );
        button.onClick.Add( new EventDelegate( target, method, parameters ) );
        return button;
    }

    private static UIButton Button( GameObject parent, string name, MonoBehaviour target, string method, params EventDelegate.Parameter[] parameters )
    {
        return Button( Go( name, parent ), target, method, parameters );
    }

    private static UIPanel Panel( GameObject parent, string name, bool active )
    {
        // Every panel gets an Animation, which the accept panels later read with GetComponent for
        // acceptItemsAnim; the UIPanel is what makes Screen print the panel.
        GameObject go = Go( name, parent, active );
        Add< Animation >( go );
        return Add< UIPanel >( go );
    }

    private static Animation Animated( GameObject go )
    {
        // Returns the Animation, which callers keep in their animation fields; the AnimatedAlpha
        // sits beside it on the same object.
        Add< AnimatedAlpha >( go );
        return Add< Animation >( go );
    }

    private static Color Rgb( int r, int g, int b )
    {
        // Converts 0–255 channels to Unity's 0–1 range: Rgb(230, 57, 70) gives about (0.902,
        // 0.224, 0.275).
        return new Color( r / 255f, g / 255f, b / 255f );
    }

    private static List< UIAtlas > Atlases( GameObject holder, string name, int count )
    {
        List< UIAtlas > list = new List< UIAtlas >();
        // Names are numbered from 0, so a count of two gives AvatarsAtlas_0 and AvatarsAtlas_1.
        for ( int i = 0; i < count; i++ )
            list.Add( Add< UIAtlas >( Go( name + i, holder ) ) );
        return list;
    }

    private UIPanel SubPanel( string name )
    {
        // Each sub panel is a direct child of the root and starts inactive, so it is printed and
        // searched only once a script activates it.
        UIPanel panel = Panel( root, name, false );
        subPanels.Add( panel );
        return panel;
    }

    // The colour swatches of a profile sub panel; each passes its sprite's colour to method.
    private void ColourChoices( GameObject panel, string method )
    {
        // names is read by index in the colour loop, so it needs at least as many entries as
        // colours.
        string[] names = { "White", "Red", "Green", "Blue", "Gold" };
        Color[] colours = { Rgb( 255, 255, 255 ), Rgb( 230, 57, 70 ), Rgb( 42, 157, 143 ), Rgb( 69, 123, 157 ), Rgb( 233, 196, 106 ) };
        for ( int i = 0; i < colours.Length; i++ )
        {
            // The object is named after the method and the colour, such as "ChangeAvatarGlow Red",
            // which is the NAME a tap command uses; the sprite name "colour" is not empty, so even
            // the white swatch prints.
            UISprite choice = Sprite( panel, method + " " + names[ i ], "colour" );
            choice.color = colours[ i ];
            Button( choice.gameObject, player, method, P( choice, "color" ) );
        }
    }

    private void Close( UIPanel panel )
    {
        // Adds a child button named Close that calls SetSubstateByGoName with a null argument.
        Button( panel.gameObject, "Close", gameController, "SetSubstateByGoName", P( null ) );
    }

    #endregion

    private void Create()
    {
        // The root has no parent, so every path built by Play.PathOf starts with "UI Root".
        root = Go( "UI Root", null );
        // The holders made inactive here hide everything under them from Find and Screen: atlases,
        // rare sprites, prefabs and the inventory pool.
        GameObject atlases = Go( "Atlases", root, false );
        GameObject rareSprites = Go( "RareSprites", root, false );
        prefabs = Go( "Prefabs", root, false );
        GameObject inventoryPool = Go( "InventoryPool", root, false );

        // The chained assignments keep short local aliases for the components wired most often
        // below.
        GameController gc = gameController = Add< GameController >( Go( "GameController", root ) );
        Player pl = player = Add< Player >( Go( "Player", root ) );
        items = Add< Items >( Go( "Items", root ) );
        sets = Add< Sets >( Go( "Sets", root ) );
        treasures = Add< Treasures >( Go( "Treasures", root ) );
        giftsPooler = Add< GiftsPooler >( Go( "GiftsPooler", root ) );
        inventoryItemsPooler = Add< InventoryItemsPooler >( Go( "InventoryItemsPooler", root ) );
        MyUnityAds ads = myUnityAds = Add< MyUnityAds >( Go( "MyUnityAds", root ) );
        billing = Add< TreasureSimulatorIAB >( Go( "Billing", root ) );
        targetFrameRate = Add< TargetFrameRate >( Go( "TargetFrameRate", root ) );
        Roulette ro = roulette = Add< Roulette >( Go( "RouletteController", root ) );
        gc.soundSource = Add< AudioSource >( Go( "SoundSource", root ) );
        gc.musicSource = Add< AudioSource >( Go( "MusicSource", root ) );
        // Background is an active root child without a UIPanel, so Screen never prints it.
        UISprite background = Sprite( root, "Background", "background" );

        // Main panels, named as SetPanel and WaitForMainPanelAnimation compare them.
        UIPanel shop = gc.shop = Panel( root, "Shop", true );
        // Only Shop and Menu start active; the other main panels wait for a script to open them.
        // Screen prints panels in this creation order.
        UIPanel opener = gc.treasureOpener = Panel( root, "TreasureOpener", false );
        // The TreasureOpener component shares the chest panel's object, so it is active only while
        // that panel is.
        TreasureOpener to = treasureOpener = Add< TreasureOpener >( opener.gameObject );
        UIPanel inventory = gc.inventory = Panel( root, "Inventory", false );
        UIPanel top = gc.top = Panel( root, "Roulette", false );
        UIPanel profile = gc.profile = Panel( root, "Profile", false );
        gc.loadingScreen = Panel( root, "LoadingScreen", false );
        UIPanel donate = gc.donate = Panel( root, "Donate", false );
        UIPanel menu = gc.menu = Panel( root, "Menu", true );

        // Sub panels.
        UIPanel accept = gc.acceptItemsPanel = SubPanel( "AcceptItemsPanel" );
        // Sub panels are created after Menu, so an open one is printed after all the main panels.
        UIPanel nicknamePanel = gc.changeNicknamePanel = SubPanel( "ChangeNicknamePanel" );
        UIPanel glowPanel = gc.changeAvatarGlowColorPanel = SubPanel( "ChangeAvatarGlowColorPanel" );
        UIPanel avatarPanel = gc.changeAvatarPanel = SubPanel( "ChangeAvatarPanel" );
        UIPanel backgroundPanel = gc.backgroudColorPanel = SubPanel( "BackgroundColorPanel" );
        UIPanel inventoryInfo = gc.invetoryItemInfoPanel = SubPanel( "InventoryItemInfoPanel" );
        UIPanel itemInfo = gc.itemInfoPanel = SubPanel( "ItemInfoPanel" );
        UIPanel acceptRoulette = gc.acceptItemsInRoulettePanel = SubPanel( "AcceptItemsInRoulettePanel" );
        UIPanel dotaInfo = gc.showInfoAboutDotaPanel = SubPanel( "ShowInfoAboutDotaPanel" );
        UIPanel noInternet = gc.noInternetConnectionAdvPanel = SubPanel( "NoInternetConnectionAdvPanel" );
        UIPanel rateUs = gc.rateUsPanel = SubPanel( "RateUsPanel" );
        UIPanel language = gc.changeLanguage = SubPanel( "ChangeLanguagePanel" );

        // GameController settings: the rarity colours and sprites, sounds, rate-us wait.
        gc.commonColor = Rgb( 176, 195, 217 );
        gc.uncommonColor = Rgb( 94, 152, 217 );
        gc.rareColor = Rgb( 75, 105, 255 );
        gc.mythicalColor = Rgb( 136, 71, 255 );
        gc.legendaryColor = Rgb( 211, 44, 230 );
        gc.ancientColor = Rgb( 235, 75, 75 );
        gc.immortalColor = Rgb( 228, 174, 51 );
        gc.arcanaColor = Rgb( 173, 229, 92 );
        // The rarity names index all three arrays in the same order, 0 for common through 7 for
        // arcana; the loop bound 8 matches their length.
        string[] rarities = { "common", "uncommon", "rare", "mythical", "legendary", "ancient", "immortal", "arcana" };
        UISprite[] rays = new UISprite[ 8 ], lines = new UISprite[ 8 ];
        AudioClip[] clips = new AudioClip[ 8 ];
        for ( int i = 0; i < 8; i++ )
        {
            // These sprites sit under the inactive RareSprites holder, so they are never printed.
            rays[ i ] = Sprite( rareSprites, "Rays " + rarities[ i ], "rays_" + rarities[ i ] );
            lines[ i ] = Sprite( rareSprites, "Line " + rarities[ i ], "line_" + rarities[ i ] );
            clips[ i ] = new AudioClip { name = rarities[ i ] };
        }
        gc.commonSprite = rays[ 0 ]; gc.uncommonSprite = rays[ 1 ]; gc.rareSprite = rays[ 2 ]; gc.mythicalSprite = rays[ 3 ];
        gc.legendarySprite = rays[ 4 ]; gc.ancientSprite = rays[ 5 ]; gc.immortalSprite = rays[ 6 ]; gc.arcanaSprite = rays[ 7 ];
        gc.commonSpriteLine = lines[ 0 ]; gc.uncommonSpriteLine = lines[ 1 ]; gc.rareSpriteLine = lines[ 2 ]; gc.mythicalSpriteLine = lines[ 3 ];
        gc.legendarySpriteLine = lines[ 4 ]; gc.ancientSpriteLine = lines[ 5 ]; gc.immortalSpriteLine = lines[ 6 ]; gc.arcanaSpriteLine = lines[ 7 ];
        gc.commonAudio = clips[ 0 ]; gc.uncommonAudio = clips[ 1 ]; gc.rareAudio = clips[ 2 ]; gc.mythicalAudio = clips[ 3 ];
        gc.legendaryAudio = clips[ 4 ]; gc.ancientAudio = clips[ 5 ]; gc.immortalAudio = clips[ 6 ]; gc.arcanaAudio = clips[ 7 ];
        gc.rouletteAudio = new AudioClip { name = "roulette" };
        gc.mainThemeAudio = new AudioClip { name = "main theme" };
        gc.sellAudio = new AudioClip { name = "sell" };
        gc.minutesToShowRateUsTable = 3;

        // Catalogues, with blank placeholder atlases.
        items.atlases = Atlases( atlases, "ItemsAtlas_", 1 );
        sets.atlases = Atlases( atlases, "SetsAtlas_", 1 );
        treasures.atlases = Atlases( atlases, "TreasuresAtlas_", 1 );
        pl.avatarAtlases = Atlases( atlases, "AvatarsAtlas_", 2 );
        treasures.treasureOpener = to;
        treasures.treasureVersion = Treasures.TreasureVisualization.TreasureV2;

        // Prefabs. The shop chest tile: child 0 holds the name and price labels, child 1 is the
        // coming-soon mark.
        GameObject tile = Go( "TreasureV2", prefabs );
        Add< UISprite >( tile );
        // Tapping a shop tile calls LoadTreasureInfo with the tile itself as the argument.
        Button( tile, to, "LoadTreasureInfo", P( tile ) );
        // Labels is created before ComingSoon, which makes them children 0 and 1 as stated above;
        // adding a child ahead of them would shift both.
        GameObject tileLabels = Go( "Labels", tile );
        Label( tileLabels, "Name" );
        Label( tileLabels, "Price" );
        // ComingSoon starts inactive, so its Mark label shows only once a script turns it on.
        Label( Go( "ComingSoon", tile, false ), "Mark", "Coming soon" );
        treasures.treasureV2Prefab = tile;
        // The assignment inside the call stores the page template and adds its UIGrid in one step.
        Add< UIGrid >( treasures.pagePrefab = Go( "Page", prefabs ) );

        // The inventory tile: 0 count, 1 name, 2 price, 3 rarity, 4 line; 5 opens a won chest.
        GameObject item = Go( "InventoryItem", prefabs );
        Add< UISprite >( item );
        // The order of these calls fixes the child indices 0 to 5 listed above; moving or
        // inserting a child here shifts them.
        Label( item, "Count" );
        Label( item, "Name" );
        Label( item, "Price" );
        Sprite( item, "Rarity" );
        Sprite( item, "Line" );
        // OpenTreasure is child 5 and passes the whole tile to the player's OpenTreasure.
        Button( item, "OpenTreasure", pl, "OpenTreasure", P( item ) );
        GameObject inventoryPage = Go( "InventoryPage", prefabs );
        Add< UIGrid >( inventoryPage );

        // The gift in the chest panel: child 0 is its picture.
        GameObject gift = Go( "Gift", prefabs );
        // The gift's picture is its child 0 and gets an Animation and an AnimatedAlpha through
        // Animated.
        GameObject giftSprite = Go( "Sprite", gift );
        Add< UISprite >( giftSprite );
        Animated( giftSprite );

        // The roulette gifts; the small one holds its "1 / N" label at child 1 of its picture.
        GameObject rouletteGift = Go( "RouletteGift", prefabs );
        Add< UIRouletteGift >( rouletteGift );
        Sprite( rouletteGift, "Sprite" );
        GameObject smallGift = Go( "RouletteSmallGift", prefabs );
        Add< UIRouletteGift >( smallGift );
        GameObject smallSprite = Sprite( smallGift, "Sprite" ).gameObject;
        // Frame is created before Chance, which puts the label at child 1 of the picture as stated
        // above.
        Sprite( smallSprite, "Frame", "frame" );
        Label( smallSprite, "Chance" );
        ro.rouletteGiftPrefab = rouletteGift;
        ro.rouletteSmallGiftPrefab = smallGift;

        // The background sprite sits behind every panel.
        pl.backgroundColorSprite = background;

        // Shop.
        GameObject sh = shop.gameObject;
        pl.shopNicknameLabel = Label( sh, "Nickname" );
        pl.shopMoneyLabel = Label( sh, "Money" );
        pl.shopAvatar = Sprite( sh, "Avatar" );
        pl.shopAvatarGlow = Sprite( sh, "AvatarGlow", "avatar_glow" );
        // The ad offer is a label that also takes a tap, so the screen prints it in brackets with
        // its text on one line.
        UILabel watch = ads.watchVideoAndGetMoneyLabel = Label( sh, "ShowRewardedAds", "Watch a video: +$25" );
        Button( watch.gameObject, ads, "ShowRewardedAds" );
        ads.nextIn = Label( sh, "NextIn", "Next video in" );
        ads.timing = Label( ads.nextIn.gameObject, "Timing" );
        // NextIn is hidden after its Timing child is added, which hides both until a script shows
        // the countdown.
        ads.nextIn.gameObject.SetActive( false );
        GameObject sort = Button( sh, "ChangeSortInShop", gc, "ChangeSortInShop" ).gameObject;
        Label( sort, "Text", "Sort by price" );
        gc.curSortSpriteAnim = Add< Animation >( Sprite( sort, "Indicator", "sort_indicator" ).gameObject );
        // Chests carries both the scroll view and the UICenterOnChild, so it is the paged view
        // that "swipe Chests next" turns.
        GameObject chests = Go( "Chests", sh );
        treasures.treasuresScrollView = Add< UIScrollView >( chests );
        gc.centerOnShopChild = Add< UICenterOnChild >( chests );
        gc.curPageLabel = Label( sh, "Page", "1" );
        gc.pagesCountLabel = Label( sh, "PagesCount" );

        // Menu: the tabs and the highlight under them.
        GameObject mn = menu.gameObject;
        // The tab buttons share their names with panels; a tap command still reaches the button
        // because a panel is not Tappable.
        gc.shopButton = Button( mn, "Shop", gc, "Shop" );
        gc.inventoryButton = Button( mn, "Inventory", gc, "Inventory" );
        gc.topButton = Button( mn, "Top", gc, "Top" );
        Button( mn, "Profile", gc, "Profile" );
        Button( mn, "Donate", gc, "Donate" );
        // Shop sits at x -300 and Top at 300, and the CurrentWindow highlight starts at -300 under
        // the Shop tab, matching the panel open at start.
        gc.shopButton.transform.localPosition = new Vector3( -300f, 0f, 0f );
        gc.topButton.transform.localPosition = new Vector3( 300f, 0f, 0f );
        gc.currentWindowSprite = Sprite( mn, "CurrentWindow", "highlight" ).transform;
        gc.currentWindowSprite.localPosition = new Vector3( -300f, 0f, 0f );

        // Chest panel.
        GameObject op = opener.gameObject;
        to.myUnityAds = ads;
        to.treasureNameLabel = Label( op, "TreasureName" );
        to.treasureImage = Sprite( op, "TreasureImage" );
        to.noRandomRewards = Label( op, "NoRandomRewards", "No random rewards" );
        GameObject giftsView = Go( "Gifts", op );
        to.scrollView = Add< UIScrollView >( giftsView );
        // The scroll bar is a sibling of the Gifts view under the panel, not inside it.
        to.scrollView.verticalScrollBar = Add< UIScrollBar >( Go( "ScrollBar", op ) );
        // Grid under Gifts is also where the gifts pooler is told to put its pooled gifts, near
        // the end of Create.
        to.grid = Add< UIGrid >( Go( "Grid", giftsView ) );
        GameObject rareView = Go( "RareGifts", op );
        to.giftsRare = Add< UIScrollView >( rareView );
        to._centerOnChild = Add< UICenterOnChild >( rareView );
        // Two pages of two slots make Rare0 to Rare3, numbered page * 2 + slot, so page 1 slot 1
        // is Rare3; slots go into rare and pages into rarePages in that order.
        for ( int page = 0; page < 2; page++ )
        {
            GameObject rarePage = Go( "RarePage" + page, rareView );
            Add< UIGrid >( rarePage );
            to.rarePages.Add( rarePage );
            for ( int slot = 0; slot < 2; slot++ )
            {
                GameObject rare = Go( "Rare" + ( page * 2 + slot ), rarePage );
                GameObject picture = Go( "Sprite", rare );
                Add< UISprite >( picture );
                Animated( picture );
                Label( picture, "Rare" );
                // Each rare picture is tappable and passes itself to ShowItemInfo; its Rare label
                // is a child of the picture, so it prints on the picture's line.
                Button( picture, to, "ShowItemInfo", P( picture ) );
                to.rare.Add( rare );
            }
        }
        // Both arrows start hidden and call MoveLeft and MoveRight once a script shows them.
        to.leftArrow = Sprite( op, "MoveLeft", "arrow_left" );
        Button( to.leftArrow.gameObject, to, "MoveLeft" );
        to.leftArrow.gameObject.SetActive( false );
        to.rightArrow = Sprite( op, "MoveRight", "arrow_right" );
        Button( to.rightArrow.gameObject, to, "MoveRight" );
        to.rightArrow.gameObject.SetActive( false );
        GameObject open = Button( op, "OpenTreasure", to, "OpenTreasure" ).gameObject;
        Label( open, "Text", "Open" );
        to.notEnoughMoneyAnim = Add< Animation >( open );
        to.chanceOfVeryRare = 0.05f;
        to.chanceOfUltraRare = 0.02f;
        to.chanceOfExtreamelyRare = 0.005f;

        // Gift info.
        to.itemInfoSprite = Sprite( itemInfo.gameObject, "Sprite" );
        to.itemInfoNameLabel = Label( itemInfo.gameObject, "Name" );
        to.itemInfoRareLabel = Label( itemInfo.gameObject, "Rarity" );
        to.itemInfoCostLabel = Label( itemInfo.gameObject, "Cost" );
        Close( itemInfo );

        // The accept panels of the chest and of the roulette: one prize per tap.
        GameObject ac = accept.gameObject;
        // This overload makes a child button named AnimateAcceptItemsShow on the panel; each tap
        // calls the opener's method of that name, one prize per tap.
        Button( ac, "AnimateAcceptItemsShow", to, "AnimateAcceptItemsShow" );
        // Reads the Animation that Panel put on every panel object.
        to.acceptItemsAnim = ac.GetComponent< Animation >();
        to.raritySprite = Sprite( ac, "RaritySprite" );
        // The chest opener keeps no handle on the rarity and prize Animations; only those of the
        // slide-down sprite and the labels are stored.
        Animated( to.raritySprite.gameObject );
        to.prizeSprite = Sprite( ac, "PrizeSprite" );
        Animated( to.prizeSprite.gameObject );
        to.slideDown = Sprite( ac, "SlideDown" );
        to.slideDownAnim = Animated( to.slideDown.gameObject );
        GameObject labels = Go( "Labels", ac );
        to.labelsGO = Animated( labels );
        to.nameLabel = Label( labels, "Name" );
        to.rarityLabel = Label( labels, "Rarity" );

        GameObject acr = acceptRoulette.gameObject;
        // Same layout as the chest's accept panel, wired to the roulette instead, which also
        // stores the rarity and prize Animations.
        Button( acr, "AnimateAcceptItemsShow", ro, "AnimateAcceptItemsShow" );
        ro.acceptItemsAnim = acr.GetComponent< Animation >();
        ro.raritySprite = Sprite( acr, "RaritySprite" );
        ro.raritySpriteAnim = Animated( ro.raritySprite.gameObject );
        ro.prizeSprite = Sprite( acr, "PrizeSprite" );
        ro.prizeSpriteAnim = Animated( ro.prizeSprite.gameObject );
        ro.slideDown = Sprite( acr, "SlideDown" );
        ro.slideDownAnim = Animated( ro.slideDown.gameObject );
        GameObject rouletteLabels = Go( "Labels", acr );
        ro.labelsGO = Animated( rouletteLabels );
        ro.nameLabel = Label( rouletteLabels, "Name" );
        ro.rarityLabel = Label( rouletteLabels, "Rarity" );

        // Inventory.
        GameObject inv = inventory.gameObject;
        pl.inventoryMoneyLabel = Label( inv, "Money" );
        GameObject itemsView = Go( "Items", inv );
        // One UIScrollView serves both the player and the pooler, and one UICenterOnChild both the
        // controller and the pooler, which makes Items the inventory's paged view.
        pl.inventoryItemsScrollView = inventoryItemsPooler.inventoryItemsScrollView = Add< UIScrollView >( itemsView );
        gc.centerOnChild = inventoryItemsPooler.inventoryItemsCenterOnChild = Add< UICenterOnChild >( itemsView );
        pl.sortPointerAnim = Add< Animation >( Sprite( inv, "SortPointer", "pointer" ).gameObject );
        Button( inv, "SortByLowCost", pl, "SortByLowCost" );
        Button( inv, "SortByHighCost", pl, "SortByHighCost" );
        Button( inv, "SortByRare", pl, "SortByRare" );
        pl.sortinLabel = Label( inv, "SortLabel", "Low cost" );
        Button( inv, "Sort", pl, "Sort" );
        // The inner call makes the SellAllInventory button and the outer one appends PlaySellSound
        // to it, so one tap runs both.
        Button( Button( inv, "SellAllInventory", pl, "SellAllInventory" ).gameObject, gc, "PlaySellSound" );
        // The pooler gets the inventory tile as its template, the inactive InventoryPool as parent
        // and the inventory page as its page template.
        inventoryItemsPooler.pooledObjectsType = item;
        inventoryItemsPooler.parent = inventoryPool;
        inventoryItemsPooler.inventoryPagePrefab = inventoryPage;
        inventoryItemsPooler.pooledAmount = 30;
        inventoryItemsPooler.itemsOnOnePage = 15;

        // Inventory item info.
        GameObject ii = inventoryInfo.gameObject;
        pl.inventoryItemInfoSprite = Sprite( ii, "Sprite" );
        pl.inventoryItemInfoName = Label( ii, "Name" );
        pl.inventoryItemInfoRare = Label( ii, "Rarity" );
        // Each sell button also gets PlaySellSound; its Price or Total label is a child of the
        // button, so it prints on the button's line.
        GameObject sell = Button( ii, "SellItem", pl, "SellItem" ).gameObject;
        Button( sell, gc, "PlaySellSound" );
        pl.inventoryItemInfoSell = Label( sell, "Price" );
        GameObject sellAll = Button( ii, "SellAllItems", pl, "SellAllItems" ).gameObject;
        Button( sellAll, gc, "PlaySellSound" );
        pl.inventoryItemInfoSellAll = Label( sellAll, "Total" );
        Close( inventoryInfo );

        // Roulette, under the Top panel.
        GameObject tp = top.gameObject;
        ro.rouletteRewardName = Label( tp, "BoxName" );
        ro.rouletteSprite = Sprite( tp, "BoxSprite" );
        ro.rouletteCost = Label( tp, "BoxCost" );
        GameObject spin = Button( tp, "SpinRoulette", ro, "SpinRoulette" ).gameObject;
        ro.buyAndOpenButtonLabel = Label( spin, "Text", "Buy and spin" );
        ro.notEnoughMoneyAnim = Add< Animation >( spin );
        // RandomRewards gets a grid, while Strip and Distance are bare objects handed to the
        // roulette.
        ro.randomRewardsGO = Go( "RandomRewards", tp );
        Add< UIGrid >( ro.randomRewardsGO );
        ro.regularGiftsGO = Go( "Strip", tp );
        ro.voidObjForDistance = Go( "Distance", tp );
        // The fader starts hidden together with its "Spinning..." text.
        ro.faderOnSpin = Go( "Fader", tp, false );
        Label( ro.faderOnSpin, "Text", "Spinning..." );
        ro._screenWidth = 200f;
        ro.rouletteSpeed = 2400f;

        // Profile.
        GameObject pr = profile.gameObject;
        pl.profileNicknameLabel = Label( pr, "Nickname" );
        pl.settingsMoneyLabel = Label( pr, "Money" );
        pl.profileAvatar = Sprite( pr, "Avatar" );
        pl.profileAvatarGlow = Sprite( pr, "AvatarGlow", "avatar_glow" );
        // Each of these six objects passes itself to SetSubstateByGoName; each name is its sub
        // panel's name without "Panel", as in ChangeNickname and ChangeNicknamePanel.
        foreach ( string opens in new[] { "ChangeNickname", "ChangeAvatarGlowColor", "ChangeAvatar", "BackgroundColor", "ShowInfoAboutDota", "ChangeLanguage" } )
        {
            GameObject go = Go( opens, pr );
            Button( go, gc, "SetSubstateByGoName", P( go ) );
        }
        // FindChild looks up objects created by the loop just above, so these lines must stay
        // after it.
        pl.backgroundColorIcon = Sprite( pr.transform.FindChild( "BackgroundColor" ).gameObject, "Icon", "background_icon" );
        pl.languageSprite = Sprite( pr.transform.FindChild( "ChangeLanguage" ).gameObject, "Flag" );
        // Each toggle is a Toggle sprite under its tappable button, and the controller keeps that
        // sprite's Animation.
        gc.soundToggle = Add< Animation >( Sprite( Button( pr, "TurnOnOffSound", gc, "TurnOnOffSound" ).gameObject, "Toggle", "toggle" ).gameObject );
        gc.musicToggle = Add< Animation >( Sprite( Button( pr, "TurnOnOffMusic", gc, "TurnOnOffMusic" ).gameObject, "Toggle", "toggle" ).gameObject );
        Button( pr, "KappaPride", gc, "KappaPride" );
        // The picture and its caption start inactive under Profile.
        gc.kappaPride = Go( "KappaPridePicture", pr, false );
        Add< UISprite >( gc.kappaPride ).spriteName = "kappa_pride";
        Label( gc.kappaPride, "Caption", "Kappa Pride" );

        GameObject np = nicknamePanel.gameObject;
        // The nickname field is a UIInput, so "type NicknameInput NAME" sets its value.
        pl.nicknameChangeInput = Add< UIInput >( Go( "NicknameInput", np ) );
        Button( np, "ChangeNickName", pl, "ChangeNickName" );
        Close( nicknamePanel );

        GameObject ap = avatarPanel.gameObject;
        pl.changeAvatar = Sprite( ap, "Avatar" );
        pl.changeAvatarAvatarGlow = Sprite( ap, "AvatarGlow", "avatar_glow" );
        // Each choice is named "ChangeAvatar " plus its sprite name and passes its own sprite to
        // ChangeAvatar.
        foreach ( string avatar in new[] { "avatar_1", "avatar_2", "avatar_31" } )
        {
            UISprite choice = Sprite( ap, "ChangeAvatar " + avatar, avatar );
            Button( choice.gameObject, pl, "ChangeAvatar", P( choice ) );
        }
        Close( avatarPanel );

        GameObject gp = glowPanel.gameObject;
        pl.changeAvatarGlowAvatar = Sprite( gp, "Avatar" );
        pl.changeAvatarGlow = Sprite( gp, "AvatarGlow", "avatar_glow" );
        pl.changeAvatarGlowIcon = Sprite( gp, "Icon", "glow_icon" );
        // Five swatches, such as "ChangeAvatarGlow Gold", each pass their colour to
        // ChangeAvatarGlow.
        ColourChoices( gp, "ChangeAvatarGlow" );
        Close( glowPanel );

        GameObject bp = backgroundPanel.gameObject;
        pl.backgroundColorOnBackgroundPanel = Sprite( bp, "Background", "background" );
        pl.changeBackgroundAvatarGlow = Sprite( bp, "AvatarGlow", "avatar_glow" );
        // The same five swatches call ChangeBackgroundColor, named such as "ChangeBackgroundColor
        // Blue".
        ColourChoices( bp, "ChangeBackgroundColor" );
        Close( backgroundPanel );

        GameObject lp = language.gameObject;
        // Rus and Eng each pass their own object to SetLanguage.
        foreach ( string lang in new[] { "Rus", "Eng" } )
        {
            GameObject go = Go( lang, lp );
            Button( go, pl, "SetLanguage", P( go ) );
        }
        Close( language );

        // The text-only sub panels get a label, an optional link button and a Close button.
        Label( dotaInfo.gameObject, "Text", "About the game's world" );
        Button( dotaInfo.gameObject, "ShowDota2Site", gc, "ShowDota2Site" );
        Close( dotaInfo );
        Label( noInternet.gameObject, "Text", "No internet connection" );
        Close( noInternet );
        Label( rateUs.gameObject, "Text", "Do you like the game? Rate us!" );
        Button( rateUs.gameObject, "ShowRateUsSite", gc, "ShowRateUsSite" );
        Close( rateUs );

        // Donate: the six packs.
        foreach ( string pack in new[] { "Purchase150Dollars", "Purchase450Dollars", "Purchase1000Dollars", "Purchase2500Dollars", "Purchase15000Dollars", "Purchase50000Dollars" } )
            Button( donate.gameObject, pack, billing, pack );

        // Player lists and settings: a new profile's nickname, money, avatar and colours.
        pl.treasureOpener = to;
        pl.myUnityAds = ads;
        // A new profile starts as "Player" with 100 money, avatar_1, a white glow and a dark
        // background colour.
        pl.nickname = "Player";
        pl._money = 100f;
        pl.avatarSpriteName = "avatar_1";
        pl.glowColor = Rgb( 255, 255, 255 );
        pl.backgroundColor = Rgb( 38, 70, 83 );
        // These lists gather the sprites and labels built above that show the same avatar, glow,
        // background, nickname or money. Each field must already be set, or a null goes into its
        // list, so this block stays after the panels.
        pl.avatars.AddRange( new[] { pl.shopAvatar, pl.profileAvatar, pl.changeAvatar, pl.changeAvatarGlowAvatar } );
        pl.avatarsGlows.AddRange( new[] { pl.shopAvatarGlow, pl.profileAvatarGlow, pl.changeAvatarGlow, pl.changeAvatarAvatarGlow, pl.changeAvatarGlowIcon, pl.changeBackgroundAvatarGlow } );
        pl.backgroundColorSprites.AddRange( new[] { pl.backgroundColorSprite, pl.backgroundColorOnBackgroundPanel, pl.backgroundColorIcon } );
        pl.nicknameLabels.AddRange( new[] { pl.shopNicknameLabel, pl.profileNicknameLabel } );
        pl.moneyLabels.AddRange( new[] { pl.shopMoneyLabel, pl.inventoryMoneyLabel, pl.settingsMoneyLabel } );

        // Poolers and ads.
        giftsPooler.treasureOpener = to;
        // The gifts pooler gets the gift prefab as its template, 20 of them, under the chest
        // panel's Grid.
        giftsPooler.pooledObjectsType = gift;
        giftsPooler.parent = to.grid.gameObject;
        giftsPooler.pooledAmount = 20;
        ads.numOfOpeningForAd = 3;
        // The rewarded video pays 25, the amount named in the shop's "Watch a video: +$25" label.
        ads.moneyForAd = 25f;
        ads.zoneId = "video";
        ads.showAdEveryMinutes = 5f;
        ads.maxCountOfRewardedAd = 10;
    }
}
