/*
 * Returns the development ID in debug builds and the production ID otherwise.
 */
using UnityEngine;

[System.Serializable]
struct LeaderboardID {
	public string production;
	public string development;
	
	public string ID {
		get {
			return Debug.isDebugBuild ? development : production;
		}
	}
}
