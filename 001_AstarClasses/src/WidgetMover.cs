/*
 * Moves the object toward a target each frame, accelerating toward MaxSpeed. TriggerMove restarts
 * the coroutine, and the Vector2 target becomes a Vector3 with z set to 0. The coroutine keeps
 * calling MoveTowards until the next TriggerMove stops it.
 */
using UnityEngine;
using System.Collections;

public class WidgetMover : MonoBehaviour 
{
	public Vector3 direction;
	public float speed = 1000;
	public bool moving = false;


	public float MaxSpeed = 2000;
	public float speedDamping = 1.0f;
	
	public void TriggerMove(Vector2 pos)
	{
		StopCoroutine("Moving_");
		StartCoroutine("Moving_", pos);
	}

	public IEnumerator Moving_(Vector2 pos)
	{
		moving = true;

		while(true)
		{
			yield return 0;
			MoveTowards(pos);
		}
	}
	
	public void MoveTowards(Vector3 position)
	{
		direction = position - transform.position;
				
		if(direction.magnitude < 1f)
		{
			speed = 1000;
			moving = false;
			return;
		}
		
		float displacement = direction.magnitude;
		
		speed = Mathf.Lerp(speed, MaxSpeed, speedDamping * Time.deltaTime);

		Debug.LogWarning("ddd --- " + speed);
		
		direction.Normalize();
		
		// For example, speed 1000, MaxSpeed 2000, damping 1 and a 0.02 s frame give a speed of
		// 1020 and a step of 20.4. The step is clamped so it never passes the target.
		Vector3 deltaPosition = direction * Mathf.Clamp(speed * Time.deltaTime, 0, displacement);
		
		transform.position += deltaPosition;
	}
	
}
