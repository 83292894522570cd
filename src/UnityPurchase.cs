using UnityEngine;

/// <summary>
/// The premium purchase through the store's billing; a paid purchase grants premium.
/// </summary>
public class UnityPurchase : MonoBehaviour {
	public static UnityPurchase instace;

	void Awake () {
		instace = this;
	}

	public bool isPurchaseble {
		get { return Billing.isReady; }
	}

	public string price {
		get { return Billing.price; }
	}

	public void BuyNonConsumable () {
		Billing.buy ("premium", onBuy);
	}

	void onBuy (bool paid) {
		if (paid) {
			Game.instance.setPremium ();
			GPGS.instance.onPremium ();
		}
	}
}
