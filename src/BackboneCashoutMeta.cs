/// <summary>
/// One cash-out item of a partner game, as the backbone sends it.
/// </summary>
public class BackboneCashoutMeta
{
	public int num;
	public int price; // chips
	public string description;
	public string imageUrl;
	public string type;
	public string textAddon;
}
