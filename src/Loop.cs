/*
 * Handles dragging between two inputs to bridge the line. While input is held, two track points
 * follow the inputs and a linecast between them looks for a collider tagged Line. The distance
 * between the points picks a band from the sorted TrackDistance table, which sets the track type,
 * colour and joining-line width; changes in track type are raised through ConnectionChangeEvent. A
 * TrackPoint touching the line calls StartHit, which plays effects, puts the line in its hit state
 * and raises LineHitEvent. GameManager events enable or disable dragging.
 */
using UnityEngine;
using System;
using System.Collections;
using Vectrosity;

/// <summary>
/// One distance band: from appliesFromDistance up to the next band's threshold, this track type and
/// colour apply.
/// </summary>
[Serializable]
public class TrackDistance
{
    public TrackType trackType;
    public float appliesFromDistance;
    public Color colour;
}

public class Loop : Singleton<Loop>
{
    #region Events

    public event Action DragStartEvent;
    public event Action<TrackType> ConnectionChangeEvent;
    public event Action DragStopEvent;
    public event Action LineHitEvent;



    #endregion

    #region Bindings

    [SerializeField]
    private float joiningLineAnimationRate = 0.04f;

    [SerializeField]
    private float joinParticleOffset = 0.02f;

    [SerializeField]
    private FloatRange joinParticleSizeRange = new FloatRange(0.3f, 1f);

    [SerializeField]
    private LineSettings joiningLineSettings;

    [SerializeField]
    private ParticleSystem joinParticle;

    [SerializeField]
    private TrackDistance[] trackDistances;

    public Color bonusJoinColour;

    [SerializeField]
    private Transform trackPoint1;

    [SerializeField]
    private Transform trackPoint2;

    [SerializeField]
    private LayerMask interactionLayers;

    [SerializeField]
    private GameObject hitEffect;


    [SerializeField]
    private tk2dSprite boostLight1;

    [SerializeField]
    private tk2dSprite boostLight2;

    [SerializeField]
    private FloatRange boostLightSizeRange;
    #endregion

    #region Properties

    public TrackType currentTrackType { get; private set; }

    public float maxTrackingDistance { get; private set; }

    #endregion

    #region Delta Properties

    private bool dragging;
    private bool dragEnabled;
    /// <summary>
    /// Reusable buffer; LinecastNonAlloc reports at most six hits.
    /// </summary>
    private RaycastHit2D[] hits = new RaycastHit2D[6];
    private VectorLine joiningLine;
    private TrackType prevTrackType;
    private Material joiningLineMaterial;
    /// <summary>
    /// Five frames of a horizontal texture strip; the texture scale of 1/5 shows one frame at a
    /// time.
    /// </summary>
    private float[] textureOffsets = new float[] { 0f, 0.2f, 0.4f, 0.6f, 0.8f };

    #endregion

    #region Unity Callbacks

    void Start()
    {
        // Sorting in ascending order lets FindLast pick the highest threshold the distance meets;
        // thresholds 0, 1 and 2 with distance 1.5 pick 1. The last entry becomes the maximum
        // tracking distance, and an empty array throws here.
        Array.Sort(trackDistances, (a, b) => a.appliesFromDistance.CompareTo(b.appliesFromDistance));
        maxTrackingDistance = trackDistances[trackDistances.Length - 1].appliesFromDistance;

        Singleton<GameManager>.Instance.GameStartEvent += HandleGameStartEvent;
        Singleton<GameManager>.Instance.PlayStartEvent += HandleGamePlayEvent;
        Singleton<GameManager>.Instance.TutorialPlayEvent += HandleTutorialPlayEvent;
        Singleton<GameManager>.Instance.GameEndEvent += HandleGameEndEvent;
        Singleton<GameManager>.Instance.GameOverEvent += HandleGameOverEvent;

        Singleton<GameManager>.Instance.GamePauseEvent += HandleGamePauseEvent;
        Singleton<GameManager>.Instance.GameResumeEvent += HandleGameResumeEvent;

        Singleton<InputManager>.Instance.InputStartEvent += HandleInputStartEvent;
        Singleton<InputManager>.Instance.InputEndEvent += HandleInputEndEvent;

        joiningLine = joiningLineSettings.Create();
        // Screen coordinates match the WorldToScreenPoint positions that Drag writes.
        joiningLine.useViewportCoords = false;

        LineSettings.GetMaterial(joiningLine).mainTextureScale = new Vector2(1f / textureOffsets.Length, 1f);

        joiningLineMaterial = LineSettings.GetMaterial(joiningLine);


        TrackPoint trackPointComponent = trackPoint1.GetComponent<TrackPoint>();
        trackPointComponent.TrackPointEnterEvent += HandleTrackPointEnterEvent;

        trackPointComponent = trackPoint2.GetComponent<TrackPoint>();
        trackPointComponent.TrackPointEnterEvent += HandleTrackPointEnterEvent;

        ShowTrackPoints(false);
    }

    /// <summary>
    /// Casts a horizontal line across the whole view at the track point's height and uses its hit
    /// on the interaction layers as the effect position.
    /// </summary>
    void HandleTrackPointEnterEvent(TrackPoint trackPoint)
    {
        Vector2 start = new Vector2(CameraInfo.main.ViewportToWorldPosition(Vector2.zero).x, trackPoint.transform.position.y);
        Vector2 end = new Vector2(CameraInfo.main.ViewportToWorldPosition(Vector2.one).x, trackPoint.transform.position.y);

        RaycastHit2D hit = Physics2D.Linecast(start, end, interactionLayers);

        StartHit(hit.point, trackPoint.transform.position);

    }

    void HandleGameStartEvent()
    {
        Singleton<Lighting>.Instance.Toggle(false);
    }

    void StartHit(Vector3 position, Vector3 direction)
    {
        // Ignored while the line is already in its hit state, so the effects play once until Line
        // leaves that state.
        if (Singleton<Line>.Instance.state == LineState.Hit)
        {
            return;
        }

        currentTrackType = TrackType.None;

        joinParticle.gameObject.SetActive(false);

        AudioController.Play("LineHit");


        if (Singleton<GameManager>.Instance.allowVibration)
        {
            Handheld.Vibrate();
        }

        Singleton<Lighting>.Instance.FlarePosition(position);
        Singleton<Lighting>.Instance.Toggle(false);

        // The effect faces the track point and moves with the line through Line.Follow.
        GameObject lineHit = Singleton<PoolManager>.Instance.Spawn(hitEffect, position);
        lineHit.transform.LookAt(direction);
        StartCoroutine(Singleton<Line>.Instance.Follow(lineHit.transform));
        Singleton<Line>.Instance.SetHit();

        if (LineHitEvent != null)
        {
            LineHitEvent();
        }
    }

    void HandleGamePauseEvent()
    {
        // Dragging stays enabled during a pause while a tutorial is running.
        if (Singleton<ModeManager>.Instance.current.tutorialHandler.currentTutorial == null)
        {
            EnableDrag(false);
        }
    }

    void HandleGameResumeEvent()
    {
        Activate();
    }

    void HandleGamePlayEvent()
    {
        Activate();
    }

    void HandleTutorialPlayEvent()
    {
        Activate();
    }

    void HandleGameOverEvent()
    {
        Singleton<Lighting>.Instance.Toggle(false);
        Deactivate();
    }

    void HandleGameEndEvent()
    {
        Singleton<Lighting>.Instance.Toggle(true);
        Singleton<Line>.Instance.SetNormal();
        Deactivate();
    }





    void HandleInputStartEvent()
    {
        // A touch starts a drag only while dragging is enabled.
        if (dragEnabled)
        {
            StartCoroutine(Drag());
        }
    }

    void HandleInputEndEvent()
    {
        dragging = false;
    }

    /// <summary>
    /// Runs once per frame while dragging is true. When HandleInputEndEvent or EnableDrag(false)
    /// clears it, the cleanup below runs on the next pass.
    /// </summary>
    IEnumerator Drag()
    {
        dragging = true;

        trackPoint1.localPosition = Singleton<InputManager>.Instance.input1;
        trackPoint2.localPosition = Singleton<InputManager>.Instance.input2;

        ShowTrackPoints(true);
        StartCoroutine(AnimateJoin());

        if (DragStartEvent != null) DragStartEvent();

        // Unset makes the first frame always differ from the new type, so ConnectionChangeEvent
        // fires on that frame.
        currentTrackType = TrackType.Unset;

        while (dragging)
        {
            // Hidden every frame and shown again only while connected.
            joiningLine.active = false;

            prevTrackType = currentTrackType;

            currentTrackType = TrackType.None;

            trackPoint1.localPosition = Singleton<InputManager>.Instance.input1;
            trackPoint2.localPosition = Singleton<InputManager>.Instance.input2;

            float distance = Vector3.Distance(trackPoint1.localPosition, trackPoint2.localPosition);

            // Null when the distance is below every threshold.
            TrackDistance trackDistance = Array.FindLast(trackDistances, td => distance >= td.appliesFromDistance);

            // While the line is hit, no cast is made and the type stays None.
            if (Singleton<Line>.Instance.state != LineState.Hit)
            {
                int hitCount = Physics2D.LinecastNonAlloc(trackPoint1.localPosition, trackPoint2.localPosition, hits, interactionLayers);


                bool validHit = false;
                float hitFraction = 0;

                // Takes the first reported hit tagged Line; its fraction places the join particle.
                for (int i = 0; i < hitCount; ++i)
                {
                    validHit = hits[i].collider.CompareTag("Line");

                    if (validHit)
                    {
                        hitFraction = hits[i].fraction;
                        break;
                    }
                }

                if (validHit && trackDistance != null)
                {
                    currentTrackType = trackDistance.trackType;

                    // Width shrinks linearly with distance, from full width.max at 0 to zero at
                    // the maximum tracking distance; half that distance gives half the width.
                    joiningLine.lineWidth = Mathf.InverseLerp(maxTrackingDistance, 0, distance) * joiningLineSettings.width.max;
                }

                // Colour priority: the Warning band's colour, then the bonus colour when the
                // close-tracking bonus is full, then the band's colour.
                if (currentTrackType == TrackType.Warning)
                    joiningLine.SetColor(trackDistance.colour);
                else if (Singleton<ModeManager>.Instance.current.modifiers.closeTrackingBonus.progress.IsMax())
                    joiningLine.SetColor(bonusJoinColour);
                else if (trackDistance != null)
                    joiningLine.SetColor(trackDistance.colour);



                // The boost lights grow with the close-tracking bonus progress.
                float scale = boostLightSizeRange.GetValue(Singleton<ModeManager>.Instance.current.modifiers.closeTrackingBonus.progress.Get());

                boostLight2.scale = boostLight1.scale = new Vector3(scale, scale, 1);


                // Lighting is turned on when entering a connection from None or on the first
                // frame. It is turned off only when leaving a connection, or on an unconnected
                // first frame.
                if (currentTrackType != TrackType.None)
                {
                    if (prevTrackType == TrackType.None || prevTrackType == TrackType.Unset)
                    {
                        Singleton<Lighting>.Instance.Toggle(true);
                    }

                    joiningLine.active = true;

                    joiningLine.points2[0] = Camera.main.WorldToScreenPoint(trackPoint1.localPosition);
                    joiningLine.points2[1] = Camera.main.WorldToScreenPoint(trackPoint2.localPosition); ;
                    joiningLine.Draw();

                    joinParticle.gameObject.SetActive(true);
                    joinParticle.startSize = Singleton<ModeManager>.Instance.current.modifiers.closeTrackingBonus.progress.IsMax() ?
                        joinParticleSizeRange.max : joinParticleSizeRange.min;
                    // The particle sits at the crossing, moved joinParticleOffset further toward
                    // trackPoint2.
                    joinParticle.transform.localPosition = Vector3.Lerp(trackPoint1.localPosition, trackPoint2.localPosition, hitFraction + joinParticleOffset);
                }
                else
                {
                    if (prevTrackType != TrackType.None)
                    {
                        Singleton<Lighting>.Instance.Toggle(false);
                    }

                    joinParticle.gameObject.SetActive(false);
                }
            }

            OnTrackTypeSet();
            yield return null;
        }

        // Final transition after the loop: lighting goes off if the drag was connected. The end is
        // reported through DragStopEvent; OnTrackTypeSet is not called here.
        joiningLine.active = false;
        prevTrackType = currentTrackType;
        currentTrackType = TrackType.None;
        joinParticle.gameObject.SetActive(false);

        if (prevTrackType != TrackType.None)
        {
            Singleton<Lighting>.Instance.Toggle(false);
        }


        ShowTrackPoints(false);
        // This also clears a hit state, so a later StartHit can react again.
        Singleton<Line>.Instance.SetNormal();

        if (DragStopEvent != null) DragStopEvent();
    }

    void OnTrackTypeSet()
    {
        // Fires only when the type differs from the previous frame's.
        if (currentTrackType != prevTrackType && ConnectionChangeEvent != null)
        {
            ConnectionChangeEvent(currentTrackType);
        }
    }

    /// <summary>
    /// Steps through the five frames every joiningLineAnimationRate seconds and wraps after the
    /// last; at 0.04 s one cycle takes 0.2 s. It stops when dragging ends.
    /// </summary>
    IEnumerator AnimateJoin()
    {
        int index = 0;

        while (dragging)
        {
            joiningLineMaterial.mainTextureOffset = new Vector2(textureOffsets[index], 0);

            index++;

            index = index < textureOffsets.Length ? index : 0;

            yield return new WaitForSeconds(joiningLineAnimationRate);
        }
    }

    void ShowTrackPoints(bool show)
    {
        trackPoint1.gameObject.SetActive(show);
        trackPoint2.gameObject.SetActive(show);
    }

    /// <summary>
    /// Disabling clears dragging, which also ends any Drag and AnimateJoin loops that are running;
    /// enabling leaves a running drag to go on.
    /// </summary>
    void EnableDrag(bool state)
    {
        dragEnabled = state;
        dragging = dragging && state;
    }

    void Activate()
    {
        EnableDrag(true);

        // Input already held at activation starts a drag straight away, without waiting for a new
        // touch, unless its drag is still running.
        if (!dragging && Singleton<InputManager>.Instance.isInputValid)
        {
            StartCoroutine(Drag());
        }
    }

    void Deactivate()
    {
        // Clearing dragging here also ends any running drag on its next pass.
        EnableDrag(false);
    }

    #endregion
}
