/*
 * Drives the treasure-opening screen. LoadTreasureInfo finds a treasure by the numeric name of its
 * GameObject, fills the rare slots and pooled regular slots with sprites, and records every
 * possible reward in treasureContent. It also builds winList as a cumulative chance table keyed by
 * running sums. OpenTreasure checks money and draws from that table; if the draw lands in the rare
 * band, it draws a second reward from the regular band only. Prizes go into the inventory and are
 * shown one at a time by AnimateAcceptItemsShow and the AnimateAccept coroutine. LoadTreasureInfo
 * must run before OpenTreasure and AnimateGifts, since it sets the table, the sums,
 * _currentTreasure and the cached slot lists they read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Логика открытия сокровищ
/// </summary>
public class TreasureOpener : MonoBehaviour {
	/// <summary>
	/// Assigned in OnEnable, so it refers to the most recently enabled opener.
	/// </summary>
	public static TreasureOpener instance;
	public MyUnityAds myUnityAds;
	public UIScrollView scrollView;
	public UIScrollView giftsRare;// Панель с редкими предметами
	public UIScrollBar verticalScrollBar;
	public UIGrid grid;// Панель с предметами
	public UILabel treasureNameLabel;// Имя сокровища
	public UILabel noRandomRewards;// Надпись об отсутствии редких наград
	public UISprite treasureImage;// Картинка сокровища
	/// <summary>
	/// Each rare gift adds its tier's chance to the running sum; for example, two Very Rare gifts
	/// at 0.05 each take up 0.1 of the table.
	/// </summary>
	public float chanceOfVeryRare;// Шанс выпадения предмета с редкостью Very Rare
	public float chanceOfUltraRare;// Шанс выпадения предмета с редкостью Ultra Rare
	public float chanceOfExtreamelyRare;// Шанс выпадения предмета с редкостью Extremely Rare
	public List<Entity> treasureContent;// Содержимое сокровища
	/// <summary>
	/// Each key is the running total after one gift, so it is the upper edge of that gift's band.
	/// Keys are added in ascending order. Add throws on a repeated key, so a zero chance that
	/// leaves the sum unchanged makes loading fail.
	/// </summary>
	public Dictionary<float, MyDictionary> winList;// Словарь с шансом выпадения предмета и ключом предмета
	/// <summary>
	/// Page 1 is activated only when more than two rare gifts were loaded.
	/// </summary>
	public List<GameObject> rarePages;
	/// <summary>
	/// Filled in tier order: Very Rare, then Ultra Rare, then Extremely Rare. The slot index is
	/// _numOfRare before it is incremented, so a treasure with more rare gifts than slots throws an
	/// index error.
	/// </summary>
	public List<GameObject> rare;// Очень редкие предметы
	/// <summary>
	/// Holds one entry after OpenTreasure, or two when the first draw hit a rare band.
	/// </summary>
	public List<MyDictionary> prizes;// Награды, которые выдаются после открытия сокровища
	public UISprite leftArrow;
	public UISprite rightArrow;
	public UICenterOnChild _centerOnChild;
	public Animation notEnoughMoneyAnim;

	[Header ("Item info")]
	//Item Info
	public UILabel itemInfoRareLabel;// Нижнее описание информации о предмете
	public UILabel itemInfoCostLabel;// Нижнее описание информации о предмете
	public UILabel itemInfoNameLabel;// Нижнее описание информации о предмете
	public UISprite itemInfoSprite;// Нижнее описание информации о предмете

	//Accept items
	[Header ("Accept items")]
	public UILabel recievedTextLabel;// Верхнее описание информации о предмете
	public UILabel rarityLabel;// Редкость предмета
	public UILabel nameLabel;// Имя предмета
	public UILabel slotLabel;// Часть тела предмета
	public UISprite raritySprite;// Спрайты вращающихся лучей
	public UISprite prizeSprite;// Спрайт предмета
	public UISprite slideDown;// Спрайт линии с закруглергиями
	public Animation labelsGO;// Текстовые поля игрового объекта
	public Animation acceptItemsAnim;// Анимация текстовых метоок + пропадание чёрного экрана
	public Animation raritySpriteAnim;// Анимация вращения лучей и их пропадания
	public Animation prizeSpriteAnim;// Анимация спрайта предмета
	public Animation slideDownAnim;// Анимация спрайта линии с закруглергиями

	/// <summary>
	/// Set by the id lookup in LoadTreasureInfo; if no id matches, the previous treasure stays.
	/// </summary>
	private Treasure _currentTreasure;// Текущее сокровище
	private GameObject _currentGiftGO;// Текущий подарок в игровых объектах (Внешняя панель)
	private GameObject _currentGiftSpriteGO;//Текущий подарок в игровых объектах (С картинкой самого подарка)
	private Set _currentGiftSet;// Сет, присутствующий в качестве награды в открытом сокровище в данный момент
	private Item _currentGiftItem;// Подарок в открытом сокровище в данный момент
	private Treasure _currentGiftTreasure;// Подарок в открытом сокровище в данный момент

	/// <summary>
	/// After loading, this is the total of all bands. The regular gifts share 1 minus the rare
	/// total, so it normally ends near 1.
	/// </summary>
	private float _sumOfValues;// Сумма всех шансов выпадения предметов
	private float _randNum;// Выбранное значение для редкого предмета
	/// <summary>
	/// Number of rare slots filled. It decides which rare slots are active, whether page 1 exists
	/// and which arrows CheckPage shows.
	/// </summary>
	private int _numOfRare;// Количество редких вещей, которые могут выпасть
	/// <summary>
	/// These cached lists are built once, on the first LoadTreasureInfo, from the first six grid
	/// children and the first two rare slots.
	/// </summary>
	private List<GameObject> _regular;
	private List<AnimatedAlpha> _regularAnimatedAlphas;
	private List<Animation> _regularAnimations;
	private List<AnimatedAlpha> _rareAnimatedAlphas;
	private List<Animation> _rareAnimations;
	private List<int> allGifts;
	/// <summary>
	/// Index into rarePages. MoveLeft and MoveRight change it, and LoadTreasureInfo resets it to 0.
	/// </summary>
	private int _currentRarePage;
	/// <summary>
	/// Boundary between the rare bands below it and the regular bands above it; OpenTreasure uses
	/// it to decide on and bound the second draw.
	/// </summary>
	private float _additionalGiftsChanceEnd;

	/// <summary>
	/// Index of the next prize to show; AnimateAcceptItemsShow advances it after each prize.
	/// </summary>
	private int _curPrizeNum;// Какой по счёту приз мы открываем
	private Entity _curPrize;// Текущий приз

	/// <summary>
	/// Replaces the inspector values with the Animation components on the two sprites. It
	/// subscribes CheckPage, so the arrows update each time the rare view centers a page.
	/// </summary>
	void Start () {
		raritySpriteAnim = raritySprite.GetComponent<Animation> ();
		prizeSpriteAnim = prizeSprite.GetComponent<Animation> ();
		_centerOnChild.onCenter += CheckPage;
	}

	/// <summary>
	/// Подгрузка информации о сокровище, которое открывает игрок
	/// </summary>
	/// <param name="treasureGO">Ссылка на игровой объект выбранного сокровища</param>
	public void LoadTreasureInfo (GameObject treasureGO) {

		GameController.instance.TreasureOpening ();
			
		//Подгрузка информации о сокровище
		if (winList == null)
			winList = new Dictionary<float, MyDictionary> ();
		else
			winList.Clear();
		if (prizes == null)
			prizes = new List<MyDictionary> ();
		else
			prizes.Clear();
		if (treasureContent == null)
			treasureContent = new List<Entity> ();
		else
			treasureContent.Clear ();
		// The counters restart so that slot indices and bands begin at zero for this treasure.
		_sumOfValues = 0f;
		_numOfRare = 0;
		_currentRarePage = 0;
		// The GameObject name is parsed as an int id, so a non-numeric name throws
		// FormatException. The loop does not break, so the last matching entry wins.
		for (int i = 0; i < Treasures.instance.treasuresList.Count; i++) {
			if (Treasures.instance.treasuresList [i].id == int.Parse (treasureGO.name)) {
				_currentTreasure = Treasures.instance.treasuresList [i];
				print (_currentTreasure.name + " " + _currentTreasure.id);
			}
		}


		// Each gift dictionary is checked for a "set", then an "item", then a "treasure" key. The
		// matching entity supplies the atlas, sprite and slot name, and is appended to
		// treasureContent.
		if (_currentTreasure.giftsVeryRare.Count != 0) {
			for (int i = 0; i < _currentTreasure.giftsVeryRare.Count; i++) {
				_currentGiftGO = rare [_numOfRare];
				_numOfRare++;
				_currentGiftSpriteGO = _currentGiftGO.transform.GetChild(0).gameObject;
				if (_currentTreasure.giftsVeryRare [i].ContainsKey ("set")) {
					_currentGiftSet = Sets.instance.GetItem (_currentTreasure.giftsVeryRare [i] ["set"]);
					// Atlas index is (id - 1) / per-atlas count. For example, with 20 per atlas,
					// ids 1 to 20 use atlas 0 and id 21 uses atlas 1.
					_currentGiftSpriteGO.GetComponent<UISprite> ().atlas = Sets.instance.atlases [(_currentGiftSet.id - 1) / Sets.instance.setsOnOneAtlas];
					_currentGiftSpriteGO.GetComponent<UISprite> ().spriteName = _currentGiftSet.image;
					_currentGiftSpriteGO.name = _currentGiftSet.name;
					treasureContent.Add (_currentGiftSet);
				} else if (_currentTreasure.giftsVeryRare [i].ContainsKey ("item")) {
					_currentGiftItem = Items.instance.GetItem (_currentTreasure.giftsVeryRare [i] ["item"]);
					_currentGiftSpriteGO.GetComponent<UISprite> ().atlas = Items.instance.atlases [(_currentGiftItem.id - 1) / Items.instance.itemsOnOneAtlas];
					_currentGiftSpriteGO.GetComponent<UISprite> ().spriteName = _currentGiftItem.image;
					_currentGiftSpriteGO.name = _currentGiftItem.name;
					treasureContent.Add (_currentGiftItem);
				} else if (_currentTreasure.giftsVeryRare [i].ContainsKey ("treasure")) {
					_currentGiftTreasure = Treasures.instance.GetTreasure (_currentTreasure.giftsVeryRare [i] ["treasure"]);
					_currentGiftSpriteGO.GetComponent<UISprite> ().atlas = Treasures.instance.atlases [(_currentGiftTreasure.id - 1) / Treasures.instance.treasuresOnOneAtlas ];
					_currentGiftSpriteGO.GetComponent<UISprite> ().spriteName = _currentGiftTreasure.image;
					_currentGiftSpriteGO.name = _currentGiftTreasure.name;
					treasureContent.Add (_currentGiftTreasure);
				}
				// Example: two Very Rare gifts at 0.05 and one Ultra Rare gift at 0.02 give keys
				// 0.05, 0.1 and 0.12.
				_sumOfValues += chanceOfVeryRare;
				winList.Add (_sumOfValues, _currentTreasure.giftsVeryRare [i]);
				// The "Rare" child label shows the tier name; ShowItemInfo and the prize screen
				// use the entity's own rarity instead.
				_currentGiftSpriteGO.transform.FindChild ("Rare").GetComponent<UILabel> ().text = "Very Rare";
			}
		}

		// Same pattern as the Very Rare tier, continuing from the slot index and running sum it
		// left.
		if (_currentTreasure.giftsUltraRare.Count != 0) {
			for (int i = 0; i < _currentTreasure.giftsUltraRare.Count; i++) {
				_currentGiftGO = rare [_numOfRare];
				_numOfRare++;
				_currentGiftSpriteGO = _currentGiftGO.transform.GetChild(0).gameObject;
				if (_currentTreasure.giftsUltraRare [i].ContainsKey ("set")) {
					_currentGiftSet = Sets.instance.GetItem (_currentTreasure.giftsUltraRare [i] ["set"]);
					_currentGiftSpriteGO.GetComponent<UISprite> ().atlas = Sets.instance.atlases [(_currentGiftSet.id - 1) / Sets.instance.setsOnOneAtlas];
					_currentGiftSpriteGO.GetComponent<UISprite> ().spriteName = _currentGiftSet.image;
					_currentGiftSpriteGO.name = _currentGiftSet.name;
					treasureContent.Add (_currentGiftSet);
				} else if (_currentTreasure.giftsUltraRare [i].ContainsKey ("item")) {
					_currentGiftItem = Items.instance.GetItem (_currentTreasure.giftsUltraRare [i] ["item"]);
					_currentGiftSpriteGO.GetComponent<UISprite> ().atlas = Items.instance.atlases [(_currentGiftItem.id - 1) / Items.instance.itemsOnOneAtlas];
					_currentGiftSpriteGO.GetComponent<UISprite> ().spriteName = _currentGiftItem.image;
					_currentGiftSpriteGO.name = _currentGiftItem.name;
					treasureContent.Add (_currentGiftItem);
				} else if (_currentTreasure.giftsUltraRare [i].ContainsKey ("treasure")) {
					_currentGiftTreasure = Treasures.instance.GetTreasure (_currentTreasure.giftsUltraRare [i] ["treasure"]);
					_currentGiftSpriteGO.GetComponent<UISprite> ().atlas = Treasures.instance.atlases [(_currentGiftTreasure.id - 1) / Treasures.instance.treasuresOnOneAtlas];
					_currentGiftSpriteGO.GetComponent<UISprite> ().spriteName = _currentGiftTreasure.image;
					_currentGiftSpriteGO.name = _currentGiftTreasure.name;
					treasureContent.Add (_currentGiftTreasure);
				}
				_sumOfValues += chanceOfUltraRare;
				winList.Add (_sumOfValues, _currentTreasure.giftsUltraRare [i]);
				_currentGiftSpriteGO.transform.FindChild ("Rare").GetComponent<UILabel> ().text = "Ultra Rare";
			}
		}

		// The last rare tier; its final key becomes the rare/regular boundary.
		if (_currentTreasure.giftsExtremelyRare.Count != 0) {
			for (int i = 0; i < _currentTreasure.giftsExtremelyRare.Count; i++) {
				_currentGiftGO = rare [_numOfRare];
				_numOfRare++;
				_currentGiftSpriteGO = _currentGiftGO.transform.GetChild(0).gameObject;
				if (_currentTreasure.giftsExtremelyRare [i].ContainsKey ("set")) {
					_currentGiftSet = Sets.instance.GetItem (_currentTreasure.giftsExtremelyRare [i] ["set"]);
					_currentGiftSpriteGO.GetComponent<UISprite> ().atlas = Sets.instance.atlases [(_currentGiftSet.id - 1) / Sets.instance.setsOnOneAtlas];
					_currentGiftSpriteGO.GetComponent<UISprite> ().spriteName = _currentGiftSet.image;
					_currentGiftSpriteGO.name = _currentGiftSet.name;
					treasureContent.Add (_currentGiftSet);
				} else if (_currentTreasure.giftsExtremelyRare [i].ContainsKey ("item")) {
					_currentGiftItem = Items.instance.GetItem (_currentTreasure.giftsExtremelyRare [i] ["item"]);
					_currentGiftSpriteGO.GetComponent<UISprite> ().atlas = Items.instance.atlases [(_currentGiftItem.id - 1) / Items.instance.itemsOnOneAtlas];
					_currentGiftSpriteGO.GetComponent<UISprite> ().spriteName = _currentGiftItem.image;
					_currentGiftSpriteGO.name = _currentGiftItem.name;
					treasureContent.Add (_currentGiftItem);
				} else if (_currentTreasure.giftsExtremelyRare [i].ContainsKey ("treasure")) {
					_currentGiftTreasure = Treasures.instance.GetTreasure (_currentTreasure.giftsExtremelyRare [i] ["treasure"]);
					_currentGiftSpriteGO.GetComponent<UISprite> ().atlas = Treasures.instance.atlases [(_currentGiftTreasure.id - 1) / Treasures.instance.treasuresOnOneAtlas];
					_currentGiftSpriteGO.GetComponent<UISprite> ().spriteName = _currentGiftTreasure.image;
					_currentGiftSpriteGO.name = _currentGiftTreasure.name;
					treasureContent.Add (_currentGiftTreasure);
				}
				_sumOfValues += chanceOfExtreamelyRare;
				winList.Add (_sumOfValues, _currentTreasure.giftsExtremelyRare [i]);
				_currentGiftSpriteGO.transform.FindChild ("Rare").GetComponent<UILabel> ().text = "Extremely Rare";
			}
		}


		// Continuing the example, the boundary is 0.12, so draws below it count as rare wins.
		_additionalGiftsChanceEnd = _sumOfValues;


		// Splits the remaining probability equally among regular gifts. With a rare total of 0.12
		// and four regular gifts, each band is 0.22, giving keys 0.34, 0.56, 0.78 and 1.0. With no
		// regular gifts the loop body never runs.
		float randAddOn = (1f - _sumOfValues) / _currentTreasure.giftsRegular.Count;
		for (int i = 0; i < _currentTreasure.giftsRegular.Count; i++) {
			// Regular slots come from GiftsPooler and are activated here; they are not among the
			// six cached grid children below.
			_currentGiftGO = GiftsPooler.instance.GetPooledObject();
			_currentGiftGO.SetActive (true);
			_currentGiftSpriteGO = _currentGiftGO.transform.GetChild(0).gameObject;
			if (_currentTreasure.giftsRegular [i].ContainsKey ("set")) {
				_currentGiftSet = Sets.instance.GetItem (_currentTreasure.giftsRegular [i] ["set"]);
				_currentGiftSpriteGO.GetComponent<UISprite> ().atlas = Sets.instance.atlases [(_currentGiftSet.id - 1) / Sets.instance.setsOnOneAtlas];
				_currentGiftSpriteGO.GetComponent<UISprite> ().spriteName = _currentGiftSet.image;
				_currentGiftSpriteGO.name = _currentGiftSet.name;
				treasureContent.Add (_currentGiftSet);
			} else if (_currentTreasure.giftsRegular [i].ContainsKey ("item")) {
				_currentGiftItem = Items.instance.GetItem (_currentTreasure.giftsRegular [i] ["item"]);
				_currentGiftSpriteGO.GetComponent<UISprite> ().atlas = Items.instance.atlases [(_currentGiftItem.id - 1) / Items.instance.itemsOnOneAtlas];
				_currentGiftSpriteGO.GetComponent<UISprite> ().spriteName = _currentGiftItem.image;
				_currentGiftSpriteGO.name = _currentGiftItem.name;
				treasureContent.Add (_currentGiftItem);
			} else if (_currentTreasure.giftsRegular [i].ContainsKey ("treasure")) {
				_currentGiftTreasure = Treasures.instance.GetTreasure (_currentTreasure.giftsRegular [i] ["treasure"]);
				_currentGiftSpriteGO.GetComponent<UISprite> ().atlas = Treasures.instance.atlases [(_currentGiftTreasure.id - 1) / Treasures.instance.treasuresOnOneAtlas];
				_currentGiftSpriteGO.GetComponent<UISprite> ().spriteName = _currentGiftTreasure.image;
				_currentGiftSpriteGO.name = _currentGiftTreasure.name;
				treasureContent.Add (_currentGiftTreasure);
			}

			_sumOfValues += randAddOn;
			winList.Add (_sumOfValues, _currentTreasure.giftsRegular [i]);
		}

		// The label shows when the treasure has no rare gifts.
		if (_numOfRare == 0) {
			NGUITools.SetActive (noRandomRewards.gameObject, true);
		} else {
			NGUITools.SetActive (noRandomRewards.gameObject, false);
		}
		// Flips the enabled state of the grid and of each rare page's UIGrid instead of setting
		// it; OnEnable sets the grid back to true.
		grid.enabled = !grid.enabled;
		for (int i = 0; i < rarePages.Count; i++) {
			rarePages[i].GetComponent<UIGrid>().enabled = !rarePages[i].GetComponent<UIGrid>().enabled;
		}
		treasureNameLabel.text = _currentTreasure.name;
		treasureImage.atlas = Treasures.instance.atlases[(_currentTreasure.id - 1) / Treasures.instance.treasuresOnOneAtlas];
		treasureImage.spriteName = _currentTreasure.image;
		// The first call caches objects; it needs the grid to have at least six children and rare
		// to have at least two slots.
		if (_regular == null)
		{
			_regular = new List<GameObject>();
			_regularAnimatedAlphas = new List<AnimatedAlpha>();
			_regularAnimations = new List<Animation>();
			for (int i = 0; i < 6; i++)
			{
				_regular.Add (grid.GetChild (i).gameObject);
				_regularAnimatedAlphas.Add (_regular[i].transform.GetChild(0).GetComponent<AnimatedAlpha>());
				_regularAnimations.Add (_regular[i].transform.GetChild(0).GetComponent<Animation>());
			}
			_rareAnimatedAlphas = new List<AnimatedAlpha>();
			_rareAnimations = new List<Animation>();
			for (int i = 0; i < 2; i++)
			{
				_rareAnimatedAlphas.Add (rare[i].transform.GetChild(0).GetComponent<AnimatedAlpha>());
				_rareAnimations.Add (rare[i].transform.GetChild(0).GetComponent<Animation>());
			}
		}
		// The first six regular slots start fully transparent until their ItemSlide animation
		// plays in AnimateGifts.
		for (int i = 0; i < 6; i++)
		{
			_regularAnimatedAlphas[i].alpha = 0f;
		}
		// Only the first _numOfRare slots are active, so slots left over from a larger treasure
		// are hidden.
		for (int i = 0; i < rare.Count; i++) {
			if (i < _numOfRare) {
				NGUITools.SetActive (rare [i], true);
			} else {
				NGUITools.SetActive (rare [i], false);
			}
		}
		if (_numOfRare > 2) {
			NGUITools.SetActive (rarePages [1], true);
		} else {
			NGUITools.SetActive (rarePages [1], false);
		}
		// Only the first two rare slots are reset, matching the two cached rare animations.
		for (int i = 0; i < 2; i++)
		{
			_rareAnimatedAlphas[i].alpha = 0f;
		}
		// The rare view goes back to the first page with the page index.
		_centerOnChild.CenterOn (rarePages [0].transform);
	}

	/// <summary>
	/// Показывает детальную информацию о предмете, находящемся внутри открытого сокровища
	/// </summary>
	/// <param name="go">Ссылка на объект, в котором мы содержится внутри сокровище (Предмет)</param>
	public void ShowItemInfo (GameObject go) {
		// The clicked object's name was set to the entity name during loading. If no entity
		// matches, the lookup returns null and GetType throws.
		print ("Open item info: " + go.name);
		Entity entity = GetContentItemByName (go.name);
		// Exact type comparison: an entity whose runtime type is none of these three leaves the
		// previous atlas in place.
		if (entity.GetType() == typeof(Set)) {
			itemInfoSprite.GetComponent<UISprite> ().atlas = Sets.instance.atlases [(entity.id - 1)/ Sets.instance.setsOnOneAtlas];
		} else if (entity.GetType() == typeof(Item)) {
			itemInfoSprite.GetComponent<UISprite> ().atlas = Items.instance.atlases [(entity.id - 1) / Items.instance.itemsOnOneAtlas];
		} else if (entity.GetType() == typeof(Treasure)) {
			itemInfoSprite.GetComponent<UISprite> ().atlas = Treasures.instance.atlases [(entity.id - 1)/ Treasures.instance.treasuresOnOneAtlas];
		}

		//Настройка редкости
		switch (entity.rare) {
		case "Common":
			itemInfoRareLabel.color = GameController.instance.commonColor;
			break;
		case "Uncommon":
			itemInfoRareLabel.color = GameController.instance.uncommonColor;
			break;
		case "Rare":
			itemInfoRareLabel.color = GameController.instance.rareColor;
			break;
		case "Mythical":
			itemInfoRareLabel.color = GameController.instance.mythicalColor;
			break;
		case "Legendary":
			itemInfoRareLabel.color = GameController.instance.legendaryColor;
			break;
		case "Ancient":
			itemInfoRareLabel.color = GameController.instance.ancientColor;
			break;
		case "Immortal":
			itemInfoRareLabel.color = GameController.instance.immortalColor;
			break;
		case "Arcana":
			itemInfoRareLabel.color = GameController.instance.arcanaColor;
			break;
		}
		itemInfoRareLabel.text = entity.rare;
		itemInfoSprite.spriteName = entity.image;
		itemInfoNameLabel.text = entity.name;
		itemInfoCostLabel.text = "$" + entity.cost;

		GameController.instance.SetSubstate ("ShowItemInfo");
	}

	/// <summary>
	/// Есть в сокровище предмет с именем name
	/// </summary>
	/// <returns>Предмет с таким именем</returns>
	/// <param name="name">Имя предмета</param>
	public Entity GetContentItemByName (string name) {
		// Linear search that returns the first name match. When names repeat, the entity loaded
		// first wins, and rare tiers are loaded before regular gifts.
		for (int i = 0; i < treasureContent.Count; i++) {
			if (treasureContent [i].name == name) {
				return treasureContent [i];
			}
		}
		// Returned when no entity of the loaded treasure has this name.
		return null;
	}
	/// <summary>
	/// Plays ItemSlide on each cached regular slot, waiting one clip length per slot, then does the
	/// same for the first two rare slots, so the slots appear one after another.
	/// </summary>
	IEnumerator AnimateGifts()
	{
		for (int i = 0; i < _regular.Count; i++)
		{
			// Before the third slot, the scroll view is reset and its scrollbar pushed to -0.1,
			// with scrollbars refreshed before and after.
			if (i == 2)
			{
				scrollView.UpdateScrollbars (true);
				scrollView.ResetPosition ();
				scrollView.verticalScrollBar.value = -0.1f;
				scrollView.UpdateScrollbars (true);
			}
			if (_regular[i].activeInHierarchy)
			{
				_regularAnimations[i].Play ("ItemSlide");
			}
			// The wait happens even for inactive slots, so they still take up their share of the
			// sequence time.
			yield return new WaitForSeconds(_regularAnimations[i].clip.length);
		}
		for (int i = 0; i < 2; i++)
		{
			if (rare[i].activeInHierarchy)
			{
				_rareAnimations[i].Play ("ItemSlide");
			}
			yield return new WaitForSeconds(_rareAnimations[i].clip.length);
		}
	}
	/// <summary>
	/// On page 0, or with nothing centered, only the right arrow shows, and only if page 1 exists.
	/// On page 1 only the left arrow shows. Otherwise both are hidden.
	/// </summary>
	void CheckPage(GameObject go)
	{
		if ((_centerOnChild.centeredObject == rarePages[0] || _centerOnChild.centeredObject == null) && _numOfRare > 2)
		{
			NGUITools.SetActive (rightArrow.gameObject, true);
			NGUITools.SetActive (leftArrow.gameObject, false);
		}
		else if (_centerOnChild.centeredObject == rarePages[1])
		{
			NGUITools.SetActive (leftArrow.gameObject, true);
			NGUITools.SetActive (rightArrow.gameObject, false);
		}
		else
		{
			NGUITools.SetActive (leftArrow.gameObject, false);
			NGUITools.SetActive (rightArrow.gameObject, false);
		}
	}
	/// <summary>
	/// Moves to the previous page; the index must stay within rarePages, and CheckPage shows the
	/// left arrow only on page 1.
	/// </summary>
	public void MoveLeft ()
	{
		_currentRarePage--;
		_centerOnChild.CenterOn(rarePages[_currentRarePage].transform);
	}
	/// <summary>
	/// Moves to the next page; CheckPage shows the right arrow only on page 0 when more than two
	/// rare gifts exist.
	/// </summary>
	public void MoveRight ()
	{
		_currentRarePage++;
		_centerOnChild.CenterOn(rarePages[_currentRarePage].transform);
	}

	/// <summary>
	/// Открытие сокровища, которое длится в нескольки этапов.
	/// 1) Выбираем предметы, которые выпадут из сокровища.
	/// 
	/// 2) Высвечиваем выпавшие предметы по очереди.
	/// </summary>
	public void OpenTreasure () {
		// A balance equal to the cost is enough to open the treasure.
		if ((Player.instance.GetMoney () - _currentTreasure.cost) >= 0) {
			myUnityAds.CheckForAdsOpeningTreasures ();
			//1) Что мы там выбрали, короче
			prizes.Clear ();
			// The draw covers the whole table, and the first key not below it picks the band. With
			// keys 0.05, 0.1, 0.12, 0.34 and so on, a draw of 0.07 gives the second Very Rare
			// gift.
			_randNum = Random.Range (0f, _sumOfValues);
			foreach (float key in winList.Keys) {
				if (key >= _randNum) {
					prizes.Add (winList [key]);
					break;
				}
			}
			
			// A rare win gives a second draw limited to the regular bands above the boundary, so
			// it comes with one regular gift as well; a regular win gives one prize only.
			if (_randNum < _additionalGiftsChanceEnd) {
				_randNum = Random.Range (_additionalGiftsChanceEnd, _sumOfValues);
				foreach (float key in winList.Keys) {
					if (key >= _randNum) {
						prizes.Add (winList [key]);
						break;
					}
				}
			}

			//2) Высвечивание и анимация высветивания предметов в порядке появления
			Player.instance.AddItemInInventory (prizes);
			GameController.instance.SetSubstate ("AcceptItems");
			_curPrizeNum = 0;
			Player.instance.LoseMoney (_currentTreasure.cost);
			AnimateAcceptItemsShow ();
		} else {
			notEnoughMoneyAnim.Play ("NotEnoughGold");
		}
	}

	/// <summary>
	/// Показ следующего полученного предмета, либо выход из режима получения предметов.
	/// </summary>
	public void AnimateAcceptItemsShow () {
		// Once every prize has been shown, the substate is cleared, which leaves the prize screen.
		if (_curPrizeNum != prizes.Count) {
			// Hides the previous prize's labels, sprite, rays and line before the new prize is set
			// up.
			labelsGO.gameObject.GetComponent<AnimatedAlpha> ().alpha = 0f;
			prizeSprite.gameObject.GetComponent<AnimatedAlpha> ().alpha = 0f;
			raritySprite.gameObject.GetComponent<AnimatedAlpha> ().alpha = 0f;
			slideDown.gameObject.GetComponent<AnimatedAlpha> ().alpha = 0f;

			// If the prize has none of the three keys, an error is logged and this empty entity's
			// image, rarity and name are used.
			Entity prizeEntity = new Entity();

			if (prizes [_curPrizeNum].ContainsKey ("set")) {
				prizeEntity = Sets.instance.GetItem (prizes[_curPrizeNum]["set"]);
				prizeSprite.atlas = Sets.instance.atlases[(prizeEntity.id - 1) / Sets.instance.setsOnOneAtlas];
			} else if (prizes [_curPrizeNum].ContainsKey ("treasure")) {
				prizeEntity = Treasures.instance.GetTreasure (prizes[_curPrizeNum]["treasure"]);
				prizeSprite.atlas = Treasures.instance.atlases[(prizeEntity.id - 1) / Treasures.instance.treasuresOnOneAtlas];
			} else if (prizes [_curPrizeNum].ContainsKey ("item")) {
				prizeEntity = Items.instance.GetItem (prizes[_curPrizeNum]["item"]);
				prizeSprite.atlas = Items.instance.atlases[(prizeEntity.id - 1) / Items.instance.itemsOnOneAtlas];
			} else {
				Debug.LogError ("Что за говно ты открываешь");
			}

			prizeSprite.spriteName = prizeEntity.image;
			rarityLabel.text = prizeEntity.rare;
			// Sets the label color, ray and line sprites, and sound by rarity; an unlisted rarity
			// keeps the previous prize's visuals and plays no sound.
			switch (prizeEntity.rare) {
			case "Common":
				rarityLabel.color = GameController.instance.commonColor;
				raritySprite.spriteName = GameController.instance.commonSprite.spriteName;
				slideDown.spriteName = GameController.instance.commonSpriteLine.spriteName;
				GameController.instance.PlayAudio (AppData.Rare.Common);
				break;
			case "Uncommon":
				rarityLabel.color = GameController.instance.uncommonColor;
				raritySprite.spriteName = GameController.instance.uncommonSprite.spriteName;
				slideDown.spriteName = GameController.instance.uncommonSpriteLine.spriteName;
				GameController.instance.PlayAudio (AppData.Rare.Uncommon);
				break;
			case "Rare":
				rarityLabel.color = GameController.instance.rareColor;
				raritySprite.spriteName = GameController.instance.rareSprite.spriteName;
				slideDown.spriteName = GameController.instance.rareSpriteLine.spriteName;
				GameController.instance.PlayAudio (AppData.Rare.Rare);
				break;
			case "Mythical":
				rarityLabel.color = GameController.instance.mythicalColor;
				raritySprite.spriteName = GameController.instance.mythicalSprite.spriteName;
				slideDown.spriteName = GameController.instance.mythicalSpriteLine.spriteName;
				GameController.instance.PlayAudio (AppData.Rare.Mythical);
				break;
			case "Legendary":
				rarityLabel.color = GameController.instance.legendaryColor;
				raritySprite.spriteName = GameController.instance.legendarySprite.spriteName;
				slideDown.spriteName = GameController.instance.legendarySpriteLine.spriteName;
				GameController.instance.PlayAudio (AppData.Rare.Legendary);
				break;
			case "Ancient":
				rarityLabel.color = GameController.instance.ancientColor;
				raritySprite.spriteName = GameController.instance.ancientSprite.spriteName;
				slideDown.spriteName = GameController.instance.ancientSpriteLine.spriteName;
				GameController.instance.PlayAudio (AppData.Rare.Ancient);
				break;
			case "Immortal":
				rarityLabel.color = GameController.instance.immortalColor;
				raritySprite.spriteName = GameController.instance.immortalSprite.spriteName;
				slideDown.spriteName = GameController.instance.immortalSpriteLine.spriteName;
				GameController.instance.PlayAudio (AppData.Rare.Immortal);
				break;
			case "Arcana":
				rarityLabel.color = GameController.instance.arcanaColor;
				raritySprite.spriteName = GameController.instance.arcanaSprite.spriteName;
				slideDown.spriteName = GameController.instance.arcanaSpriteLine.spriteName;
				GameController.instance.PlayAudio (AppData.Rare.Arcana);
				break;
			}

			nameLabel.text = prizeEntity.name;

			// The counter advances after the animation starts, so a later call to this method
			// shows the next prize.
			StartCoroutine (AnimateAccept ());
			_curPrizeNum++;
		} else {
			GameController.instance.SetSubstate (string.Empty);
		}

	}

	/// <summary>
	/// Анимации предметов по очереди
	/// </summary>
	IEnumerator AnimateAccept () {
		// Waits the length of the FadeIn clip, then PopUp, before the shake, labels, rays and line
		// start. Alphas are set back to 1 because AnimateAcceptItemsShow zeroed them.
		yield return new WaitForSeconds (acceptItemsAnim.GetClip ("FadeIn").length);
		prizeSpriteAnim.Play ("PopUp");
		yield return new WaitForSeconds (prizeSpriteAnim.GetClip ("PopUp").length);
		acceptItemsAnim.Play ("Shake");
		labelsGO.Play ("Untransparent");
		raritySprite.gameObject.GetComponent<AnimatedAlpha> ().alpha = 1f;
		raritySpriteAnim.Play ("Spin");
		slideDown.gameObject.GetComponent<AnimatedAlpha> ().alpha = 1f;
		slideDownAnim.Play ("SlideDownLine");
	}

	#region Unity event functions

	/// <summary>
	/// Re-enables the grid and rare scroll view, then starts the slide-in sequence. That sequence
	/// reads the slot lists cached by LoadTreasureInfo.
	/// </summary>
	void OnEnable () {
		grid.enabled = true;
		giftsRare.enabled = true;
		StartCoroutine(AnimateGifts());
		instance = this;
	}


	#endregion
}
