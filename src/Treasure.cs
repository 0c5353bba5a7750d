/*
 * Treasure adds a coming-soon flag and four tiers of gift lists to Entity; MyDictionary is the
 * serializable string-to-int map each gift entry uses.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Treasure : Entity {
	public bool comingSoon;
	public List<MyDictionary> giftsRegular;
	public List<MyDictionary> giftsVeryRare;
	public List<MyDictionary> giftsExtremelyRare;
	public List<MyDictionary> giftsUltraRare;
}

[System.Serializable]
public class MyDictionary : SerializableDictionary<string, int>{

}
