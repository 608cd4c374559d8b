/*
 * Shows an animal on a plot and picks its model from the plot's task state. Each refresh
 * dispatches on taskStateProcessor.state_ and sets which named display parts are shown. For living
 * states it starts SetAnimal_, which loads the model through this plot's AnimalLoader, waits for
 * the load, and sets the animal wandering.
 */
using UnityEngine;
using System.Collections;

public class AnimalDisplay : PlaceableDisplay {

	public PlaceableObject placeableObject;
	public TaskStateProcessor taskStateProcessor;
	private GameObject animal;
	private AnimalController animalController;
	private AnimalLoader animalLoader;

	public override void Initialize(GeneralItem item) {
		// Registers the two display parts that the state handlers toggle, and creates this plot's
		// own loader instance.
		base.Initialize(item);
		
		totalset.Add("_");
		totalset.Add("Shared/animal_bob");

		animalLoader = PlaceableObjectFactory.instance.GetAnimalLoader();
		placeableObject.MakeTouchCollider(placeableObject.gameObject);
	}

	#region 화면 갱신
	public override void OnRefreshState(bool remake) {
		if (remake) ClearAllInstances();

		// Removable and Rot add no parts and load no model.
		if (taskStateProcessor.state_ == TaskHelper.State.Fruition) {
			OnState_Fruition_();
		} else if (taskStateProcessor.state_ == TaskHelper.State.Growing) {
			OnState_Growing_();
		} else if (taskStateProcessor.state_ == TaskHelper.State.Harvesting) {
			OnState_Harvesting_();
		} else if (taskStateProcessor.state_ == TaskHelper.State.Ready) {
			OnState_Ready_();
		} else if (taskStateProcessor.state_ == TaskHelper.State.Removable) {
		} else if (taskStateProcessor.state_ == TaskHelper.State.Rot) {
			OnState_Rot_();
		}
	}

	private void SetAnimal() {
		SetAnimal(taskStateProcessor.GrowCount);
	}

	private void SetAnimal(int step) {
		StartCoroutine_Auto(SetAnimal_(step));
	}

	IEnumerator SetAnimal_(int step) {
		bool firstTime = (animal == null);

		// Maps the last three growth counts to models 1 to 3. With MaxGrowCount 5, GrowCount 4
		// gives 4 - 2 = 2, and counts of 3 or less give 1.
		step = Mathf.Min(3, Mathf.Max(1, taskStateProcessor.GrowCount - (taskStateProcessor.MaxGrowCount - 3)));
		// Lets a running return walk finish before the model is swapped.
		if (animalController != null) {
			while (animalController.IsReturnWating) {
				yield return 0;
			}
		}
		animalLoader.Load(placeableObject.Item.iid, step);
		while (animalLoader.IsLoading) {
			yield return 0;
		}
		animal = animalLoader.gameObject;
		animalController = animalLoader.controller;
		// Only the first load places the animal beside the plot; later reloads keep its current
		// spot.
		if (firstTime) animalController.SetPosition(placeableObject);
		animalController.SetWander();
	}
	#endregion

	#region state 셋팅

	public override void OnState_None() {
		AddShow("_");
		AddShow("Shared/animal_bob");
		ShowRefresh();
	}
	#endregion
	public void OnState_Growing_() {
		SetAnimal();
		AddShow("_");
		AddShow("Shared/animal_bob");
		ShowRefresh();
	}

	/// <summary>
	/// Ready and Fruition show only the base part, without the bob part.
	/// </summary>
	public void OnState_Ready_() {
		SetAnimal();
		AddShow("_");
		ShowRefresh();
	}

	public void OnState_Harvesting_() {
		SetAnimal(3);
		AddShow("_");
		AddShow("Shared/animal_bob");
		ShowRefresh();
	}

	public void OnState_Fruition_() {
		SetAnimal(3);
		AddShow("_");
		ShowRefresh();
	}

	public void OnState_Rot_() {
	}

	void OnDestroy() {
		if (animal != null) {
			Destroy(animal);
		}
	}

	public void StartReturnWait() {
		animalController.SetReturnWait();
	}

	public void StartWander() {
		animalController.SetWander();
	}
}
