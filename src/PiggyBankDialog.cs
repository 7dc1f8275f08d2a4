/*
 * Lets the player break a piggy bank of saved chips for a price once it reaches a configured
 * minimum. Showing the dialog chooses between the close and break buttons and sets the text. A
 * successful payment moves the whole bank balance into chips and hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class PiggyBankDialog : DialogManagerBase
{
    public Text description;
    public Text error;
    public GameObject closeButton;
    public GameObject breakButton;

    public override void ShowDialog(object data)
    {
        string txt;

        int bankBalance = SESSION.sm.GetPiggyBank();
        // With a minimum of 10,000, for example, a balance of 9,999 shows only the close button
        // and the minimum, while 10,000 shows the break button and the price.
        bool shouldBreakAllowed = bankBalance >= App.param.piggybankMinToBreak;
        closeButton.SetActive(!shouldBreakAllowed);
        breakButton.SetActive(shouldBreakAllowed);
        if (shouldBreakAllowed)
        {
            double budget = PriceList.FindOneItemByBundle("piggy").price;
            txt = App.text("dialog_bank_text", "num", bankBalance.ToString("n0"));
            description.text = App.text(txt, "price", budget.ToString("n2"));
        }
        else
        {
            description.text = App.text("dialog_bank_not_allowed_text", "num", App.param.piggybankMinToBreak.ToString("n0"));
        }
        error.text = string.Empty;
        base.ShowDialog(data);
    }

    public void breakButtonClicked()
    {
        error.text = string.Empty;
        PriceListItem priceListItem = PriceList.FindOneItemByBundle("piggy");
        PaymentManager.GetInstance().Pay(priceListItem, (PaymentData) => buyCallback(PaymentData));
    }

    private void buyCallback(PaymentData data)
    {
        int res = data.code;
        if (res == 0)
        {
            // The balance is read again at payment time, and subtracting it empties the bank by
            // the same amount that is credited to chips.
            int bankBalance = SESSION.sm.GetPiggyBank();
            SESSION.vi.UpdatePiggyBank(-bankBalance);
            SESSION.vi.UpdateChipsFromOutside(bankBalance);
            SESSION.communicationManager.Logger("Broke piggy bank with balance " + bankBalance, 3);
            HideDialog();
        }else
        {
            error.text = data.message;
        }
    }
}
