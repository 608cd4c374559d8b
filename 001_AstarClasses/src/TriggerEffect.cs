/*
 * Spawns the effect prefab as a child of this object, first reattaching this object to root when
 * root is set; ClearEffect destroys the children again.
 */
using UnityEngine;

// シンプルに、エフェクトだけを表示するスクリプト
public class TriggerEffect : MonoBehaviour
{
  // このオブジェクトの親オブジェクト。親ツリーに含まれない場合のみ必要。
  public  GameObject root;
  // エフェクトのprefab
  public  GameObject effect;

  void Awake()
  {
  }

  public void Trigger()
  {
    if (root != null)
    {
      // このゲームオブジェクトを親にくっつける
      gameObject.transform.parent = root.transform;
      gameObject.transform.localPosition = Vector3.zero;
      gameObject.transform.localRotation = Quaternion.identity;
      gameObject.transform.localScale = Vector3.one;
    }

    // エフェクトを出力
    GameObject eff = (GameObject)Object.Instantiate(effect);
    eff.transform.parent = gameObject.transform;
    eff.transform.localPosition = Vector3.zero;
    eff.transform.localRotation = Quaternion.identity;
  }

  public void ClearEffect()
  {
    // Destroy is deferred to the end of the frame, so the child count stays stable during this
    // loop and every child is visited.
    for (int i = 0; i < gameObject.transform.GetChildCount(); i++)
    {
      Transform c = gameObject.transform.GetChild(i);
      Destroy(c.gameObject);
    }
  }
}
