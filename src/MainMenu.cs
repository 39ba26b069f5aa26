/*
 * Publishes the last-awakened menu as Instance and lets callers relabel its two buttons and
 * replace their click handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class MainMenu : MonoBehaviour {

    public static MainMenu Instance;
    public DOTweenAnimation doTween;

    public Button buttonA;
    public Button buttonB;

    void Awake() {
        Instance = this;
    }

    public void SetButtons(string nameA, UnityAction onClickA, string nameB, UnityAction onClickB) {
        buttonA.GetComponentInChildren<Text>(true).text = nameA;
        // Clearing first makes repeated calls replace handlers rather than stack them.
        buttonA.onClick.RemoveAllListeners();
        buttonA.onClick.AddListener(onClickA);

        buttonB.GetComponentInChildren<Text>(true).text = nameB;
        buttonB.onClick.RemoveAllListeners();
        buttonB.onClick.AddListener(onClickB);
    }

}
