/*
 * Drives a monster's animations: it loops an idle that now and then plays a second stand clip, and
 * each hit interrupts that loop for a reaction before idling again. Every third hit plays a larger
 * reaction, or the death clip when toDie is set, and the death clip ends the idle loop.
 */
using UnityEngine;
using System.Collections;

public class MonsterScript : MonoBehaviour {
    GameObject tag;

    public float heightForTag = 0.5f;
    int hitCount = 3;
    int currentHitCount = 0;
    public bool toDie = false;

    #region Data
    public GameObject Tag
    {
        get
        {
            // Created on first access at heightForTag above the monster, so later changes to
            // heightForTag do not move an existing tag.
            if (tag == null)
            {
                tag = new GameObject("HeightTag");
                tag.transform.parent = this.transform;
                Vector3 tagPosition = Vector3.zero;
                tagPosition.y = heightForTag;
                tag.transform.localPosition = tagPosition;
            }
            return tag;
        }
    }
    #endregion

    Animation anim;

    void Start()
    {
        // Needs an Animation component holding all five clips named here.
        anim = this.gameObject.animation;
        anim["stand1"].wrapMode = WrapMode.Loop;
        anim["stand2"].wrapMode = WrapMode.Once;
        anim["hit"].wrapMode = WrapMode.Once;
        anim["die"].wrapMode = WrapMode.Once;
        anim["hitup"].wrapMode = WrapMode.Once;

        StartCoroutine("WaitEventMotion", "stand2");
    }
    public void OnHit()
    {
        StopAllCoroutines();
        currentHitCount++;
        OnHit_();
    }
    void OnHit_()
    {
        Debug.LogError("Current Hit Count : " + this.currentHitCount + "  " + this.hitCount + "  ToDie:" + this.toDie);
        // With hitCount 3, hits one and two play hit, and the third plays hitup and resets the
        // count to 0, so the fourth plays hit again.
        if (currentHitCount == this.hitCount)
        {
            currentHitCount = 0;
            if (this.toDie == true)
            {
                StopAllCoroutines();
                Debug.LogError("Die");
                // Die is played without restarting WaitEventMotion, so no idle follows it.
                anim.Play("die");
                return;
            }
            WaitEvent("hitup");
            return;
        }
        WaitEvent("hit");
    }
    public void OnActionCallback(string name)
    {
        if (name == "hit")
        {
            OnHit();
        }
    }

    void WaitEvent(string name)
    {

        // The coroutine is stopped and started by name, so only one motion coroutine runs at a
        // time.
        StopCoroutine("WaitEventMotion");
        StartCoroutine("WaitEventMotion", name);
    }
    IEnumerator WaitEventMotion(string name)
    {
        anim.Play(name);
        anim.CrossFadeQueued("stand1");
        while (anim.IsPlaying(name))
        {
            yield return 0;
        }
        // Each idle cycle waits a random 1 to 5 seconds, then plays stand2 and queues a return to
        // stand1.
        while (true)
        {
            float rand = Random.Range(1f, 5f);
            yield return new WaitForSeconds(rand);

            anim.CrossFade("stand2");
            anim.CrossFadeQueued("stand1");
            while (anim.IsPlaying("stand2"))
            {
                yield return 0;
            }
        }
    }
}
