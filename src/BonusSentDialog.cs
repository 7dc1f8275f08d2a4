/*
 * Dialog shown after the daily bonus is sent, with only the base display behaviour.
 */
using UnityEngine;

public class BonusSentDialog : DialogManagerBase {

	public override void ShowDialog(object data)
	{
		base.ShowDialog(data);
	}

}
