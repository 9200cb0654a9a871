/*
 * Turns device input into per-frame state and events. Update raises the back and enter events on
 * Escape and Return. It then asks the reader chosen by SetInputType whether input is currently
 * valid, and raises InputStartEvent when that validity turns true and InputEndEvent when it turns
 * false. Start picks the first platform-supported input type only if none was set after Awake. The
 * front-touch reader stores both screen positions and their world positions in public properties
 * for other scripts to read.
 */
using UnityEngine;

public class InputManager : Singleton<InputManager>
{
    public event System.Action BackEvent, EnterEvent;
    public event System.Action InputStartEvent, InputEndEvent;

	// Input info
    private InputType inputType;
    /// <summary>
    /// Chosen by SetInputType; left null if the type is None or unmatched, and Update then reads no
    /// input.
    /// </summary>
    private System.Func<bool> GetInputInfo;
    /// <summary>
    /// Result of the last Update; it is compared against its previous value to detect start and end
    /// transitions.
    /// </summary>
    public bool isInputValid { get; private set; }
    public Vector2 rawInput1 { get; private set; }
    public Vector2 rawInput2 { get; private set; }
    /// <summary>
    /// World-space positions from CameraInfo.main.ScreenToWorldPosition of rawInput1 and rawInput2;
    /// they keep their last values on frames where they are not rewritten.
    /// </summary>
    public Vector3 input1 { get; private set; }
    public Vector3 input2 { get; private set; }

    void Awake()
    {
        inputType = InputType.None;
    }

    void Start()
    {
        // Auto-selection happens only while the type is still the None set in Awake, so a
        // SetInputType call made before Start wins.
        if (inputType == InputType.None) {
            InputType[] validInputTypes = GetValidInputTypes();
            // GetValidInputTypes returns null on unrecognised devices; the type then stays None
            // and SetInputType's switch assigns no reader.
            if (validInputTypes != null) {
                inputType = validInputTypes[0];
            }
        }

        SetInputType(inputType);
    }

    void Update()
    {
        if (BackEvent != null && Input.GetKeyDown(KeyCode.Escape))
        {
            BackEvent();
        }

        if (EnterEvent != null && Input.GetKeyDown(KeyCode.Return))
        {
            EnterEvent();
        }

        // The previous frame's validity is kept so only changes raise events; e.g. input valid on
        // frames 1 to 3 gives InputStartEvent on frame 1 and InputEndEvent on frame 4.
        bool wasValid = isInputValid;
        isInputValid = GetInputInfo != null && GetInputInfo();

        if (isInputValid)
        {
            if (! wasValid && InputStartEvent != null)
            {
                InputStartEvent();
            }
        } else if (wasValid && InputEndEvent != null)
        {
            InputEndEvent();
        }
    }

    /// <summary>
    /// Valid only with exactly two touches down; with one, the second input keeps its last value.
    /// </summary>
    bool GetFrontTouchInfo() {
        int numValidTouches = 0;

        // find first 2 touch events, ignoring cancelled/ended touches
        for (int i=0; i<Input.touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);

            // Ended touches are skipped, so a lifted finger stops counting in the frame it lifts.
            if (touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended)
            {
                ++numValidTouches;
                if (numValidTouches == 1)
                {
                    rawInput1 = touch.position;
                    input1 = CameraInfo.main.ScreenToWorldPosition(rawInput1);
                } else {
                    rawInput2 = touch.position;
                    input2 = CameraInfo.main.ScreenToWorldPosition(rawInput2);
                    // The loop stops at the second active touch, so a third finger is ignored and
                    // three fingers still count as valid.
                    break;
                }
            }
        }

        return (numValidTouches == 2);
    }

    bool GetBackTouchInfo() {
        return false;
    }

    bool GetStickInfo() {
        return false;
    }

    public void SetInputType(InputType newInputType) {
        inputType = newInputType;

        switch (inputType)
        {
            case InputType.FrontTouch:
                GetInputInfo = GetFrontTouchInfo;
                break;
            case InputType.BackTouch:
                GetInputInfo = GetBackTouchInfo;
                break;
            case InputType.Stick:
                GetInputInfo = GetStickInfo;
                break;
        }
    }

    static public InputType[] GetValidInputTypes() {
        // Order matters: the console test runs first, and PSP2 and PSM are matched before the
        // generic handheld test.
        if (SystemInfo.deviceType == DeviceType.Console)
        {
            return new InputType[] { InputType.Stick };
        } else if (Application.platform == RuntimePlatform.PSP2 || Application.platform == RuntimePlatform.PSM) {
            return new InputType[] { InputType.FrontTouch, InputType.BackTouch, InputType.Stick };
        } else if (SystemInfo.deviceType == DeviceType.Handheld)
        {
            return new InputType[] { InputType.FrontTouch };
        } else {
            Debug.LogError("No valid input source detected");
            return null;
        }
    }

    public void EnableInput(bool enable) {
        // Disabling the component stops Unity from calling Update, so no key events, validity
        // updates or start/end events occur until it is re-enabled.
        this.enabled = enable;
    }
}
