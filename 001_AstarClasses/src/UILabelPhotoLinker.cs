/*
 * Keeps an account title for this item linker. SetItem_ destroys any earlier label object, then
 * stores the given title unless it is null.
 */
using UnityEngine;

public class UILabelPhotoLinker : ItemLinkerBase
{
    GameObject createdLabel;
    public float scale = 1f;

	public CommunityManager.account_title acc
	{
		get{ return acc_ ; }
	}
	private CommunityManager.account_title acc_ ;

	private void SetItem_( CommunityManager.account_title acc )
    {
        if (createdLabel != null)
        {
            GameObject.DestroyImmediate(createdLabel);
        }
        createdLabel = null;
        if (acc == null)
            return;

        acc_ = acc ;

    }
}
