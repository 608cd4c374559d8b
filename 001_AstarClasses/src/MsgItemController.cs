/*
 * Fills a message-list row from either a MsgManager.message_box or a request_box. Each Set call
 * caches the row container, looks up the attached item by the box's iid through
 * MarketDataInterface, runs the matching Refresh, then rescans the container. Refresh stores the
 * box in the Data of every assigned button, so handlers set through the SetDelegate methods can
 * read which entry was pressed. It also sets labels and GameObject layers from the entry's state.
 */
using UnityEngine;

public class MsgItemController : MonoBehaviour
{
    public GameObject ItemAccepted;
    public GameObject ItemNewList;
    public UIButton mainBtn;
    public UIButton delBtn;
    public UIButton AcceptBtn;
    public UIButton ReceiveBtn;

    public SpriteText MessageFromName;
    public SpriteText MessageText;
    public SpriteText MessageSendTime;

    UIListItemContainer container_;
    public UILabelItemLinker ItemPos;
    GeneralItem item_;

    public GeneralItem Item
    {
        get { return item_; }
    }


    public void SetMsgItem(MsgManager.message_box box)
    {
        container_ = gameObject.GetComponent<UIListItemContainer>();

        // Looked up before Refresh, which passes item_ on to ItemPos.
        item_ = MarketDataInterface.GetGeneralItem(box.iid);
        Refresh(box);
        container_.ScanChildren();
    }

    public void SetReqItem(MsgManager.request_box box)
    {
        container_ = gameObject.GetComponent<UIListItemContainer>();

        item_ = MarketDataInterface.GetGeneralItem(box.iid);
        Refresh(box);
        container_.ScanChildren();
    }

    public void SetDelegate_main(EZValueChangedDelegate del)
    {
        if (mainBtn != null)
        {
            mainBtn.SetValueChangedDelegate(del);
        }
    }


    public void SetDelegate_del(EZValueChangedDelegate del)
    {
        if (delBtn != null)
        {
            delBtn.SetValueChangedDelegate(del);
        }
    }

    public void SetDelegate_Accept(EZValueChangedDelegate del)
    {
        if (AcceptBtn != null)
        {
            AcceptBtn.SetValueChangedDelegate(del);
        }

    }
    public void SetDelegate_Recive(EZValueChangedDelegate del)
    {
        if (ReceiveBtn != null)
        {
            ReceiveBtn.SetValueChangedDelegate(del);
        }
    }
    /// <summary>
    /// Puts the accepted marker on layer 8; Refresh only ever moves it to layer 0.
    /// </summary>
    public void AcceptItem_NewImage()
    {
        if (ItemAccepted != null)
        {
            ItemAccepted.layer = 8;
        }
    }
    public void Del_NewImage()
    {
        if (ItemNewList != null)
        {
            ItemNewList.layer = 0;
        }
    }




    void Refresh(MsgManager.message_box box)
    {
        if (mainBtn != null)
        {
            mainBtn.Data = box;
        }
        if (delBtn != null)
        {
            delBtn.Data = box;
        }
        if (AcceptBtn != null)
        {
            AcceptBtn.Data = box;
        }
        if (ReceiveBtn != null)
        {
            ReceiveBtn.Data = box;
        }

        if (ItemPos != null)
        {
            ItemPos.SetItem(item_, container_);
            // Layer 8 when the message carries an item id, layer 0 when iid is 0.
            ItemPos.gameObject.layer = (box.iid != 0 ? 8 : 0);
        }


        if (MessageFromName != null)
        {
            MessageFromName.Text = box.snname;
        }
        if (MessageText != null)
        {
            // The shown text comes from language-pack entries 57, 58 or 59 for type 1, 2 or 3;
            // box.msg itself is never displayed, and a null msg or any other type leaves the label
            // as it was.
            if (box.msg != null)
            {
                if (box.type == 1)
                {
                    MessageText.Text = LanguagePack.Lang.MsgString(57);
                }
                else if (box.type == 2)
                {
                    MessageText.Text = LanguagePack.Lang.MsgString(58);
                }
                else if (box.type == 3)
                {
                    MessageText.Text = LanguagePack.Lang.MsgString(59);
                }
            }

        }
        if (MessageSendTime != null)
        {
            MessageSendTime.Text = "" + box.date;
        }

        if (ItemAccepted != null)
        {
            // Only an unreceived message (rcv 0) changes the marker; otherwise its current layer
            // is kept.
            if (box.rcv == 0)
            {
                ItemAccepted.layer = 0;
            }
        }
        if (ItemNewList != null)
        {
            // A read message drops the new-marker to layer 0; an unread one keeps its current
            // layer.
            if (box.read != 0)
            {
                ItemNewList.layer = 0;
            }
        }

        if (MessageSendTime != null)
        {
            // Replaces the raw date written above with the value formatted by
            // GalrarexHub.HubGetTimeSince1970.
            MessageSendTime.Text = GalrarexHub.HubGetTimeSince1970(box.date);
        }
    }
    void Refresh(MsgManager.request_box box)
    {
        if (mainBtn != null)
        {
            mainBtn.Data = box;
        }
        if (delBtn != null)
        {
            delBtn.Data = box;
        }
        if (AcceptBtn != null)
        {
            AcceptBtn.Data = box;
        }
        if (ReceiveBtn != null)
        {
            ReceiveBtn.Data = box;
        }

        // Request rows set only the buttons, the item and the sender name; no markers or layers
        // are touched.
        if (ItemPos != null)
        {
            ItemPos.SetItem(item_, container_);
        }


        if (MessageFromName != null)
        {
            MessageFromName.Text = box.name;
        }
    }
}
