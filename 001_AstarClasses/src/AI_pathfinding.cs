/*
 * Finds a route by casting a line from a start toward a goal. On a hit, it branches around the
 * four outward-pushed corners of the hit collider's bounds. Each branch is an entry in the shared
 * paths list, moved on by coroutines that each run CalcPath once and schedule the next step, so a
 * search spreads over frames according to delay. activePaths counts unfinished branches; NewPath
 * waits for zero, then hands the shortest complete branch to the AI component. Pending goals ride
 * along as a moveNext queue whose last entry is the next goal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One branch: its visited points in order, whether it reached the goal, and how often it has
/// split. This code only replaces points with new arrays, never writes into them, so branches can
/// share one.
/// </summary>
public class path {
	public bool complete;
	public Vector3[] points;
	public int splits;
	public path() {
		this.complete = false;
		this.points = null;
		this.splits = 0;
	}
	public path(Vector3[] p,int s) {
		this.points = p;
		this.splits = s;
	}
}

public class AI_pathfinding : MonoBehaviour {

	public enum delays {
		None = 0,
		Normal = 1,
		Many = 2,
	}
	public path[] pathsx;
	public bool ToGround;
	List<path> paths = new List<path>();
	public bool split;
	public LayerMask mask;
	
	public float margin = 7;
	public float nearDist = 0.1f;
	
	public int maxPaths = 10;
	public int maxPoints = 30;
	public int maxSplits = 2;
	public float overGround = 2;
	
	/// <summary>
	/// Branches still computing. Each branch start adds one, and each completion or drop subtracts
	/// one.
	/// </summary>
	int activePaths;
	bool oneComplete;
	public bool debug = true;
	public delays delay = delays.Normal;
	public bool ShowOnlyFinnished = true;
	public bool advanced = true;
	
	/// <summary>
	/// Branch cap for the current search. NewPath resets it from maxPaths, and each stuck branch
	/// found before any completion raises it by one.
	/// </summary>
	int maxPathsTMP = 10;
	public LayerMask[] filterLayers;
	
	void OnDrawGizmos() {
		if (debug) {
			if (paths == null) {
				return;
			}
			for (int i = 0; i < paths.Count; i++) {
				if (!paths[i].complete && ShowOnlyFinnished) {
					continue;
				}
				Color c;
				if (i == 0) {
					c = Color.red;
				} else if (i == 1) {
					c = Color.blue;
				} else if (i == 2) {
					c = Color.green;
				} else if (i == 3) {
					c = Color.yellow;
				} else if (i == 4) {
					c = Color.magenta;
				} else {
					c = Color.black;
				}
				if (i == shortest) {
					c = Color.white;
				}
				if (paths[i].points.Length == 1) {
					continue;
				}
				for (int j = 0; j < paths[i].points.Length; j++) {
					Gizmos.DrawSphere(paths[i].points[j], 0.05f);
				}
				for (int j = 1; j < paths[i].points.Length; j++) {
					Debug.DrawLine(paths[i].points[j-1], paths[i].points[j], c);
				}
			}
		}
	}
	
	int shortest;
	public IEnumerator NewPath(Vector3 start,Vector3 end) {
		if (activePaths > 0) {
			yield break;
		}
		activePaths = 0;
		maxPathsTMP = maxPaths;
		oneComplete = false;
		paths.Clear();
		StartPath(start,end);
		yield return 0;
		// Waits a frame at a time until every branch has completed or been dropped.
		while (activePaths > 0) {
			yield return 0;
		}
		yield return 0;
        pathsx = paths.ToArray();
        AI re = (AI)gameObject.GetComponent("AI");
        if (re) {
        	// If no branch completed, CalcShortest falls back to index 0, so the first branch's
        	// partial points are used.
        	re.points = paths[CalcShortest()].points;
        	re.FindPoint(0);
        }
	}
	
	int CalcShortest() {
		// Sums segment lengths of complete branches and keeps the smallest, with ties keeping the
		// earlier index. For example, (0,0,0), (3,0,0), (3,4,0) gives 3 + 4 = 7.
		float distance = Mathf.Infinity;
		int pid = 0;
		for (int i = 0; i < paths.Count; i++) {
			if (!paths[i].complete) {
				continue;
			}
			float d = 0;
			for (int j = 1; j < paths[i].points.Length; j++) {
				d += Vector3.Distance(paths[i].points[j-1], paths[i].points[j]);
			}
			if (d < distance) {
				distance = d;
				pid = i;
			}
		}
		shortest = pid;
		return pid;
	}
	
	void StartPath(Vector3 start,Vector3 end) {
		// With maxPaths 10, a tenth branch is still allowed (9 + 1 is not above 10), but an
		// eleventh is refused.
		if (paths.Count+1 > maxPathsTMP) {
			return;
		}
		activePaths++;
		var p = new path(new Vector3[] {start},0);
		paths.Add(p);
		var id = paths.Count - 1;
		Vector3[] mN = new Vector3[0];
		CalcPath(start,end,id,mN);
	}
	
	IEnumerator StartPath(Vector3 start,Vector3 end,path addFrom,Vector3[] moveNext) {
		if (paths.Count+1 > maxPathsTMP) {
			yield break;
		}
		activePaths++;
		var p = new path(addFrom.points,addFrom.splits);
		paths.Add(p);
		var id = paths.Count - 1;
		if (delay == delays.Normal || delay == delays.Many) {
			yield return  0;
		}
		CalcPath(start,end,id,moveNext);
	}
	
	/// <summary>
	/// The new branch aims at end with the queue as given, and start is appended to the copied
	/// points.
	/// </summary>
	IEnumerator StartPathAdd(Vector3 start,Vector3 end,path addFrom,Vector3[] moveNext) {
		// StartCoroutine runs this body at once up to the first yield. So the cap check, the count
		// increase and the list entry all happen during the caller's loop, and id is fixed before
		// any wait.
		if (paths.Count+1 > maxPathsTMP) {
			yield break;
		}
		activePaths++;
		var p = new path(addFrom.points,addFrom.splits);
		var l = new ArrayList(p.points);
		l.Add(start);
		p.points = (Vector3[])l.ToArray(typeof(Vector3));
		paths.Add(p);
		var id = paths.Count - 1;
		if (delay == delays.Normal || delay == delays.Many) {
			yield return 0;
		}
		CalcPath(start,end,id,moveNext);
	}

	IEnumerator ContinuePath(Vector3 start,Vector3 end,int id,Vector3[] moveNext) {
		if (delay == delays.Normal || delay == delays.Many) {
			yield return 0;
		}
		CalcPath(start,end,id,moveNext);
	}
	
	/// <summary>
	/// Waits no frame for None, one for Normal and two for Many. With None, each CalcPath runs
	/// inside the previous one's StartCoroutine call, so a whole search completes in one call.
	/// </summary>
	IEnumerator ContinuePathAdd(Vector3 start,Vector3 end,int id,Vector3[] moveNext) {
		if (delay == delays.Normal || delay == delays.Many) {
			yield return 0;
		}
		if (delay == delays.Many) {
			yield return 0;
		}
		// Appends the step's start, so points record every corner or goal the branch moves to.
		ArrayList l = new ArrayList(paths[id].points);
		l.Add(start);
		paths[id].points = (Vector3[])l.ToArray(typeof(Vector3));
		CalcPath(start,end,id,moveNext);
	}

	void CalcPath(Vector3 start,Vector3 end,int id,Vector3[] moveNext) {
		// A branch longer than maxPoints is dropped without completing, e.g. at 31 points when
		// maxPoints is 30. A value of 0 or less disables the limit.
		if (maxPoints > 0 && paths[id].points.Length > maxPoints) {
			Debug.Log("Max Points Reached   Path " + id + "  Point " + paths[id].points.Length + "  ActivePaths " + (activePaths-1));
			activePaths--;
			return;
		}
		if (paths[id].points.Length > 2) {
			int n = paths[id].points.Length;
			// Three identical trailing points mean the branch keeps landing on one spot. It is
			// sent on from its second-to-last point with the same goal and queue.
			if (paths[id].points[n-1] == paths[id].points[n-2] && paths[id].points[n-2] == paths[id].points[n-3]) {
				if (!oneComplete) {
					maxPathsTMP++;
				}
				Debug.LogError("Dead End : Turning back");
				StartCoroutine(ContinuePathAdd(paths[id].points[paths[id].points.Length-2],end,id,moveNext));
				Debug.LogError("Stuck in loop");
				return;
			}
		}
		if (debug) {
			Debug.DrawLine(start,end,Color.blue);
			if (moveNext.Length > 0) {
				Debug.DrawLine(start,moveNext[0],Color.magenta);
			}
		}
		if (advanced) {
			if (moveNext.Length == 0) {
				// Compared squared, so nearDist 0.1 means under 0.01. This check runs only with an
				// empty queue, because otherwise end is just an intermediate goal.
				if ((start - end).sqrMagnitude < nearDist*nearDist) {
					Debug.LogWarning("Near End");
					ArrayList l = new ArrayList(paths[id].points);
					l.Add(end);
					paths[id].points = (Vector3[])l.ToArray(typeof(Vector3));
					paths[id].complete = true;
					activePaths--;
					oneComplete = true;
					Debug.Log("Path Complete, Active paths " + activePaths);
					return;
				}
			}
		}
		int e = 0;
		// moveNext[0] is the final destination, and later entries are goals due sooner. If the
		// destination is visible, the branch completes. Otherwise the first visible entry e
		// becomes the start, moveNext[e-1] the goal, and earlier entries the queue. For example,
		// [E, C1, C2] with C1 visible gives start C1, goal E and an empty queue.
		while (advanced && e < moveNext.Length) {	
			if (!Physics.Linecast(start,moveNext[e],mask)) {
				if (e == 0) {
					Debug.LogWarning("Found End");
					ArrayList l = new ArrayList(paths[id].points);
					l.Add(moveNext[e]);
					paths[id].points = (Vector3[])l.ToArray(typeof(Vector3));
					paths[id].complete = true;
					activePaths--;
					oneComplete = true;
					Debug.Log("Path Complete, Active paths " + activePaths);
					return;
				}
				Debug.LogWarning("Found Next");
				var mN = new ArrayList();
				for (int k = 0; k < e-1; k++) {
					mN.Add(moveNext[k]);
				}
				var er = moveNext[e-1];
				var mNP = (Vector3[])mN.ToArray(typeof(Vector3));
				StartCoroutine(ContinuePathAdd(moveNext[e],er,id,mNP));
				return;
			}
			e++;
		}
		RaycastHit hit = new RaycastHit();
		if (Physics.Linecast(start,end,out hit,mask)) {
			var l = new ArrayList(CalcPoints(hit.collider.bounds));
			var outside = new List<Vector3>();
			var inside = new List<Vector3>();
			RaycastHit hitt = new RaycastHit();// find visible and non-visible points
			for (int i = 0; i < l.Count; i++) {
				if (!Physics.Linecast(start,(Vector3)l[i],out hitt,mask)) {
					outside.Add((Vector3)l[i]);
				} else {
					inside.Add((Vector3)l[i]);
				}
			} 
			List<Vector3> outside2 = new List<Vector3>();
			// Drops corners this branch already visited (exact equality), so it does not walk back
			// to them.
			for (int i = 0; i < outside.Count; i++) {
				bool found = false;
				for (int j = 0; j < paths[id].points.Length; j++) {
					if (outside[i] == paths[id].points[j]) {
						found = true;
						break;
					}
				}
				if (!found) {
					outside2.Add(outside[i]);
				}
			}
			outside = outside2;
			ArrayList outside3 = new ArrayList();
			// Blocked corners count only when nothing is visible or split is on. They are kept
			// only if the ray to them misses the hit collider itself.
			if (outside.Count == 0 || split) {
				for (int i = 0; i < inside.Count; i++) {// keep points not occluded by the hit collider
					Vector3 dirr = inside[i] - start;
					Ray rray = new Ray(start,dirr);
					if (!ColliderRaycast(hit.collider,rray,dirr.magnitude)) {
						outside3.Add(inside[i]);
					}
				}
			}
			List<Vector3> outside4 = new List<Vector3>();
			for (int i = 0; i < outside3.Count; i++) {
				bool found = false;
				for (int j = 0; j < paths[id].points.Length; j++) {
					if ((Vector3)outside3[i] == paths[id].points[j]) {
						found = true;
						break;
					}
				}
				if (!found) {
					outside4.Add((Vector3)outside3[i]);
				}
			}
			outside3 = new ArrayList(outside4.ToArray());
			print (outside.Count + " Visible Points, And " + outside3.Count + " Not visible points    ActivePaths: " + activePaths);
			if (outside.Count == 0 && outside3.Count == 0) {
				Debug.LogError("Dead End : Turning back");
				// A branch that holds only its start point has nowhere to turn back to, so it ends.
				if (paths[id].points.Length < 2) {
					activePaths--;
					return;
				}
				StartCoroutine(ContinuePathAdd(paths[id].points[paths[id].points.Length-2],end,id,moveNext));
				return;
			}
			if (outside.Count == 0) {//subpathfinding time. when outside0, splitting when split true and outsideCount <= maxsplits
				Vector3[] unsorted = (Vector3[])outside3.ToArray(typeof(Vector3));
				Sort(start,unsorted);
				Debug.Log("No Visible Points, executing small-part-pathfinding, In Path: " + id + " Invisible Points " + unsorted.Length + " ActivePaths: " + activePaths);
				// The current goal goes onto the queue's end. Each hidden corner becomes a detour
				// goal, and the old goal resumes once that corner is reached.
				ArrayList ar = new ArrayList();
				ar.AddRange(moveNext);
				ar.Add(end);
				Vector3[] sub = (Vector3[])ar.ToArray(typeof(Vector3));
				// Every hidden corner but the last spawns a new branch. The last one continues
				// this branch.
				for (int i = 0; i < outside3.Count; i++) {
					if (debug) {
						Debug.DrawLine(start,(Vector3)outside3[i],Color.red);
					}
					if (i == outside3.Count - 1) {
						StartCoroutine(ContinuePathAdd(start,(Vector3)outside3[i],id,sub));
						return;
					}
					StartCoroutine(StartPathAdd(start,(Vector3)outside3[i],paths[id],sub));
				}
				return;
			}
			if (split && paths[id].splits < maxSplits && outside.Count > 1) {
				// Raised before spawning, so new branches copy the higher count. With maxSplits 2,
				// a line of descent splits at most twice.
				paths[id].splits++;
				print ("Splitting " + outside.Count);
				for (int i = 0; i < outside.Count; i++) {
					Debug.DrawLine(start,outside[i],Color.magenta);
					if (i == outside.Count - 1) {
						StartCoroutine(ContinuePathAdd(outside[i],end,id,moveNext));
						return;
					}
					StartCoroutine(StartPathAdd(outside[i],end,paths[id],moveNext));
				}
				return;
			}
			float closestdist = Mathf.Infinity;
			Vector3 closestPoint = Vector3.zero;
			// closestPoint
			for (int i = 0; i < outside.Count; i++) {
				if (advanced && !Physics.Linecast(outside[i],end,mask)) {
					Debug.DrawLine(start,outside[i],Color.cyan);
					Debug.DrawLine(outside[i],end,Color.yellow);
					closestPoint = outside[i];
					break;
				}
				if (debug) {
					Debug.DrawLine(start,outside[i],Color.cyan);
				}
				var dist = (end-outside[i]).sqrMagnitude;
				if (dist < closestdist) {
					closestdist = dist;
					closestPoint = outside[i];
				}
			}
			// When end lies within the hit bounds and a goal is queued, end is given up and the
			// branch heads for the next queued goal.
			if (hit.collider.bounds.Contains(end) && moveNext.Length > 0) {
				Debug.LogError("Inside Bounds");
				var m = new ArrayList(moveNext);
				var n = (Vector3)m[m.Count-1];
				m.RemoveAt(m.Count-1);
				var mm = (Vector3[])m.ToArray(typeof(Vector3));
				StartCoroutine(ContinuePathAdd(closestPoint,n,id,mm));
				return;
			}
			StartCoroutine(ContinuePathAdd(closestPoint,end,id,moveNext));
			return;
		}
		// Clear line with goals queued: end is reached, so it becomes the next start and the last
		// queued goal becomes the goal.
		if (moveNext.Length > 0) {
			var m = new ArrayList(moveNext);
			var n = (Vector3)m[m.Count-1];
			m.RemoveAt(m.Count-1);
			var mm = (Vector3[])m.ToArray(typeof(Vector3));
			StartCoroutine(ContinuePathAdd(end,n,id,mm));
			return;
		}
		ArrayList ll = new ArrayList(paths[id].points);
		ll.Add(end);
		paths[id].points = (Vector3[])ll.ToArray(typeof(Vector3));
		paths[id].complete = true;
		activePaths--;
		oneComplete = true;
	}

	/// <summary>
	/// Builds the four corners of the bounds' XZ rectangle at center height, each pushed out along
	/// its diagonal by margin. For extents (2, y, 1) and margin 7, the offset is about (8.26, 0,
	/// 4.13) from the center.
	/// </summary>
	Vector3[] CalcPoints(Bounds b) {
		List<Vector3> r = new List<Vector3>();
		Vector3 x;
		x = Vector3.zero;
		x.x += b.extents.x;
		x.z += b.extents.z;
		x += x.normalized*margin;
		x += b.center;
		r.Add(x);
		
		x = Vector3.zero;
		x.x -= b.extents.x;
		x.z += b.extents.z;
		x += x.normalized*margin;
		x += b.center;
		r.Add(x);
		
		x = Vector3.zero;
		x.x -= b.extents.x;
		x.z -= b.extents.z;
		x += x.normalized*margin;
		x += b.center;
		r.Add(x);
		
		x = Vector3.zero;
		x.x += b.extents.x;
		x.z -= b.extents.z;
		x += x.normalized*margin;
		x += b.center;
		r.Add(x);
		return r.ToArray();
	}
	
	bool ColliderRaycast(Collider coll,Ray ray,float dist) {
		var hits = Physics.RaycastAll(ray,dist);
		for (int i = 0; i < hits.Length; i++) {
			if (hits[i].collider == coll) {
				return true;
			}
		}
		return false;
	}
	
	bool InsideCollider(Vector3 p) {
		var cols = FindObjectsOfType(typeof(BoxCollider));
		for (int i = 0; i < cols.Length; i++) {
			var c = (BoxCollider)cols[i];
			if (c.bounds.Contains(p)) {
				return true;
			}
		} 
		return false;
	}
	
	/// <summary>
	/// Returns a new array with points outside every box collider's bounds first and points inside
	/// after. Each group keeps its input order.
	/// </summary>
	Vector3[] Sort(Vector3 start,Vector3[] p) {
		var list = new ArrayList();
		ArrayList piiip = new ArrayList();
		for (int i = 0; i < p.Length; i++) {
			if (InsideCollider(p[i])) {
				piiip.Add(p[i]);
				continue;
			}
			list.Add(p[i]);
		}
		list.AddRange(piiip);
		return (Vector3[])list.ToArray(typeof(Vector3));
	}
	
	int MakeFilterMask() {
        var mask = 0;
        for (var i = 0;i < filterLayers.Length;++i) {
            mask |= 1 << filterLayers[i].value;
        }
        mask = ~mask;
        return mask;
    }
}
