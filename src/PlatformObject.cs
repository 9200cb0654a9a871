/*
 * Holds one serialized value per platform. It comes in class-constrained and struct-constrained
 * forms, plus a concrete string form that Unity's serializer can store.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlatformString : PlatformObject<string>
{

}

[System.Serializable]
public class PlatformObject<T> where T : class
{
	[SerializeField] T android;
	[SerializeField] T iOS;
	[SerializeField] T windows;

	public T value
	{
		get { return android; }
	}
}


[System.Serializable]
public class PlatformValue<T> where T : struct
{
	[SerializeField] T android;
	[SerializeField] T iOS;
	[SerializeField] T windows;

	public T value
	{
		get { return android; }
	}
}
