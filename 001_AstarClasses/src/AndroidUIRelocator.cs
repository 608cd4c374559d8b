/*
 * Adjusts a UI object once, in Start, according to its tag. Depending on the tag it moves the
 * object sideways by an AndroidDevice offset, widens it by AndroidDevice.StrechRatio, or
 * deactivates it for the current platform. Panels with transitions get the same sideways shift
 * added to their animation coordinates. A tag not listed changes nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class AndroidUIRelocator : MonoBehaviour {
	private static Dictionary<string, int> ul;
	// Use this for initialization
	void Start () {
		
		// Transform.Translate moves in local space by default. A break inside a braced case, taken
		// when UIPanel is missing, leaves the whole switch and skips the animation updates.
		switch(tag)
		{
		case "UIRightAlign":
			transform.Translate(AndroidDevice.SpaceWidth, 0, 0);
			break;
		case "UILeftAlign":
			gameObject.transform.Translate(AndroidDevice.SpaceWidthn, 0, 0);
			break;
		case "UIRightAlignOnAvatarPad":
			// Avatar-pad tags use only 0.4 of the full shift: a SpaceWidth of 50 moves the object
			// 20 units.
			transform.Translate(AndroidDevice.SpaceWidth * 0.4f, 0, 0);
			break;
		case "UILeftAlignOnAvatarPad":
			gameObject.transform.Translate(AndroidDevice.SpaceWidthn * 0.4f, 0, 0);
			break;
		case "UILeftAlignPhoneOnly":
			// PhoneOnly tags move the object only when AndroidDevice.IsPad is false; on a pad it
			// stays where it is.
			if(!AndroidDevice.IsPad) {
				transform.Translate(AndroidDevice.SpaceWidthn, 0, 0);
			}
			break;
		case "UIRightAlignPhoneOnly":
			if(!AndroidDevice.IsPad){
				transform.Translate(AndroidDevice.SpaceWidth, 0, 0);
				}
			break;
		case "UIRightAlignRightToLeftAni":
			{
			transform.Translate(AndroidDevice.SpaceWidth, 0, 0);
			UIPanel panel=this.GetComponent<UIPanel>();
			if(panel==null)
				{
				Debug.LogError("this.GetComponent<UIPanel>() is null");
				break;
				}
				{
				// Transitions 0 and 2 get the panel's x shift on the vec of their first parameter,
				// so the transitions list must hold at least three entries.
				panel.transitions.list[0].animParams[0].vec.x+=AndroidDevice.SpaceWidth;
				}
				{
				panel.transitions.list[2].animParams[0].vec.x+=AndroidDevice.SpaceWidth;
				}
			}
			break;
		case "UILeftAlignLeftToRightAni":
			{
			transform.Translate(AndroidDevice.SpaceWidthn, 0, 0);
			UIPanel panel=this.GetComponent<UIPanel>();
			if(panel==null)
				{
				Debug.LogError("this.GetComponent<UIPanel>() is null");
				break;
				}
				{
				panel.transitions.list[0].animParams[0].vec.x+=AndroidDevice.SpaceWidthn;
				}

			}
			break;
		case "UICenterAlignRightToCenterAni":
			{
			transform.Translate(AndroidDevice.SpaceWidth, 0, 0);
			UIPanel panel=this.GetComponent<UIPanel>();
			if(panel==null)
				{
				Debug.LogError("this.GetComponent<UIPanel>() is null");
				break;
				}
			{
				// These center cases change vec2 rather than vec, and only on transition 2.
				panel.transitions.list[2].animParams[0].vec2.x+=AndroidDevice.SpaceWidth;
			}
			
			}
			break;
		case "UICenterAlignLeftToCenterAni":
			{
			transform.Translate(AndroidDevice.SpaceWidthn, 0, 0);
			UIPanel panel=this.GetComponent<UIPanel>();
			if(panel==null)
				{
				Debug.LogError("this.GetComponent<UIPanel>() is null");
				break;
				}
			{
				panel.transitions.list[2].animParams[0].vec2.x+=AndroidDevice.SpaceWidthn;	
			}
			
			}
			break;
		case "UICenterAlignRightToCenter":
			{
			transform.Translate(AndroidDevice.SpaceWidth, 0, 0);
			UIPanel panel=this.GetComponent<UIPanel>();
			if(panel==null)
				{
				Debug.LogError("this.GetComponent<UIPanel>() is null");
				break;
				}
				{
				panel.transitions.list[2].animParams[0].vec.x+=AndroidDevice.SpaceWidth;
				}
			
			}
			break;
		case "UICenterAlignLeftToCenter":
			{
			transform.Translate(AndroidDevice.SpaceWidthn, 0, 0);
			UIPanel panel=this.GetComponent<UIPanel>();
			if(panel==null)
				{
				Debug.LogError("this.GetComponent<UIPanel>() is null");
				break;
				}
				{
				panel.transitions.list[2].animParams[0].vec.x+=AndroidDevice.SpaceWidthn;
				}
			
			}
			break;
		case "UIStretchWide":
			if(transform==null)
				{
				Debug.LogError("this.transform is null");
				break;
				}
			{
			// Computes the growth rather than setting the scale: with x = 2 and StrechRatio =
			// 1.25, result is 2.5 - 2 = 0.5 and x becomes 2.5. Y and z are unchanged.
			float result = transform.localScale.x * AndroidDevice.StrechRatio;
			result -= transform.localScale.x;
			transform.localScale += new Vector3(result, 0, 0);
			}
			break;
		case "UIScrollWide":
		{
			UIScrollList sl=GetComponent<UIScrollList>();
			// Widens only the visible area, and requires a UIScrollList component on the same
			// object.
			sl.viewableArea.x *= AndroidDevice.StrechRatio;
		}
		
			break;
		case "UIShowIfAndroid":
			// OSXEditor counts as Android here, so this UI also shows in the editor on a Mac. The
			// Device variants below check for Android alone.
			if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.OSXEditor)
				gameObject.SetActiveRecursively(false);
			break;
		case "UIShowIfAndroidNotPAD":
			if((Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.OSXEditor) || AndroidDevice.IsPad)
				gameObject.SetActiveRecursively(false);
			break;
		case "UIHideIfAndroid":
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.OSXEditor)
				gameObject.SetActiveRecursively(false);
			break;
		case "UIShowIfAndroidDevice":
			if(Application.platform != RuntimePlatform.Android)
				gameObject.SetActiveRecursively(false);
			break;
		case "UIHideIfAndroidDevice":
			if(Application.platform == RuntimePlatform.Android)
				gameObject.SetActiveRecursively(false);
			break;
		case "UIProgressBarAlign":
			if(Application.platform == RuntimePlatform.Android)
				transform.Translate(Screen.width/16, Screen.height/16, 0); 
			break;
		default:
			break;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
