/*
 * Shows and hides the tutorial panel in response to events. After the panel has been hidden once,
 * the plain show event is ignored for the rest of this object's life. The timed show still
 * displays the panel and hides it again after one second.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngameUiController : MonoBehaviour {
	public GameObject tutorialPanel;
	bool wasHiddenAlready = false;
	void Start () {
		EventController.StartListening (Events.SHOW_TUTORIAL_PANEL, OnShowTutorialPanel);
		EventController.StartListening (Events.SHOW_TUTORIAL_PANEL_FOR_SECOND, OnShowTutorialPanelForSecond);
		EventController.StartListening (Events.HIDE_TUTORIAL_PANEL, OnHideTutorialPanel);
	}
	void OnDestroy () {
		EventController.StopListening (Events.SHOW_TUTORIAL_PANEL, OnShowTutorialPanel);
		EventController.StopListening (Events.SHOW_TUTORIAL_PANEL_FOR_SECOND, OnShowTutorialPanelForSecond);
		EventController.StopListening (Events.HIDE_TUTORIAL_PANEL, OnHideTutorialPanel);
	}

	void Update () {
		
	}
	void OnShowTutorialPanel() {
		if (wasHiddenAlready) {
			return;
		}
		tutorialPanel.SetActive(true);
	}
	void OnHideTutorialPanel() {
		wasHiddenAlready = true;
		tutorialPanel.SetActive(false);
	}
	void OnShowTutorialPanelForSecond() {
		tutorialPanel.SetActive(true);
		// Invoke calls the hide handler by name, and that handler also sets the hidden flag.
		this.Invoke("OnHideTutorialPanel",1);
	}
}
