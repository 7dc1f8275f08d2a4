/// <summary>
/// Lobby settings of one slot.
/// </summary>
public class SlotSelectorMeta
{
	public string titleBundle;
	public int unlockLevel;
}
