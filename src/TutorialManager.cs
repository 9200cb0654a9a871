/*
 * Keeps a list of tutorials with seen flags saved in SecurePrefs and instantiates a tutorial's
 * prefab only the first time it is requested. It tracks the shown tutorial until that instance is
 * deactivated. A game reset marks every tutorial unseen again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class TutorialManager : Singleton<TutorialManager> {

	public TutorialInfo[] tutorialList;

	public TutorialInfo currentTutorial { get; private set; }

	void Awake () {
		Singleton<GameManager>.Instance.GameResetEvent += Reset;
		LoadSettings();
	}

	#region Persistence
	public void SaveSettings () {
		for (int i = 0; i < tutorialList.Length; i++) {
			SecurePrefs.SaveBool(string.Format("tut{0}", tutorialList[i].name), tutorialList[i].isSeen);
		}
	}

	public void LoadSettings () {
		for (int i = 0; i < tutorialList.Length; i++) {
			// The current flag is the read default, so a tutorial with no saved key keeps its
			// inspector value. Keys are "tut" plus the name, so duplicate names share a key.
			tutorialList[i].isSeen = SecurePrefs.ReadBool(string.Format("tut{0}", tutorialList[i].name), tutorialList[i].isSeen);
		}
	}
	#endregion

	public bool HasTutorial (string name) {
		return Array.Exists(tutorialList, (TutorialInfo x) => x.name == name);
	}

	public bool IsTutorialSeen (string name) {
		// An unknown name counts as not seen.
		TutorialInfo info = Array.Find(tutorialList, (TutorialInfo x) => x.name == name);
		return info != null && info.isSeen;
	}

	public GameObject ShowTutorialIfNew (string name) {
		TutorialInfo info = Array.Find(tutorialList, (TutorialInfo x) => {
			return x.name == name && !x.isSeen;
		});
		// Returns null when the name is unknown, already seen, or has no prefab. Marking it seen
		// and saving before returning keeps it from showing again, even in later sessions.
		if (info != null && info.prefab != null) {
			info.isSeen = true;
			currentTutorial = info;
			GameObject tutorial = Instantiate(info.prefab);
			SaveSettings();
			StartCoroutine(ClearTut(tutorial));
			return tutorial;
		} else {
			return null;
		}
	}

	IEnumerator ClearTut (GameObject tut) {
		// Polls once per frame until the instance is deactivated.
		while (tut.activeSelf) {
			yield return null;
		}
		currentTutorial = null;
	}

	public void Reset () {
		for (int i = 0; i < tutorialList.Length; i++) {
			tutorialList[i].isSeen = false;
		}
		SaveSettings();
	}
}
