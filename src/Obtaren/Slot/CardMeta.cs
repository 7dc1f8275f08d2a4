namespace Obtaren.Slot
{
    /// <summary>
    /// A card of the card game: its multiplier of the bet (0 loses, 1 passes, 5 wins).
    /// </summary>
    public class CardMeta
    {
        public int mult;
    }
}
