/*
 * Asks the game manager to reset all tutorials when the attached UI item is clicked.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUIItem))]
public class ResetTutorialButton : MonoBehaviour {
    void Start() {
        tk2dUIItem button = GetComponent<tk2dUIItem>();
        button.OnClick += button_OnClick;
    }

    void button_OnClick() {
        Singleton<GameManager>.Instance.ResetTutorials();
    }
}
