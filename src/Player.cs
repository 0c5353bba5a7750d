/*
 * Keeps the player's profile and inventory for an NGUI game scene and mirrors them into many
 * labels and sprites. At Start it reads a PlayerPrefs string that was JSON, then Base64, then
 * AES-wrapped. It turns each inventory record into an Entity taken from the Sets, Items or
 * Treasures catalogues and binds it to a pooled cell GameObject. The lists inventory and
 * _inventoryItemsGO run in parallel, so cell i shows entry i; sorting, selling and adding reorder
 * inventory and then redraw the cells by index. Pausing the app rebuilds the JSON tree from the
 * current fields and stores it under "player".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using System.Text;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable and cleared in OnDisable, so it is null while this component is disabled.
    /// </summary>
    public static Player instance;
    public string nickname;
    /// <summary>
    /// Balance changed through AddMoney and LoseMoney, which also refresh the three money labels;
    /// it is saved as a float rather than a string.
    /// </summary>
    public float _money;
    public Color glowColor, backgroundColor;
    public string avatarSpriteName;
    /// <summary>
    /// Set to true only when neither a saved nor a default profile exists in PlayerPrefs.
    /// </summary>
    public bool music = true, sound = true, defaultProfile, noAds;
    /// <summary>
    /// Written with DateTime.ToString and read back with DateTime.Parse, so both steps use the
    /// current culture's date format.
    /// </summary>
    public DateTime nextAdDateTime = DateTime.UtcNow;
    /// <summary>
    /// At load, if 6 hours or more have passed since this moment, countOfRewardedAd goes back to 0.
    /// </summary>
    public DateTime lastShowRewardedAd = DateTime.UtcNow;
    public int countOfRewardedAd = 0;
    /// <summary>
    /// Receives a new GameObject whose name is the treasure id in OpenTreasure.
    /// </summary>
    public TreasureOpener treasureOpener = null;
    /// <summary>
    /// Plays a transition clip named "old-new" (for example "LC-HC") when the sort mode changes.
    /// </summary>
    public Animation sortPointerAnim = null;

    //sorting
    public enum InventorySort { low, high, rare}
    /// <summary>
    /// Current inventory order; the Sort* methods choose their pointer animation from its old
    /// value, and AddItemInInventory applies it again after adding.
    /// </summary>
    private InventorySort _curInventorySort = InventorySort.low;


    //inventory item
    [Header("Inventory item")]
    public int itemsOnPage = 15;

    //Avatars
    [Header("Avatar")]
    public int avatarsOnOneAtlas = 30;
        //atlases
    public List<UIAtlas> avatarAtlases = null;
        //sprites
    public List<UISprite> avatars = null;
    public UISprite shopAvatar = null, profileAvatar = null, changeAvatar = null, changeAvatarGlowAvatar = null;

    //avatar glow
    [Header("Avatar Glow")]
    public List<UISprite> avatarsGlows = null;
    public UISprite shopAvatarGlow = null, profileAvatarGlow = null, changeAvatarGlow = null,
                    changeAvatarAvatarGlow = null, changeAvatarGlowIcon = null, changeBackgroundAvatarGlow = null;

    //backgroundColor
    [Header("Background color")]
    public List<UISprite> backgroundColorSprites = null;
    public UISprite backgroundColorSprite = null, backgroundColorOnBackgroundPanel = null, backgroundColorIcon = null;

    //Labels with nickname
    [Header("Nickname")]
    public List<UILabel> nicknameLabels = null;
    public UILabel shopNicknameLabel = null, profileNicknameLabel = null; 
    //profile nickName change
    public UIInput nicknameChangeInput = null;

    //player Info
    [SerializeField]
    [Header("Player info")]
    public List<Entity> inventory = null;
    /// <summary>
    /// Scratch reference to the entry being added in AddItemInInventory.
    /// </summary>
    private Entity _currentInventoryItem = null;
    /// <summary>
    /// Shared scratch cell reference: FullFillItemInfo points it at the clicked cell, and the
    /// redraw loops overwrite it with each cell they touch, so it only holds the last cell handled.
    /// </summary>
    private GameObject _currentInventoryItemGO = null;
    /// <summary>
    /// Pooled cells in display order; index i must show inventory[i], and FullFillInventoryGOs and
    /// SaveInventoryItems index it by inventory positions, so it needs at least inventory.Count
    /// entries.
    /// </summary>
    private List<GameObject> _inventoryItemsGO = null;
    [SerializeField]
    private ArrayList _JSONInventory;
    /// <summary>
    /// Decoded root table with an "inventory" list and a "player" table; it is encoded whole in
    /// SaveInventoryItems.
    /// </summary>
    private Hashtable _JSONRoot;
    /// <summary>
    /// The "player" sub-table of _JSONRoot; SaveInventoryItems writes every profile field into it
    /// before encoding.
    /// </summary>
    private Hashtable _JSONPlayer;
    private string _inventoryPath;
    private string _defaultPlayerInfoFilePath;

    //Money    
    [Header("Money")]
    public List<UILabel> moneyLabels = null;
    /// <summary>
    /// Only these three labels follow AddMoney and LoseMoney; moneyLabels is refreshed only by
    /// FullfillProfileInfo.
    /// </summary>
    public UILabel shopMoneyLabel = null, inventoryMoneyLabel = null, settingsMoneyLabel = null;

    //inventory items
    public UIScrollView inventoryItemsScrollView = null;
    public string inventoryItemsFileName = "inventory.json";

    //sorting
    public UILabel sortinLabel = null;

    //inventory item info
    [Header("Inventory item info")]
    public UISprite inventoryItemInfoSprite = null;
    /// <summary>
    /// Filled by FullFillItemInfo for the info panel: rarity text and colour, name, one-unit price,
    /// and the price of the whole stack.
    /// </summary>
    public UILabel inventoryItemInfoName = null, inventoryItemInfoSell = null, inventoryItemInfoSellAll = null, inventoryItemInfoRare = null;
    /// <summary>
    /// The entity chosen in the info panel; SellItem, SellAllItems and DeleteSellItem act on it,
    /// and it stays null until a cell is first clicked.
    /// </summary>
    private Entity sellEntity;
    /// <summary>
    /// The clicked cell; DeleteSellItem finds its index in _inventoryItemsGO to know where to start
    /// shifting cells.
    /// </summary>
    private GameObject sellEntityGO;    

    //Ads
    [Header("Ads")]
    public MyUnityAds myUnityAds = null;

    //language
    [Header("Language")]   
    public UISprite languageSprite = null;
    public enum Language { Russian, English}
    

    /// <summary>
    /// Swaps in a fresh list with capacity 100 and then loads; Clear also empties the old list for
    /// anything still holding it.
    /// </summary>
    public void LoadPlayerInfo()
    {
        if (inventory != null)
            inventory.Clear();
        inventory = new List<Entity>(100);
        _LoadPlayerInfo();
    }

    /// <summary>
    /// Coroutine that must be run with StartCoroutine. It waits for the download and stores the
    /// text wrapped the same way a save is, under "defaultPlayer", which _LoadPlayerInfo uses when
    /// no "player" key exists.
    /// </summary>
    private IEnumerator _CreateDafaultProfile()
    {
        WWW www = new WWW(_defaultPlayerInfoFilePath);
        yield return www;
        print(www.text);

        // Base64 first and AES second; loading undoes this in reverse order, AES decrypt and then
        // Base64 decode.
        string jsonBase64 = ExtensionMethods.Base64.Encode(www.text);
        string jsonAES = ExtensionMethods.AES.Encrypt(jsonBase64, "YOUR_ENCRYPTION_KEY");

        PlayerPrefs.SetString("defaultPlayer", jsonAES);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Picks a source by priority: the saved "player" string, then "defaultPlayer", otherwise a
    /// blank in-memory profile. The blank path returns early, so no cells are built and inventory
    /// stays empty.
    /// </summary>
    public void _LoadPlayerInfo()
    {
        string _jsonSource;
        if (PlayerPrefs.HasKey("player"))
        {
            _jsonSource = PlayerPrefs.GetString("player");

        }
        else if (PlayerPrefs.HasKey("defaultPlayer"))
        {
            _jsonSource = PlayerPrefs.GetString("defaultPlayer");
            print(_JSONRoot != null && _JSONRoot.ContainsKey("inventory"));
        }
        else
        {
            print("No default or player profile");            
            defaultProfile = true;
            // Builds the same shape the decoder would give, so SaveInventoryItems and
            // AddItemInInventory find non-null _JSONInventory and _JSONPlayer; money, nickname and
            // colours keep their inspector values.
            _JSONInventory = new ArrayList();
            _JSONRoot = new Hashtable();
            _JSONPlayer = new Hashtable();
            _JSONRoot.Add("inventory", _JSONInventory);
            _JSONRoot.Add("player", _JSONPlayer);
            nextAdDateTime = DateTime.UtcNow;
            noAds = false;
            FullfillProfileInfo();
            return;
        }

        // Reverses the save chain: AES decrypt, Base64 decode, then MiniJSON parse into Hashtables
        // and ArrayLists.
        string _jsonAES = ExtensionMethods.AES.Decrypt(_jsonSource, "YOUR_ENCRYPTION_KEY");
        string _jsonBase64 = ExtensionMethods.Base64.Decode(_jsonAES);
        _JSONRoot = MiniJSON.JsonDecode(_jsonBase64) as Hashtable;
        print(_jsonBase64);
        _JSONInventory = _JSONRoot["inventory"] as ArrayList;
        // Each record carries a "type" of "set", "item" or "treasure" and a string "id" that is
        // parsed and passed to the matching catalogue.
        foreach (Hashtable itemHash in _JSONInventory)
        {
            if (itemHash["type"].ToString() == "set")
            {  
                inventory.Add(Sets.instance.GetItem(int.Parse(itemHash["id"].ToString())));
            }
            else if (itemHash["type"].ToString() == "item")
            {
                inventory.Add(Items.instance.GetItem(int.Parse(itemHash["id"].ToString())));
            }
            else if (itemHash["type"].ToString() == "treasure")
            {
                inventory.Add(Treasures.instance.GetTreasure(int.Parse(itemHash["id"].ToString())));
            }

            // Counts are stored as strings; a record without "count" gets a stack of 1.
            if (itemHash.ContainsKey("count"))
                inventory[inventory.Count - 1].count = int.Parse(itemHash["count"].ToString());
            else
            {
                inventory[inventory.Count - 1].count = 1;
                print("no count");
            }
                
        }
        // Cells are created only after the whole list is built, so cell i lines up with
        // inventory[i].
        AddInventoryItemsOnScene();

        // Every player key is optional; a missing key leaves the field at its inspector or
        // initializer value.
        _JSONPlayer = _JSONRoot["player"] as Hashtable;
        if (_JSONPlayer.ContainsKey("nickname"))
            nickname = _JSONPlayer["nickname"].ToString();
        if(_JSONPlayer.ContainsKey("money"))
            _money = float.Parse(_JSONPlayer["money"].ToString());
        if (_JSONPlayer.ContainsKey("glowColor"))
            glowColor = _JSONPlayer["glowColor"].ToString().HexToColor();
        if (_JSONPlayer.ContainsKey("backgroundColor"))
            backgroundColor = _JSONPlayer["backgroundColor"].ToString().HexToColor();
        if (_JSONPlayer.ContainsKey("avatarSpriteName"))
            avatarSpriteName = _JSONPlayer["avatarSpriteName"].ToString();
        if (_JSONPlayer.ContainsKey("music"))
            music = bool.Parse(_JSONPlayer["music"].ToString());
        if (_JSONPlayer.ContainsKey("sound"))
            sound = bool.Parse(_JSONPlayer["sound"].ToString());

        // Parses the string that SaveInventoryItems wrote with DateTime.ToString.
        if (_JSONPlayer.ContainsKey("nextAdDateTime"))
            nextAdDateTime = DateTime.Parse(_JSONPlayer["nextAdDateTime"].ToString());
        if (_JSONPlayer.ContainsKey("lastShowRewardedAd"))
            lastShowRewardedAd = DateTime.Parse(_JSONPlayer["lastShowRewardedAd"].ToString());
        if (_JSONPlayer.ContainsKey("countOfRewardedAd"))
            countOfRewardedAd = int.Parse(_JSONPlayer["countOfRewardedAd"].ToString());
        if (_JSONPlayer.ContainsKey("noAds"))
            noAds = bool.Parse(_JSONPlayer["noAds"].ToString());

        // TimeSpan.Hours is only the 0–23 hour part, so Days covers the full-day case; for example
        // 5h59m keeps the count, while 6h or 1d2h resets it.
        TimeSpan timeSpan = DateTime.UtcNow - lastShowRewardedAd;
        if (timeSpan.Days != 0 || timeSpan.Hours >= 6)
        {
            countOfRewardedAd = 0;
        }

        // Runs after the ad fields are loaded so the check sees the restored counters and dates.
        myUnityAds.CheckForAvailabilityOfAd();

        // Pushes the loaded values into audio state and the profile UI.
        FullfillProfileInfo();
    }

    /// <summary>
    /// Finds the first entry whose name equals the clicked object's name and passes the opener a
    /// new scene GameObject whose name is that entry's id; with no match nothing happens.
    /// </summary>
    public void OpenTreasure(GameObject go)
    {
        for (int i = 0; i < inventory.Count; i++)
        {
            if(inventory[i].name == go.name)
            {
                treasureOpener.LoadTreasureInfo(new GameObject(inventory[i].id.ToString()));
                break;
            }
        }        
    }

    /// <summary>
    /// Click handler for inventory cells. Cells are named after their entity, so lookup is by name
    /// and the first match wins when names repeat. It fills the info panel and records the
    /// selection for the sell methods.
    /// </summary>
    public void FullFillItemInfo(GameObject obj)
    {        
        Entity entity = GetInventoryItemByName(obj.name);
        // GetInventoryItemGOByName gives the index of the first name match, or 0 when none
        // matches.
        _currentInventoryItemGO = _inventoryItemsGO[GetInventoryItemGOByName(obj.name)];
        if (entity.GetType() == typeof(Set))
        {
            // Ids start at 1, so the atlas index is (id - 1) / per-atlas count; with 30 per atlas,
            // id 30 gives 29/30 = 0 and id 31 gives 30/30 = 1.
            inventoryItemInfoSprite.GetComponent<UISprite>().atlas = Sets.instance.atlases[(entity.id - 1) / Sets.instance.setsOnOneAtlas];
        }
        else if(entity.GetType() == typeof(Item))
        {
            inventoryItemInfoSprite.GetComponent<UISprite>().atlas = Items.instance.atlases[(entity.id - 1) / Items.instance.itemsOnOneAtlas];
        }
        else if(entity.GetType() == typeof(Treasure))
        {
            inventoryItemInfoSprite.GetComponent<UISprite>().atlas = Treasures.instance.atlases[(entity.id - 1) / Treasures.instance.treasuresOnOneAtlas];
        }

        // The rarity string picks the label colour; a string not listed leaves the colour from the
        // previous item.
        switch (entity.rare)
        {
            case "Common":
                inventoryItemInfoRare.color = GameController.instance.commonColor;
                break;
            case "Uncommon":
                inventoryItemInfoRare.color = GameController.instance.uncommonColor;
                break;
            case "Rare":
                inventoryItemInfoRare.color = GameController.instance.rareColor;
                break;
            case "Mythical":
                inventoryItemInfoRare.color = GameController.instance.mythicalColor;
                break;
            case "Legendary":
                inventoryItemInfoRare.color = GameController.instance.legendaryColor;
                break;
            case "Ancient":
                inventoryItemInfoRare.color = GameController.instance.ancientColor;
                break;
            case "Immortal":
                inventoryItemInfoRare.color = GameController.instance.immortalColor;
                break;
            case "Arcana":
                inventoryItemInfoRare.color = GameController.instance.arcanaColor;
                break;
        }

        // Remembered for SellItem, SellAllItems and DeleteSellItem.
        sellEntity = entity;
        sellEntityGO = obj;
        inventoryItemInfoRare.text = entity.rare;
        inventoryItemInfoSprite.spriteName = entity.image;
        inventoryItemInfoName.text = entity.name;
        inventoryItemInfoSell.text = "$" + string.Format("{0:0.00}", entity.cost);
        // Stack total, for example count 3 at cost 1.5 gives "$4.50 (3)".
        inventoryItemInfoSellAll.text = "$" + string.Format("{0:0.00}", entity.count * entity.cost) + " (" + entity.count + ")";
        // Switches the UI into the item info panel state.
        GameController.instance.SetSubstate("InventoryItemInfo");
    }

    /// <summary>
    /// Credits cost × count for every entry, empties inventory, hides each cell and returns it to
    /// the pool by index, then empties the cell list. FullFillInventoryGOs then loops over zero
    /// entries. The saved records change only when SaveInventoryItems rebuilds them.
    /// </summary>
    public void SellAllInventory()
    {
        for (int i = 0; i < inventory.Count; i++)
        {
            AddMoney(inventory[i].cost * inventory[i].count);
        }
        inventory.Clear();
        for (int i = 0; i < _inventoryItemsGO.Count; i++)
        {
            NGUITools.SetActive(_inventoryItemsGO[i], false);
            // The pooler is handed the cell's position, not the GameObject.
            InventoryItemsPooler.instance.PutBackPooledObject(i);
        }
        _inventoryItemsGO.Clear();
        FullFillInventoryGOs();
    }

    /// <summary>
    /// Sells one unit and updates the count label (child 0) on the clicked cell. Selling the last
    /// unit removes the entry and closes the panel; a stack already at 0 does nothing.
    /// </summary>
    public void SellItem()
    {
        if (sellEntity.count >= 1)
        {
            AddMoney(sellEntity.cost);
            sellEntity.count--;
            sellEntityGO.transform.GetChild(0).GetComponent<UILabel>().text = sellEntity.count.ToString();
            if (sellEntity.count <= 0)
            {
                DeleteSellItem();
                GameController.instance.SetSubstate("");
            }
        }
    }

    /// <summary>
    /// Credits the whole stack, zeroes it and removes the entry; the panel is closed in every case,
    /// even when nothing was sold.
    /// </summary>
    public void SellAllItems()
    {
        if (sellEntity.count >= 1)
        {
            AddMoney(sellEntity.cost * sellEntity.count);
            sellEntity.count = 0;
            DeleteSellItem();
        }
        GameController.instance.SetSubstate("");
    }

    /// <summary>
    /// Removes sellEntity and closes the gap in the cells. After Remove, inventory.Count equals the
    /// old last cell index, so that cell is hidden and pooled; cells from the sold cell onward are
    /// redrawn from the shifted entries. Example: A B C D, sell B in cell 1, gives A C D; cell 3 is
    /// returned and cells 1 and 2 now show C and D.
    /// </summary>
    public void DeleteSellItem()
    {
        inventory.Remove(sellEntity);
        NGUITools.SetActive(_inventoryItemsGO[inventory.Count], false);
        InventoryItemsPooler.instance.PutBackPooledObject(inventory.Count);
        for (int i = 0; i < _inventoryItemsGO.Count; i++)//перебираем пулы
        {
            if (_inventoryItemsGO[i] == sellEntityGO)//если есть продаваемый предмет
            {                
                // Stops at inventory.Count because the cell at that index was already returned to
                // the pool.
                for (int j = i; j < inventory.Count; j++)//перебираем следующие предметы
                {                    
                    _currentInventoryItemGO = _inventoryItemsGO[j];//текущий элемент из пулов
                    _currentInventoryItemGO.name = inventory[j].name;
                    if (inventory[j].GetType() == typeof(Set))
                    {
                        _currentInventoryItemGO.GetComponent<UISprite>().atlas = Sets.instance.atlases[(inventory[j].id - 1) / Sets.instance.setsOnOneAtlas];
                        // Plain assignment replaces any handlers already on the cell, leaving just
                        // this one.
                        UIEventListener.Get(_currentInventoryItemGO).onClick = FullFillItemInfo;
                    }
                    else if (inventory[j].GetType() == typeof(Item))
                    {
                        _currentInventoryItemGO.GetComponent<UISprite>().atlas = Items.instance.atlases[(inventory[j].id - 1) / Items.instance.itemsOnOneAtlas];
                        UIEventListener.Get(_currentInventoryItemGO).onClick = FullFillItemInfo;
                    }
                    else if (inventory[j].GetType() == typeof(Treasure))
                    {
                        _currentInventoryItemGO.GetComponent<UISprite>().atlas = Treasures.instance.atlases[(inventory[j].id - 1) / Treasures.instance.treasuresOnOneAtlas];
                        UIEventListener.Get(_currentInventoryItemGO).onClick = FullFillItemInfo;
                    }
                    _currentInventoryItemGO.GetComponent<UISprite>().spriteName = inventory[j].image;
                    _currentInventoryItemGO.transform.GetChild(0).GetComponent<UILabel>().text = inventory[j].count.ToString();
                    _currentInventoryItemGO.transform.GetChild(2).GetComponent<UILabel>().text = "$" + string.Format("{0:0.00}", inventory[j].cost);
                    switch (inventory[j].rare)
                    {
                        case "Common":
                            _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.commonColor;
                            _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.commonSpriteLine.spriteName;
                            break;
                        case "Uncommon":
                            _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.uncommonColor;
                            _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.uncommonSpriteLine.spriteName;
                            break;
                        case "Rare":
                            _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.rareColor;
                            _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.rareSpriteLine.spriteName;
                            break;
                        case "Mythical":
                            _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.mythicalColor;
                            _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.mythicalSpriteLine.spriteName;
                            break;
                        case "Legendary":
                            _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.legendaryColor;
                            _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.legendarySpriteLine.spriteName;
                            break;
                        case "Ancient":
                            _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.ancientColor;
                            _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.ancientSpriteLine.spriteName;
                            break;
                        case "Immortal":
                            _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.immortalColor;
                            _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.immortalSpriteLine.spriteName;
                            break;
                        case "Arcana":
                            _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.arcanaColor;
                            _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.arcanaSpriteLine.spriteName;
                            break;
                    }
                }
                break;
            }
        }
        // The last list slot is dropped rather than the sold cell's slot, because the sold cell's
        // object was reused for the next entry; the two lists are the same length again.
        _inventoryItemsGO.RemoveAt(_inventoryItemsGO.Count - 1);
    }

    /// <summary>
    /// Starts a new cell list and takes one pooled object per entry in inventory order; += adds
    /// FullFillItemInfo to whatever click handlers the pooled object already holds.
    /// </summary>
    public void AddInventoryItemsOnScene()
    {
        _inventoryItemsGO = new List<GameObject>();
        for (int i = 0; i < inventory.Count; i++)
        {       
            _currentInventoryItemGO = InventoryItemsPooler.instance.GetPooledObject();
            NGUITools.SetActive(_currentInventoryItemGO, true);
            _currentInventoryItemGO.name = inventory[i].name;
            if (inventory[i].GetType() == typeof(Set))
            {
                _currentInventoryItemGO.GetComponent<UISprite>().atlas = Sets.instance.atlases[(inventory[i].id - 1) / Sets.instance.setsOnOneAtlas];
                UIEventListener.Get(_currentInventoryItemGO).onClick += FullFillItemInfo;
            }
            else if (inventory[i].GetType() == typeof(Item))
            {
                _currentInventoryItemGO.GetComponent<UISprite>().atlas = Items.instance.atlases[(inventory[i].id - 1) / Items.instance.itemsOnOneAtlas];
                UIEventListener.Get(_currentInventoryItemGO).onClick += FullFillItemInfo;
            }else if (inventory[i].GetType() == typeof(Treasure))
            {
                _currentInventoryItemGO.GetComponent<UISprite>().atlas = Treasures.instance.atlases[(inventory[i].id - 1) / Treasures.instance.treasuresOnOneAtlas];
                UIEventListener.Get(_currentInventoryItemGO).onClick += FullFillItemInfo;
            }
            _currentInventoryItemGO.GetComponent<UISprite>().spriteName = inventory[i].image;
            // Cell children are read by index: 0 is the count label, 2 the price label, 3 the
            // rarity-tinted sprite and 4 the rarity line sprite, so the cell prefab must keep this
            // child order.
            _currentInventoryItemGO.transform.GetChild(0).GetComponent<UILabel>().text = inventory[i].count.ToString();
            _currentInventoryItemGO.transform.GetChild(2).GetComponent<UILabel>().text = "$" + string.Format("{0:0.00}", inventory[i].cost);
            // A rarity not listed leaves child 3 and child 4 as the pooled object last had them.
            switch (inventory[i].rare)
            {
                case "Common":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.commonColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.commonSpriteLine.spriteName;
                    break;
                case "Uncommon":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.uncommonColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.uncommonSpriteLine.spriteName;
                    break;
                case "Rare":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.rareColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.rareSpriteLine.spriteName;
                    break;
                case "Mythical":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.mythicalColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.mythicalSpriteLine.spriteName;
                    break;
                case "Legendary":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.legendaryColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.legendarySpriteLine.spriteName;
                    break;
                case "Ancient":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.ancientColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.ancientSpriteLine.spriteName;
                    break;
                case "Immortal":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.immortalColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.immortalSpriteLine.spriteName;
                    break;
                case "Arcana":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.arcanaColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.arcanaSpriteLine.spriteName;
                    break;
            }

            _inventoryItemsGO.Add(_currentInventoryItemGO);
        }
    }
    
    /// <summary>
    /// Each dictionary names one kind, "set", "item" or "treasure", mapped to an id. A matching
    /// entry gets its count raised by one and its labels refreshed; otherwise the catalogue entity
    /// is appended with a new pooled cell and a JSON record. Afterwards the list is sorted by the
    /// current mode and every cell is redrawn.
    /// </summary>
    public void AddItemInInventory(List<MyDictionary> dict)
    {
        for (int i = 0; i < dict.Count; i++)
        {
            bool hasAlready = false;
            if (dict[i].ContainsKey("set"))
            {                
                for (int j = 0; j < inventory.Count; j++)
                {
                    // A match needs both the runtime type and the id; the loop does not stop at
                    // the first match.
                    if (inventory[j].GetType() == typeof(Set) && inventory[j].id == dict[i]["set"])
                    {
                        inventory[j].count += 1;
                        _inventoryItemsGO[j].transform.GetChild(0).GetComponent<UILabel>().text = inventory[j].count.ToString();
                        _inventoryItemsGO[j].transform.GetChild(2).GetComponent<UILabel>().text = "$" + string.Format("{0:0.00}", inventory[j].cost);
                        hasAlready = true;
                        print("has already" + j + " count" + inventory[j].count);
                    }
                }

                // The new entity is appended here and picked up below as the last entry, once it
                // is known not to be a duplicate.
                if (!hasAlready)
                    inventory.Add(Sets.instance.GetItem(dict[i]["set"]));
            }
            else if (dict[i].ContainsKey("item"))
            {
                for (int j = 0; j < inventory.Count; j++)
                {
                    if (inventory[j].GetType() == typeof(Item) && inventory[j].id == dict[i]["item"])
                    {
                        inventory[j].count += 1;
                        _inventoryItemsGO[j].transform.GetChild(0).GetComponent<UILabel>().text = inventory[j].count.ToString();
                        _inventoryItemsGO[j].transform.GetChild(2).GetComponent<UILabel>().text = "$" + string.Format("{0:0.00}", inventory[j].cost);
                        hasAlready = true;
                        print("has already");
                    }
                }

                if (!hasAlready)
                    inventory.Add(Items.instance.GetItem(dict[i]["item"]));
            }
            else if (dict[i].ContainsKey("treasure"))
            {
                for (int j = 0; j < inventory.Count; j++)
                {
                    if (inventory[j].GetType() == typeof(Treasure) && inventory[j].id == dict[i]["treasure"])
                    {
                        inventory[j].count += 1;
                        _inventoryItemsGO[j].transform.GetChild(0).GetComponent<UILabel>().text = inventory[j].count.ToString();
                        _inventoryItemsGO[j].transform.GetChild(2).GetComponent<UILabel>().text = "$" + string.Format("{0:0.00}", inventory[j].cost);
                        hasAlready = true;
                        print("has already");
                    }
                }

                if (!hasAlready)
                    inventory.Add(Treasures.instance.GetTreasure(dict[i]["treasure"]));
            }

            // Only for an entry just appended: its count is forced to 1 and a cell is bound at the
            // end of _inventoryItemsGO, keeping both lists the same length.
            if (!hasAlready)
            {
                _currentInventoryItem = inventory[inventory.Count - 1];
                _currentInventoryItemGO = InventoryItemsPooler.instance.GetPooledObject();
                NGUITools.SetActive(_currentInventoryItemGO, true);
                _currentInventoryItemGO.name = _currentInventoryItem.name;
                _currentInventoryItem.count = 1;
                print(_currentInventoryItemGO);
                Hashtable _newJSONItem = new Hashtable();
                // This record holds only id and type; SaveInventoryItems later rewrites the whole
                // list with counts.
                _newJSONItem.Add("id", _currentInventoryItem.id.ToString());

                if (_currentInventoryItem is Set)
                {
                    _currentInventoryItemGO.GetComponent<UISprite>().atlas = Sets.instance.atlases[(_currentInventoryItem.id - 1) / Sets.instance.setsOnOneAtlas];
                    UIEventListener.Get(_currentInventoryItemGO).onClick += FullFillItemInfo;
                    _newJSONItem.Add("type", "set");
                }
                else if (_currentInventoryItem is Item)
                {
                    _currentInventoryItemGO.GetComponent<UISprite>().atlas = Items.instance.atlases[(_currentInventoryItem.id - 1) / Items.instance.itemsOnOneAtlas];
                    UIEventListener.Get(_currentInventoryItemGO).onClick += FullFillItemInfo;
                    _newJSONItem.Add("type", "item");
                }
                else if(_currentInventoryItem is Treasure)
                {
                    _currentInventoryItemGO.GetComponent<UISprite>().atlas = Treasures.instance.atlases[(_currentInventoryItem.id - 1) / Treasures.instance.treasuresOnOneAtlas];
                    UIEventListener.Get(_currentInventoryItemGO).onClick += FullFillItemInfo;
                    _newJSONItem.Add("type", "treasure");
                }

                _currentInventoryItemGO.GetComponent<UISprite>().spriteName = _currentInventoryItem.image;
                _currentInventoryItemGO.transform.GetChild(0).GetComponent<UILabel>().text = _currentInventoryItem.count.ToString();
                _currentInventoryItemGO.transform.GetChild(2).GetComponent<UILabel>().text = "$" + string.Format("{0:0.00}", _currentInventoryItem.cost);
                switch (_currentInventoryItem.rare)
                {
                    case "Common":
                        _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.commonColor;
                        _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.commonSpriteLine.spriteName;
                        break;
                    case "Uncommon":
                        _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.uncommonColor;
                        _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.uncommonSpriteLine.spriteName;
                        break;
                    case "Rare":
                        _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.rareColor;
                        _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.rareSpriteLine.spriteName;
                        break;
                    case "Mythical":
                        _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.mythicalColor;
                        _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.mythicalSpriteLine.spriteName;
                        break;
                    case "Legendary":
                        _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.legendaryColor;
                        _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.legendarySpriteLine.spriteName;
                        break;
                    case "Ancient":
                        _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.ancientColor;
                        _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.ancientSpriteLine.spriteName;
                        break;
                    case "Immortal":
                        _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.immortalColor;
                        _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.immortalSpriteLine.spriteName;
                        break;
                    case "Arcana":
                        _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.arcanaColor;
                        _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.arcanaSpriteLine.spriteName;
                        break;
                }
                // The cell list can be null here when loading took the blank-profile path, which
                // never runs AddInventoryItemsOnScene.
                if (_inventoryItemsGO == null)
                    _inventoryItemsGO = new List<GameObject>();
                _inventoryItemsGO.Add(_currentInventoryItemGO);
                // Goes into the same list held under "inventory" in _JSONRoot.
                _JSONInventory.Add(_newJSONItem);
            }
        }
        // Sorting runs after all additions, and FullFillInventoryGOs then rewrites every cell by
        // index, so a new cell may end up showing a different entry.
        switch(_curInventorySort)
        {
            case InventorySort.high:
                inventory.Sort(new EntityByHighCost());
                break;
            case InventorySort.low:
                inventory.Sort(new EntityByLowCost());
                break;
            case InventorySort.rare:
                inventory.Sort(new EntityByRare());
                break;
        }
        FullFillInventoryGOs();
    }

    private void OnEnable()
    {
        instance = this;
    }

    void OnDisable()
    {
        instance = null;
    }

    /// <summary>
    /// Saves the profile whenever Unity sends the pause message to this object.
    /// </summary>
    private void OnApplicationPause()
    {
        SaveInventoryItems();
    }

    /// <summary>
    /// Copies profile fields into _JSONPlayer as strings (money as a float), rebuilds
    /// _JSONInventory from inventory, then encodes and stores it under "player". It needs
    /// _JSONPlayer and _JSONInventory from _LoadPlayerInfo and at least inventory.Count cells,
    /// since each cell's atlas is reassigned on the way.
    /// </summary>
    public void SaveInventoryItems()
    {
        _JSONPlayer["nickname"] = nickname;
        _JSONPlayer["money"] = _money;
        _JSONPlayer["glowColor"] = glowColor.ToHex();
        _JSONPlayer["backgroundColor"] = backgroundColor.ToHex();
        _JSONPlayer["avatarSpriteName"] = avatarSpriteName;
        _JSONPlayer["music"] = music.ToString();
        _JSONPlayer["sound"] = sound.ToString();
        _JSONPlayer["nextAdDateTime"] = nextAdDateTime.ToString();
        _JSONPlayer["countOfRewardedAd"] = countOfRewardedAd.ToString();
        _JSONPlayer["lastShowRewardedAd"] = lastShowRewardedAd.ToString();
        _JSONPlayer["noAds"] = noAds.ToString();

        // Cleared and refilled in the current inventory order, so the sort order is what gets
        // saved.
        _JSONInventory.Clear();

        for (int i = 0; i < inventory.Count; i++)
        {
            Hashtable _newJSONItem = new Hashtable();
            _newJSONItem.Add("id", inventory[i].id.ToString());
            _newJSONItem.Add("count", inventory[i].count.ToString());
            if (inventory[i] is Set)
            {
                _inventoryItemsGO[i].GetComponent<UISprite>().atlas = Sets.instance.atlases[(inventory[i].id - 1) / Sets.instance.setsOnOneAtlas];
                _newJSONItem.Add("type", "set");
            }
            else if (inventory[i] is Item)
            {
                _inventoryItemsGO[i].GetComponent<UISprite>().atlas = Items.instance.atlases[(inventory[i].id - 1) / Items.instance.itemsOnOneAtlas];
                _newJSONItem.Add("type", "item");
            }
            else if (inventory[i] is Treasure)
            {
                _inventoryItemsGO[i].GetComponent<UISprite>().atlas = Treasures.instance.atlases[(inventory[i].id - 1) / Treasures.instance.treasuresOnOneAtlas];
                _newJSONItem.Add("type", "treasure");
            }
            _JSONInventory.Add(_newJSONItem);
        }
        print("Save");

        // Encodes to JSON, then Base64, then AES, the reverse of the load chain.
        string _json = MiniJSON.JsonEncode(_JSONRoot);
        string _jsonBase64 = ExtensionMethods.Base64.Encode(_json);
        string _jsonAES = ExtensionMethods.AES.Encrypt(_jsonBase64, "YOUR_ENCRYPTION_KEY");

        PlayerPrefs.SetString("player", _jsonAES);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Empties inventory, has the pooler destroy and refill its pool, destroys every child of the
    /// scroll view, and starts an empty cell list. The records are cleared in memory but stored
    /// only on the next SaveInventoryItems.
    /// </summary>
    public void ClearInventory()
    {
        if (inventory != null)
        {
            inventory.Clear();
            
        }
        InventoryItemsPooler.instance.DeleteAllInventoryItemsGO();
        InventoryItemsPooler.instance.FullFillPooledObjects();
        NGUITools.DestroyChildren(inventoryItemsScrollView.transform);
        _inventoryItemsGO = new List<GameObject>();
        _JSONInventory.Clear();
    }

    /// <summary>
    /// Loading reads Sets, Items, Treasures, GameController and the ads component, so their
    /// singletons must be ready by this Start.
    /// </summary>
    void Start()
    {
        LoadPlayerInfo();        
        
    }

    /// <summary>
    /// Linear search by display name; returns null when nothing matches.
    /// </summary>
    public Entity GetInventoryItemByName(string name)
    {        
        for (int i = 0; i < inventory.Count; i++)
        {            
            if(inventory[i].name == name)
            {
                return inventory[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the index into inventory, which is also the cell index; 0 when nothing matches.
    /// </summary>
    public int GetInventoryItemGOByName(string name)
    {        
        for (int i = 0; i < inventory.Count; i++)
        {
            if (inventory[i].name == name)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Applies loaded state to the UI: toggles music and sound through GameController, then writes
    /// money, nickname, glow, avatar, background colour and language sprite into every registered
    /// label and sprite.
    /// </summary>
    private void FullfillProfileInfo()
    {
        if (music)
            GameController.instance.TurnOnMusic();
        else
            GameController.instance.TurnOffMusic();

        if (sound)
            GameController.instance.TurnOnSound();
        else
            GameController.instance.TurnOffSound();

        for (int i = 0; i < moneyLabels.Count; i++)
        {
            // Math.Round gives no fixed decimals, so 7.5 shows as "$7.5" here while a cell price
            // of 7.5 shows as "$7.50".
            moneyLabels[i].text = "$" + System.Math.Round(_money, 2);
        }
        for (int i = 0; i < nicknameLabels.Count; i++)
        {
            nicknameLabels[i].text = nickname;
        }
        nicknameChangeInput.value = nickname;
        for (int i = 0; i < avatarsGlows.Count; i++)
        {
            avatarsGlows[i].color = glowColor;
        }
        for (int i = 0; i < avatars.Count; i++)
        {
            // The atlas index is the first run of digits in the sprite name divided by
            // avatarsOnOneAtlas; for example "avatar_45" gives 45 / 30 = 1, so the name must
            // contain digits.
            avatars[i].atlas = avatarAtlases[int.Parse(Regex.Match(avatarSpriteName, @"\d+").Value) / avatarsOnOneAtlas];
            avatars[i].spriteName = avatarSpriteName;
        }
        for (int i = 0; i < backgroundColorSprites.Count; i++)
        {
            backgroundColorSprites[i].color = backgroundColor;
        }


        // Matches the strings SetLanguage writes; any other language leaves the sprite as it is.
        switch(Localization.language)
        {
            case "English":
                languageSprite.spriteName = "lang_eng";
                break;
            case "Русский":
                languageSprite.spriteName = "lang_ru";
                break;
        }
    }


    /// <summary>
    /// Editor callback run when inspector values change; it writes only the shop nickname and
    /// inventory money labels.
    /// </summary>
    void OnValidate()
    {
        shopNicknameLabel.text = nickname;
        inventoryMoneyLabel.text = "$" + System.Math.Round(_money, 2);
    }

    /// <summary>
    /// Copies the input text to every nickname label; it is stored only on the next save.
    /// </summary>
    public void ChangeNickName()
    {
        nickname = nicknameChangeInput.value;
        for (int i = 0; i < nicknameLabels.Count; i++)
        {
            nicknameLabels[i].text = nickname;
        }
    }

    /// <summary>
    /// Stores the colour and tints every glow sprite; it is stored only on the next save.
    /// </summary>
    public void ChangeAvatarGlow(Color newColor)
    {
        glowColor = newColor;
        for (int i = 0; i < avatarsGlows.Count; i++)
        {            
            avatarsGlows[i].color = glowColor;
        }
    }

    /// <summary>
    /// Stores the colour and tints every background sprite.
    /// </summary>
    public void ChangeBackgroundColor(Color newColor)
    {
        backgroundColor = newColor;
        for (int i = 0; i < backgroundColorSprites.Count; i++)
        {
            backgroundColorSprites[i].color = backgroundColor;
        }
    }

    /// <summary>
    /// Takes the chosen sprite's name and applies it, with the atlas found the same way as at load,
    /// to every avatar sprite.
    /// </summary>
    public void ChangeAvatar(UISprite newAvatar)
    {
        avatarSpriteName = newAvatar.spriteName;
        for (int i = 0; i < avatars.Count; i++)
        {
            avatars[i].atlas = avatarAtlases[int.Parse(Regex.Match(avatarSpriteName, @"\d+").Value) / avatarsOnOneAtlas];
            avatars[i].spriteName = avatarSpriteName;
        }
    }

    /// <summary>
    /// No bounds check; a negative value lowers the balance even below zero. Refreshes the three
    /// money labels.
    /// </summary>
    public void AddMoney(float value)
    {
        _money += value;
        inventoryMoneyLabel.text = "$" + System.Math.Round(_money, 2);
        shopMoneyLabel.text = "$" + System.Math.Round(_money, 2);
        settingsMoneyLabel.text = "$" + System.Math.Round(_money, 2);
    }

    /// <summary>
    /// Deducts only when the balance stays at 0 or above; otherwise nothing changes and nothing is
    /// reported, so 5 minus 7 leaves 5. Callers that need to know must compare GetMoney first.
    /// </summary>
    public void LoseMoney(float value)
    {
        if(_money - value >= 0)
        {
            _money -= value;
            inventoryMoneyLabel.text = "$" + System.Math.Round(_money, 2);
            shopMoneyLabel.text = "$" + System.Math.Round(_money, 2);
            settingsMoneyLabel.text = "$" + System.Math.Round(_money, 2);
        }
    }

    public bool GetSound()
    {
        return sound;
    }

    /// <summary>
    /// Changes only the flag; audio is switched through GameController in FullfillProfileInfo at
    /// load.
    /// </summary>
    public void SetSound(bool state)
    {
        sound = state;
    }

    public bool GetMusic()
    {
        return music;
    }

    /// <summary>
    /// Changes only the flag, as SetSound does.
    /// </summary>
    public void SetMusic(bool state)
    {
        music = state;
    }

    // sorting

    public void SortByLowCost()
    {
        // Plays the pointer clip from the old mode to low cost, sorts ascending, stores the mode,
        // then redraws every cell.
        switch(_curInventorySort)
        {
            case InventorySort.low:
                break;
            case InventorySort.high:
                sortPointerAnim.Play("HC-LC");
                break;
            case InventorySort.rare:
                sortPointerAnim.Play("Rare-LC");
                break;
        }
        inventory.Sort(new EntityByLowCost());
        _curInventorySort = InventorySort.low;
        FullFillInventoryGOs();
    }

    /// <summary>
    /// Same pattern as SortByLowCost, ending in descending cost.
    /// </summary>
    public void SortByHighCost()
    {
        switch (_curInventorySort)
        {
            case InventorySort.low:
                sortPointerAnim.Play("LC-HC");
                break;
            case InventorySort.high:
                break;
            case InventorySort.rare:
                sortPointerAnim.Play("Rare-HC");
                break;
        }
        inventory.Sort(new EntityByHighCost());
        _curInventorySort = InventorySort.high;
        FullFillInventoryGOs();
    }

    /// <summary>
    /// Same pattern, ending in rarity order.
    /// </summary>
    public void SortByRare()
    {
        switch (_curInventorySort)
        {
            case InventorySort.low:
                sortPointerAnim.Play("LC-Rare");
                break;
            case InventorySort.high:
                sortPointerAnim.Play("HC-Rare");
                break;
            case InventorySort.rare:
                break;
        }
        inventory.Sort(new EntityByRare());
        _curInventorySort = InventorySort.rare;
        FullFillInventoryGOs();
    }

    /// <summary>
    /// Ascending by cost; equal costs compare equal, and List.Sort is not stable, so equal-cost
    /// entries may change places between sorts.
    /// </summary>
    public class EntityByLowCost : Comparer<Entity>
    {
        public EntityByLowCost() { }
        public override int Compare(Entity x, Entity y)
        {
            if (x.cost.CompareTo(y.cost) != 0)
            return x.cost.CompareTo(y.cost);
            else
                return 0;
        }
    }

    /// <summary>
    /// Descending by cost, from swapping the operands of CompareTo.
    /// </summary>
    public class EntityByHighCost : Comparer<Entity>
    {
        public EntityByHighCost() { }
        public override int Compare(Entity x, Entity y)
        {
            if (y.cost.CompareTo(x.cost) != 0)
                return y.cost.CompareTo(x.cost);
            else
                return 0;
        }
    }

    /// <summary>
    /// Orders by name using string.CompareTo, which compares by the current culture; only Sort()
    /// picks it, for the "Name" label.
    /// </summary>
    public class EntityByName : Comparer<Entity>
    {
        public EntityByName() { }
        public override int Compare(Entity x, Entity y)
        {
            if (x.name.CompareTo(y.name) != 0)
                return x.name.CompareTo(y.name);
            else
                return 0;
        }
    }

    /// <summary>
    /// Orders by the rare2 field first, then by ascending cost within the same rarity.
    /// </summary>
    public class EntityByRare : Comparer<Entity>
    {
        public EntityByRare() { }
        public override int Compare(Entity x, Entity y)
        {
            if (x.rare2.CompareTo(y.rare2) != 0)
                return x.rare2.CompareTo(y.rare2);
            else
                return x.cost.CompareTo(y.cost);
        }
    }

    /// <summary>
    /// Redraws cell i from inventory[i] for every entry, with no pooling changes; it needs at least
    /// inventory.Count cells. Click handlers are assigned with =, so each cell keeps exactly one.
    /// </summary>
    public void FullFillInventoryGOs()
    {
        for (int i = 0; i < inventory.Count; i++)
        {
            _currentInventoryItemGO = _inventoryItemsGO[i];
            _currentInventoryItemGO.name = inventory[i].name;
            if (inventory[i] is Set)
            {
                _currentInventoryItemGO.GetComponent<UISprite>().atlas = Sets.instance.atlases[(inventory[i].id - 1) / Sets.instance.setsOnOneAtlas];
                UIEventListener.Get(_currentInventoryItemGO).onClick = FullFillItemInfo;
            }
            else if (inventory[i] is Item)
            {
                _currentInventoryItemGO.GetComponent<UISprite>().atlas = Items.instance.atlases[(inventory[i].id - 1) / Items.instance.itemsOnOneAtlas];
                UIEventListener.Get(_currentInventoryItemGO).onClick = FullFillItemInfo;
            }
            else if (inventory[i] is Treasure)
            {
                _currentInventoryItemGO.GetComponent<UISprite>().atlas = Treasures.instance.atlases[(inventory[i].id - 1) / Treasures.instance.treasuresOnOneAtlas];
                UIEventListener.Get(_currentInventoryItemGO).onClick = FullFillItemInfo;
            }
            _currentInventoryItemGO.GetComponent<UISprite>().spriteName = inventory[i].image;
            _currentInventoryItemGO.transform.GetChild(0).GetComponent<UILabel>().text = inventory[i].count.ToString();
            _currentInventoryItemGO.transform.GetChild(2).GetComponent<UILabel>().text = "$" + string.Format("{0:0.00}", inventory[i].cost);
            switch (inventory[i].rare)
            {
                case "Common":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.commonColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.commonSpriteLine.spriteName;
                    break;
                case "Uncommon":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.uncommonColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.uncommonSpriteLine.spriteName;
                    break;
                case "Rare":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.rareColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.rareSpriteLine.spriteName;
                    break;
                case "Mythical":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.mythicalColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.mythicalSpriteLine.spriteName;
                    break;
                case "Legendary":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.legendaryColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.legendarySpriteLine.spriteName;
                    break;
                case "Ancient":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.ancientColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.ancientSpriteLine.spriteName;
                    break;
                case "Immortal":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.immortalColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.immortalSpriteLine.spriteName;
                    break;
                case "Arcana":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = GameController.instance.arcanaColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName = GameController.instance.arcanaSpriteLine.spriteName;
                    break;
            }
        }
    }

    /// <summary>
    /// Picks the comparer from the text shown in sortinLabel; it does not change _curInventorySort,
    /// and text not listed keeps the order but still redraws.
    /// </summary>
    public void Sort()
    {
        switch (sortinLabel.text)
        {
            case "Low cost":
                inventory.Sort(new EntityByLowCost());
                break;
            case "High cost":
                inventory.Sort(new EntityByHighCost());
                break;
            case "Name":
                inventory.Sort(new EntityByName());
                break;
            case "Rare":
                inventory.Sort(new EntityByRare());
                break;
        }
        FullFillInventoryGOs();
    }

    public float GetMoney()
    {
        return _money;
    }

    public void SetNextAdDateTime()
    {        
    }

    /// <summary>
    /// Returns the stored value, which is loaded from the save or set to UtcNow at creation and on
    /// a blank profile.
    /// </summary>
    public DateTime GetNextAdDateTime()
    {
        return nextAdDateTime;
    }

    /// <summary>
    /// The clicked button's object name, "Rus" or "Eng", picks both the flag sprite and
    /// Localization.language; other names change nothing.
    /// </summary>
    public void SetLanguage(GameObject go)
    {

        switch (go.name)
        {
            case "Rus":
                languageSprite.spriteName = "lang_ru";
                Localization.language = "Русский";
                break;
            case "Eng":
                languageSprite.spriteName = "lang_eng";
                Localization.language = "English";
                break;
        }
    }
}
