/*
 * Loads the item catalog from a JSON file in streaming assets into a list indexed by item id, and
 * hands out entries and atlases by id. LoadItems resets the list and starts the loading coroutine,
 * so lookups made before the coroutine finishes see an empty or partly filled list. The list gets
 * one blank Item per record plus one more, so index 0 and any unused ids hold blanks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Opencoding.Console;
using Opencoding.CommandHandlers;

/// <summary>
/// Unity calls OnEnable in the editor too, so instance is set there as well.
/// </summary>
[ExecuteInEditMode]
public class Items : MonoBehaviour {
    public static Items instance;
    public AsyncLoading asyncLoading;
    public string itemsFileName = "items.json";
    /// <summary>
    /// Sprites per atlas; ids 1 to 60 map to atlas 0 and ids 61 to 120 to atlas 1.
    /// </summary>
    public int itemsOnOneAtlas = 60;
    public int itemsAtlasesCount;
    public List<Item> itemsList;
    public List<UIAtlas> atlases;
    private Item _currentItem;
    private string _ItemsPath;
    private Hashtable _JSONRoot;
    private ArrayList _JSONItems;

    public void LoadItems() {
        _ItemsPath = Application.streamingAssetsPath + "/" + itemsFileName;
        itemsList.Clear();
        itemsList = new List<Item>(100);

        StartCoroutine(_LoadItems());

        print("Loading items...");
    }

    public IEnumerator _LoadItems() {
        WWW requestItems = new WWW(_ItemsPath);
        print("Android: " + Application.streamingAssetsPath + "/" + itemsFileName);
        yield return requestItems;

        if (!string.IsNullOrEmpty(requestItems.error)) {
            Debug.Log(requestItems.error);
            yield break;
        }
        print(requestItems.text);
        _JSONRoot = MiniJSON.JsonDecode(requestItems.text) as Hashtable;
        _JSONItems = _JSONRoot["items"] as ArrayList;

        // N records give indices 0 to N, which fits ids 1 to N; for example, 3 records give
        // indices 0 to 3. An id above N falls outside the list and throws on assignment below.
        for(int i = 0; i < _JSONItems.Count + 1; i++) {
            itemsList.Add(new Item());
        }

        foreach (Hashtable item in _JSONItems) {
            _currentItem = new Item();
            _currentItem.id = int.Parse(item["id"].ToString());
            _currentItem.name = item["name"].ToString();
            _currentItem.rare = item["rare"].ToString();
            // A rarity not listed here leaves rare2 at its default value.
            switch (item["rare"].ToString()) {
                case "Common":
                    _currentItem.rare2 = Entity.Rare.Common;
                    break;
                case "Uncommon":
                    _currentItem.rare2 = Entity.Rare.Uncommon;
                    break;
                case "Rare":
                    _currentItem.rare2 = Entity.Rare.Rare;
                    break;
                case "Mythical":
                    _currentItem.rare2 = Entity.Rare.Mythical;
                    break;
                case "Legendary":
                    _currentItem.rare2 = Entity.Rare.Legendary;
                    break;
                case "Ancient":
                    _currentItem.rare2 = Entity.Rare.Ancient;
                    break;
                case "Immortal":
                    _currentItem.rare2 = Entity.Rare.Immortal;
                    break;
                case "Arcana":
                    _currentItem.rare2 = Entity.Rare.Arcana;
                    break;

            }
            // Currency style under en-US accepts a dollar sign and thousands separators, so
            // "$1,200.50" gives 1200.5 whatever the device culture is.
            _currentItem.cost = float.Parse(item["cost"].ToString(),
                                System.Globalization.NumberStyles.Currency,
                                System.Globalization.CultureInfo.GetCultureInfo("en-US"));
            _currentItem.image = item["sprite"].ToString();
            // "slot" is optional; without it the item's slot keeps its default value.
            if(item.ContainsKey("slot")) {
                _currentItem.slot = item["slot"].ToString();
            }
            // Each record replaces the blank at its id; a later record with the same id overwrites
            // an earlier one.
            itemsList[_currentItem.id] = _currentItem;
        }

        yield return null;
    }

    public void AddItem() {
        print(itemsList[0].name);
    }

    public void DeleteItems() {
        itemsList.Clear();
    }

    /// <summary>
    /// Returns the stored object itself, so changes callers make to it show up in the catalog.
    /// </summary>
    public Item GetItem(int id) {
        return itemsList[id];
    }

    /// <summary>
    /// Same 1-based id to atlas mapping as the tile code, for example id 61 at 60 per atlas gives
    /// atlas 1.
    /// </summary>
    public UIAtlas GetAtlas(Item item) {
        return atlases[(item.id - 1) / itemsOnOneAtlas];
    }
    void OnEnable() { instance = this; }
    void OnDisable() { instance = null; }
}
