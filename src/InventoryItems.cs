/*
 * Loads a saved inventory from JSON into the player's inventory and shows each entry as a pooled
 * tile on paged grids inside a scroll view. It keeps three collections in step as items are added,
 * sold or cleared: the entry list, the tile list and the JSON array. _LoadInventory fills
 * player.inventory and then calls AddInventoryItemsOnScene, which creates tiles in list order, so
 * index i of player.inventory and index i of the tile list refer to the same entry.
 * FullFillItemInfo fills the detail panel for a clicked tile and records it for SellItem and
 * SellAllItems. The add methods and SaveInventoryItems use the JSON structures that only loading
 * creates, so loading must finish before they run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Opencoding.Console;
using System.IO;
using System;
using Opencoding.CommandHandlers;

public class InventoryItems : MonoBehaviour {
    /// <summary>
    /// Set in OnEnable and cleared in OnDisable, so it is null while this component is disabled.
    /// </summary>
    public static InventoryItems instance;
    public Player player;
    public UIScrollView inventoryItemsScrollView;
    public GameObject inventoryPagePrefab;
    [Header("Inventory item info")]
    public UISprite inventoryItemInfoSprite;
    public UILabel inventoryItemInfoName;
    public UILabel inventoryItemInfoSell;
    public UILabel inventoryItemInfoSellAll;
    public UILabel inventoryItemInfoRare;
    private Entity _currentInventoryItem;
    /// <summary>
    /// Scratch reference that tile building, the add methods and FullFillItemInfo all overwrite.
    /// </summary>
    private GameObject _currentInventoryItemGO;
    /// <summary>
    /// Tiles in the same order as player.inventory; code reads both lists with the same index, so
    /// an entry and its tile must be added and removed together.
    /// </summary>
    private List<GameObject> _inventoryItemsGO;
    /// <summary>
    /// Pages in creation order; the count at creation time sets the next page's x offset.
    /// AddInventoryItemsOnScene and ClearInventory null it, and CreatePage then starts a fresh
    /// list.
    /// </summary>
    [SerializeField] private List<GameObject> _pages;
    /// <summary>
    /// The page that receives new tiles, which is always the page created last.
    /// </summary>
    private GameObject _currentPage;
    /// <summary>
    /// The "inventory" array taken by reference from _JSONRoot, so edits to it appear when the root
    /// is encoded in SaveInventoryItems.
    /// </summary>
    private ArrayList _JSONInventory;
    private Hashtable _JSONRoot;
    private string _inventoryPath;
    /// <summary>
    /// Set by FullFillItemInfo; SellItem and SellAllItems act on these, so a tile must have been
    /// clicked first.
    /// </summary>
    private Entity sellEntity;
    private GameObject sellEntityGO;
    /// <summary>
    /// Tiles per page. For example, 45 entries at 20 per page give pages of 20, 20 and 5.
    /// </summary>
    public int itemsOnPage = 20;
    public string inventoryItemsFileName = "inventory.json";

    /// <summary>
    /// Coroutine that waits for the WWW request and, on error, logs it and stops without changing
    /// the inventory. On success it expects a root object whose "inventory" array holds records
    /// with "type", "id" and an optional "count".
    /// </summary>
    IEnumerator _LoadInventory() {
        WWW requestInventory = new WWW(_inventoryPath);
        print(1);
        yield return requestInventory;
        print(2);
        if (!string.IsNullOrEmpty(requestInventory.error)) {
            print(3);
            Debug.Log(requestInventory.error);
            yield break;
        }
        print(4);
        print(requestInventory.text);
        _JSONRoot = MiniJSON.JsonDecode(requestInventory.text) as Hashtable;
        _JSONInventory = _JSONRoot["inventory"] as ArrayList;
        // The "type" value picks the catalog and "id" is read with int.Parse, so an id that is not
        // numeric throws and stops the coroutine.
        foreach (Hashtable inventory in _JSONInventory) {
            if (inventory["type"].ToString() == "set") {
                // Items.GetItem returns the object stored in the catalog list, so the count set
                // below is written onto that same object.
                player.inventory.Add(Sets.instance.GetItem(int.Parse(inventory["id"].ToString())));
            } else if (inventory["type"].ToString() == "item") {
                player.inventory.Add(Items.instance.GetItem(int.Parse(inventory["id"].ToString())));
            } else if (inventory["type"].ToString() == "treasure") {
                player.inventory.Add(Treasures.instance.GetTreasure(int.Parse(inventory["id"].ToString())));
            }
            // A missing "count" means 1; for example {"type":"item","id":"7"} gives count 1, and
            // adding "count":"3" gives 3.
            if (inventory.ContainsKey("count")) {
                player.inventory[player.inventory.Count - 1].count = int.Parse(inventory["count"].ToString());
            } else {
                player.inventory[player.inventory.Count - 1].count = 1;
                print("no count");
            }

        }
        // Tiles are built only once every entry is in the list, so tile order matches entry order.
        AddInventoryItemsOnScene();
        yield return null;
    }

    /// <summary>
    /// Click handler on every typed tile. Tiles are named after their entity, so the entity and the
    /// tile index are both looked up through Player by that name.
    /// </summary>
    public void FullFillItemInfo(GameObject obj) {
        Entity entity = Player.instance.GetInventoryItemByName(obj.name);
        // The index from Player selects the tile, which relies on the tile list sharing the entry
        // list's order.
        _currentInventoryItemGO = _inventoryItemsGO[Player.instance.GetInventoryItemGOByName(obj.name)];

        // Ids start at 1 and each atlas holds a fixed number of sprites. With 60 per atlas, id 60
        // gives 59 / 60 = 0 and id 61 gives 60 / 60 = 1.
        if (entity.GetType() == typeof(Set)) {
            inventoryItemInfoSprite.GetComponent<UISprite>().atlas = Sets.instance.atlases[(entity.id - 1) / Sets.instance.setsOnOneAtlas];
        } else if (entity.GetType() == typeof(Item)) {
            inventoryItemInfoSprite.GetComponent<UISprite>().atlas = Items.instance.atlases[(entity.id - 1) / Items.instance.itemsOnOneAtlas];
        } else if (entity.GetType() == typeof(Treasure)) {
            inventoryItemInfoSprite.GetComponent<UISprite>().atlas = Treasures.instance.atlases[(entity.id - 1) / Treasures.instance.treasuresOnOneAtlas];
        }

        // A rarity not listed here leaves the label with the colour it already had.
        switch (entity.rare) {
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
        sellEntity = entity;
        sellEntityGO = obj;
        inventoryItemInfoRare.text = entity.rare;
        inventoryItemInfoSprite.spriteName = entity.image;
        inventoryItemInfoName.text = entity.name;
        // With count 3 and cost 2.5, the sell-all label below reads "Sell all (3)", a new line,
        // then "$7.5".
        inventoryItemInfoSell.text = "Sell" + Environment.NewLine + "$" + entity.cost;
        inventoryItemInfoSellAll.text = "Sell all" + " (" + entity.count + ")" + Environment.NewLine + "$" + (entity.count * entity.cost);
        // Switching the substate is what brings up the filled detail panel.
        GameController.instance.SetSubstate("InventoryItemInfo");
    }
    /// <summary>
    /// Sells one unit: adds its cost to the player's money, lowers the count and rewrites the count
    /// label on tile child 0. It does nothing when the count is already 0. When the count reaches 0
    /// it calls DeleteSellItem and clears the substate, which closes the panel.
    /// </summary>
    public void SellItem() {
        if (sellEntity.count >= 1) {
            Player.instance.AddMoney(sellEntity.cost);
            sellEntity.count--;
            sellEntityGO.transform.GetChild(0).GetComponent<UILabel>().text = sellEntity.count.ToString();
            if (sellEntity.count <= 0) {
                DeleteSellItem();
                GameController.instance.SetSubstate(string.Empty);
            }
        }
    }
    private void DeleteSellItem() {
    }

    /// <summary>
    /// Pays cost times count at once, for example 4 × 2.5 = 10, then sets the count to 0 and closes
    /// the panel. The entry and its tile stay in their lists, with the tile showing 0.
    /// </summary>
    public void SellAllItems() {
        Player.instance.AddMoney(sellEntity.cost * sellEntity.count);
        sellEntity.count = 0;
        sellEntityGO.transform.GetChild(0).GetComponent<UILabel>().text = sellEntity.count.ToString();
        GameController.instance.SetSubstate(string.Empty);
    }

    /// <summary>
    /// Builds a tile for every entry in player.inventory. Each tile is taken from the pool,
    /// parented to the current page and given its atlas, sprite, labels and rarity styling. A new
    /// page starts at index 0 and at every multiple of itemsOnPage, and the previous page's grid is
    /// repositioned before that happens.
    /// </summary>
    public void AddInventoryItemsOnScene() {
        // With the list nulled, CreatePage places the first new page at x 0.
        _pages = null;
        int count = 0;
        _inventoryItemsGO = new List<GameObject>();
        for (int i = 0; i < player.inventory.Count; i++) {
            // At 20 per page, index 0 creates the first page; index 20 repositions the first page
            // and creates the second.
            if (count % itemsOnPage == 0) {
                if (count > 0) {
                    _currentPage.GetComponent<UIGrid>().Reposition();
                }
                CreatePage();
            }
            _currentInventoryItemGO = InventoryItemsPooler.instance.GetPooledObject();
            // Passing false keeps the tile's local position, rotation and scale relative to the
            // page rather than its world placement.
            _currentInventoryItemGO.transform.SetParent(_currentPage.transform, false);
            NGUITools.SetActive(_currentInventoryItemGO, true);
            _currentInventoryItemGO.name = player.inventory[i].name;

            // The click handler is attached only for the three known types, so a tile of any other
            // type does not open the detail panel.
            if (player.inventory[i].GetType() == typeof(Set)) {
                _currentInventoryItemGO.GetComponent<UISprite>().atlas =
                    Sets.instance.atlases[(player.inventory[i].id - 1) / Sets.instance.setsOnOneAtlas];
                UIEventListener.Get(_currentInventoryItemGO).onClick += FullFillItemInfo;
            } else if (player.inventory[i].GetType() == typeof(Item)) {
                _currentInventoryItemGO.GetComponent<UISprite>().atlas =
                    Items.instance.atlases[(player.inventory[i].id - 1) / Items.instance.itemsOnOneAtlas];
                UIEventListener.Get(_currentInventoryItemGO).onClick += FullFillItemInfo;
            } else if (player.inventory[i].GetType() == typeof(Treasure)) {
                _currentInventoryItemGO.GetComponent<UISprite>().atlas =
                    Treasures.instance.atlases[(player.inventory[i].id - 1) / Treasures.instance.treasuresOnOneAtlas];
                UIEventListener.Get(_currentInventoryItemGO).onClick += FullFillItemInfo;
            }
            _currentInventoryItemGO.GetComponent<UISprite>().spriteName = player.inventory[i].image;
            // Child order on the tile matters: child 0 is the count label, 2 the price label, 3
            // the rarity tint and 4 the rarity line sprite.
            _currentInventoryItemGO.transform.GetChild(0).GetComponent<UILabel>().text = player.inventory[i].count.ToString();
            _currentInventoryItemGO.transform.GetChild(2).GetComponent<UILabel>().text = "$" + player.inventory[i].cost;
            // Rarity sets both the tint and the line sprite; an unlisted rarity leaves the pooled
            // tile's styling unchanged.
            switch (player.inventory[i].rare) {
                case "Common":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color = 
                        GameController.instance.commonColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName =
                        GameController.instance.commonSpriteLine.spriteName;
                    break;
                case "Uncommon":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color =
                        GameController.instance.uncommonColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName =
                        GameController.instance.uncommonSpriteLine.spriteName;
                    break;
                case "Rare":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color =
                        GameController.instance.rareColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName =
                        GameController.instance.rareSpriteLine.spriteName;
                    break;
                case "Mythical":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color =
                        GameController.instance.mythicalColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName =
                        GameController.instance.mythicalSpriteLine.spriteName;
                    break;
                case "Legendary":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color =
                        GameController.instance.legendaryColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName =
                        GameController.instance.legendarySpriteLine.spriteName;
                    break;
                case "Ancient":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color =
                        GameController.instance.ancientColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName =
                        GameController.instance.ancientSpriteLine.spriteName;
                    break;
                case "Immortal":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color =
                        GameController.instance.immortalColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName =
                        GameController.instance.immortalSpriteLine.spriteName;
                    break;
                case "Arcana":
                    _currentInventoryItemGO.transform.GetChild(3).GetComponent<UISprite>().color =
                        GameController.instance.arcanaColor;
                    _currentInventoryItemGO.transform.GetChild(4).GetComponent<UISprite>().spriteName =
                        GameController.instance.arcanaSpriteLine.spriteName;
                    break;
                default:
                    break;
            }

            _inventoryItemsGO.Add(_currentInventoryItemGO);
            count++;
        }
    }

    /// <summary>
    /// Adds a page prefab under the scroll view at x = page count × 1010, counted before the new
    /// page is added; the third page lands at 2020.
    /// </summary>
    public void CreatePage() {
        if (_pages == null) {
            _pages = new List<GameObject>();
        }
        _currentPage = NGUITools.AddChild(inventoryItemsScrollView.gameObject, inventoryPagePrefab);
        _currentPage.transform.localPosition = new Vector3(_pages.Count * 1010, 0, 0);
        _pages.Add(_currentPage);
    }

    /// <summary>
    /// The dictionary's "set", "item" and "treasure" keys are checked in that order and the first
    /// one found is used, its value being the id. If an entry with the same type and id exists, its
    /// count goes up and its tile labels are rewritten. Otherwise the catalog entry is appended and
    /// gets a new tile and a JSON record.
    /// </summary>
    public void AddItemInInventory(MyDictionary dict) {
        bool contains = false;
        if (dict.ContainsKey("set")) {
            for (int i = 0; i < player.inventory.Count; i++) {
                // The loop does not break, so every matching entry is incremented.
                if (player.inventory[i].GetType() == typeof(Set) && player.inventory[i].id == dict["set"]) {
                    player.inventory[i].count++;
                    // With count 3 and cost 5, child 0 reads "3x", a new line, then "$5".
                    _inventoryItemsGO[i].transform.GetChild(0).GetComponent<UILabel>().text = player.inventory[i].count + "x" + "\n" + "$" + player.inventory[i].cost;
                    _inventoryItemsGO[i].transform.GetChild(1).GetComponent<UILabel>().text = player.inventory[i].name;
                    contains = true;
                }
            }
            if(!contains) {
                // Appended with whatever count the catalog object already holds; this overload
                // does not reset it.
                player.inventory.Add(Sets.instance.GetItem(dict["set"]));
            }
        } else if (dict.ContainsKey("item")) {
            for (int i = 0; i < player.inventory.Count; i++) {
                if (player.inventory[i].GetType() == typeof(Item) && player.inventory[i].id == dict["item"]) {
                    player.inventory[i].count++;
                    _inventoryItemsGO[i].transform.GetChild(0).GetComponent<UILabel>().text = player.inventory[i].count + "x" + "\n" + "$" + player.inventory[i].cost;
                    _inventoryItemsGO[i].transform.GetChild(1).GetComponent<UILabel>().text = player.inventory[i].name;
                    contains = true;
                }
            }
            if (!contains) {
                player.inventory.Add(Items.instance.GetItem(dict["item"]));
            }
        } else if (dict.ContainsKey("treasure")) {
            for (int i = 0; i < player.inventory.Count; i++) {
                if (player.inventory[i].GetType() == typeof(Treasure) && player.inventory[i].id == dict["treasure"]) {
                    player.inventory[i].count++;
                    _inventoryItemsGO[i].transform.GetChild(0).GetComponent<UILabel>().text = player.inventory[i].count + "x" + "\n" + "$" + player.inventory[i].cost;
                    _inventoryItemsGO[i].transform.GetChild(1).GetComponent<UILabel>().text = player.inventory[i].name;
                    contains = true;
                }
            }
            if (!contains) {
                player.inventory.Add(Treasures.instance.GetTreasure(dict["treasure"]));
            }
        }
    
        // Runs whenever no existing entry matched.
        if (!contains) {
            print("NEt escho");
            // Count already includes the new entry, so a new page opens when the new entry's
            // 0-based index is a multiple of itemsOnPage, as in AddInventoryItemsOnScene. For
            // example, the 21st entry with 20 per page starts the second page.
            if ((player.inventory.Count - 1) % itemsOnPage == 0) {
                // Repositioning is skipped only for the very first entry, when no earlier page
                // exists.
                if (player.inventory.Count > 1) {
                    _currentPage.GetComponent<UIGrid>().Reposition();
                    print("Execute");
                }
                CreatePage();
            }
            // The entry appended above, which is now the last one.
            Entity entity = player.inventory[player.inventory.Count - 1];

            _currentInventoryItemGO = InventoryItemsPooler.instance.GetPooledObject();
            _currentInventoryItemGO.transform.SetParent(_currentPage.transform, false);
            NGUITools.SetActive(_currentInventoryItemGO, true);
            _currentInventoryItemGO.name = entity.name;
            print(_currentInventoryItemGO);
            // The JSON record has a string id and a type but no "count", so a reload of this
            // record alone gives count 1.
            Hashtable itemsHashtable = new Hashtable();
            itemsHashtable.Add("id", entity.id.ToString());
            // is also matches subclasses, unlike the exact GetType checks used in the search
            // above.
            if (entity is Set) {
                _currentInventoryItemGO.GetComponent<UISprite>().atlas = Sets.instance.atlases[(entity.id - 1) / Sets.instance.setsOnOneAtlas];
                itemsHashtable.Add("type", "set");
            } else if (entity is Item) {
                _currentInventoryItemGO.GetComponent<UISprite>().atlas = Items.instance.atlases[(entity.id - 1) / Items.instance.itemsOnOneAtlas];
                itemsHashtable.Add("type", "item");
            } else if (entity is Treasure) {
                _currentInventoryItemGO.GetComponent<UISprite>().atlas = Treasures.instance.atlases[(entity.id - 1) / Treasures.instance.treasuresOnOneAtlas];
                itemsHashtable.Add("type", "treasure");
            }
            _currentInventoryItemGO.GetComponent<UISprite>().spriteName = entity.image;
            UIEventListener.Get(_currentInventoryItemGO).onClick += FullFillItemInfo;
            // Repositions at once so the new tile is laid out without waiting for the next page to
            // start.
            _currentPage.GetComponent<UIGrid>().Reposition();

            _inventoryItemsGO.Add(_currentInventoryItemGO);
            _JSONInventory.Add(itemsHashtable);
        } else {
            print("UGe est");
        }
      
    }

    /// <summary>
    /// Does the same as the single overload for each dictionary in order, so earlier additions are
    /// visible to later ones. A new entry here is forced to count 1 and its record gets
    /// "count":"1". For example, two "item" dictionaries with id 5 and no item 5 yet: the first
    /// appends it with count 1, the second finds it and raises the count to 2.
    /// </summary>
    public void AddItemInInventory(List<MyDictionary> dict) {
        for (int i = 0; i < dict.Count; i++) {
            bool contains = false;
            if (dict[i].ContainsKey("set")) {
                for (int j = 0; j < player.inventory.Count; j++) {
                    if (player.inventory[j].GetType() == typeof(Set) && player.inventory[j].id == dict[i]["set"]) {
                        player.inventory[j].count++;
                        _inventoryItemsGO[j].transform.GetChild(0).GetComponent<UILabel>().text = player.inventory[j].count + "x" + "\n" + "$" + player.inventory[j].cost;
                        _inventoryItemsGO[j].transform.GetChild(1).GetComponent<UILabel>().text = player.inventory[j].name;
                        contains = true;
                    }
                }
                if (!contains) {
                    player.inventory.Add(Sets.instance.GetItem(dict[i]["set"]));
                }
            } else if (dict[i].ContainsKey("item")) {
                for (int j = 0; j < player.inventory.Count; j++) {
                    if (player.inventory[j].GetType() == typeof(Item) && player.inventory[j].id == dict[i]["item"]) {
                        player.inventory[j].count++;
                        _inventoryItemsGO[j].transform.GetChild(0).GetComponent<UILabel>().text = player.inventory[j].count + "x" + "\n" + "$" + player.inventory[j].cost;
                        _inventoryItemsGO[j].transform.GetChild(1).GetComponent<UILabel>().text = player.inventory[j].name;
                        contains = true;
                    }
                }
                if (!contains) {
                    player.inventory.Add(Items.instance.GetItem(dict[i]["item"]));
                }
            } else if (dict[i].ContainsKey("treasure")) {
                for (int j = 0; j < player.inventory.Count; j++) {
                    if (player.inventory[j].GetType() == typeof(Treasure) && player.inventory[j].id == dict[i]["treasure"]) {
                        player.inventory[j].count++;
                        _inventoryItemsGO[j].transform.GetChild(0).GetComponent<UILabel>().text = player.inventory[j].count + "x" + "\n" + "$" + player.inventory[j].cost;
                        _inventoryItemsGO[j].transform.GetChild(1).GetComponent<UILabel>().text = player.inventory[j].name;
                        contains = true;
                    }
                }
                if (!contains) {
                    player.inventory.Add(Treasures.instance.GetTreasure(dict[i]["treasure"]));
                }
            }
            if (!contains) {
                if ((player.inventory.Count - 1) % itemsOnPage == 0) {
                    if (player.inventory.Count > 1) {
                        _currentPage.GetComponent<UIGrid>().Reposition();
                        print("Execute");
                    }
                    CreatePage();
                }
                Entity entity = player.inventory[player.inventory.Count - 1];
                // Setting count to 1 also writes onto the catalog object that GetItem returned.
                entity.count = 1;
                _currentInventoryItemGO = InventoryItemsPooler.instance.GetPooledObject();
                _currentInventoryItemGO.transform.SetParent(_currentPage.transform, false);
                NGUITools.SetActive(_currentInventoryItemGO, true);
                _currentInventoryItemGO.name = entity.name;
                print(_currentInventoryItemGO);
                Hashtable itemsHashtable = new Hashtable();
                itemsHashtable.Add("id", entity.id.ToString());
                itemsHashtable.Add("count", "1");
                if (entity is Set) {
                    _currentInventoryItemGO.GetComponent<UISprite>().atlas = Sets.instance.atlases[(entity.id - 1) / Sets.instance.setsOnOneAtlas];
                    itemsHashtable.Add("type", "set");
                } else if (entity is Item) {
                    _currentInventoryItemGO.GetComponent<UISprite>().atlas = Items.instance.atlases[(entity.id - 1) / Items.instance.itemsOnOneAtlas];
                    itemsHashtable.Add("type", "item");
                } else if (entity is Treasure) {
                    _currentInventoryItemGO.GetComponent<UISprite>().atlas = Treasures.instance.atlases[(entity.id - 1) / Treasures.instance.treasuresOnOneAtlas];
                    itemsHashtable.Add("type", "treasure");
                }
                _currentInventoryItemGO.GetComponent<UISprite>().spriteName = entity.image;
                UIEventListener.Get(_currentInventoryItemGO).onClick += FullFillItemInfo;
                _currentPage.GetComponent<UIGrid>().Reposition();

                _inventoryItemsGO.Add(_currentInventoryItemGO);
                _JSONInventory.Add(itemsHashtable);
            }

        }
    }
    void OnEnable() { instance = this; }
    void OnDisable() { instance = null; }

    /// <summary>
    /// Saves the inventory whenever Unity sends the pause message to this component.
    /// </summary>
    void OnApplicationPause() {
        SaveInventoryItems();
    }

    /// <summary>
    /// Rebuilds the JSON array from player.inventory in list order, giving each record a string id,
    /// count and type. It also reassigns each tile's atlas on the way, then encodes the whole root.
    /// Because _JSONRoot is created only by loading, this needs a finished load.
    /// </summary>
    public void SaveInventoryItems() {
        _JSONInventory.Clear();
        // An Item with id 7 and count 2 becomes {"id":"7","count":"2","type":"item"}.
        for (int i = 0; i < player.inventory.Count; i++) {
            Hashtable itemsHashtable = new Hashtable();
            itemsHashtable.Add("id", player.inventory[i].id.ToString());
            itemsHashtable.Add("count", player.inventory[i].count.ToString());
            if (player.inventory[i] is Set) {
                // Each entry's own tile, which the tile list keeps at the same index.
                _inventoryItemsGO[i].GetComponent<UISprite>().atlas = Sets.instance.atlases[(player.inventory[i].id - 1) / Sets.instance.setsOnOneAtlas];
                itemsHashtable.Add("type", "set");
            } else if (player.inventory[i] is Item) {
                _inventoryItemsGO[i].GetComponent<UISprite>().atlas = Items.instance.atlases[(player.inventory[i].id - 1) / Items.instance.itemsOnOneAtlas];
                itemsHashtable.Add("type", "item");
            } else if (player.inventory[i] is Treasure) {
                _inventoryItemsGO[i].GetComponent<UISprite>().atlas = Treasures.instance.atlases[(player.inventory[i].id - 1) / Treasures.instance.treasuresOnOneAtlas];
                itemsHashtable.Add("type", "treasure");
            }
            _JSONInventory.Add(itemsHashtable);
        }
        print("Save");
        // Encoding the root rather than the array keeps any other top-level keys that came from
        // the loaded file.
        string json = MiniJSON.JsonEncode(_JSONRoot);
        // Writes into persistentDataPath, which stays writable on a device. _LoadInventory reads
        // from _inventoryPath, so both paths must point at the same file for a save to be read back.
        File.WriteAllText(Application.persistentDataPath + "/" + inventoryItemsFileName, json);
    }

    /// <summary>
    /// Empties the in-memory list, the JSON array, the scroll view's children and the tile and page
    /// lists, and rebuilds the tile pool. It does not write to disk.
    /// </summary>
    public void ClearInventory() {
        if(player.inventory != null)
            player.inventory.Clear();
        // Pool pages are destroyed before the pool is refilled, so the refill creates fresh pages
        // and tiles.
        InventoryItemsPooler.instance.DeleteAllInventoryItemsGO();
        InventoryItemsPooler.instance.FullFillPooledObjects();
        // Removes every child of the scroll view, including the pages this class created.
        NGUITools.DestroyChildren(inventoryItemsScrollView.transform);
        _inventoryItemsGO = new List<GameObject>();
        // Nulling the list makes the next CreatePage start again at x 0.
        _pages = null;
        _JSONInventory.Clear();
    }
}
