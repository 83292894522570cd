/*
 * Offers the premium purchase. It shows the store price when UnityPurchase reports it purchasable
 * and the localized buy label otherwise; buying starts the purchase and closes the dialog at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogPremium : MonoBehaviour {
	public Text priceT;

	void Start(){
		if (UnityPurchase.instace.isPurchaseble) {
			priceT.text = UnityPurchase.instace.price;
		} else {
			priceT.text = Localization.instance.Get ("buy");
		}
	}

	public void onCancel(){
		ClickSound.play ();
		Destroy (this.gameObject);
	}

	public void onBuy(){
		ClickSound.play ();
		UnityPurchase.instace.BuyNonConsumable ();
		onCancel ();
	}
}
