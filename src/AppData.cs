/// <summary>
/// Data shared across the game. Rare names the reveal sound of each rarity.
/// </summary>
public class AppData
{
    public enum Rare { Common, Uncommon, Rare, Mythical, Legendary, Ancient, Immortal, Arcana }
}
