/*
 * Backs the settings dialog: a volume slider that also turns sound on or off, and a feed interval
 * picker shown only to logged-in users, whose choice is stored and echoed back as a localized
 * label.
 */
using System;
using UnityEngine.UI;
using UnityEngine;


public class ToolDialog : DialogManagerBase {

    public Slider slider;
    public GameObject feedIntervalSection;
    public Text feedInterfal;
    public GameObject selectorList;



    public override void ShowDialog(object data)
    {
        base.ShowDialog(data);
        slider.value = SESSION.sm.GetSoundVolume();
        selectorList.SetActive(false);

        updateIntervalLabel();
        feedIntervalSection.SetActive(SESSION.NetworkService.IsUserLoggedIn());
  
    }

    public void OnSliderChanges()
    {
        float vol= slider.value;
        // A volume of 0.05 or below counts as sound off, while the volume value itself is still
        // stored.
        SESSION.sm.SetSoundOn(vol>0.05f);
        SESSION.sm.SetSoundVolume(vol);

    }



    public void SelectorPressed() 
    {
        selectorList.SetActive(true);
    } 

    public void IntervalSelected(int i) 
    {
        // Any choice above 1000 is stored as Int32.MaxValue, which updateIntervalLabel shows as
        // never; for example, 5000 becomes never and 3 stays 3.
        if (i > 1000)
        {
            SESSION.sm.SetFeedInterval(Int32.MaxValue );
        }
        else
        {
            SESSION.sm.SetFeedInterval(i);
        }

        updateIntervalLabel();

        selectorList.SetActive(false);
    }

    void updateIntervalLabel()
    {
        var interval = SESSION.sm.GetFeedInteval();

        if (interval == 1)
        {
            feedInterfal.text = App.text("feed_interval_sing");
        }else 
        if (interval == Int32.MaxValue)
        {
            feedInterfal.text = App.text("feed_interval_never");
        }
        else
        {
            feedInterfal.text = App.text("feed_interval_plur", "num", interval.ToString());
        }
            
    }
}
