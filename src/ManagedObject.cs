/*
 * Wraps a prefab so that one instance is created on first use and then shown or hidden by toggling
 * its GameObject. Show instantiates it once, sets its parent and copies the prefab's local
 * transform values; later calls only reactivate it. Code that creates the instance elsewhere can
 * hand it over with SetInstance.
 */
using UnityEngine;

internal static class ManagedObjectSettings
{
	/// <summary>
	/// Parent used by the parameterless Show; null leaves new instances at the scene root.
	/// </summary>
	public static Transform defaultParent = null;
}

[System.Serializable]
public class ManagedTransform : ManagedObject<Transform>
{

}

[System.Serializable]
public class ManagedObject<T> where T : Component 
{
	[SerializeField] private T prefab;

	private Transform transform;
	private GameObject gameObject;
	
	public T original
	{
		get { return prefab; }
	}
	public T instance { get; private set; }

	public void SetInstance(T instance)
	{
		this.instance = instance;
		transform = instance.transform;
		gameObject = instance.gameObject;
	}

	public T Show(Transform parent)
	{
		if (instance == null)
		{
			SetInstance(GameObject.Instantiate(prefab));
			
			// The local values are copied after the parent is set, so the instance sits under its
			// new parent the way the prefab is laid out.
			transform.parent		= parent;
			transform.localPosition = prefab.transform.localPosition;
			transform.localRotation = prefab.transform.localRotation;
			transform.localScale 	= prefab.transform.localScale;
		}

		gameObject.SetActive(true);

		return instance;
	}

	public T Show()
	{
		return Show(ManagedObjectSettings.defaultParent);
	}

	public void Hide()
	{
		if (instance != null)
			gameObject.SetActive(false);
	}

	public void SetActive(bool active)
	{
		if (active)
			Show();
		else
			Hide();
	}

	public int GetID()
	{
		// This ID belongs to the prefab, not to the spawned instance.
		return prefab.GetInstanceID();
	}
}
