/// <summary>
/// Holds the roulette-spin-end event name as a string constant.
/// </summary>
public class GameEvents
{
    public const string RouletteSpinEnd = "RouletteSpinEnd";
}
