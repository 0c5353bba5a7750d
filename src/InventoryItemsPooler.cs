/*
 * Keeps a pool of tile objects spread over page objects, with a parallel list of in-use flags
 * indexed like the pool. FullFillPooledObjects creates pooledAmount inactive tiles on pages under
 * parent. GetPooledObject hands out the first free index and, when that index opens a page, moves
 * the page into the scroll view. When nothing is free and willGrow is set, it adds one more tile,
 * and a page if needed. PutBackPooledObject frees an index and moves its page back under parent
 * when the index opens a page.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryItemsPooler : MonoBehaviour {
    public static InventoryItemsPooler instance;

    public GameObject pooledObjectsType;
    public GameObject parent;
    public GameObject inventoryPagePrefab;
    public UIScrollView inventoryItemsScrollView;
    public UICenterOnChild inventoryItemsCenterOnChild;
    public int pooledAmount;
    public int itemsOnOnePage;

    public GameObject _currentPage;
    public List<GameObject> _pages;
    public List<GameObject> pooledObjects;
    /// <summary>
    /// active[i] is true while pooledObjects[i] is handed out.
    /// </summary>
    public List<bool> active;
    public bool willGrow = true;

    public void FullFillPooledObjects() {
        pooledObjects = new List<GameObject>();
        active = new List<bool>();
        for (int i = 0; i < pooledAmount; i++) {
            // A page is created for tile 0 and for each multiple of itemsOnOnePage; the previous
            // page is repositioned first.
            if (i % itemsOnOnePage == 0) {
                if (i > 0) {
                    _currentPage.GetComponent<UIGrid>().Reposition();
                }
                CreatePage();
            }
            GameObject pooledObject = NGUITools.AddChild(_currentPage, pooledObjectsType);
            // The index as a name; callers rename tiles when they take them.
            pooledObject.name = i.ToString();
            active.Add(false);
            NGUITools.SetActive(pooledObject, false);
            pooledObjects.Add(pooledObject);
        }
    }

    public void CreatePage() {
        if (_pages == null) {
            _pages = new List<GameObject>();
        }
        _currentPage = NGUITools.AddChild(parent.gameObject, inventoryPagePrefab);
        _currentPage.transform.localPosition = new Vector3(_pages.Count * 1010, 0, 0);
        _pages.Add(_currentPage);
    }

    public GameObject GetPooledObject() {
        for (int i = 0; i < pooledObjects.Count; i++) {
            if (!active[i]) {
                // The page of index i is i / itemsOnOnePage, so at 10 per page, i = 23 is on page
                // 2; only a page's first slot moves that page.
                if (i % itemsOnOnePage == 0) {
                    _pages[i / itemsOnOnePage].transform.parent = inventoryItemsScrollView.transform;
                    _pages[i / itemsOnOnePage].transform.localPosition = new Vector3((i/itemsOnOnePage) * 1010, 0, 0);
                }
                active[i] = true;
                return pooledObjects[i];
            }
        }
        if(willGrow) {
            // With 40 tiles at 20 per page, 40 % 20 = 0 creates a new page, and 40 / 20 = 2
            // selects it.
            if(pooledObjects.Count % itemsOnOnePage == 0) {
                CreatePage();
            }
            _currentPage = _pages[pooledObjects.Count / itemsOnOnePage];
            _currentPage.transform.parent = inventoryItemsScrollView.transform;
            _currentPage.transform.localPosition = new Vector3((pooledObjects.Count / itemsOnOnePage) * 1010, 0, 0);
            GameObject pooledObject = NGUITools.AddChild(_currentPage, pooledObjectsType);
            // Handed out inactive; callers activate it themselves.
            NGUITools.SetActive(pooledObject, false);
            active.Add(true);
            pooledObjects.Add(pooledObject);
            _currentPage.GetComponent<UIGrid>().Reposition();
            return pooledObject;
        }
        // null means the pool is full and growth is off.
        return null;
    }

    public void PutBackPooledObject(int i) {
        if (i % itemsOnOnePage == 0) {
            _pages[i / itemsOnOnePage].transform.parent = parent.transform;
            inventoryItemsCenterOnChild.Recenter();
        }
        active[i] = false;
    }

    public void TurnOffAllPulledObjects() {
        for(int i = 0; i < pooledObjects.Count; i++) {
            NGUITools.SetActive(pooledObjects[i], false);
            active[i] = false;
        }
    }

    /// <summary>
    /// Clears every flag and destroys the pages together with their tiles. pooledObjects keeps
    /// references to the destroyed tiles until FullFillPooledObjects replaces the list.
    /// </summary>
    public void DeleteAllInventoryItemsGO() {
        for(int i = 0; i < pooledObjects.Count; i++) {
            active[i] = false;
        }
        for (int i = 0; i < _pages.Count; i++) {
            DestroyImmediate(_pages[i]);
        }
        _pages.Clear();
    }

    void OnEnable() { instance = this; }
    void OnDisable() { instance = null; }
}
