/*
 * Scrolls a procedurally generated vertical line downward in viewport space and keeps it extending
 * past the top of the screen. Awake builds the Vectrosity line and adds control points until the
 * second-to-last one reaches height 1. Each Update moves the draw transform down, drops the bottom
 * point and appends a new top point as needed, then folds the transform offset back into the
 * points and rebuilds the spline. New points are taken from the queue first, so callers can script
 * upcoming shapes through QueueControlPoint; otherwise their magnitude, spread and width are
 * random. GameManager and Loop events switch the line between its flat, normal and hit states and
 * set its colour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Vectrosity;

#region Settings

/// <summary>
/// Inspector settings for building a VectorLine; width is given relative to screen width and is
/// converted to pixels on the first Create call.
/// </summary>
[System.Serializable]
public class LineSettings
{
    public FloatRange width = new FloatRange(0.01f, 0.01f);
    public Joins joinType = Joins.None;
    public string name = "Line";
    public int depth;
    public int numSegments;
    public Material material;
    public float textureOffset;

    /// <summary>
    /// Unscaled copy of width; being non-null also marks width as already scaled, so later Create
    /// calls do not multiply it again.
    /// </summary>
    public FloatRange widthUnscaled { get; private set; }

    /// <summary>
    /// Scales width only once, by Screen.width times the camera aspect scale. For example, 0.01 on
    /// a 1080-pixel-wide screen with aspectScale 1 becomes 10.8. It then builds a continuous line
    /// in viewport coordinates.
    /// </summary>
    public VectorLine Create(Transform transform = null)
    {
        if (widthUnscaled == null)
        {
            widthUnscaled = new FloatRange(width.min, width.max);
            float scale = Screen.width * CameraInfo.main.aspectScale;
            width.min *= scale;
            width.max *= scale;
        }

        // numSegments + 1 points give numSegments segments; every point starts at zero until
        // MakeSpline fills them.
        VectorLine line = new VectorLine(name, new Vector2[(numSegments + 1)], material, width.GetValue(0.5f), LineType.Continuous, joinType);
        line.useViewportCoords = true;
        line.drawDepth = depth;
        line.drawTransform = transform;

        GetMaterial(line).mainTextureOffset = new Vector2(textureOffset, 0);

        return line;
    }

    public static Material GetMaterial(VectorLine vectorLine)
    {
        return vectorLine.material;
    }
}

#endregion

/// <summary>
/// Singleton that owns the scrolling main line and its control points.
/// </summary>
public class Line : Singleton<Line>
{
    #region Bindings

    [SerializeField]
    private Camera lineCamera;

    [SerializeField]
    private LineSettings mainLineSettings;
    
    /// <summary>
    /// These curves are keyed by the absolute magnitude change between consecutive points and give
    /// the lower and upper bounds of the vertical gap to the next point.
    /// </summary>
    [SerializeField]
    private AnimationCurve minSpreadValues;

    [SerializeField]
    private AnimationCurve maxSpreadValues;

    /// <summary>
    /// Evaluated at the elapsed fraction of the straight-chance window; gives the chance that a new
    /// point becomes a long straight run.
    /// </summary>
    [SerializeField]
    private AnimationCurve straightChance;

    /// <summary>
    /// Smallest and largest horizontal magnitude change allowed between consecutive control points.
    /// </summary>
    [SerializeField]
    private FloatRange magnitudeDeltaRange = new FloatRange(0.05f, 0.4f);

    [SerializeField]
    private FloatRange straightLengthRange = new FloatRange(0.3f, 0.5f);

    [SerializeField]
    private float gameStartFlattenTime = 2f;

    [SerializeField]
    private Color normalColour = Color.white;

    [SerializeField]
    private Color hitColour = Color.red;

    [SerializeField]
    private Color disconnectedColour = Color.white;
    #endregion
    #region Properties

    /// <summary>
    /// Bounds on a point's magnitude, its horizontal offset from centre before scaling;
    /// LineSegments also maps its x values through this range.
    /// </summary>
    public FloatRange magnitude = new FloatRange(-0.2f, 0.2f);

    public float speed = 0.4f;

    #endregion
    #region Delta Funcs

    /// <summary>
    /// Active points ordered bottom to top; the spline is built through all of them.
    /// </summary>
    private List<ControlPoint> controlPoints;
    /// <summary>
    /// Points prepared ahead of time; AddControlPoint takes from here before generating random
    /// points, and Update shifts them along with the active points.
    /// </summary>
    private Queue<ControlPoint> controlPointsQueue;
    /// <summary>
    /// Magnitude of the most recently created point, which anchors the next magnitude and spread;
    /// it is reset to 0 on play start.
    /// </summary>
    private float prevMagnitude;

    private float widthMultiplier = 1f;

    /// <summary>
    /// 0 while flat and 1 when normal; it scales horizontal offset, and when it is 0 GetRandomWidth
    /// returns the base width.
    /// </summary>
    private float magnitudeMultiplier = 1f;

    /// <summary>
    /// One-shot flag set by SetStraightChanceSection and cleared by the first straight run it
    /// produces.
    /// </summary>
    private bool makeStraight;
    private FloatRange straightTimeLimits;
    private Transform lineDrawTransform;
    private FloatRange realMagnitudeDeltaRange;

	#endregion

    public LineState state { get; private set; }

    /// <summary>
    /// Viewport distance scrolled in the last Update.
    /// </summary>
    public float movement { get; private set; }

    public VectorLine mainLine { get; private set; }

    /// <summary>
    /// External multiplier on horizontal offset; Awake sets it to 1.
    /// </summary>
    public float magnitudeModifier { get; set; }

	
    #region Unity Callbacks

    private void Awake()
    {
        lineDrawTransform = transform;

        controlPointsQueue = new Queue<ControlPoint>();
        straightTimeLimits = new FloatRange(0, 0);
        magnitudeModifier = 1;

        // Create also scales mainLineSettings.width to pixels, and GetRandomWidth later draws from
        // that scaled range.
        mainLine = mainLineSettings.Create(transform);

        mainLine.smoothWidth = true;

        // The collider takes this object's tag and layer; Loop's drag linecast only accepts
        // colliders tagged "Line".
        mainLine.collider = true;
        mainLine.rectTransform.tag = gameObject.tag;
        mainLine.rectTransform.gameObject.layer = gameObject.layer;

        mainLine.useViewportCoords = true;


        VectorLine.canvas.gameObject.layer = LayerMask.NameToLayer("Line");
        VectorLine.canvas.renderMode = RenderMode.WorldSpace;

        // Centres the camera on the canvas in x and y and keeps its z; making orthographicSize
        // equal to its y places the bottom of an unrotated view at world y 0.
        lineCamera.transform.position = new Vector3(VectorLine.canvas.transform.position.x, VectorLine.canvas.transform.position.y, lineCamera.transform.position.z);
        lineCamera.orthographicSize = lineCamera.transform.position.y;

        // Seed point at centre x 0.5 and height 0, with the line's base width.
        controlPoints = new List<ControlPoint>() { new ControlPoint(0.5f, 0, mainLine.lineWidth) };

        // Stops once the second-to-last point reaches height 1, so one point always lies above the
        // top. With gaps of 0.3, points at 0, 0.3, 0.6, 0.9, 1.2 and 1.5 end the loop.
        do
        {
            AddControlPoint();
        }
        while (controlPoints[controlPoints.Count - 2].position.y < 1);

        UpdateSpline();

        SetColour(normalColour);

        SetNormal();

        // Tutorial start and tutorial play reuse the game-start and play-start handlers.
        Singleton<GameManager>.Instance.GameStartEvent += HandleGameStartEvent;
        Singleton<GameManager>.Instance.GameEndEvent += HandleGameEndEvent;
        Singleton<GameManager>.Instance.GameOverEvent += HandleGameOverEvent;
        Singleton<GameManager>.Instance.PlayStartEvent += HandlePlayStartEvent;

        Singleton<GameManager>.Instance.TutorialStartEvent += HandleGameStartEvent;
        Singleton<GameManager>.Instance.TutorialPlayEvent += HandlePlayStartEvent;

        Singleton<Loop>.Instance.ConnectionChangeEvent += Loop_ConnectionChangeEvent;
        Singleton<Loop>.Instance.DragStopEvent += Loop_DragStopEvent;
    }

    private void Loop_DragStopEvent()
    {
        // Dropping the drag during a pause keeps the current colour.
        if (Singleton<GameManager>.Instance.currentState != GameState.Pause)
        {
            SetColour(disconnectedColour);
        }
    }

    private void Loop_ConnectionChangeEvent(TrackType obj)
    {
        // None means no connection, so the disconnected colour is shown; any other track type
        // restores the normal colour.
        if (obj == TrackType.None)
        {
            SetColour(disconnectedColour);
        }
        else
        {
            SetColour(normalColour);
        }
    }
		

    private void Update()
    {
        // When this is zero, the whole frame is skipped, including Draw.
        movement = Time.deltaTime * speed * Singleton<GameManager>.Instance.speed.Get();

        if (movement == 0)
        {
            return;
        }

        // Only the draw transform moves every frame; the point data is rebased just on frames when
        // the list changes.
        lineDrawTransform.Translate(0, -movement, 0);

        // Index 2 is checked rather than 0, so two points stay below the bottom edge. This needs
        // at least three points.
        bool removed = GetControlPointPosition(controlPoints[2]) < 0;

        if (removed)
        {
            RemoveControlPoint();
        }

        // At most one point is removed and one added per frame. For example, a second-to-last
        // point at screen height 0.98 adds one new point.
        bool added = GetControlPointPosition(controlPoints[controlPoints.Count - 2]) < 1;

        if (added)
        {
            AddControlPoint();
        }

        if (removed || added)
        {

			// Adding the transform offset into every point, queued ones included, and then zeroing
			// the transform keeps screen positions unchanged while keeping the coordinates near 0
			// to 1.
			Vector2 extraMovement = new Vector2(lineDrawTransform.localPosition.x, lineDrawTransform.localPosition.y);
			
            for (int i = 0; i < controlPoints.Count; i++)
            {
				controlPoints[i].position += extraMovement;
            }

			foreach(ControlPoint controlPoint in controlPointsQueue)
			{
				controlPoint.position += extraMovement;
			}


			lineDrawTransform.localPosition = Vector3.zero;

            UpdateSpline();
        }

        Draw();
    }

    #endregion
    #region State Handling

    void HandleGameStartEvent()
    {
        SetColour(disconnectedColour);
        SetFlat();
    }

    void HandlePlayStartEvent()
    {
        prevMagnitude = 0;
        SetNormal();
    }

    void HandleGameEndEvent()
    {
        // Discarding queued points means the points made after game end are random.
        ClearControlPointsQueue();
        SetNormal();
        SetColour(normalColour);
    }

    void HandleGameOverEvent()
    {
        // Queued points are dropped before flattening so no scripted shape appears during the
        // game-over display.
        ClearControlPointsQueue();

        SetColour(disconnectedColour);
        SetFlat();

        // The current state is captured now. After gameStartFlattenTime the line returns to normal
        // only if it is still flat and the game state has not changed in the meantime.
        GameState gameState = Singleton<GameManager>.Instance.currentState;

        StartCoroutine(SetNormal(gameStartFlattenTime, s => s == LineState.Flat && Singleton<GameManager>.Instance.currentState == gameState));
    }

    #endregion
    #region Drawing Functionality

    void Draw()
    {
        mainLine.Draw();
    }

    /// <summary>
    /// Rebuilds the curve through the control points, then sets widths along it by interpolating
    /// between each pair of neighbouring control-point widths.
    /// </summary>
    private void UpdateSpline()
    {
        Vector2[] points = new Vector2[controlPoints.Count];

        for (int i = 0; i < controlPoints.Count; ++i)
        {
            points[i] = controlPoints[i].position;
        }

        mainLine.MakeSpline(points);

        int[] indicies = new int[controlPoints.Count];

        // Maps each control point to the first spline point at or above its height.
        indicies[0] = GetNearestPointIndex(controlPoints[0].position.y);

        for (int i = 1; i < controlPoints.Count; ++i)
        {
            indicies[i] = GetNearestPointIndex(controlPoints[i].position.y);

            int startIndex = indicies[i - 1];
            int endIndex = indicies[i];

            float distance = (endIndex - startIndex);

            float startWidth = controlPoints[i - 1].width * widthMultiplier;
            float endWidth = controlPoints[i].width * widthMultiplier;

            // Walks from endIndex down to, but not including, startIndex. Indices 10 and 14 with
            // widths 2 and 4 give 2.5, 3, 3.5 and 4 at 11 to 14. Equal indices skip the loop, so
            // there is no division by zero.
            for (int j = endIndex; j > startIndex; j--)
            {
                float width = Mathf.Lerp(startWidth, endWidth, (j - startIndex) / distance);
                mainLine.SetWidth(width, j);
            }
        }
    }

    #endregion
    #region Control Point Functionality

    private float GetMagnitudeMultiplier()
    {
        return magnitudeMultiplier * magnitudeModifier;
    }

    /// <summary>
    /// Picks a magnitude that stays within the magnitude bounds and is between
    /// magnitudeDeltaRange.min and .max away from prevMagnitude, either below or above it.
    /// </summary>
    private float GetNextMagnitude()
    {
        // With the default ranges and prev 0.1, the lower side is -0.2 to 0.05 and the upper side
        // is 0.15 to 0.2.
        FloatRange lower = new FloatRange(Mathf.Max(magnitude.min, prevMagnitude - magnitudeDeltaRange.max), prevMagnitude - magnitudeDeltaRange.min);

        FloatRange upper = new FloatRange(prevMagnitude + magnitudeDeltaRange.min, Mathf.Min(magnitude.max, prevMagnitude + magnitudeDeltaRange.max));

        // A side that is empty or inverted is collapsed to the single value 0.
        if(lower.min >= lower.max)
		{
			lower.min = lower.max = 0f;
		}
		else if(upper.min >= upper.max)
		{
			upper.min = upper.max = 0f;
		}
		
        float[] selectionWeights = new float[] { lower.Difference(), upper.Difference() };

        // The choice between the sides is weighted by each range's Difference.
        int index = Utils.PickWeightedIndex(selectionWeights);

        return (index == 0) ? lower.GetRandom() : upper.GetRandom();
    }

    /// <summary>
    /// The magnitude parameter hides the field of the same name.
    /// </summary>
    float GetRandomSpread(float magnitude)
    {
		// This only applies during play and inside a window opened by SetStraightChanceSection;
		// each new point rolls against straightChance at the elapsed fraction of that window.
		if(makeStraight && Singleton<GameManager>.Instance.currentState == GameState.Play)
		{
			if(Random.value <= straightChance.Evaluate(straightTimeLimits.GetRatio(Singleton<GameManager>.Instance.time)))
			{
				makeStraight = false;
				return straightLengthRange.GetRandom();
			}
		}

        // Otherwise the gap is random between the two curves, evaluated at the size of the
        // magnitude change.
        float difference = Mathf.Abs(magnitude - prevMagnitude);
        return Random.Range(minSpreadValues.Evaluate(difference), maxSpreadValues.Evaluate(difference));
    }

    float GetRandomWidth()
    {
        // While flat, new points use the base width so the line stays uniform.
        return magnitudeMultiplier == 0 ? mainLine.lineWidth : mainLineSettings.width.GetRandom();
    }

    void SetColour(Color colour)
    {
        LineSettings.GetMaterial(mainLine).color = colour;
    }

    public void SetDisconnectedColour()
    {
        LineSettings.GetMaterial(mainLine).color = disconnectedColour;

    }

    /// <summary>
    /// Eases the x of the points present at the start toward 0.5 and their width toward the base
    /// width, skipping points removed in the meantime. Lerping from the current value each frame
    /// gives an easing motion. It stops early once the game is playing.
    /// </summary>
    IEnumerator Flatten(float time)
    {
        ControlPoint[] points = controlPoints.ToArray();
        ClampedValue timer = new ClampedValue(0, 0, time);

        while (!Singleton<GameManager>.Instance.isPlaying && !timer.IsMax())
        {
            timer.Add(Time.deltaTime, true);
            float ratio = timer.GetRatio();

            for (int i = 0; i < points.Length; i++)
            {
                if (controlPoints.Contains(points[i]))
                {
                    points[i].position = new Vector2(Mathf.Lerp(points[i].position.x, 0.5f, ratio), points[i].position.y);

                    points[i].width = Mathf.Lerp(points[i].width, mainLine.lineWidth, ratio);
                }
            }

            UpdateSpline();

            yield return null;
        }
    }
	
    /// <summary>
    /// A point's height in viewport units on screen: its stored y plus the draw transform's scroll
    /// offset.
    /// </summary>
    float GetControlPointPosition(ControlPoint controlPoint)
    {
		return lineDrawTransform.localPosition.y + controlPoint.position.y;
    }

    /// <summary>
    /// The newest point, queued or active, is the base for the next point's height, so queued and
    /// generated points stack in order.
    /// </summary>
    ControlPoint GetLastControlPoint()
    {
        if (controlPointsQueue.Count > 0)
        {
            return controlPointsQueue.Last();
        }
        else
        {
            return controlPoints[controlPoints.Count - 1];
        }
    }

    void RemoveControlPoint()
    {
        controlPoints.RemoveAt(0);
    }

    void AddControlPoint()
    {
        if (controlPointsQueue.Count > 0)
        {
            // Queued points come out in FIFO order.
            controlPoints.Add(controlPointsQueue.Dequeue());
        }
        else
        {
            controlPoints.Add(CreateControlPoint());
        }
    }

    ControlPoint CreateControlPoint()
    {
        return CreateControlPoint(GetNextMagnitude());
    }

    ControlPoint CreateControlPoint(float magnitude)
    {
        return CreateControlPoint(magnitude, GetRandomSpread(magnitude));
    }

    /// <summary>
    /// Sets prevMagnitude as a side effect. x is the scaled magnitude around centre 0.5: magnitude
    /// 0.2 with aspectScale 1 and multipliers of 1 gives 0.7. When flat, the multiplier of 0 gives
    /// 0.5.
    /// </summary>
    ControlPoint CreateControlPoint(float magnitude, float spread)
    {
        prevMagnitude = magnitude;
        float position = (magnitude * CameraInfo.main.aspectScale * GetMagnitudeMultiplier()) + 0.5f;
        float height = GetLastControlPoint().position.y + spread;
        float width = GetRandomWidth();

        ControlPoint newControlPoint = new ControlPoint(position, height, width);
        return newControlPoint;
    }

    void ClearControlPointsQueue()
    {
        if (controlPointsQueue.Count > 0)
        {
            // Logs how many points are dropped.
            Debug.Log(string.Format("Removing {0} control points from queue", controlPointsQueue.Count));

            controlPointsQueue.Clear();
        }
    }
		
    ControlPoint QueueControlPoint(ControlPoint controlPoint)
    {
        controlPointsQueue.Enqueue(controlPoint);
        return controlPoint;
    }

    /// <summary>
    /// The point is created now, so prevMagnitude and the height base move forward when the point
    /// is queued, not when it enters the line.
    /// </summary>
    public ControlPoint QueueControlPoint()
    {
        return QueueControlPoint(CreateControlPoint());
    }

    public ControlPoint QueueControlPoint(float magnitude)
    {
        return QueueControlPoint(CreateControlPoint(magnitude));
    }

    public ControlPoint QueueControlPoint(float magnitude, float spread)
    {
        return QueueControlPoint(CreateControlPoint(magnitude, spread));
    }

    #endregion
    #region Public Functionality

    /// <summary>
    /// Makes the line completely straight and at the middle.
    /// </summary>
    public void SetFlat()
    {
        state = LineState.Flat;

        // A zero multiplier makes new points sit at x 0.5 with the base width.
        magnitudeMultiplier = 0f;

        // Flatten handles the points that already exist, for up to gameStartFlattenTime.
        StartCoroutine(Flatten(gameStartFlattenTime));
    }

    /// <summary>
    /// Sets the line to normal after a delay.
    /// </summary>
    /// <param name="delay">Delay.</param>
    /// <param name="requirement">Requirement.</param>
    public IEnumerator SetNormal(float delay, System.Predicate<LineState> requirement = null)
    {
        yield return new WaitForSeconds(delay);

        if (requirement == null || requirement(state))
        {
            SetNormal();
        }
    }

    /// <summary>
    /// Sets the line to normal.
    /// </summary>
    public void SetNormal()
    {
        state = LineState.Normal;

        // Newly created points use the full magnitude again; existing points keep their positions.
        magnitudeMultiplier = 1f;
    }

    public void SetHit()
    {
        // Only the colour changes here. Loop ignores further hits and skips its drag linecasts
        // while this state lasts.
        state = LineState.Hit;

        SetColour(hitColour);
    }

    /// <summary>
    /// Linear scan for the first spline point with y at or above height; if none of the first
    /// numSegments - 1 points qualify, it returns numSegments - 1. This relies on the spline points
    /// rising in y.
    /// </summary>
    public int GetNearestPointIndex(float height)
    {
        for (int i = 0; i < mainLineSettings.numSegments - 1; ++i)
        {
            if (mainLine.points2[i].y >= height)
            {
                return i;
            }
        }

        return mainLineSettings.numSegments - 1;
    }

    /// <summary>
    /// Moves the follower each frame by as much as the currently highest control point scrolled in
    /// that frame, so it stays fixed to the line.
    /// </summary>
    public IEnumerator Follow(Transform follower)
    {
        // Tracks the newest point at the time of the call. Rebasing in Update changes that point
        // and the transform offset by opposite amounts, so it adds no movement to the follower.
        ControlPoint controlPoint = controlPoints[controlPoints.Count - 1];
		float offset = GetControlPointPosition(controlPoint);
		
        // Ends when the follower is destroyed or deactivated.
        while (follower != null && follower.gameObject.activeSelf)
        {
			// The movement is scaled by Time.timeScale, so the follower stops when time is
			// stopped.
			follower.localPosition += Time.timeScale * new Vector3(0f,GetControlPointPosition(controlPoint) - offset, 0f);
			offset = GetControlPointPosition(controlPoint);
			
            yield return null;
        }

    }

    /// <summary>
    /// Opens a window from the current game time to straightChanceEndTime, in which GetRandomSpread
    /// may insert one straight run.
    /// </summary>
    public void SetStraightChanceSection(float straightChanceEndTime)
    {
        makeStraight = true;
        straightTimeLimits.min = Singleton<GameManager>.Instance.time;
        straightTimeLimits.max = straightChanceEndTime;
    }

    #endregion
}
