using System;

/// <summary>
/// Plain data record per friend; unlockedLevel and last_visit are filled by whoever builds the
/// list.
/// </summary>
public class FriendsData                                   // Contains the facebook provided data for each friend of the player
{
    public string uid;
    public bool isPlayer = false;
    public string first_name;
    public string picture_url;
    public DateTime last_visit;
    public int unlockedLevel;
}
