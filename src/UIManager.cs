/*
 * Singleton that drives the menus and overlays from GameManager and Loop events. It fades a
 * background, swaps between the main or mode menu and the current mode's HUD, and shows the pause
 * and game-over menus. It also raises tutorials the first time a line hit or lost connection
 * happens during play. Other UI code relies on its helpers for playing and finding named
 * iTweenEvent groups, spawning message and confirm dialogues from the pool, and toggling tk2d UI
 * input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class UIManager : Singleton<UIManager> {
    public UIInfo waitingSymbol;
    public UIInfo mainMenu;
    public UIInfo settingsUI;
    public UIInfo creditsUI;
    public UIInfo gameStartUI;
    [SerializeField] UIInfo pauseMenu;
    [SerializeField] UIInfo gameOverMenu;
    [SerializeField] ConfirmDialogue confirmDialogue;
    [SerializeField] MessageDialogue messageDialogue;
    [SerializeField] MessageDialogue magnifierWarningDialogue;
    [SerializeField] MessageDialogue buyDialogue;
    Fade background;
    UIInfo currentHUD;
    public bool blockPauseMenu { get; set; }
    bool mainMenuShowing;
    bool gameOverShowing;

    void Awake () {
        tk2dUIManager.Instance.UseMultiTouch = true;
        // An empty placeholder gives the first HideHUD something to hide; its null instance makes
        // Hide do nothing.
        currentHUD = new UIInfo();
        background = GetComponentInChildren<Fade>();
        Singleton<GameManager>.Instance.GameStartEvent += HandleGameStartEvent;
        Singleton<GameManager>.Instance.GameOverEvent += HandleGameOverEvent;
        Singleton<GameManager>.Instance.GameEndEvent += HandleGameEndEvent;
        Singleton<GameManager>.Instance.GamePauseEvent += HandleGamePauseEvent;
        Singleton<GameManager>.Instance.GameResumeEvent += HandleGameResumeEvent;
        Singleton<Loop>.Instance.LineHitEvent += HandleLineHitEvent;
        Singleton<Loop>.Instance.ConnectionChangeEvent += HandleConnectionChangedEvent;
    }

    void Start() {
        StartCoroutine(background.FadeIn(0f, false));
        mainMenu.Show();
    }

    void HandleGameStartEvent() {

        // Modes with a menu prefab start from that menu, so that is the one to hide; otherwise the
        // main menu is hidden.
        if (Singleton<ModeManager>.Instance.current.modeMenu.prefab != null) {
            Singleton<ModeManager>.Instance.current.modeMenu.Hide();
        }
        else {
            mainMenu.Hide();
        }

        StartCoroutine(background.FadeOut(0f, false));
        ShowHUD();

        GameObject tutorialObject = null;

        if (!Singleton<ModeManager>.Instance.current.tutorialHandler.IsTutorialSeen("GameStart")) {
            tutorialObject = Singleton<ModeManager>.Instance.current.tutorialHandler.ShowTutorialIfNew("GameStart");

        }

        // The game start UI appears only when no start tutorial was shown.
        if (tutorialObject == null) {
            // A start UI that is already showing is replayed through its GameStartUI component
            // rather than shown again.
            if (gameStartUI.IsShowing()) {
                gameStartUI.instance.GetComponent<GameStartUI>().Show();
            }
            else {
                gameStartUI.Show();
            }

        }
    }

    void HandleGamePauseEvent() {
        // While a tutorial holds this flag, pause events neither fade the background nor show the
        // pause menu.
        if (blockPauseMenu) return;
        StartCoroutine(background.FadeIn(0f, false));
        pauseMenu.Show();
    }

    void HandleGameResumeEvent() {
        StartCoroutine(background.FadeOut(0f, false));
    }

    void HandleGameOverEvent() {
        StartCoroutine(background.FadeIn(0f, false));
        HideHUD();
        Singleton<ModeManager>.Instance.current.gameOverMenu.Show();
    }

    void HandleGameEndEvent() {
        HideHUD();

        if (Singleton<ModeManager>.Instance.current.modeMenu.prefab != null) {
            Singleton<ModeManager>.Instance.current.modeMenu.Show();
        }
        else {
            mainMenu.Show();
        }
    }

    void HandleLineHitEvent() {
        // Tutorials appear only during play, and the background fades in only when a new tutorial
        // was actually shown.
        if (!Singleton<GameManager>.Instance.isPlaying) return;
        
        if (Singleton<ModeManager>.Instance.current.tutorialHandler.ShowTutorialIfNew("LineHit") != null) {
            StartCoroutine(background.FadeIn(0f, false));
        }
    }

    void HandleConnectionChangedEvent(TrackType obj) {
        if (!Singleton<GameManager>.Instance.isPlaying) return;

        if (obj == TrackType.None && Singleton<ModeManager>.Instance.current.tutorialHandler.ShowTutorialIfNew("StayTogether") != null) {
            StartCoroutine(background.FadeIn(0f, false));
        }
    }

    public void HideHUD() {
        currentHUD.Hide();
    }

    public void ShowHUD() {
        // Hides the previous mode's HUD before taking the current mode's, so only one is shown.
        HideHUD();
        currentHUD = Singleton<ModeManager>.Instance.current.HUD;
        currentHUD.Show();
    }

    public void ShowMagnifierWarning() {
        Singleton<PoolManager>.Instance.Spawn(magnifierWarningDialogue.gameObject);
    }

    public void ShowHelp () {
        Singleton<ModeManager>.Instance.current.helpPopup.Show();
    }

    void ReignUIDoneCallback (bool succeeded, string errorMessage) {
        Debug.Log("Show Native Page: " + succeeded);

        if (!succeeded) {
            Debug.LogError(errorMessage);
        }

        // Reopens whichever menu was flagged as showing once the native page has closed.
        if (mainMenuShowing) {
            mainMenu.Show();
        }

        if (gameOverShowing) {
            Singleton<ModeManager>.Instance.current.gameOverMenu.Show();
        }
    }

    public void ShowLeaderboard () {
        Social.ShowLeaderboardUI();
    }

    public void ShowAchievements () {
        Social.ShowAchievementsUI();
    }

    public void StartPlayTweens(iTweenEvent[] tweenEvents) {
        StartCoroutine(PlayTweens(tweenEvents));
    }

    public IEnumerator PlayTweens (iTweenEvent[] tweenEvents, float delay = 0) {
        // The delay is waited even at 0, so playing starts on a later frame at the earliest.
        yield return new WaitForSeconds(delay);
        HashSet<iTween> tweens = new HashSet<iTween>();

        for (int i = 0; i < tweenEvents.Length; i++) {
            var tweenEvent = tweenEvents[i];
            // Inactive objects are skipped, so their tweens are neither played nor awaited.
            if (!tweenEvent.gameObject.activeSelf) continue;
            tweenEvent.Play();
            // Collects the iTween components on the event's object whose name matches the event's
            // internal name; the set keeps each one from being listed twice.
            tweens.UnionWith(Array.FindAll(tweenEvent.GetComponents<iTween>(), t => t._name == tweenEvent.internalName));
        }

        while (tweens.Any(t => t.isRunning)) yield return null;
    }

    /// <summary>
    /// Matches tweenName exactly, so "Out" does not pick up "BottomOut".
    /// </summary>
    public iTweenEvent[] FindTweens(iTweenEvent[] tweens, string name) {
        return Array.FindAll(tweens, t => t.tweenName == name);
    }

    public iTweenEvent[] FindTweens(GameObject go, string name) {
        return Array.FindAll(go.GetComponentsInChildren<iTweenEvent>(), t => t.tweenName == name);
    }

    public void Message (string message, System.Action closeCallback = null, string closeText = "Close") {
        // Each call takes a dialogue from the pool and configures it through Setup.
        MessageDialogue dialogue = Singleton<PoolManager>.Instance.Spawn(messageDialogue.gameObject).GetComponent<MessageDialogue>();
        dialogue.Setup(message, closeCallback, closeText);
    }

    public void Confirm (string message, System.Action confirmCallback, System.Action closeCallback = null, string confirmText = "Confirm", string closeText = "Cancel") {
        ConfirmDialogue dialogue = Singleton<PoolManager>.Instance.Spawn(confirmDialogue.gameObject).GetComponent<ConfirmDialogue>();
        dialogue.Setup(message, confirmCallback, closeCallback, confirmText, closeText);
    }

    public void EnableInput (bool enable) {
        // Turns all tk2d UI input on or off at once.
        tk2dUIManager.Instance.InputEnabled = enable;
    }

    public void ShowbuyDialogue () {
        Singleton<PoolManager>.Instance.Spawn(buyDialogue.gameObject);
    }
}
