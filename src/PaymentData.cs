/// <summary>
/// Payment result: code 0 success, 1 failure or cancellation; message and id optional.
/// </summary>
public class PaymentData
{
	public int code;
	public string message;
	public string id;
	
	public PaymentData ()
	{
	}
}
