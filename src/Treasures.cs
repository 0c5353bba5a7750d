/*
 * Loads treasure records from a JSON file in StreamingAssets, builds paged NGUI grids of treasure
 * items inside a scroll view, and re-labels those items when they are sorted by cost. Calls must
 * follow an order. Awake sets the file path, and LoadAllTreasures starts a coroutine that fills
 * treasuresList plus the sortable and coming-soon lists. AddTreasuresOnScene then creates pages
 * and item objects, and LowestSort or HighestSort only rewrite items already created. Atlases are
 * picked from the treasure id, and the enabled component publishes itself through the static
 * instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

[ExecuteInEditMode]
public class Treasures : MonoBehaviour {
		/// <summary>
		/// Set in OnEnable and cleared in OnDisable, so it is null whenever no Treasures component
		/// is enabled.
		/// </summary>
		public static Treasures instance;
		public enum TreasureVisualization{ TreasureV1, TreasureV2 }

		// Variables
		[Header ("Treasures")]
		public TreasureOpener treasureOpener;
		public TreasureVisualization treasureVersion;
		public UIScrollView treasuresScrollView;
		/// <summary>
		/// Filled by _LoadAllTreasures in the file's order; both page builders walk it to make item
		/// objects.
		/// </summary>
		public List<Treasure> treasuresList;
		
		public GameObject treasureV2Prefab;
		public GameObject pagePrefab;

		private Treasure _currentTreasure;
		private GameObject _currentTreasureGO;
		public WWW requestTreasures;
		
		[Header ("JSON")]
		public string treasuresFileName = "treasures.json";

		public int numOfPages;
		[Header ("Pagination")]
		public int treasuresOnPage = 8;
		
		[SerializeField]
		private List<GameObject> _pages;
		
		[SerializeField]
		private List<GameObject> _allTreasuresGO;

		[SerializeField]
		private List<Treasure> _comingSoonTreasures;
		
		[SerializeField]
		private List<Treasure> _treasuresForSort;
		
		private GameObject _currentPage;

		// ATLASES
		[Header ("Atlases")]
		public string treasuresAtlasesName = "TreasuresAtlas_";
		/// <summary>
		/// Each atlas covers this many treasure ids: ids 1 to 345 use atlases[0], and id 346 uses
		/// atlases[1].
		/// </summary>
		public int treasuresOnOneAtlas = 345;
		public List<UIAtlas> atlases;

	  	// JSON
		private ArrayList _giftsRegular;
		private ArrayList _giftsVeryRare;
		private ArrayList _giftsExtremelyRare;
		private ArrayList _giftsUltraRare;
		private ArrayList _unusialCourier;
		private string _treasuresPath;
		private Hashtable _JSONRoot;
		private ArrayList _JSONTreasures;
		private Hashtable _tempHash;

		private void Awake()
		{
			// The path is built here, so loading must not start before Awake has run.
			_treasuresPath = Application.streamingAssetsPath + "/" + treasuresFileName;
		}
/// <summary>
/// Linear search returning the first match; when no id matches, a new Treasure is returned instead
/// of null.
/// </summary>
public Treasure GetTreasure(int id)
		{
			for (int i = 0; i < treasuresList.Count; i++)
			{
				if (treasuresList[i].id == id)
				{
					return treasuresList[i];
				}
			}
			return new Treasure();
		}

/// <summary>
/// Builds item objects for at most numOfPages pages, which hides the field of the same name. It
/// walks treasuresList from its last entry and includes coming-soon treasures, and builds nothing
/// unless the scroll view has no children. With 8 per page, a limit of 2 and 20 treasures, a page
/// is created at counts 0 and 8. At 16 the page count already equals 2, so it returns after 16
/// items.
/// </summary>
public void AddTreasuresOnScene(int numOfPages)
{
    // Resetting to null makes CreatePage start a fresh page list for this build.
    _pages = null;
    int treasuresOnCurrentPage = 0;

    if (treasuresScrollView.gameObject.transform.childCount == 0)
    {
        for (int i = treasuresList.Count - 1; i >= 0; i--)
        {
            if (treasuresOnCurrentPage % treasuresOnPage == 0)
            {
                if (treasuresOnCurrentPage > 0)
                {
                    _currentPage.GetComponent<UIGrid>().Reposition();
                    print("Execute");
                }

                if (_pages != null && _pages.Count == numOfPages)
                {
                    return;
                }
                CreatePage();
            }

            switch (treasureVersion)
            {
                case TreasureVisualization.TreasureV1:
                    // The V1 item is loaded from Resources without a parent and attached by
                    // SetParent below; the V2 item is already a child of the current page.
                    _currentTreasureGO = Instantiate(Resources.Load("TreasureV1")) as GameObject;
                    break;

                case TreasureVisualization.TreasureV2:
                    _currentTreasureGO = NGUITools.AddChild(_currentPage, treasureV2Prefab);
                    break;
            }

            // Passing false keeps the item's local position, rotation and scale rather than its
            // world placement.
            _currentTreasureGO.transform.SetParent(_currentPage.transform, false);
            NGUITools.SetActive(_currentTreasureGO, true);
            _currentTreasureGO.name = treasuresList[i].id.ToString();
            _currentTreasureGO.GetComponent<UISprite>().atlas = atlases[(treasuresList[i].id - 1)/treasuresOnOneAtlas];
            _currentTreasureGO.GetComponent<UISprite>().spriteName = treasuresList[i].image;
            // The item prefab must hold its name label at child 0 of child 0 and its cost label at
            // child 1 of child 0.
            _currentTreasureGO.transform.GetChild(0).GetChild(0).GetComponent<UILabel>().text = treasuresList[i].name;
            _currentTreasureGO.transform.GetChild(0).GetChild(1).GetComponent<UILabel>().text = "$" + treasuresList[i].cost;
            treasuresOnCurrentPage++;
        }
    }
}
		
/// <summary>
/// Builds every page in two passes that share one item counter. The first pass takes the
/// non-coming-soon treasures from the end of treasuresList, and the second takes the coming-soon
/// ones from its start, so coming-soon items fill the last slots. Like the other overload, it only
/// builds into an empty scroll view.
/// </summary>
public void AddTreasuresOnScene()
{
    _pages = new List<GameObject>();
    int treasuresOnCurrentPage = 0;

    if (treasuresScrollView.gameObject.transform.childCount == 0)
    {
        _allTreasuresGO = new List<GameObject>();
        
        /////////////////////////////////////Для Сортировки
        for (int i = treasuresList.Count - 1; i >= 0; i--)
        {
            if (!treasuresList[i].comingSoon)
            {
                if (treasuresOnCurrentPage%treasuresOnPage == 0)
                {
                    if (treasuresOnCurrentPage > 0)
                    {
                        _currentPage.GetComponent<UIGrid>().Reposition();
                    }
                    CreatePage();
                }
                switch (treasureVersion)
                {
                    case TreasureVisualization.TreasureV1:
                        _currentTreasureGO = Instantiate(Resources.Load("TreasureV1")) as GameObject;
                        break;
                
                    case TreasureVisualization.TreasureV2:
                        _currentTreasureGO = NGUITools.AddChild(_currentPage, treasureV2Prefab);
                        break;
                }
                _currentTreasureGO.transform.SetParent(_currentPage.transform, false);
                
                _currentTreasureGO.name = treasuresList[i].id.ToString();
                _currentTreasureGO.GetComponent<UISprite>().atlas = atlases[(treasuresList[i].id - 1)/treasuresOnOneAtlas];
                _currentTreasureGO.GetComponent<UISprite>().spriteName = treasuresList[i].image;
                _currentTreasureGO.transform.GetChild(0).GetChild(0).GetComponent<UILabel>().text = treasuresList[i].name;
                _currentTreasureGO.transform.GetChild(0).GetChild(1).GetComponent<UILabel>().text = "$" + treasuresList[i].cost;

                treasuresOnCurrentPage++;
                if (treasuresList[i].comingSoon)
                {
                    NGUITools.SetActive(_currentTreasureGO.transform.GetChild(1).gameObject, true);
                }
                
                _allTreasuresGO.Add(_currentTreasureGO);
            }
        }

        // Continuing with the same counter keeps filling the partly used last page before a new
        // one is created.
        for (int i = 0; i < treasuresList.Count; i++)
        {
            if (treasuresList[i].comingSoon )
            {
                if (treasuresOnCurrentPage%treasuresOnPage == 0)
                {
                    if (treasuresOnCurrentPage > 0)
                    {
                        _currentPage.GetComponent<UIGrid>().Reposition();
                    }
                    CreatePage();
                }
                switch (treasureVersion)
                {
                    case TreasureVisualization.TreasureV1:
                        _currentTreasureGO = Instantiate(Resources.Load("TreasureV1")) as GameObject;
                            break;
                    
                        case TreasureVisualization.TreasureV2:
                        _currentTreasureGO = NGUITools.AddChild(_currentPage, treasureV2Prefab);
                            break;
                }
                _currentTreasureGO.transform.SetParent(_currentPage.transform, false);
                
                _currentTreasureGO.name = treasuresList[i].id.ToString();
                _currentTreasureGO.GetComponent<UISprite>().atlas = atlases[(treasuresList[i].id - 1)/treasuresOnOneAtlas];
                _currentTreasureGO.GetComponent<UISprite>().spriteName = treasuresList[i].image;
                _currentTreasureGO.transform.GetChild(0).GetChild(0).GetComponent<UILabel>().text = treasuresList[i].name;
                _currentTreasureGO.transform.GetChild(0).GetChild(1).GetComponent<UILabel>().text = "$" + treasuresList[i].cost;

                treasuresOnCurrentPage++;
                   
                // Coming-soon items get their click handler cleared and their child 1 marker
                // shown.
                _currentTreasureGO.GetComponent<UIButton>().onClick = null;
                NGUITools.SetActive(_currentTreasureGO.transform.GetChild(1).gameObject, true);
                _allTreasuresGO.Add(_currentTreasureGO);
            }
        }

		// CreatePage gave each grid ReverseAlphabetic sorting, which orders items by their id
		// names as text, e.g. "9" before "10". Switching to None after the build makes later
		// repositioning follow child order.
		for (int i = 0; i < _pages.Count; i++)
		{
			_pages[i].GetComponent<UIGrid>().sorting = UIGrid.Sorting.None;
		}

	} else{
		// The message asks for the scroll view's children to be removed first;
		// DeleteTreasuresFromScene does that.
		print("Удали всех детей объекта Scroll View");
	}

}

		/// <summary>
		/// Adds a page under the scroll view, 1180 units right of the previous one: page 0 sits at
		/// x 0 and page 2 at x 2360. Its name is its index.
		/// </summary>
		public void CreatePage()
		{
			if (_pages == null)
			{
				_pages = new List<GameObject>();
			}
			
			_currentPage = NGUITools.AddChild(treasuresScrollView.gameObject, pagePrefab);
			_currentPage.transform.localPosition = new Vector3(_pages.Count * 1180, 0, 0);
			_currentPage.name = _pages.Count.ToString();

			_currentPage.GetComponent<UIGrid>().sorting = UIGrid.Sorting.ReverseAlphabetic;

			_pages.Add(_currentPage);

		}

		/// <summary>
		/// treasuresList must already be non-null, since Clear runs on it before it is replaced.
		/// Loading is asynchronous, so the lists are still empty when this method returns.
		/// </summary>
		public void LoadAllTreasures()
		{
			treasuresList.Clear();
			
			treasuresList = new List<Treasure>();
			
			_treasuresForSort = new List<Treasure>();
			
			_comingSoonTreasures = new List<Treasure>();
			
			
			StartCoroutine(_LoadAllTreasures());
			print ("Loading...");
			
		}
		
		/// <summary>
		/// Waits for the WWW request; on a request error it logs and stops, leaving the lists
		/// empty.
		/// </summary>
		public IEnumerator _LoadAllTreasures()
		{ 
			requestTreasures = new WWW(_treasuresPath); 
			yield return requestTreasures;   
				 
			if (!String.IsNullOrEmpty(requestTreasures.error))
			{ 
				Debug.Log (requestTreasures.error);
				yield break; 
			} 
		
			// The root must be an object holding a "treasures" array of objects, and each object
			// needs id, name, rare, cost and sprite keys.
			_JSONRoot = MiniJSON.JsonDecode(requestTreasures.text) as Hashtable;
			
			_JSONTreasures = _JSONRoot["treasures"] as ArrayList;
			
			foreach (Hashtable jsonTreasure in _JSONTreasures)
			{
				_currentTreasure = new Treasure();
				_currentTreasure.id = int.Parse(jsonTreasure["id"].ToString());
				_currentTreasure.name = jsonTreasure["name"].ToString();
				_currentTreasure.rare = jsonTreasure["rare"].ToString();
				// A rare string outside these eight cases leaves rare2 at its default value.
				switch (jsonTreasure["rare"].ToString())
				{
					case "Common":
						_currentTreasure.rare2 = Entity.Rare.Common;
						break;
					case "Uncommon":
						_currentTreasure.rare2 = Entity.Rare.Uncommon;
						break;
					case "Rare":
						_currentTreasure.rare2 = Entity.Rare.Rare;
						break;
					case "Mythical":
						_currentTreasure.rare2 = Entity.Rare.Mythical;
						break;
					case "Legendary":
						_currentTreasure.rare2 = Entity.Rare.Legendary;
						break;
					case "Ancient":
						_currentTreasure.rare2 = Entity.Rare.Ancient;
						break;
					case "Immortal":
						_currentTreasure.rare2 = Entity.Rare.Immortal;
						break;
					case "Arcana":
						_currentTreasure.rare2 = Entity.Rare.Arcana;
						break;
				}
				
				// Cost is read as an en-US currency string whatever the device culture, so
				// "$1,250.50" becomes 1250.5.
				_currentTreasure.cost = float.Parse(jsonTreasure["cost"].ToString(), NumberStyles.Currency, CultureInfo.GetCultureInfo("en-US"));
				_currentTreasure.image = jsonTreasure["sprite"].ToString();
				
				// Only the presence of the key is checked; its value is never read.
				if (jsonTreasure.ContainsKey("comingSoon"))
				{
					_currentTreasure.comingSoon = true;
				}
				
				if (jsonTreasure.ContainsKey("slot"))
				{
					_currentTreasure.slot = jsonTreasure["slot"].ToString();
				}
				
				// Each gift tier that is present becomes a list with one MyDictionary per gift,
				// and each receives a single Add of the gift's type and integer id. t is the index
				// of the entry just added.
				if (jsonTreasure.ContainsKey("gifts"))
				{
					Hashtable gifts = jsonTreasure["gifts"] as Hashtable;
					
					if (gifts.ContainsKey("Regular"))
					{
						_giftsRegular = gifts["Regular"] as ArrayList;
						_currentTreasure.giftsRegular = new List<MyDictionary>();
						int t = 0;
						foreach (Hashtable giftRegular in _giftsRegular)
						{
							_currentTreasure.giftsRegular.Add(new MyDictionary());
							_currentTreasure.giftsRegular[t].Add(giftRegular["type"].ToString(), int.Parse(giftRegular["id"].ToString()));
							t++;
						}
					}
					if (gifts.ContainsKey("VeryRare"))
					{
						_giftsVeryRare = gifts["VeryRare"] as ArrayList;
						_currentTreasure.giftsVeryRare = new List<MyDictionary>();
						int t = 0;
						foreach (Hashtable giftsVeryRare in _giftsVeryRare)
						{
							_currentTreasure.giftsVeryRare.Add(new MyDictionary());
							_currentTreasure.giftsVeryRare[t].Add(giftsVeryRare["type"].ToString(), int.Parse(giftsVeryRare["id"].ToString()));
							t++;
						}
					}
					if (gifts.ContainsKey("ExtremelyRare"))
					{
						_giftsExtremelyRare = gifts["ExtremelyRare"] as ArrayList;
						_currentTreasure.giftsExtremelyRare = new List<MyDictionary>();
						int t = 0;
						foreach (Hashtable giftsExtremelyRare in _giftsExtremelyRare)
						{
							_currentTreasure.giftsExtremelyRare.Add(new MyDictionary());
							_currentTreasure.giftsExtremelyRare[t].Add(giftsExtremelyRare["type"].ToString(), int.Parse(giftsExtremelyRare["id"].ToString()));
							t++;
						}
					}
					if (gifts.ContainsKey("UltraRare"))
					{
						_giftsUltraRare = gifts["UltraRare"] as ArrayList;
						_currentTreasure.giftsUltraRare = new List<MyDictionary>();
						int t = 0;
						foreach (Hashtable giftsUltraRare in _giftsUltraRare)
						{
							_currentTreasure.giftsUltraRare.Add(new MyDictionary());
							_currentTreasure.giftsUltraRare[t].Add(giftsUltraRare["type"].ToString(), int.Parse(giftsUltraRare["id"].ToString()));
							t++;
						}
					}
				}
				// Every treasure goes into treasuresList and into exactly one of the sortable or
				// coming-soon lists.
				treasuresList.Add(_currentTreasure);
				if (!_currentTreasure.comingSoon)
				{
					_treasuresForSort.Add(_currentTreasure);
				}else{
					_comingSoonTreasures.Add(_currentTreasure);
				}
				
			}
			yield return null;
		}

		/// <summary>
		/// Clearing the children lets either AddTreasuresOnScene overload build again, since both
		/// require an empty scroll view.
		/// </summary>
		public void DeleteTreasuresFromScene()
		{
			NGUITools.DestroyChildren(treasuresScrollView.transform);
		}

		private void OnEnable()
		{
			instance = this;
		}

		private void OnDisable()
		{
			instance = null;
		}
		/// <summary>
		/// Reports the page count left by the latest build or CreatePage call.
		/// </summary>
		public int GetPagesCount()
		{
			return _pages.Count;
		}

		/// <summary>
		/// Orders by ascending cost and returns 0 for equal costs. Because List.Sort is unstable,
		/// ties may end up in any order.
		/// </summary>
		public class TreasureByLowCost : Comparer<Treasure> {
				
				public override int Compare(Treasure x, Treasure y) {
						if (x.cost.CompareTo(y.cost) != 0)
								return x.cost.CompareTo(y.cost);

						return 0;
				}
		}
/// <summary>
/// Same as TreasureByLowCost with the operands swapped, giving descending cost order.
/// </summary>
public class TreasuresByHighCost : Comparer<Treasure> {
				
				public override int Compare(Treasure x, Treasure y) {
						if (y.cost.CompareTo(x.cost) != 0)
								return y.cost.CompareTo(x.cost);

						return 0;
				}
		}

		/// <summary>
		/// Sorts the non-coming-soon treasures by ascending cost and rewrites that many leading
		/// item objects in place. It changes their sprite, atlas, labels and name but does not move
		/// them, and it also hides each item's child 1 marker. The result lines up only after
		/// AddTreasuresOnScene() has run, because those leading objects are its first-pass items.
		/// </summary>
		public void LowestSort()
		{
			_treasuresForSort.Sort(new TreasureByLowCost());
			
			for (int i=0; i < _treasuresForSort.Count; i++) 
			{
				_allTreasuresGO[i].GetComponent<UISprite>().atlas = atlases[(_treasuresForSort[i].id - 1)/treasuresOnOneAtlas];
				_allTreasuresGO[i].GetComponent<UISprite>().spriteName = _treasuresForSort[i].image;
				_allTreasuresGO[i].transform.GetChild(0).GetChild(0).GetComponent<UILabel>().text = _treasuresForSort[i].name;
				_allTreasuresGO[i].transform.GetChild(0).GetChild(1).GetComponent<UILabel>().text = "$"+_treasuresForSort[i].cost;
				_allTreasuresGO[i].name = _treasuresForSort[i].id.ToString();
				if(_allTreasuresGO[i].transform.GetChild(1).gameObject.activeInHierarchy)
				{
					NGUITools.SetActive(_allTreasuresGO[i].transform.GetChild(1).gameObject, false);
				}
			}
		}
		
		/// <summary>
		/// Same in-place rewrite in descending cost order; unlike LowestSort, it leaves child 1 of
		/// each item as it is.
		/// </summary>
		public void HighestSort()
		{
			_treasuresForSort.Sort(new TreasuresByHighCost());
			
			for (int i=0; i < _treasuresForSort.Count; i++) 
			{
				_allTreasuresGO[i].GetComponent<UISprite>().atlas = atlases[(_treasuresForSort[i].id - 1)/treasuresOnOneAtlas];
				_allTreasuresGO[i].GetComponent<UISprite>().spriteName = _treasuresForSort[i].image;
				_allTreasuresGO[i].transform.GetChild(0).GetChild(0).GetComponent<UILabel>().text = _treasuresForSort[i].name;
				_allTreasuresGO[i].transform.GetChild(0).GetChild(1).GetComponent<UILabel>().text = "$"+_treasuresForSort[i].cost;
				_allTreasuresGO[i].name = _treasuresForSort[i].id.ToString();
			}
		}

		/// <summary>
		/// Uses the builders' atlas rule: atlases[(id - 1) / treasuresOnOneAtlas].
		/// </summary>
		public UIAtlas GetAtlas(Treasure treasure)
		{
			return atlases[(treasure.id - 1)/treasuresOnOneAtlas];
		}
}
