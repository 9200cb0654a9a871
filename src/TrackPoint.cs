/*
 * Raises events when another 2D collider enters or leaves this object's trigger, passing this
 * point on entry.
 */
using UnityEngine;
using System;

public class TrackPoint : MonoBehaviour {
    public event Action<TrackPoint> TrackPointEnterEvent;
    public event Action TrackPointExitEvent;

    void OnTriggerEnter2D() {
        if (TrackPointEnterEvent != null) {
            TrackPointEnterEvent(this);
        }
    }

    void OnTriggerExit2D() {
        if (TrackPointExitEvent != null) {
            TrackPointExitEvent();
        }
    }
}
