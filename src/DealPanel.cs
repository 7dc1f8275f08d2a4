/*
 * Shows the current deal, or a fallback panel when there is no deal, and refreshes it once per
 * second. Pressing the deal stores the price-list item's coin and bonus amounts in fields. The
 * payment callback later credits those stored amounts, so it grants what was bought even if the
 * panel has refreshed since.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class DealPanel : MonoBehaviour {

    public GameObject dealPanel;
    public GameObject noDealPanel;
    public Text coins;
    public Text xp;
    public Text price;
    public Text discount;
    public Text counter;

    private int coinsNum;
    private int xpNum;

	/// <summary>
	/// Start runs as a coroutine, so this loop keeps refreshing the panel while the object is
	/// active.
	/// </summary>
	IEnumerator Start ()
    {
        while (true)
        {
            updateDeals();
            yield return new WaitForSeconds(1);
        }
    }

    public void dealPressed()
    {
        DealMeta dm = SlotUtils.GetCurrentDeal();
        if (dm == null)
        {
            DialogSupervisor.THIS.ShowDialog("BuyCoins");
        }else
        {
            PriceListItem priceListItem = PriceList.FindOneItemByBundle(dm.bundleId);
            // These are kept in fields because buyCallback runs later and receives only the
            // payment result.
            coinsNum = priceListItem.num;
            xpNum = priceListItem.addonNum;
            PaymentManager.GetInstance().Pay(priceListItem, (PaymentData) => buyCallback(PaymentData));
        }
    }

    private void buyCallback(PaymentData data)
    {
        // A code of zero is treated as a successful payment; any other code credits nothing.
        int res = data.code;
        if (res == 0)
        {
            SESSION.vi.UpdateChipsFromOutside(coinsNum);
            SESSION.vi.UpdateExp(xpNum);
        }
    }

    private void updateDeals()
    {
        DealMeta dm = SlotUtils.GetCurrentDeal();
        if (dm != null)
        {
            dealPanel.SetActive(true);
            noDealPanel.SetActive(false);

            string bundleId = dm.bundleId;
            PriceListItem priceListItem = PriceList.FindOneItemByBundle(bundleId);

            coins.text = priceListItem.num.ToString("n0");
            price.text = "$" + priceListItem.price.ToString("n2");
            xp.text = "+ " + priceListItem.addonNum + " Bonus " + priceListItem.addonType;
            discount.text = "-" + dm.discount.ToString() + "%";
            TimeSpan diff = dm.expires - DateTime.Now;
            // Shows the remaining time as minutes and seconds; for example, 3 minutes 5 seconds
            // left gives 03:05.
            counter.text = string.Format("{0:00}:{1:00}", diff.Minutes, diff.Seconds);
        }else
        {
            dealPanel.SetActive(false);
            noDealPanel.SetActive(true);
        }
    }
}
