/*
 * Confirmation popup that tags its yes, login and cancel buttons with a bid and shows fixed title
 * and message strings from the language pack; SetPopupMsg can swap the message afterwards.
 */
using UnityEngine;

public class RegisteHubConfirmController : ConfirmControllerBase
{
    public UIButton yesBtn;
    public UIButton loginBtn;
    public UIButton cancleBtn;
    public SpriteText title_;
    public SpriteText msg_;

    int bid_;
    public int Bid
    {
        get { return bid_; }
    }

    public void SetBid(int bid)
    {
        bid_ = bid;
        Refresh(bid);
    }

    /// <summary>
    /// Adds rather than replaces, so each call stacks another handler on the button; the same holds
    /// for the login and cancel setters.
    /// </summary>
    public void SetDelegate_yes(EZValueChangedDelegate del)
    {
        if (yesBtn != null)
        {
            yesBtn.AddValueChangedDelegate(del);
        }
    }

    public void SetDelegate_login(EZValueChangedDelegate del)
    {
        if (loginBtn != null)
        {
            loginBtn.AddValueChangedDelegate(del);
        }
    }

    public void SetDelegate_no(EZValueChangedDelegate del)
    {
        if (cancleBtn != null)
        {
            cancleBtn.AddValueChangedDelegate(del);
        }
    }

    void Refresh(int bid)
    {
        if(yesBtn != null)
        {
            // Each button carries the bid in Data so a shared handler can read it back.
            yesBtn.Data = bid;
        }

        if (loginBtn != null)
        {
            loginBtn.Data = bid;
        }

        if (cancleBtn != null)
        {
            cancleBtn.Data = bid;
        }

        if (title_ != null)
        {
            title_.Text = LanguagePack.Lang.MsgString(40);
        }
        if (msg_ != null)
        {
            msg_.Text = LanguagePack.Lang.MsgString(46);
        }
    }

    /// <summary>
    /// Overrides the entry-46 text set by SetBid; a later SetBid restores it.
    /// </summary>
    public void SetPopupMsg(int msgNo)
    {
        if (msg_ != null)
        {
            Debug.Log("!!!! Popup Text : " + LanguagePack.Lang.MsgString(msgNo));
            msg_.Text = LanguagePack.Lang.MsgString(msgNo);
        }
    }
}
