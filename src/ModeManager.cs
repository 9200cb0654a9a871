using UnityEngine;
using System;

public class ModeManager : Singleton<ModeManager>
{
    const string settingsKey = "CurrentMode";

    public event Action ModeChangeEvent;
    [SerializeField]
    ModeHandler[] modeHandlers;
    public ModeHandler current { get; private set; }

    /// <summary>
    /// Every mode object starts inactive; StartMode turns on only the current one.
    /// </summary>
    void Awake()
    {
        // disable all modes
        for (int i = 0; i < modeHandlers.Length; ++i)
        {
            modeHandlers[i].gameObject.SetActive(false);
        }

        LoadSettings();
    }

    void Start()
    {
        // start with last mode played, if available
        SetHandler(current);
    }

    void LoadSettings()
    {
        // restore last mode played
        string modeName = SecurePrefs.ReadString(settingsKey, string.Empty);

        if (modeName != string.Empty)
        {
            // A saved mode is restored only if it is still available, otherwise the first
            // available one is used; current is null when none are.
            current = Array.Find<ModeHandler>(modeHandlers, m => (m.isAvailable && m.modeName == modeName ));
        }

        // if last mode isn't available, switch to first available mode
        if (current == null)
        {
            current = Array.Find<ModeHandler>(modeHandlers, m => (m.isAvailable));
        }
    }

    public void SaveSettings()
    {
        SecurePrefs.SaveString(settingsKey, current.modeName);
    }

    void SetHandler(ModeHandler modeHandler)
    {
        current = modeHandler;

        if (ModeChangeEvent != null)
        {
            ModeChangeEvent();
        }
    }

    void SwitchMode(int direction)
    {
        int index = Array.IndexOf(modeHandlers, current);
        int lastIndex = modeHandlers.Length - 1;
        // Wraps at both ends, e.g. with 3 modes next from index 2 goes to 0. Unavailable modes are
        // not skipped.
        int nextIndex = index + direction;

        if (nextIndex > lastIndex)
        {
            // wrap around
            nextIndex = 0;
        } else if (nextIndex < 0)
        {
            // wrap around
            nextIndex = lastIndex;
        }

        SetHandler(modeHandlers[nextIndex]);

        // save it now, since mode can be used when leaving menus
        SaveSettings();
    }

    // get a handler of the specified type
    public T GetHandler<T>() where T : MonoBehaviour
    {
        // find the corresponding handler for T
        for (int i=0; i < modeHandlers.Length; ++i)
        {
            if (modeHandlers[i] is T)
            {
                return (modeHandlers[i] as T);
            }
        }

        return null;
    }

    public void SetNextMode()
    {
        SwitchMode(1);
    }

    public void SetPreviousMode()
    {
        SwitchMode(-1);
    }

    public void StartMode()
    {
        for (int i=0; i < modeHandlers.Length; ++i)
        {
            modeHandlers[i].gameObject.SetActive(modeHandlers[i] == current);
        }

        // A mode with a menu prefab shows its menu; one without starts the game at once.
        if (current.modeMenu.prefab != null)
        {
            current.modeMenu.Show();
        } else {
            GameManager.Instance.StartGame();
        }
    }
}
