/*
 * Offers the purchase of a locked slot. ShowDialog needs a SlotSelector as its data and fills the
 * logo and texts from that slot's config and price. It remembers the selector so the unlock button
 * and the payment callback act on that slot.
 */
using UnityEngine.UI;

public class LevelLockedDialog : DialogManagerBase
{
    public Image logo;
    public Text text1;
    public Text text2;
    public Text error;
    private SlotSelector sl;

    public override void ShowDialog(object data)
    {
        sl = data as SlotSelector;
        logo.sprite = sl.logo.sprite;
        SlotSelectorMeta slotMeta = App.param.slotConfig[sl.slotId];
        // Placeholders are replaced in two passes: first the slot name, then the unlock level in
        // the resulting text.
        string txt1 = App.text("dialog_unlock_text1", "slot_name", App.text(slotMeta.titleBundle));
        text1.text = App.text(txt1, "num", slotMeta.unlockLevel.ToString());
        double budget = PriceList.FindOneItemByBundle(sl.slotId).price;
        text2.text = App.text("dialog_unlock_text2", "price", budget.ToString());
        error.text = string.Empty;

        base.ShowDialog(data);
    }

    public void unlockButtonClicked()
    {
        error.text = string.Empty;
        PriceListItem priceListItem = PriceList.FindOneItemByBundle(sl.slotId);
        PaymentManager.GetInstance().Pay(priceListItem, (PaymentData) => buyCallback(PaymentData));
    }

    private void buyCallback(PaymentData data)
    {
        int res = data.code;
        if (res == 0)
        {
            SESSION.sm.AddUnlockedSlot(sl.slotId);
            SESSION.vi.updateUnlockedSlot();
            HideDialog();
        }else
        {
            // On a failed payment the dialog stays open and shows the payment's message.
            error.text = data.message;
        }
    }
}
