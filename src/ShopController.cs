/*
 * Sends each purchase to Billing with a callback told whether it was paid. An unpaid result is
 * only logged. A paid diamond pack adds its amount to the TotalDiamonds pref, and a paid
 * double-diamonds purchase sets the DoubleDiamondsPower flag and refreshes the upgrade store, each
 * with analytics events.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Real-money shop: each purchase goes to the billing service, and only a paid one is credited.
/// </summary>
public class ShopController : MonoBehaviour
{
	public static ShopController instance;

	void Start ()
	{
		if (!instance)
			instance = this;
	}

	public void Buy1500Diamonds ()
	{
		Billing.InitiatePurchase ("diamond_pack_1500", paid => GiveDiamonds (paid, 1500));
	}

	public void Buy4500Diamonds ()
	{
		Billing.InitiatePurchase ("diamond_pack_4500", paid => GiveDiamonds (paid, 4500));
	}

	public void BuyDoubleDiamonds ()
	{
		Billing.InitiatePurchase ("double_diamonds", paid => {
			if (!paid) {
				Debug.Log ("Double diamonds purchase was not paid");
				return;
			}
			PlayerPrefs.SetInt ("DoubleDiamondsPower", 1);
			EventController.instance.LogEvent ("BoughtDoubleDiamonds", 1);
			Store2Controller.instance.UpdatePowerInfo ();
		});
	}

	void GiveDiamonds (bool paid, int amount)
	{
		if (!paid) {
			Debug.Log ("Diamond pack " + amount + " purchase was not paid");
			return;
		}
		PlayerPrefs.SetInt ("TotalDiamonds", PlayerPrefs.GetInt ("TotalDiamonds") + amount);
		EventController.instance.LogEvent ("BoughtDiamondPack" + amount, 1);
		// One event counts the purchase under the pack's name, for example BoughtDiamondPack1500
		// with 1; this one adds the diamonds themselves, 1500 for that pack.
		EventController.instance.LogEvent ("BoughtDiamond", amount);
	}
}
