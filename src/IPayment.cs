/*
 * Payment provider contract: pay takes a price list item and reports PaymentData through a
 * callback.
 */
using System;

public interface IPayment 
{
	void init();

	void pay(PriceListItem item, Action<PaymentData> callback);
}
