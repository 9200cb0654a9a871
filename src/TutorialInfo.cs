using UnityEngine;

/// <summary>
/// A tutorial that TutorialManager shows once, by name. isSeen is the default until a saved value
/// replaces it.
/// </summary>
[System.Serializable]
public class TutorialInfo
{
    public string name;
    public bool isSeen;
    public GameObject prefab;
}
