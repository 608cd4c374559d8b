/*
 * Keeps the placeable touch manager told that input is happening whenever a modal UI state is
 * active. Start runs as a coroutine and polls once per frame until six singletons exist.
 * EventBroadCaster is waited for before its RefMainUI because RefMainUI is read through it. It
 * then caches them and raises updateFlag. Until that flag is set, FixedUpdate does nothing, so the
 * cached fields are never read while still null.
 */
using System.Collections;
using UnityEngine;

public class InputKeepAlive : MonoBehaviour
{
	private ConfirmWidgetManager confirmWidgetManager;
	private TutorialSequenceManager tutorialSequenceManager;
	private VillageMainUICallbacks villageMainUICallbacks;
	private EventSequenceManager eventSequenceManager;
	private PlaceableTouchManager placeableTouchManager;
	private bool updateFlag;

	private IEnumerator Start()
	{
		while (ConfirmWidgetManager.instance == null) {
			yield return 0;
		}
		while (TutorialSequenceManager.instance == null) {
			yield return 0;
		}
		while (EventBroadCaster.instance == null) {
			yield return 0;
		}
		while (EventBroadCaster.instance.RefMainUI == null) {
			yield return 0;
		}
		while (EventSequenceManager.instance == null) {
			yield return 0;
		}
		while (PlaceableTouchManager.instance == null) {
			yield return 0;
		}
		confirmWidgetManager = ConfirmWidgetManager.instance;
		tutorialSequenceManager = TutorialSequenceManager.instance;
		villageMainUICallbacks = EventBroadCaster.instance.RefMainUI;
		eventSequenceManager = EventSequenceManager.instance;
		placeableTouchManager = PlaceableTouchManager.instance;
		// Set only after every reference is cached, so FixedUpdate can use the fields without null
		// checks.
		this.updateFlag = true;
		yield break;
	}

	private void FixedUpdate()
	{
		if (!this.updateFlag) {
			return;
		}
		// The four conditions are checked in order. Any one of them (confirm widget showing,
		// tutorial active, main UI has something open, event sequence active) calls InputOccured
		// once per physics step.
		if (confirmWidgetManager.IsShowing) {
			placeableTouchManager.InputOccured();
		} else {
			if (tutorialSequenceManager.IsActive) {
				placeableTouchManager.InputOccured();
			} else {
				if (villageMainUICallbacks.somethingOpened) {
					placeableTouchManager.InputOccured();
				} else {
					if (eventSequenceManager.IsActive) {
						placeableTouchManager.InputOccured();
					}
				}
			}
		}
	}
}
