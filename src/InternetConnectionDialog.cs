/*
 * A dialog whose showing only activates it through the base behavior.
 */
using UnityEngine;

public class InternetConnectionDialog : DialogManagerBase {

    public override void ShowDialog(object data)
    {
        base.ShowDialog(data);

    }
}
