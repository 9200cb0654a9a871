/*
 * Sends clicks on a child UI item to the store as a purchase of the product set in the inspector.
 */
using UnityEngine;

public class BuyButton : MonoBehaviour {
	[SerializeField] StoreManager.Product product;

	void Awake () {
		GetComponentInChildren<tk2dUIItem> ().OnClick += HandleOnClick;
	}

	void HandleOnClick ()
	{
		Singleton<StoreManager>.Instance.Buy (product);
	}
}
