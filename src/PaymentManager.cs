using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PaymentManager : MonoBehaviour
{

	private IPayment ps;
	private Action<PaymentData> lastCallback;

	private static PaymentManager _pm = null;
	private string logMessage = String.Empty;
	void Awake ()
	{
		if(_pm==null) {
			App.log("PaymentManager, isFBCanvas="+SESSION.isFBCanvas+" isKongregate="+SESSION.isKongregate);
			_pm = this;
#if UNITY_IOS
			ps = new ApplePayment();
#else
			ps = SESSION.isMobile ? new GooglePayment() : null;
#endif
			if (ps != null) {
				ps.init();
			} else {
				StartCoroutine("waitForWebPayment");
			}
		}
	}
	
	IEnumerator waitForWebPayment() {
		while(!SESSION.isKongregate && !SESSION.isFBCanvas) {
			yield return null;
		}

		if(SESSION.isKongregate) {
            
		}else if(SESSION.isFBCanvas) {
			ps = new FacebookPayment();
		}
		
		ps.init ();
	}
	
	void OnDisable()
	{
		if(_pm == this)
		{
			_pm=null;
		}
	}
	
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public static PaymentManager GetInstance()
	{
		return _pm;
	}
	
	public void Pay(PriceListItem item, Action<PaymentData> callback)
	{
		logMessage = string.Empty;
		Application.RegisterLogCallback(HandleLog);
		lastCallback = callback;
		ps.pay(item, paymentCallback);
	}

	private void paymentCallback(PaymentData pd) {
		App.log(pd);
		Application.RegisterLogCallback(null);
		lastCallback(pd);
	}
	void HandleLog(string logString, string stackTrace, LogType type)
	{
		string key = "unierror";
		logMessage = logMessage + logString+"<br>";
		if(type == LogType.Error) {
			string message = PlayerPrefs.GetString(key);
			message +=logMessage;
			PlayerPrefs.SetString(key, message);
			Application.RegisterLogCallback(null);
		}
	}

	IEnumerator DummyPayment(Action<PaymentData> callback)
    {
		yield return new WaitForSeconds(1);
		callback (new PaymentData () 
			{ code = 0, message = "This is a test message about payment failure. Good luck!" });
    }
}
