using System;

public class PriceListItem
{
	public string bundleId;
	public string bundleType;
	public string payId ;
	public string fbId;
	/// <summary>
	/// Starts empty rather than null, so items without it can still be concatenated or compared.
	/// </summary>
	public string fbGraphId = String.Empty;
	public string powerUpId; //product id in database
	public int num; // num of powerups included in one package
	public int pack = 1; // default pack size is 1
	public double price; // for direct payment
	public string kongregate_price; // for kongregate payment
	public  bool isDefault;
	public int discount;
	/// <summary>
	/// "none" means no addon; only deal items set it.
	/// </summary>
	public string addonType = "none";
	public int addonNum;
	public PriceListItem ()
	{

	}

}
