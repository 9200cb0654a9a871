/*
 * Binds the required tk2dCameraAnchor to Camera.main on Awake, even in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(tk2dCameraAnchor))]
public class CameraAnchor : MonoBehaviour {
	void Awake () {
        tk2dCameraAnchor anchor = GetComponent<tk2dCameraAnchor>();
        anchor.AnchorCamera = Camera.main;
	}
}
