/*
 * Shows or hides this object's children, or enables or disables its collider, depending on whether
 * a store product is owned. The state is first set from the store's ownership check when the store
 * reports initialisation, and is switched to owned when a purchase event for the same product
 * arrives. Nothing is changed before either event fires.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToggleOnPurchase : MonoBehaviour
{
	private enum Action { ToggleOn, ToggleOff }
	private enum Mode { SetActive, SetEnabled }

	[SerializeField] private StoreManager.Product product;
	[SerializeField] private Action action;
	[SerializeField] private Mode mode;
	
	private List<GameObject> toggleObjects;
	private Collider toggleCollider;
	
	private void Awake()
	{
		switch ( mode )
		{
		case Mode.SetActive:
			toggleObjects = new List<GameObject>();
			// Children are captured once here, so children added later are never toggled.
			foreach ( Transform child in transform )
			{
				toggleObjects.Add(child.gameObject);
			}
			break;
		case Mode.SetEnabled:
			toggleCollider = GetComponent<Collider>();
			break;
		}

	}

	private void OnEnable()
	{
		StoreManager.Instance.StoreInitialisedEvent	+= HandleStoreInitialisedEvent;
		StoreManager.Instance.StorePurchaseEvent		+= HandlePurchaseEvent;
	}
	
	private void OnDisable()
	{
		if (StoreManager.Exists)
		{
			StoreManager.Instance.StoreInitialisedEvent	-= HandleStoreInitialisedEvent;
			StoreManager.Instance.StorePurchaseEvent		-= HandlePurchaseEvent;
		}
	}

	private void HandleStoreInitialisedEvent(bool success)
	{
		RefreshState();
	}
	
	private void HandlePurchaseEvent(StoreManager.Product product)
	{
		if (product == this.product)
		{
			SetState(true);
		}
	}

	private void RefreshState() 
	{
		SetState( StoreManager.Instance.Owns(product) );
	}
	
	private void SetState(bool ownsProduct)
	{
		// ToggleOn makes objects active when the product is owned, and ToggleOff inverts this. For
		// example, owned with ToggleOff gives false.
		bool objectsActive = (ownsProduct == (action == Action.ToggleOn));
		
		switch ( mode )
		{
		case Mode.SetActive:
			foreach ( GameObject obj in toggleObjects )
				obj.SetActive(objectsActive);
			break;
		case Mode.SetEnabled:
			toggleCollider.enabled = objectsActive;
			break;
		}
	}
}
