/*
 * Drives a single social button through three states by polling: no connection, connected but not
 * logged in, and logged in. A coroutine started in Start loops forever, waiting on the connection
 * and login checks and choosing which of the three button objects is visible. ButtonPressed picks
 * its action from the current state: a no-connection dialog, a login or a friend invite.
 */
using UnityEngine;
using System.Collections;


public class SocialConnector : MonoBehaviour {

    enum StatusKind {noconnection, connected, loggedin};

    public GameObject fbLogin;
    public GameObject fbInvite;
    public GameObject noconnetion;

    StatusKind status;

    // Use this for initialization
    void Start () {
	    StartCoroutine("statusChecker");
    }

    public void ButtonPressed()
    {
        switch (status)
        {
            case StatusKind.noconnection:
                DialogSupervisor.THIS.ShowDialog("NoConnection", null);
                break;

            case StatusKind.connected:
                SESSION.NetworkService.Login();
                break;

            case StatusKind.loggedin:
                SESSION.NetworkService.InviteFriends(null);
                break;
        }
                    
    }




    IEnumerator statusChecker()
    {
        
        while (true)
        {
            // Every pass of the loop, including one that follows a logout or a lost connection,
            // starts again from the no-connection state.
            status = StatusKind.noconnection;
            setStatus(status);

            while (!CommunicationManager.IsConnected ())
            {
                yield return new WaitForSeconds(2f);
            }
            // Once the connection appears, all three buttons stay hidden for two seconds while
            // status is still noconnection, and only then does the login button show.
            hideAllButtons();
            yield return new WaitForSeconds(2f);

            setStatus(StatusKind.connected);
            while (CommunicationManager.IsConnected ()&& (!SESSION.NetworkService.IsUserLoggedIn()))
            {
                yield return new WaitForSeconds(1f);
            }

            if (CommunicationManager.IsConnected()) { 

                setStatus(StatusKind.loggedin);
                while (CommunicationManager.IsConnected() && (SESSION.NetworkService.IsUserLoggedIn()))
                {
                    yield return new WaitForSeconds(1f);
                }
            }
       }


    }

    void setStatus(StatusKind s)
    {
        status = s;
        updateButtons();
    }

    void updateButtons() 
    {
        fbLogin.SetActive(status == StatusKind.connected);
        noconnetion.SetActive(status == StatusKind.noconnection);
        fbInvite.SetActive(status == StatusKind.loggedin);
    }

    void hideAllButtons() 
    {
        fbLogin.SetActive(false);
        noconnetion.SetActive(false);
        fbInvite.SetActive(false);
    }
}
