/*
 * Runs a spinning prize strip for a reward the player buys. Rewards are read from a JSON file in
 * StreamingAssets. AddRouletteRewardOnScene lays one reward out as preview tiles and a cumulative
 * probability table, and a spin draws prizes from that table. The strip position lives only in the
 * x coordinate of voidObjForDistance: a tween moves it, and Update reads it each frame to place
 * the wrapping tiles and play tick sounds. When the tween completes, each prize is revealed in
 * turn. _rouletteRewards must be filled before AddRouletteRewardOnScene runs, and SpinRoulette
 * must come after that.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;


public class Roulette : MonoBehaviour {
	[System.Serializable]
	public class RouletteReward {
		public int id;
		public float cost;
		public string name;
		public string rare;
		public Entity.Rare rare2;
		public string image;
		/// <summary>
		/// Each regular gift is a one-entry map from a type key (set, item or treasure) to that
		/// entity's id.
		/// </summary>
		public List<MyDictionary> giftsRegular;
		/// <summary>
		/// Each random reward also holds a chance entry n, read as a 1 in n probability.
		/// </summary>
		public List<MyDictionary> giftsRandomRewards;
	}


	/// <summary>
	/// Tiles on the spinning strip, one per regular gift of the current reward; _Reposition places
	/// them every frame.
	/// </summary>
	public List <UIRouletteGift> _previewsList;
	public List <RouletteReward> _rouletteRewards;

	/// <summary>
	/// _screenWidth is the spacing between tiles; one _screenWidth of travel in _distance advances
	/// the strip by one tile.
	/// </summary>
	public float _screenWidth;
	public float _distance;
	/// <summary>
	/// Passed to a speed-based tween, so it is units per second rather than a duration.
	/// </summary>
	public float rouletteSpeed;
	public string rouletteFileName = "treasures.json";

	public GameObject regularGiftsGO;
	public GameObject randomRewardsGO;
	public GameObject rouletteGiftPrefab;
	public GameObject rouletteSmallGiftPrefab;
	/// <summary>
	/// Cumulative probability thresholds mapped to gifts, rebuilt by AddRouletteRewardOnScene;
	/// SpinRoulette picks the first key not below its roll.
	/// </summary>
	public Dictionary<float, MyDictionary> winList;
	public GameObject voidObjForDistance;
	/// <summary>
	/// Gifts won by the last spin, revealed one by one by AnimateAcceptItemsShow.
	/// </summary>
	public List<MyDictionary> prizes;

	public UISprite prizeSprite;
	public UISprite raritySprite;
	public UISprite slideDown;
	public UILabel rarityLabel;
	public UILabel nameLabel;
	public Animation acceptItemsAnim, prizeSpriteAnim, raritySpriteAnim, labelsGO, slideDownAnim, notEnoughMoneyAnim;
	public UILabel rouletteRewardName;
	public UISprite rouletteSprite;
	public UILabel buyAndOpenButtonLabel;
	public UILabel rouletteCost;
	public GameObject faderOnSpin;

	private float _currentMousePosition;
	private float _lastMousePosition;
	private float _deltaMousePosition;
	private bool _firstPress;
	private bool _direction;
	private int _currIndex;
	private ArrayList _gifts;
	private ArrayList _giftsRegular;
	private RouletteReward _currentRouletteReward;
	private GameObject _currentRouletteGiftGO;
	private UIRouletteGift _currentUIRouletteGift;
	private Set _currentGiftSet;
	private Item _currentGiftItem;
	private Treasure _currentGiftTreasure;
	/// <summary>
	/// _sumOfValues ends as the top threshold; _additionalGiftsChanceEnd marks where the
	/// random-reward band stops and the regular-gift band begins.
	/// </summary>
	private float _sumOfValues;
	private float _numOfRare;
	private float _currentRarePage;
	private float _additionalGiftsChanceEnd;
	private float _randNum;
	private float _targetDistance;
	private float _startTargetDistance;
	/// <summary>
	/// Index into prizes of the next prize to reveal.
	/// </summary>
	private int _curPrizeNum;
	/// <summary>
	/// These three track strip movement between frames to time the tick sound.
	/// </summary>
	private float _deltaDistance;
	private float _lastDistance;
	private float _passedDistance;


	void Start () {
		// Random whole-tile offset for the idle strip; AddRouletteRewardOnScene moves
		// voidObjForDistance there.
		_startTargetDistance = Random.Range (0, _previewsList.Count) * _screenWidth;
		_distance = voidObjForDistance.transform.localPosition.x;
		_deltaDistance = _distance;
		_passedDistance = 0f;
		_lastDistance = _distance;
		// Needs _rouletteRewards to already hold index 0, since nothing here loads it.
		AddRouletteRewardOnScene (0);
		// The same handler also runs as the tween's OnComplete callback in SpinRoulette.
		Messenger.AddListener (GameEvents.RouletteSpinEnd, OnRouletteSpinEnd);
	}

	void Update(){
		_distance = voidObjForDistance.transform.localPosition.x;
		// Forward travel plays a tick every 330 units; backward movement, such as the jump back
		// after a spin, clamps the counter to 0.
		_deltaDistance = _distance - _lastDistance;
		_passedDistance += _deltaDistance;
		if (_passedDistance >= 330f){
			_passedDistance = 0f;
			GameController.instance.PlayRouletteSound ();
		}
		else if (_passedDistance < 0f) {
			_passedDistance = 0f;
		}
		_lastDistance = _distance;
		if (_previewsList != null) {
			_Reposition ();
		}
	}

	private void _Reposition(){
		// Truncates toward zero, so with width 100 a _distance of -250 gives index -2, not -3.
		_currIndex = _distance >= 0 ? Mathf.FloorToInt (_distance / _screenWidth) : Mathf.CeilToInt (_distance / _screenWidth);

		// Visits offsets around the centre tile; for 6 tiles (6+1)/2 is 3, so i runs from -3 to 2.
		for (int i = -((_previewsList.Count + 1) / 2); i < (_previewsList.Count + 1) / 2; i++) {
			int newIndex = _currIndex + i;
			// The C# remainder keeps the dividend's sign, so negative results are shifted into
			// 0..Count-1, e.g. -1 with 6 tiles becomes 5.
			newIndex %= _previewsList.Count;
			if (newIndex < 0) {
				newIndex = _previewsList.Count + newIndex;
			}

			UIRouletteGift tmpPreview = _previewsList [newIndex];
			// Shifts each tile by the fractional travel: with width 100 and _distance 250, the
			// tile at i = 0 sits at -50 and the tile at i = 1 at 50.
			float point = (i * _screenWidth) - _distance % _screenWidth;
			// Depth falls with distance from the centre, so the centre tile draws on top.
			tmpPreview.Depth = 0 - Mathf.Abs (i);
			tmpPreview.transform.localPosition = new Vector3 (point, 0, 0);
		}

	}

	public void LoadRouletteDrop() {
		if (_rouletteRewards != null) {
			_rouletteRewards.Clear ();
		}
		_rouletteRewards = new List<RouletteReward> ();
		// Loading is asynchronous, so the list stays empty until the request inside the coroutine
		// finishes.
		StartCoroutine (_LoadRouletteDrop());
		print ("Load Roulette Rewards...");
	}

	public IEnumerator _LoadRouletteDrop(){
		print (1);

		WWW requestRouletteRewards = new WWW(Application.streamingAssetsPath + "/" + rouletteFileName);
		yield return requestRouletteRewards;
		print (2);
		// On a request error the list is left empty.
		if (!string.IsNullOrEmpty(requestRouletteRewards.error)) {
			Debug.Log(requestRouletteRewards.error);
			yield break;
		}
		print(requestRouletteRewards.text);
		Hashtable _JSONRoot = MiniJSON.JsonDecode(requestRouletteRewards.text) as Hashtable;
		ArrayList _JSONRouletteRewards = _JSONRoot["rouletteRewards"] as ArrayList;
		
		// Pre-fills one slot per entry so each reward can be stored at its id; ids must therefore
		// run 0..Count-1, and an id that never appears leaves a blank placeholder.
		for (int i = 0; i < _JSONRouletteRewards.Count; i++) {
			_rouletteRewards.Add(new RouletteReward());
		}
		
		foreach (Hashtable reward in _JSONRouletteRewards) {
			_currentRouletteReward = new RouletteReward();
			_currentRouletteReward.id = int.Parse(reward["id"].ToString());
			_currentRouletteReward.name = reward["name"].ToString();

			_currentRouletteReward.rare = reward["rare"].ToString();
			switch (reward["rare"].ToString()) {
			case "Common":
				_currentRouletteReward.rare2 = Entity.Rare.Common;
				break;
			case "Uncommon":
				_currentRouletteReward.rare2 = Entity.Rare.Uncommon;
				break;
			case "Rare":
				_currentRouletteReward.rare2 = Entity.Rare.Rare;
				break;
			case "Mythical":
				_currentRouletteReward.rare2 = Entity.Rare.Mythical;
				break;
			case "Legendary":
				_currentRouletteReward.rare2 = Entity.Rare.Legendary;
				break;
			case "Ancient":
				_currentRouletteReward.rare2 = Entity.Rare.Ancient;
				break;
			case "Immortal":
				_currentRouletteReward.rare2 = Entity.Rare.Immortal;
				break;
			case "Arcana":
				_currentRouletteReward.rare2 = Entity.Rare.Arcana;
				break;
			}

			// Parsed with the en-US culture so a decimal point is read the same way on any device
			// locale.
			_currentRouletteReward.cost = float.Parse(reward["cost"].ToString(), System.Globalization.NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"));
			_currentRouletteReward.image = reward["sprite"].ToString();

				if (reward.ContainsKey("gifts")) {
					Hashtable gifts = reward["gifts"] as Hashtable;
					if (gifts.ContainsKey("Regular")){
						// _giftsRegular serves as scratch for both gift lists.
						_giftsRegular = gifts["Regular"] as ArrayList;
						_currentRouletteReward.giftsRegular = new List<MyDictionary>();
						int j = 0;
						foreach (Hashtable giftRegular in _giftsRegular) {
							_currentRouletteReward.giftsRegular.Add(new MyDictionary());
							// The JSON type becomes the key, so type item with id 5 becomes the
							// entry item = 5.
							_currentRouletteReward.giftsRegular[j].Add(giftRegular["type"].ToString(), int.Parse(giftRegular["id"].ToString()));
							j++;
						}
					}
					if (gifts.ContainsKey("RandomRewards")){
						_giftsRegular = gifts["RandomRewards"] as ArrayList;
						_currentRouletteReward.giftsRandomRewards = new List<MyDictionary>();
						int j = 0;
						foreach (Hashtable randomReward in _giftsRegular) {
							_currentRouletteReward.giftsRandomRewards.Add(new MyDictionary());
							_currentRouletteReward.giftsRandomRewards[j].Add(randomReward["type"].ToString(), int.Parse(randomReward["id"].ToString()));
							// chance goes in as a second key of the same map, so lookups by type
							// key still work.
							_currentRouletteReward.giftsRandomRewards[j].Add("chance", int.Parse(randomReward["chance"].ToString()));
							j++;
						}
					}
				}

			// Overwrites the placeholder; an id outside 0..Count-1 throws.
			_rouletteRewards[_currentRouletteReward.id] = _currentRouletteReward;
		}
		yield return null;
	}

	/// <summary>
	/// Every call clears and rebuilds the tables, prize list and tiles, so it also switches which
	/// reward is shown.
	/// </summary>
	public void AddRouletteRewardOnScene(int id){
		if (winList != null) {
			winList.Clear();
		} else {
			winList = new Dictionary<float, MyDictionary>();
		}

		if (_previewsList != null) {
			_previewsList.Clear();
		} else {
			_previewsList = new List<UIRouletteGift>();
		}

		if (prizes != null) {
			prizes.Clear();
		} else {
			prizes = new List<MyDictionary>();
		}

		// The id indexes _rouletteRewards directly, so it must match a loaded reward.
		_currentRouletteReward = _rouletteRewards[id];
		rouletteRewardName.text = _rouletteRewards[id].name;
		rouletteSprite.spriteName = _rouletteRewards[id].image;
		rouletteCost.text = "$" + _rouletteRewards[id].cost;


		_sumOfValues = 0;
		// Old tiles are destroyed before new ones are added, so the grid shows only this reward.
		NGUITools.DestroyChildren (randomRewardsGO.transform);
		List<MyDictionary> randomRewards = _rouletteRewards [id].giftsRandomRewards;
		// Both gift lists must be present, since a reward without one leaves it null here.
		for (int i = 0; i < randomRewards.Count; i++) {
			_currentRouletteGiftGO = NGUITools.AddChild(randomRewardsGO, rouletteSmallGiftPrefab);
			_currentUIRouletteGift = _currentRouletteGiftGO.GetComponent<UIRouletteGift>();
			_currentUIRouletteGift.Initialize();
			if (randomRewards[i].ContainsKey("set")) {
				_currentGiftSet = Sets.instance.GetItem (randomRewards [i] ["set"]);
				// Each atlas holds a fixed number of sprites, so with 60 per atlas id 60 maps to
				// atlas 0 and id 61 to atlas 1.
				_currentUIRouletteGift.Atlas = Sets.instance.atlases [(_currentGiftSet.id-1) / Sets.instance.setsOnOneAtlas];
				_currentUIRouletteGift.SpriteName = _currentGiftSet.image;
				_currentRouletteGiftGO.name = _currentGiftSet.name;
			} else if (randomRewards[i].ContainsKey("item")) {
				_currentGiftItem = Items.instance.GetItem(randomRewards[i]["item"]);
				_currentUIRouletteGift.Atlas = Items.instance.atlases[(_currentGiftItem.id-1)/Items.instance.itemsOnOneAtlas];
				_currentUIRouletteGift.SpriteName = _currentGiftItem.image;
				_currentRouletteGiftGO.name = _currentGiftItem.name;
			} else if (randomRewards[i].ContainsKey("treasure")) {
				_currentGiftTreasure = Treasures.instance.GetTreasure(randomRewards[i]["treasure"]);
				_currentUIRouletteGift.Atlas = Treasures.instance.atlases[(_currentGiftTreasure.id-1)/Treasures.instance.treasuresOnOneAtlas];
				_currentUIRouletteGift.SpriteName = _currentGiftTreasure.image;
				_currentRouletteGiftGO.name = _currentGiftTreasure.name;
			}
			// Shows the odds as 1 / n on a nested label found by child position.
			_currentRouletteGiftGO.transform.GetChild (0).GetChild(1).GetComponent<UILabel>().text = "1 / " + randomRewards[i] ["chance"].ToString();

			// Each random reward claims 1/n of the range: chances 10 and 20 give keys 0.1 and
			// 0.15.
			_sumOfValues += 1f / randomRewards[i] ["chance"];
			winList.Add (_sumOfValues, randomRewards [i]);

		}
		randomRewardsGO.GetComponent<UIGrid> ().Reposition ();
		// Rolls at or below this value land on a random reward.
		_additionalGiftsChanceEnd = _sumOfValues;


		NGUITools.DestroyChildren (regularGiftsGO.transform);
		List<MyDictionary> regularGifts = _rouletteRewards [id].giftsRegular;

		// Regular gifts split the rest evenly: after 0.15, four gifts get 0.2125 each, giving keys
		// 0.3625, 0.575, 0.7875 and 1.0.
		float _chanceForRegularGifts = (1 - _sumOfValues) / regularGifts.Count;
		for (int i = 0; i < regularGifts.Count; i++) {
			_currentRouletteGiftGO = NGUITools.AddChild(regularGiftsGO, rouletteGiftPrefab);
			_currentUIRouletteGift = _currentRouletteGiftGO.GetComponent<UIRouletteGift>();
			_currentUIRouletteGift.Initialize();
			if (regularGifts[i].ContainsKey("set")) {
				_currentGiftSet = Sets.instance.GetItem (regularGifts [i] ["set"]);
				_currentUIRouletteGift.Atlas = Sets.instance.atlases [(_currentGiftSet.id - 1) / Sets.instance.setsOnOneAtlas];
				_currentUIRouletteGift.SpriteName = _currentGiftSet.image;
				_currentRouletteGiftGO.name = _currentGiftSet.name;
			} else if (regularGifts[i].ContainsKey("item")) {
				_currentGiftItem = Items.instance.GetItem(regularGifts[i]["item"]);
				_currentUIRouletteGift.Atlas = Items.instance.atlases[(_currentGiftItem.id-1)/Items.instance.itemsOnOneAtlas];
				_currentUIRouletteGift.SpriteName = _currentGiftItem.image;
				_currentRouletteGiftGO.name = _currentGiftItem.name;
			} else if (regularGifts[i].ContainsKey("treasure")) {
				_currentGiftTreasure = Treasures.instance.GetTreasure(regularGifts[i]["treasure"]);
				_currentUIRouletteGift.Atlas = Treasures.instance.atlases[(_currentGiftTreasure.id-1)/Treasures.instance.treasuresOnOneAtlas];
				_currentUIRouletteGift.SpriteName = _currentGiftTreasure.image;
				_currentRouletteGiftGO.name = _currentGiftTreasure.name;
			}

			_sumOfValues += _chanceForRegularGifts;
			winList.Add (_sumOfValues, regularGifts [i]);
			// Only regular gifts join the spinning strip; random rewards appear only in the small
			// grid.
			_previewsList.Add(_currentUIRouletteGift);
		}

		// Snaps the strip to the idle offset chosen in Start or by the last spin.
		voidObjForDistance.transform.localPosition = new Vector3 (_startTargetDistance, 0, 0);
	}

	public void SpinRoulette(){
		// Cost is checked and taken here, and prizes are granted at once rather than when the spin
		// ends.
		if (Player.instance.GetMoney () - _currentRouletteReward.cost >= 0) {
			if (prizes != null) {
				prizes.Clear ();
			} else {
				prizes = new List<MyDictionary>();
			}

			// Float Range, so the roll can fall anywhere from 0 to _sumOfValues inclusive.
			_randNum = Random.Range (0, _sumOfValues);
			int index = 0;

			// Relies on keys being visited in the order they were added, which is ascending; index
			// ends at the winner's position in winList, e.g. keys 0.1, 0.15, 0.3625 and a roll of
			// 0.2 give index 2.
			foreach (float value in winList.Keys) {
				if (value >= _randNum){
					prizes.Add (winList [value]);
					break;
				}
				index++;
			}

			int extraGiftIndex = 0;
			// A roll in the random-reward band also wins a regular gift, because the second roll
			// covers only the regular band.
			if (_randNum < _additionalGiftsChanceEnd) {
				_randNum = Random.Range (_additionalGiftsChanceEnd, _sumOfValues);
				foreach (float value in winList.Keys) {
					if (value >= _randNum){
						prizes.Add (winList [value]);
						break;
					}
					extraGiftIndex++;
				}
			}
			// With two prizes the strip stops on the regular gift, otherwise on the single winner;
			// index 5 with width 100 gives 200.
			if (prizes.Count <= 1) {
				_startTargetDistance = (index - 3) * _screenWidth;
			} else {
				_startTargetDistance = (extraGiftIndex - 3) * _screenWidth;
			}
			// Adds three full laps of the strip: 8 tiles of width 100 make the target 200 + 2400 =
			// 2600.
			_targetDistance = _startTargetDistance + _previewsList.Count * _screenWidth * 3;
			voidObjForDistance.transform.DOLocalMoveX (_targetDistance, rouletteSpeed, false).SetEase(Ease.InOutCubic).SetSpeedBased ().OnComplete (OnRouletteSpinEnd);

			Player.instance.AddItemInInventory (prizes);
			Player.instance.LoseMoney (_currentRouletteReward.cost);
			// The fader stays on until OnRouletteSpinEnd hides it.
			NGUITools.SetActive (faderOnSpin, true);
			// Restarts the reveal at the first prize.
			_curPrizeNum = 0;
		} else {
			notEnoughMoneyAnim.Play ("NotEnoughGold");
		}
	}

	public void OnRouletteSpinEnd(){
		NGUITools.SetActive (faderOnSpin, false);
		GameController.instance.SetSubstate("AcceptItemsInRoulette");
		GameController.instance.PlayRouletteSound ();
		AnimateAcceptItemsShow ();
		// Jumps back by exactly the three added laps; both values are whole multiples of
		// _screenWidth, and _Reposition wraps by tile count, so the tiles keep their places.
		voidObjForDistance.transform.localPosition = new Vector3 (_startTargetDistance, 0, 0);
		// Clears the tick counter so the backward jump adds nothing to it.
		_passedDistance = 0f;
	}


	/// <summary>
	/// Each call shows prizes[_curPrizeNum] and advances the index; the call after the last prize
	/// clears the substate instead.
	/// </summary>
	public void AnimateAcceptItemsShow(){
		if (_curPrizeNum != prizes.Count) {
			// Every part of the panel starts transparent so the reveal begins from nothing.
			labelsGO.gameObject.GetComponent<AnimatedAlpha>().alpha = 0;
			prizeSprite.gameObject.GetComponent<AnimatedAlpha>().alpha = 0;
			raritySprite.gameObject.GetComponent<AnimatedAlpha>().alpha = 0;
			slideDown.gameObject.GetComponent<AnimatedAlpha>().alpha = 0;
			Entity entity = new Entity ();
			// An entry with no recognised key logs an error and keeps the blank Entity, whose
			// values then fill the sprite and labels.
			if (prizes [_curPrizeNum].ContainsKey ("set")) {
				entity = Sets.instance.GetItem (prizes [_curPrizeNum] ["set"]);
				prizeSprite.atlas = Sets.instance.atlases [(entity.id - 1) / Sets.instance.setsOnOneAtlas];
			} else if (prizes [_curPrizeNum].ContainsKey ("treasure")) {
				entity = Treasures.instance.GetTreasure (prizes [_curPrizeNum] ["treasure"]);
				prizeSprite.atlas = Treasures.instance.atlases [(entity.id - 1) / Treasures.instance.treasuresOnOneAtlas];
			} else if (prizes [_curPrizeNum].ContainsKey ("item")) {
				entity = Items.instance.GetItem (prizes [_curPrizeNum] ["item"]);
				prizeSprite.atlas = Items.instance.atlases [(entity.id - 1) / Items.instance.itemsOnOneAtlas];
			} else {
				Debug.LogError ("Что за говно ты открываешь");
			}
			prizeSprite.spriteName = entity.image;
			rarityLabel.text = entity.rare;

			// Rarity picks the label colour, badge sprite, line sprite and sound; an unmatched
			// string keeps whatever the previous prize set.
			switch (entity.rare) {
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
			};
			nameLabel.text = entity.name;

			// Started before the index advances, but it reads no prize data, only the animations.
			StartCoroutine(AnimateAccept());

			_curPrizeNum++;


		} else {
			GameController.instance.SetSubstate("");
		}
	}

	IEnumerator AnimateAccept(){
		// Each step waits out the previous clip's length: FadeIn, then PopUp, then the shake and
		// rarity effects together.
		yield return new WaitForSeconds (acceptItemsAnim.GetClip ("FadeIn").length);
		prizeSpriteAnim.Play ("PopUp");
		yield return new WaitForSeconds (prizeSpriteAnim.GetClip ("PopUp").length);
		acceptItemsAnim.Play ("Shake");
		labelsGO.Play ("Untransparent");
		// The badge and line become visible just before their animations play.
		raritySprite.gameObject.GetComponent<AnimatedAlpha>().alpha = 1;
		raritySpriteAnim.Play ("Spin");
		slideDown.gameObject.GetComponent<AnimatedAlpha>().alpha = 1;
		slideDownAnim.Play ("SlideDownLine");
	}
}
