/*
 * Shows a rating prompt at most once per prompt number, keeping the answer in PlayerPrefs under
 * "Rate" followed by that number.
 */
using UnityEngine;

public class RateController : MonoBehaviour 
{
	public static RateController instance;

	private int currentRate = 0;

	private string iOSID = "YOUR_IOS_APP_ID";
	private string AndroidID = "com.zennonex.tinykeepers";

	public GameObject ratePanel;

	private GameObject panel;
		
	void Awake ()
	{	
		if(!instance)
			instance = this;

		panel = instance.gameObject;
	}

	private bool CheckRate()
	{
		// A missing key reads as 0. Example: ShowRate(2) opens the panel until Rate or CancelRate
		// stores 1 under "Rate2"; other numbers are unaffected.
		if(PlayerPrefs.GetInt("Rate" + currentRate.ToString()) <= 0)
			return true;

		Debug.Log("Rate already canceled or rated - num: " + currentRate.ToString());
		return false;
	}

	/*Shows the rate panel unless this rate prompt
	  was already rated or canceled. */
	public void ShowRate(int numRate)
	{
		currentRate = numRate;

		if(CheckRate())
			ratePanel.SetActive(true);
	}


	public void HideRate()
	{
		ratePanel.SetActive(false);
	}

	public void Rate()
	{
		Application.OpenURL("http://play.google.com/store/apps/details?id=" + AndroidID);
		// Rating and cancelling both store 1, so either answer suppresses this prompt for good.
		PlayerPrefs.SetInt("Rate" + currentRate.ToString(), 1);

		Debug.Log("Rate " + currentRate.ToString() + " RATED");

		HideRate();
	}

	public void CancelRate()
	{
		PlayerPrefs.SetInt("Rate" + currentRate.ToString(), 1);

		Debug.Log("Rate " + currentRate.ToString() + " CANCELED");

		HideRate();
	}
}
