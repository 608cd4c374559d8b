/*
 * Exposes the linked AvatarMotion's current motion state as a read-only property.
 */
using UnityEngine;

public class AvatarMotionState : MonoBehaviour
{
    public AvatarMotion avat;
	
    public string MotionState { get {return avat.motionState;} }
}
