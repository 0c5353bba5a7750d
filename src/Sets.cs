/*
 * Loads set definitions from a JSON file in StreamingAssets into setsList, stored by id, and
 * serves lookups and atlas choice by id. Sets.instance is assigned in OnEnable and cleared in
 * OnDisable, and ExecuteInEditMode makes this happen in the editor too. The coroutine started by
 * LoadSets must finish before GetItem returns real data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

[System.Serializable]
public class Set : Entity {

}

[ExecuteInEditMode]
public class Sets : MonoBehaviour {
	/// <summary>
	/// With 60 sprites per atlas, ids 1 to 60 use atlas 0 and ids 61 to 120 use atlas 1.
	/// </summary>
	public int setsOnOneAtlas = 60;

	public static Sets instance;
	public AsyncLoading asyncLoading;
	public string itemsFileName = "sets.json";
	[SerializeField] public List<Set> setsList;
	public List<UIAtlas> atlases;

	private Set _currentSet;
	private string _SetsPath;
	private Hashtable _JSONRoot;
	private ArrayList _JSONSets;

	public void LoadSets() {
		_SetsPath = Application.streamingAssetsPath + "/" + itemsFileName;
		setsList.Clear ();
		// The coroutine fills this new list later, after its request completes.
		setsList = new List<Set>(100);
		StartCoroutine (_LoadSets());
		print ("Loading sets...");

	}

	public void ClearSetsFromTextures() {
		foreach (Set _set in setsList) {
			_set.image = null;
		}
	}

	public IEnumerator _LoadSets(){
		print (1);

		WWW requestSets = new WWW(_SetsPath);
		yield return requestSets;
		print (2);
		if (!string.IsNullOrEmpty(requestSets.error)) {
			Debug.Log(requestSets.error);
			yield break;
		}
		print(requestSets.text);
		_JSONRoot = MiniJSON.JsonDecode(requestSets.text) as Hashtable;
		_JSONSets = _JSONRoot["sets"] as ArrayList;
		
		// Set as 1 item contain index 1
		for (int i = 0; i < _JSONSets.Count + 1; i++) {
			setsList.Add(new Set());
		}
		
		// Each set is stored at its id, so ids must not exceed the entry count; slot 0 stays a
		// blank placeholder unless a set uses id 0.
		foreach (Hashtable item in _JSONSets) {
			_currentSet = new Set();

			_currentSet.id = int.Parse(item["id"].ToString());
			_currentSet.name = item["name"].ToString();

			_currentSet.rare = item["rare"].ToString();
			switch (item["rare"].ToString()) {
				case "Common":
					_currentSet.rare2 = Entity.Rare.Common;
					break;
				case "Uncommon":
					_currentSet.rare2 = Entity.Rare.Uncommon;
					break;
				case "Rare":
					_currentSet.rare2 = Entity.Rare.Rare;
					break;
				case "Mythical":
					_currentSet.rare2 = Entity.Rare.Mythical;
					break;
				case "Legendary":
					_currentSet.rare2 = Entity.Rare.Legendary;
					break;
				case "Ancient":
					_currentSet.rare2 = Entity.Rare.Ancient;
					break;
				case "Immortal":
					_currentSet.rare2 = Entity.Rare.Immortal;
					break;
				case "Arcana":
					_currentSet.rare2 = Entity.Rare.Arcana;
					break;
			}

			// Parsed with en-US culture so a decimal point reads the same on every device locale.
			_currentSet.cost = float.Parse(item["cost"].ToString(), System.Globalization.NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"));
			_currentSet.image = item["sprite"].ToString();

			// slot is optional and keeps its default when absent.
			if (item.ContainsKey("slot")) {
				_currentSet.slot = item["slot"].ToString();
			}

			setsList[_currentSet.id] = _currentSet;
			
			
		}
		
		yield return null;

		
	}
	
	private IEnumerator WaitForImage(WWW www, int id) {
		
		// Only waits for the request and logs an error; id is not used.
		yield return www;
        
        // check for errors
        if (!string.IsNullOrEmpty(www.error)) {
            Debug.Log(www.error);
            yield break; // stop the coroutine here
        }
	}
	
	public void AddItem(){
		
		// Index 0 is the placeholder slot unless a set has id 0.
		print (setsList[0].name);
	}
	
	public void DeleteItems(){
		setsList.Clear();
	}

	public Set GetItem(int id) {
		// No range check, so an id past the end of the list throws.
		return setsList[id];
	}

	public UIAtlas GetAtlas(Entity entity) {
		// Same mapping as setsOnOneAtlas; id 0 gives -1 / 60, which integer division truncates to
		// 0.
		return atlases [(entity.id-1) / setsOnOneAtlas];
	}
	
	void OnEnable() {
		instance = this;
	}
	
	void OnDisable() {
		instance = null;
	}
}
