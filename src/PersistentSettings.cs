/*
 * Declares a class with parameterless Save and Load methods, both with empty bodies.
 */
using UnityEngine;

class PersistentSettings
{
	public void Save ()
	{
	}
	public void Load ()
	{
	}
}
