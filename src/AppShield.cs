/*
 * Renders one selectable app entry in the cash-out dialog. Init fills in the name, logo and id
 * from the meta and reads the install state once. updateSelection lets the owner mark which entry
 * is chosen, and a click reports this entry's id back to the dialog. Pointer enter and exit show
 * and hide a hover background, separately from the selection and install backgrounds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class AppShield : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler  {


	public Image logo;
	public Text appName;
	bool isInstalled;
	bool isSelected;
	public GameObject selectedBg;
	public GameObject unselectedBg;
	public GameObject hoverBg;
	public GameObject installedBg;
	public GameObject noninstalledBg;
	public GameObject installedStatus;
	public GameObject noninstalledStatus;

	string appId;

	CashOutDialog dialog;


	public void Init (CashOutAppMeta meta,  CashOutDialog dialog)
	{
		this.dialog = dialog;
		appName.text = App.text(meta.nameBundle);
  		logo.sprite = Resources.Load<Sprite> (meta.logoPath);
		appId = meta.appId;

		// The install state is read only here, so the installed look stays the same if the app
		// gets installed while the shield is on screen.
		isInstalled = SESSION.NetworkService.appInstalled(appId);
		updateStatus ();

	}

	public void updateSelection(string id)
	{
		isSelected = appId == id;

		updateStatus ();
	}

	void updateStatus()
	{
		selectedBg.SetActive (isSelected);
		unselectedBg.SetActive (!isSelected);

		installedBg.SetActive (isInstalled);
		noninstalledBg.SetActive (!isInstalled);

		installedStatus.SetActive (isInstalled);
		noninstalledStatus.SetActive (!isInstalled);
	}



	public void buttonClicked() {
		dialog.SelectApp (appId);
	}
	// Use this for initialization
	void Start () {
		hoverBg.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
		
	}



	#region IPointerEnterHandler implementation

	public void OnPointerEnter (PointerEventData data)
	{
		hoverBg.SetActive (true);
	}

	#endregion

	#region IPointerExitHandler implementation

	public void OnPointerExit (PointerEventData data)
	{
		hoverBg.SetActive (false);
	}

	#endregion
}
