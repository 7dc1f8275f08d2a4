/*
 * Keeps one persistent registry of the dialog components found under its own object, keyed by
 * GameObject name, and opens them by that name. Any later instance destroys itself, so all calls
 * go through the static THIS set by the first instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogSupervisor : MonoBehaviour {

    public static DialogSupervisor THIS = null;

    private Dictionary<string, DialogManagerBase> dialogs = new Dictionary<string, DialogManagerBase>();

    void Awake()
    {
        if (DialogSupervisor.THIS == null)
        {
            DialogSupervisor.THIS = this;
            DontDestroyOnLoad(gameObject);
            //Find dialogs and put them to the map
            DialogManagerBase[] list = gameObject.GetComponentsInChildren<DialogManagerBase>(true);
            foreach (var d in list)
            {
                // Dictionary.Add throws if two dialogs share a name, so names under this object
                // must be unique. Inactive children are included, and each dialog starts hidden.
                dialogs.Add(d.name, d);
                d.gameObject.SetActive(false);
            }
        }
        else if (DialogSupervisor.THIS != this)
        {
            Destroy(gameObject);
        }
    }

    public void ShowDialog(string name, object data = null)
    {
        // Raises this canvas's sorting order before showing; a name that is not registered does
        // nothing.
        gameObject.GetComponent<Canvas>().sortingOrder = 5;
        DialogManagerBase dial = findDialogByName(name);
        if (dial != null)
        {
            dial.ShowDialog(data);
        }
    }

    public void HideAllActiveDialogs()
    {
        foreach(var pair in dialogs)
        {
            if (pair.Value.gameObject.activeSelf)
            {
                pair.Value.HideDialog();
            }
        }
    }

    private DialogManagerBase findDialogByName(string name)
    {
        if (dialogs.ContainsKey(name))
        {
            return (dialogs[name]);
        }
        else
        {
            return null;
        }
    }

}
