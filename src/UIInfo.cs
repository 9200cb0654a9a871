/*
 * Creates one instance of a UI prefab on the first Show, under the UIManager's parent and at the
 * prefab's z. After that, Show and Hide only toggle that instance's active state.
 */
using UnityEngine;

[System.Serializable]
public class UIInfo {
    public GameObject prefab;
    public GameObject instance { get; private set; }

    public GameObject Show () {
        if (instance == null) {
            // A newly created instance is already active, so only a reused one needs SetActive.
            instance = GameObject.Instantiate(prefab);
            instance.transform.parent = Singleton<UIManager>.Instance.transform.parent;
            instance.transform.localPosition = new Vector3(0f, 0f, prefab.transform.position.z);
        }
        else {
            instance.SetActive(true);
        }

        return instance;
    }

    public void Hide () {
        if (instance != null) {
            instance.SetActive(false);
        }
    }

    public bool IsShowing () {
        return instance != null && instance.activeSelf;
    }
}
