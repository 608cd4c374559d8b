/*
 * Drives one animal model on a village plot. It loads the model for an item id and growth step,
 * then runs a hand-stepped state machine that idles, wanders near its plot and walks back to it.
 * FixedUpdate advances the IEnumerator in currentRoutine by one step per physics tick, and each
 * state hands off by assigning the next routine to that field. Walking runs separately as the
 * Unity coroutine JustMove_, which requests an A* path and waits for the follower to stop. The
 * return-wait state raises waitState and returnWait_, which hold back model swaps until it ends.
 */
using UnityEngine;
using System.Collections;

public class AnimalController : MonoBehaviour {
	public AIFollow AStarMoveState;
	public Seeker AStarSeeker;

	public GameObject rootObject;
	/// <summary>
	/// Home plot set by SetPosition. The wander distance check and every walk-back state read it,
	/// so SetPosition must run before them.
	/// </summary>
	private PlaceableObject owner_po;
	private Animation animation;
	GameObject animal;

	private bool moveFlag;

	/// <summary>
	/// State routine stepped by FixedUpdate; null means no state runs. A state replaces it from
	/// inside itself, so the next state starts on the following fixed step.
	/// </summary>
	IEnumerator currentRoutine;

	private bool waitState;

	/// <summary>
	/// Id and step of the last model loaded, which LoadAnimal compares against to skip reloading
	/// the same model.
	/// </summary>
	int current_iid;
	int current_step;

	private bool returnWait_;
	private bool isLoading_;

	public bool IsMoving {
		get {
			return moveFlag;
		}
	}

	void Awake() {
		moveFlag = false;
		currentRoutine = null;
		current_iid = 0;
		current_step = 0;
	}

	public bool IsReturnWating {
		get {
			return returnWait_;
		}
	}

	public bool IsLoading {
		get {
			return isLoading_;
		}
	}

	/// <summary>
	/// Starts an asynchronous model swap; callers poll IsLoading to learn when it has finished.
	/// </summary>
	public void LoadAnimal(int iid, int step) {
		if (current_iid == iid && current_step == step) {
			return;
		}
		StartCoroutine_Auto(Wait_LoadAnimal(iid, step));
	}

	IEnumerator Wait_LoadAnimal(int iid, int step) {
		isLoading_ = true;
		while (waitState) {
			yield return 0;
		}
		Destroy(animal);
		
		// For iid 1203 and step 2 this builds animals/1203_2. The leading empty string makes +
		// concatenate text instead of adding ints.
		string resourceName = string.Empty + iid + "_" + step;
		string loadPath = "Village/PlaceableDisplays/animals/" + resourceName;
		Object obj = ResourcesBundle.Load(loadPath, typeof(GameObject));
		if(obj == null)
		{
			if(VillageObjectManager.instance.IsMyVillage)
			{
				ConfirmController mc = GlobalMessegeHandler.instance.OpenCriticalMsg(0);
				mc.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(44) + "\n(Err.[0000] Id.[Resources])");
				GalrarexHub.DeviceStopIndicator();
			}
			Debug.LogError("[AnimalController] Null Obj");
			yield break;
		}
		// Parented under this object with a local reset, so the model follows the controller as it
		// moves.
		animal = (GameObject)Instantiate(obj);
		animal.transform.parent = gameObject.transform;
		animal.transform.localPosition = Vector3.zero;
		animal.transform.localRotation = Quaternion.identity;
		animal.transform.localScale = Vector3.one;

		// animation
		animation = animal.GetComponentInChildren<Animation>();
		animation.wrapMode = WrapMode.Loop;
		// Recorded only after a successful load, so a failed load is tried again on the next call
		// with the same values.
		current_iid = iid;
		current_step = step;
		isLoading_ = false;
	}
	
	public void SetPosition(PlaceableObject po) {
		rootObject.transform.position = po.gameObject.transform.position + new Vector3(0.2f, 0.0f, -0.2f);
		owner_po = po;
	}

	/// <summary>
	/// Bundles point and plot so both travel as the single argument that the string-named
	/// StartCoroutine accepts.
	/// </summary>
	struct JustMoveTarget {
		public Vector3 targetPos;
		public PlaceableObject targetObject;
	}

	public void DoMove(PlaceableObject po) {
		Vector3 outVector = po.transform.position + new Vector3(0.2f, 0.0f, -0.2f);
		JustMoveTarget _jt = new JustMoveTarget();
		_jt.targetObject = po;
		_jt.targetPos = outVector;
		// Started by name so this StopCoroutine can cancel an earlier move before the new one
		// begins.
		StopCoroutine("JustMove_");
		StartCoroutine("JustMove_", _jt);
	}

	public void DoMove(Vector3 targetPos) {
		JustMoveTarget _jt = new JustMoveTarget();
		_jt.targetObject = null;
		_jt.targetPos = targetPos;
		StopCoroutine("JustMove_");
		StartCoroutine("JustMove_", _jt);
	}

	IEnumerator JustMove_(JustMoveTarget jt) {
		moveFlag = true;

		Vector3 tagPosition = jt.targetPos;

		// Snaps the target onto the ground with a ray from 100 units above that tests only layer
		// 18 (mask 1<<18 = 262144); on a miss the raw point is kept.
		Vector3 ray_top = tagPosition + new Vector3(0, 100f, 0);
		Ray ray = new Ray(ray_top, Vector3.down);
		int mask = (int) Mathf.Pow(2, 18);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 15000f, mask)) {
			tagPosition = hit.point;
		}

		AStarMoveState.SetTargetPoint(tagPosition);
		AStarSeeker.StartPath(gameObject.transform.position + new Vector3(0.0f, 0.1f, 0.0f), tagPosition);

		while (AStarMoveState.IsMoving) {
			yield return 0;
		}

		moveFlag = false;
	}

	/// <summary>
	/// Each Set* method detaches rootObject so it moves in world space, then replaces the running
	/// state; the old routine is dropped.
	/// </summary>
	public void SetWander() {
		rootObject.transform.parent = null;
		currentRoutine = STATE_idle();
	}

	public void SetFeeding() {
		rootObject.transform.parent = null;
		currentRoutine = STATE_feeding();
	}

	public void SetGrooming() {
		rootObject.transform.parent = null;
		currentRoutine = STATE_grooming();
	}

	public void SetReturnWait() {
		rootObject.transform.parent = null;
		currentRoutine = STATE_returnwait();
	}

	/// <summary>
	/// Yielded values are ignored here, so yield return 0 means one fixed step, and state timers
	/// use real time.
	/// </summary>
	void FixedUpdate() {
		if (currentRoutine == null) return;

		currentRoutine.MoveNext();
	}

	IEnumerator STATE_idlewait() {
		waitState = true;

		AStarMoveState.CancelMove();
		float startTime = Time.realtimeSinceStartup;
		float lastingTime = Random.Range(3f, 9f);
		int r = Random.Range(0, 2);
		// Stop
		if (r == 0) {
			animation.Play("stand");
		}
		else {
			animation.Play("eat");
		}

		currentRoutine = null;
		waitState = false;
		yield return 0;
	}

	/// <summary>
	/// Random.Range(0, 2) returns 0 or 1, picking stand or eat, held for 3 to 9 real seconds before
	/// wandering.
	/// </summary>
	IEnumerator STATE_idle() {
		AStarMoveState.CancelMove();
		float startTime = Time.realtimeSinceStartup;
		float lastingTime = Random.Range(3f, 9f);
		int r = Random.Range(0, 2);
		// Stop
		if (r == 0) {
			animation.Play("stand");
		}
		else {
			animation.Play("eat");
		}

		while (Time.realtimeSinceStartup - startTime < lastingTime) {
			yield return 0;
		}
		currentRoutine = STATE_Wandering();
	}

	IEnumerator STATE_Wandering() {
		float startTime = Time.realtimeSinceStartup;

		// Animation Move
		animation.Play("move");
		Vector3 targetPos = Vector3.zero;
		while (!FindRandomTarget(ref targetPos)) {
			yield return 0;
		}
		DoMove(targetPos);

		while ((Time.realtimeSinceStartup - startTime < 3f) && AStarMoveState.IsMoving) {
			yield return 0;
		}
		// Keeps the animal near home: a gap of 1.3 units sends it back through the grooming walk.
		Vector3 len = owner_po.transform.position - gameObject.transform.position; 
		if (len.magnitude > 1.0f) {
			currentRoutine = STATE_grooming();
			yield break;
		}

		// Random.Range(1, 5) gives 1 to 4, so one roll in four leads to idling.
		int r = Random.Range(1, 5);
		if (r == 1) {
			// Stop
			currentRoutine = STATE_idle();
		}
		else {
			currentRoutine = STATE_Wandering();
		}
	}

	/// <summary>
	/// Runs to the plot at speed 0.6 with the move clip at triple speed, for at most 3 seconds. It
	/// then plays happy for 1 second and goes idle.
	/// </summary>
	IEnumerator STATE_grooming() {
		float startTime = Time.realtimeSinceStartup;

		// Animation Move
		AStarMoveState.speed = 0.6f;
		animation["move"].speed = 3.0f;
		animation.Play("move", PlayMode.StopSameLayer);
		DoMove(owner_po);

		while ((Time.realtimeSinceStartup - startTime < 3f) && AStarMoveState.IsMoving) {
			yield return 0;
		}

		// The slow speeds stay in effect, so later wandering walks at 0.2.
		AStarMoveState.speed = 0.2f;
		animation["move"].speed = 1.0f;
		animation.Play("happy");

		startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < 1f) {
			yield return 0;
		}
		currentRoutine = STATE_idle();
	}

	IEnumerator STATE_feeding() {
		float startTime = Time.realtimeSinceStartup;

		// Animation Move
		AStarMoveState.speed = 0.6f;
		animation["move"].speed = 3.0f;
		animation.Play("move", PlayMode.StopSameLayer);
		DoMove(owner_po);

		while ((Time.realtimeSinceStartup - startTime < 3f) && AStarMoveState.IsMoving) {
			yield return 0;
		}

		AStarMoveState.speed = 0.2f;
		animation["move"].speed = 1.0f;
		animation.Play("happy");

		startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < 1f) {
			yield return 0;
		}
		currentRoutine = STATE_idle();
	}

	IEnumerator STATE_return() {
		float startTime = Time.realtimeSinceStartup;

		// Animation Move
		AStarMoveState.speed = 0.6f;
		animation["move"].speed = 3.0f;
		animation.Play("move", PlayMode.StopSameLayer);
		DoMove(owner_po);

		while ((Time.realtimeSinceStartup - startTime < 3f) && AStarMoveState.IsMoving) {
			yield return 0;
		}

		AStarMoveState.speed = 0.2f;
		animation["move"].speed = 1.0f;
		animation.Play("happy");
		
		startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < 1f) {
			yield return 0;
		}
		currentRoutine = STATE_idle();
	}

	IEnumerator STATE_returnwait() {
		returnWait_ = true;
		waitState = true;
		float startTime = Time.realtimeSinceStartup;

		// Animation Move
		AStarMoveState.speed = 0.6f;
		animation["move"].speed = 3.0f;
		animation.Play("move", PlayMode.StopSameLayer);
		DoMove(owner_po);

		while ((Time.realtimeSinceStartup - startTime < 3f) && AStarMoveState.IsMoving) {
			yield return 0;
		}

		AStarMoveState.speed = 0.2f;
		animation["move"].speed = 1.0f;
		animation.Play("happy");
		
		startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < 1f) {
			yield return 0;
		}
		waitState = false;
		returnWait_ = false;
		currentRoutine = STATE_idle();
	}

	/// <summary>
	/// Probes a point within 2 units in x and z. The ray tests layers 18 and 10 (mask 262144 + 1024
	/// = 263168) and accepts only a first hit on layer 18. Any rejected probe returns false and a
	/// zero vector.
	/// </summary>
	bool FindRandomTarget(ref Vector3 targetPos) {
		float x = Random.Range(-2f, 2f);
		float z = Random.Range(-2f, 2f);
		Vector3 ray_top = gameObject.transform.position + new Vector3(x, 100f, z);
		Ray ray = new Ray(ray_top, Vector3.down);
		RaycastHit hit;
		int mask = (int)Mathf.Pow(2, 18) + (int)Mathf.Pow(2, 10);
		if (Physics.Raycast(ray, out hit, 15000f, mask)) {
			if (hit.collider.gameObject.layer == 18) {
				targetPos = hit.point;
				return true;
			}
			else {
				targetPos = Vector3.zero;
				return false;
			}
		}
		targetPos = Vector3.zero;
		return false;
	}
}
