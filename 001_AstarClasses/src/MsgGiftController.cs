/*
 * Binds one GeneralItem to a list row: SetItem caches the row's UIListItemContainer, pushes the
 * item into the main button's Data and into every linker in refreshs, then rescans the container's
 * children. Button handlers are attached or cleared separately through the delegate methods.
 */
using UnityEngine;

public class MsgGiftController : MonoBehaviour
{
    public UIButton mainBtn;
    public UIButton SelectBtn;

    GeneralItem item_;
    public GeneralItem Item
    {
        get { return item_; }
    }

    public ItemLinkerBase[] refreshs;

    UIListItemContainer container_;
    public void SetItem(GeneralItem item)
    {
        // Fetched before Refresh because label linkers receive container_; a direct Refresh call
        // before any SetItem hands them null.
        container_ = gameObject.GetComponent<UIListItemContainer>();

        item_ = item;
        Refresh(item);
        container_.ScanChildren();
    }

    public void ClearAllDelegate()
    {
        if (mainBtn != null)
        {
            mainBtn.SetValueChangedDelegate(null);
        }
    }


    public void SetDelegate_main(EZValueChangedDelegate del)
    {
        if (mainBtn != null)
        {
            mainBtn.SetValueChangedDelegate(del);
        }
    }


    public void Refresh(GeneralItem item)
    {
        if (mainBtn != null)
        {
            mainBtn.Data = item;
        }

        foreach (ItemLinkerBase refreshItem in refreshs)
        {
            // Label linkers also get the row container; all other linkers get only the item.
            UILabelItemLinker labelItem = (UILabelItemLinker)refreshItem.GetComponent("UILabelItemLinker");
            if (labelItem != null)
            {
                refreshItem.SetItem(item, container_);
            }
            else
            {
                refreshItem.SetItem(item);
            }
        }
    }
}
