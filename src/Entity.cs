using System;

/// <summary>
/// What sets, items and treasures share: the catalogue fields the loaders fill and the count the
/// inventory keeps.
/// </summary>
[Serializable]
public class Entity
{
    // In order of rarity, so EntityByRare sorts by it.
    public enum Rare { Common, Uncommon, Rare, Mythical, Legendary, Ancient, Immortal, Arcana }

    public int id;
    public string name;
    public string rare;
    public Rare rare2;
    public float cost;
    public string image;
    public string slot;
    public int count;
}
