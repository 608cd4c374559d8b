/*
 * Two-outcome callback: success passes an int target, failure an int error code.
 */
using UnityEngine;

public interface ISelectTargetCallback
{
  void TARGETING_SUCCESS(int target);
  void TARGETING_FAILED(int error);
} 
