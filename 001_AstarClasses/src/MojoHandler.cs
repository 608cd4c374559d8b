/*
 * Offers a star price for finishing a timed wait at once. Awake hides the price and button and
 * routes the button's click to OnClick, so nothing shows until Initialize is called. Initialize
 * starts a real-time countdown and stores the handler to call back. Each FixedUpdate recomputes
 * the price and tints it when the account has too few stars. OnClick opens a confirm dialog whose
 * yes either sends "OnInstantGrow" to the handler or opens the star shop.
 */
using UnityEngine;

public class MojoHandler:MonoBehaviour
{
	WidgetHandlerBase handler;
	
	public SpriteText starPrice;
	public UIButton btn;
	
	Color initCol;
	
	float remainSec;
	float startTime;
	
	int Price;

	/// <summary>
	/// Seconds left since Initialize, measured in real time and truncated to int; it goes negative
	/// once the time has passed.
	/// </summary>
	int remainSecs {
		get {
			float curr = Time.realtimeSinceStartup;
			
			return (int)(remainSec - (curr - startTime));
		}
	}

	void Awake ()
	{
		btn.gameObject.SetActiveRecursively (false);
		starPrice.gameObject.SetActiveRecursively (false);
		
		this.initCol = this.starPrice.color;
		
		this.btn.methodToInvoke = "OnClick";
		this.btn.scriptWithMethodToInvoke = this;
	}
	
	public void Initialize (float _remainSec, WidgetHandlerBase _handler)
	{
		Debug.LogError ("Mojo RemainTick : " + _remainSec);
		btn.gameObject.SetActiveRecursively (true);
		starPrice.gameObject.SetActiveRecursively (true);
		
		startTime = Time.realtimeSinceStartup;
		remainSec = _remainSec;
		handler = _handler;
	}
	
	void FixedUpdate ()
	{
		// The price is one star plus one per full hour left, by integer division: 7300 seconds
		// gives 1 + 2 = 3, and anything under an hour (negative too) gives 1.
		this.Price = 1 + this.remainSecs / 3600;

		this.starPrice.Text = string.Empty + this.Price;
		
		// Red tint when the price exceeds the balance; otherwise the color captured in Awake is
		// restored.
		if (Price <= AccountDataStore.accountData.Star) {
			this.starPrice.color = this.initCol;
		} else {
			this.starPrice.color = new Color (1.0f, 0.5294118f, 0.5294118f);
		}
	}
	
	public void OnClick ()
	{
		// This repeats the price-versus-balance check from FixedUpdate to choose which dialog and
		// yes-action to use.
		if (Price <= AccountDataStore.accountData.Star) {
			ConfirmController cc = ConfirmWidgetManager.instance.ShowConfirm ("Confirm_Unlock");
			cc.SetItem (this.Price);
			cc.SetDelegate_yes (this.OnClick_InstantGrow);
		} else {
			ConfirmController cc = ConfirmWidgetManager.instance.ShowConfirm ("Confirm_UnlockWarning");
			cc.SetItem (this.Price);
			cc.SetDelegate_yes (this.OnClick_GoBuyStar);
		}
	}
	
	void OnClick_InstantGrow (IUIObject obj)
	{
		this.handler.SendCallback ("OnInstantGrow");
	}
	
	void OnClick_GoBuyStar (IUIObject obj)
	{
		EventBroadCaster.instance.RefMainUI.OnClick_GoBuyStar ();
	}
}
