/*
 * Starts a Facebook Canvas purchase for one product and reports the outcome through a
 * caller-supplied callback as a PaymentData that carries the product's graph id. init only logs a
 * message. pay forwards the item's fbGraphId to payProduct, which calls FB.Canvas.Pay with
 * quantity 1 and a result delegate. That delegate reports code 1 when the result has a non-empty
 * error, and otherwise reads the result dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class FacebookPayment:IPayment
{
	private Action<PaymentData> callback;
	public FacebookPayment ()
	{
	}

	public void init() 
	{
		App.log("FB Payment Init");
	}
	public void pay(PriceListItem item, Action<PaymentData> callback)
	{
		payProduct(item.fbGraphId, callback);
	}

	public void payProduct(string fbGraphId, Action<PaymentData> callback)
    {
		this.callback = callback;
		App.log("FB Payment Pay invoked, item id="+fbGraphId);

		FB.Canvas.Pay(fbGraphId, 
			"purchaseitem",
			1,
			null,
			null,
			null,
			null,
			null,
			delegate (IPayResult result) {
				App.log("result.RawResult ="+result.RawResult);
				
				if(result.Error != null && result.Error!=string.Empty) {
					App.log ("Purchase failed: " + fbGraphId);
					callback (new PaymentData () { code = 1, message="Purchase failed, you haven't been charged for this transaction", id=fbGraphId});
				}else {
					IDictionary<string, object> dict = result.ResultDictionary;
					Dictionary<string, object> dict0 = (Dictionary<string, object>) dict;
					if(dict0!=null) {
						// Success is signalled either by a true did_complete flag or by a status
						// of completed.
						if(dict0.ContainsKey("did_complete") && (bool)dict0["did_complete"]) {
							App.log("Purchase did_complete OK: " + fbGraphId);
							callback (new PaymentData () { code = 0, id=fbGraphId });
						}
						if(dict0.ContainsKey("status") && (string)dict0["status"] == "completed") {
							App.log("Purchase status OK: " + fbGraphId);
							callback (new PaymentData () { code = 0, id=fbGraphId });
						}
						// Either key counts as a cancellation, whatever its value.
						if(dict0.ContainsKey("cancelled") || dict0.ContainsKey("error_message")) {
							App.log("Purchase cancelled: " + fbGraphId);
							callback (new PaymentData () { code = 1, message="Purchase cancelled", id=fbGraphId });
						}
					}else {
						App.log("Purchase result.ResultDictionary is null");
					}
				}
			});
    }
}
