using UnityEngine;

/// <summary>
/// Sits on the main camera and converts screen and viewport positions to the world through it.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraInfo : MonoBehaviour
{
    static CameraInfo mainInfo;

    Camera cameraComponent;

    /// <summary>
    /// Found on first use, as Camera.main is, so it works from any Awake.
    /// </summary>
    public static CameraInfo main
    {
        get
        {
            if (mainInfo == null && Camera.main != null)
                mainInfo = Camera.main.GetComponent<CameraInfo>();

            return mainInfo;
        }
    }

    /// <summary>
    /// The screen's height to width over that of a 16:9 portrait screen: 1 at 1080 x 1920, more on
    /// narrower screens.
    /// </summary>
    public float aspectScale
    {
        get { return ((float)Screen.height / Screen.width) / (16f / 9f); }
    }

    Camera GetCamera()
    {
        if (cameraComponent == null)
            cameraComponent = GetComponent<Camera>();

        return cameraComponent;
    }

    /// <summary>
    /// The world point at the screen position, on the plane z = 0.
    /// </summary>
    public Vector3 ScreenToWorldPosition(Vector2 screenPosition)
    {
        return GetCamera().ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, -transform.position.z));
    }

    public Vector3 ViewportToWorldPosition(Vector2 viewportPosition)
    {
        return GetCamera().ViewportToWorldPoint(new Vector3(viewportPosition.x, viewportPosition.y, -transform.position.z));
    }
}
