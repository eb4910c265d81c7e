// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing service. Every purchase is answered as
// not paid, on a later frame; only a test's own call to PayNextPurchase makes the next one paid.
using System;

namespace UnityEngine.Purchasing
{
	public static class Billing
	{
		static bool payNext;

		internal static void Reset ()
		{
			payNext = false;
		}

		public static void PayNextPurchase ()
		{
			payNext = true;
		}

		public static void InitiatePurchase (string productId, Action<bool> onResult)
		{
			bool paid = payNext;
			payNext = false;
			Debug.Log ("[Billing] purchase of " + productId + ": " + (paid ? "paid" : "not paid"));
			Engine.Later (() => onResult (paid));
		}
	}
}
