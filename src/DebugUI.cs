/*
 * Measures an average frame rate over fixed intervals, and gives a debug toggle that steps the
 * lighting object through off, on, and scaling states.
 */
using UnityEngine;

public class DebugUI : MonoBehaviour
{
	public float frameRate
	{
		get;
		private set;
	}

	[SerializeField]
	private tk2dTextMesh userTextMesh;

	public Lighting lightObject;

	private float timeLeft;

	private float accum;

	private int frames;

	public float updateInterval = 0.5f;

	private void Awake()
	{
		Singleton<LeaderboardManager>.Instance.LoggedInEvent += LeaderboardManager_LoggedInEvent;
		timeLeft = updateInterval;
	}

	private void LeaderboardManager_LoggedInEvent()
	{
	}

	private void Update()
	{
		timeLeft -= Time.deltaTime;
		// Each frame adds its instantaneous rate. At timeScale 1 and deltaTime 0.02 that is 50, so
		// 25 frames reach the 0.5 s interval and give 1250 / 25 = 50.
		accum += Time.timeScale / Time.deltaTime;
		frames++;
		if (timeLeft <= 0f)
		{
			frameRate = accum / frames;
			timeLeft = updateInterval;
			accum = 0f;
			frames = 0;
		}
	}

	public void ToggleLights()
	{
		if (!lightObject.gameObject.activeSelf)
		{
			lightObject.gameObject.SetActive(true);
			lightObject.doScale = false;
		}
		else if (lightObject.gameObject.activeSelf && !lightObject.doScale && Singleton<Line>.Exists)
		{
			lightObject.doScale = true;
		}
		else
		{
			lightObject.gameObject.SetActive(false);
		}
	}
}
