/*
 * Shows a member of another component on a tk2d text mesh and refreshes it every updateDelay
 * seconds. The text present at Start becomes a format string, and each refresh puts the member's
 * current value in its {0} placeholder.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;
using System;

public class DebugField : MonoBehaviour
{
	[SerializeField] MonoBehaviour	targetBehaviour;
	[SerializeField] string			fieldName;
	     		tk2dTextMesh        textComponent;
	     		string				textCache;
	[SerializeField] float			updateDelay = 0.25f;
	

	IEnumerator Start()
	{
		textComponent = GetComponent<tk2dTextMesh>();
		textCache = textComponent.text;

		Type type = targetBehaviour.GetType();
			
		// First see if value is a field (property)
		PropertyInfo property = type.GetProperty(fieldName);
		
		
		// function to get value
		Func<object> GetValue;
		
		// A public property is looked up first. Otherwise fieldName is resolved as a public field
		// each time the getter runs.
		if (property != null)
			GetValue = ()=>property.GetValue(targetBehaviour, null);
		else
			GetValue = ()=>type.GetField(fieldName).GetValue(targetBehaviour);
		
		while (true)
		{
			textComponent.text = string.Format(textCache, GetValue());

			yield return new WaitForSeconds(updateDelay);	
		}
	}
}
