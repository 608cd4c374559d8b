/*
 * Forwards model loads and the loading flag to its AnimalController, so callers need only the
 * loader component.
 */
using UnityEngine;

public class AnimalLoader : MonoBehaviour {
	public AnimalController controller;

	public void Load(int iid, int step) {
		controller.LoadAnimal(iid, step);
	}

	public bool IsLoading {
		get {
			return controller.IsLoading;
		}
	}
}
