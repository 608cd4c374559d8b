/*
 * Plays fly-to-HUD reward effects. Each CopyWorldToScreenPos method converts an input position
 * into this object's local space, places there a copy of the exp, money or star image (or a pooled
 * item icon) sized from the space camera, and starts a coroutine. Each coroutine moves the image
 * one step per frame toward a fixed target, growing the move step by 10% a frame and changing the
 * scale by a fixed step, then destroys the image on arrival. ScreenWidth and ScreenHeight, set in
 * Start, scale every target on non-pad devices, and TotalSpeed sets the size of the first step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class RewardEffectHandler : MonoBehaviour
{
    public UIImageLabel StarImg;
    public UIImageLabel MoneyImg;
    public UIImageLabel ExpImg;

    private float lastTime;

    /// <summary>
    /// Multipliers applied to the target coordinates; they stay 1 on pads.
    /// </summary>
    private float ScreenWidth = 1.0f;
    private float ScreenHeight = 1.0f;

    /// <summary>
    /// Divisor for the first step: a coroutine's first move is its distance to the target divided
    /// by this value.
    /// </summary>
    private float TotalSpeed = 100.0f;
    /// <summary>
    /// Only the money and star coroutines set this, and only to true.
    /// </summary>
    public bool Completed = true;

	private static RewardEffectHandler s_Instance = null;

	public static RewardEffectHandler instance
	{
		get {
			// Returns null once SceneLoadFunctions.LoadStarted is set, even though s_Instance
			// still exists, so callers must check for null.
			if (SceneLoadFunctions.LoadStarted)
			{
				return null;
			}
			return s_Instance;
		}
	}
	
    void Start()
    {
        s_Instance = this;
        if (!AndroidDevice.IsPad)
        {
            // Phone values: ScreenWidth 0.46875 and ScreenHeight about 0.4167, so the y target 750
            // becomes 312.5 and the exp x target 370 becomes about 173.4.
            ScreenWidth = 480.0f / 1024.0f;
            ScreenHeight = 400.0f / 960.0f;
            
        }
        // With AndroidDevice.Scale 1 this is 40, so a 400-unit distance gives a first step of 10.
        TotalSpeed = 40.0f * AndroidDevice.Scale;
    }
    public void CopyWorldToScreenPosExp(Vector3 vec)
    {

        // The input is divided by ResolutionType and then by Scale, with SpaceWidthn added to x:
        // (200, 100) with ResolutionType 2, Scale 1 and SpaceWidthn 0 lands at (100, 50); z is
        // fixed at 120.
        Vector3 ResolutionVec = vec / SizeSelectorForUICamera.ResolutionType;
        ResolutionVec = ResolutionVec / AndroidDevice.Scale;
        ResolutionVec = ResolutionVec + new Vector3(AndroidDevice.SpaceWidthn, 0.0f, 0.0f);
        ResolutionVec.z = 120.0f;


        GameObject InstanceImgLabel = (GameObject)Instantiate(ExpImg.gameObject);
        InstanceImgLabel.transform.parent = this.gameObject.transform;
        InstanceImgLabel.transform.localPosition = ResolutionVec;

        // Both axes get Perspective divided by the space camera's orthographicSize, so Perspective
        // 1 with orthographicSize 2 gives 0.5.
        InstanceImgLabel.gameObject.transform.localScale =
            new Vector3(SizeSelectorForUICamera.Perspective * (1.0f / GlobalCameraReference.instance.SpaceCamera.orthographicSize), SizeSelectorForUICamera.Perspective * (1.0f / GlobalCameraReference.instance.SpaceCamera.orthographicSize), 1.0f);


        // Used only for the log line below.
        Vector3 VecIn = GlobalCameraReference.instance.UICamera.WorldToScreenPoint(InstanceImgLabel.transform.position);
        Debug.Log("RewardEffectHandler CopyWorldToScreenPosExp(Vector3 vec) vec " + VecIn);
        // Starting by name passes the new copy as the coroutine's single argument.
        StartCoroutine("CopyWorldToScreenPosExp_", InstanceImgLabel);
    }

    
    /// <summary>
    /// Each frame the image steps along x and y toward (370*ScreenWidth, 750*ScreenHeight), its
    /// scale changes by SpeedSize, and both speeds grow by 10%. Because the x and y speeds grow at
    /// the same ratio, both cover the same fraction of their distances each frame, so the path is a
    /// straight line.
    /// </summary>
    private IEnumerator CopyWorldToScreenPosExp_(GameObject img)
    {
        lastTime = Time.realtimeSinceStartup;
        Vector3 vec = img.gameObject.transform.localPosition;
        Vector3 vecScale = img.gameObject.transform.localScale;

        bool arrived = false;
        bool RightX = false;
        bool UpY = false;
        bool MoreSmall = false;
        
        float SpeedX = Mathf.Abs((370.0f * ScreenWidth) - img.gameObject.transform.localPosition.x) /TotalSpeed;
        float SpeedY = Mathf.Abs(750.0f * ScreenHeight - img.gameObject.transform.localPosition.y) /TotalSpeed;
        // SpeedSize stays constant, so in n frames the scale covers n/TotalSpeed of its gap; 17
        // frames at TotalSpeed 40 cover 17/40 of it.
        float SpeedSize = Mathf.Abs(134.0f - img.gameObject.transform.localScale.x) /TotalSpeed;
        


        // Direction flags are fixed from the start position and never re-evaluated; for example, x
        // 100 against a target of 173.4 moves right.
        if ((370.0f * ScreenWidth) - img.gameObject.transform.localPosition.x > 0.0f)
            RightX = true;

        if (750.0f * ScreenHeight - img.gameObject.transform.localPosition.y > 0.0f)
            UpY = true;

        if ((134.0f * ScreenWidth) - img.gameObject.transform.localScale.x < 0.0f)
            MoreSmall = true;

        while (!arrived)
        {
            if (RightX)
            {
                vec.x += SpeedX;
            }     
          
            else{
                vec.x -= SpeedX;
            }
                
          
            if(UpY)
            {
                vec.y += SpeedY;
            }    
            else{
                vec.y -= SpeedY;
            }
            

            if (MoreSmall)
            {

                vecScale.x -= SpeedSize;
                vecScale.y -= SpeedSize;
            }
            else
            {
                vecScale.x += SpeedSize;
                vecScale.y += SpeedSize;

            }

            img.gameObject.transform.localPosition = vec;
            img.gameObject.transform.localScale = vecScale;

            // Steps grow geometrically: with a first step of 10, the distance covered after n
            // frames is 100*(1.1^n - 1), so a 400-unit gap is crossed on frame 17 rather than
            // frame 40.
            SpeedX += SpeedX * 0.1f;
            SpeedY += SpeedY * 0.1f;

            
            // The loop ends on the first frame that reaches the target height; x is not checked,
            // and the crossing step can carry the image past the target before it is destroyed.
            if (vec.y >= 750.0f * ScreenHeight)
            {        
                arrived = true;     
            }

            yield return 0;
        }

        Destroy(img);
        
    }

    /// <summary>
    /// Same conversion and sizing as the exp effect, with the money image and a coroutine aimed at
    /// x 664*ScreenWidth.
    /// </summary>
    public void CopyWorldToScreenPosMoney(Vector3 vec)
    {

        Vector3 ResolutionVec = vec / SizeSelectorForUICamera.ResolutionType;
        ResolutionVec = ResolutionVec / AndroidDevice.Scale;
        ResolutionVec = ResolutionVec + new Vector3(AndroidDevice.SpaceWidthn, 0.0f, 0.0f);
        ResolutionVec.z = 120.0f;

        GameObject InstanceImgLabel = (GameObject)Instantiate(MoneyImg.gameObject);
        InstanceImgLabel.transform.parent = this.gameObject.transform;
        InstanceImgLabel.transform.localPosition = ResolutionVec;

        InstanceImgLabel.gameObject.transform.localScale =
            new Vector3(SizeSelectorForUICamera.Perspective * (1.0f / GlobalCameraReference.instance.SpaceCamera.orthographicSize), SizeSelectorForUICamera.Perspective * (1.0f / GlobalCameraReference.instance.SpaceCamera.orthographicSize),1.0f);

        Vector3 VecIn = GlobalCameraReference.instance.UICamera.WorldToScreenPoint(InstanceImgLabel.transform.position);
        Debug.Log("RewardEffectHandler CopyWorldToScreenPosMoney(Vector3 vec) vec " + VecIn);
        StartCoroutine("CopyWorldToScreenPosMoney_", InstanceImgLabel);
    }

    private IEnumerator CopyWorldToScreenPosMoney_(GameObject img)
    {

        Vector3 vec = img.gameObject.transform.localPosition;
        Vector3 vecScale = img.gameObject.transform.localScale;
        bool arrived = false;
       
        bool RightX = false;
        bool UpY = false;
        bool MoreSmall = false;
        float LengthX = Mathf.Abs((664.0f * ScreenWidth) - img.gameObject.transform.localPosition.x);
        float LengthY = Mathf.Abs(750.0f * ScreenHeight - img.gameObject.transform.localPosition.y);
        float SpeedY = LengthY / TotalSpeed;
        float SpeedX = LengthX / TotalSpeed;

        float SpeedSize = Mathf.Abs((134.0f * ScreenWidth) - img.gameObject.transform.localScale.x) / TotalSpeed;
        
        if ((664.0f * ScreenWidth) - img.gameObject.transform.localPosition.x > 0.0f)
            RightX = true;

        if (750.0f * ScreenHeight - img.gameObject.transform.localPosition.y > 0.0f)
            UpY = true;

        if ((134.0f *ScreenWidth) - img.gameObject.transform.localScale.x < 0.0f)
            MoreSmall = true;

        while (!arrived)
        {
            if (RightX)
            {
                vec.x += SpeedX;
            }

            else
            {
                vec.x -= SpeedX;
            }


            if (UpY)
            {
                vec.y += SpeedY;
            }
            else
            {
                vec.y -= SpeedY;
            }


            if (MoreSmall)
            {

                vecScale.x -= SpeedSize;
                vecScale.y -= SpeedSize;
            }
            else
            {
                vecScale.x += SpeedSize;
                vecScale.y += SpeedSize;

            }

            img.gameObject.transform.localPosition = vec;
            img.gameObject.transform.localScale = vecScale;

            SpeedX += SpeedX * 0.1f;
            SpeedY += SpeedY * 0.1f;

            if (vec.y >= 750.0f * ScreenHeight)
            {
                arrived = true;
            }
            yield return 0;
        }
        Destroy(img);
        // Set after the image is destroyed; nothing in this class sets it back to false.
        Completed = true;

    }



    /// <summary>
    /// Same as the money effect with the star image; its coroutine aims at x 835*ScreenWidth.
    /// </summary>
    public void CopyWorldToScreenPosStar(Vector3 vec)
    {

        Vector3 ResolutionVec = vec / SizeSelectorForUICamera.ResolutionType;
        ResolutionVec = ResolutionVec / AndroidDevice.Scale;
        ResolutionVec = ResolutionVec + new Vector3(AndroidDevice.SpaceWidthn, 0.0f, 0.0f);
        ResolutionVec.z = 120.0f;

        GameObject InstanceImgLabel = (GameObject)Instantiate(StarImg.gameObject);
        InstanceImgLabel.transform.parent = this.gameObject.transform;
        InstanceImgLabel.transform.localPosition = ResolutionVec;

        InstanceImgLabel.gameObject.transform.localScale =
            new Vector3(SizeSelectorForUICamera.Perspective * (1.0f / GlobalCameraReference.instance.SpaceCamera.orthographicSize), SizeSelectorForUICamera.Perspective * (1.0f / GlobalCameraReference.instance.SpaceCamera.orthographicSize), 1.0f);


        StartCoroutine("CopyWorldToScreenPosStar_", InstanceImgLabel);
    }

    private IEnumerator CopyWorldToScreenPosStar_(GameObject img)
    {

        Vector3 vec = img.gameObject.transform.localPosition;
        Vector3 vecScale = img.gameObject.transform.localScale;

        bool arrived = false;

        bool RightX = false;
        bool UpY = false;
        bool MoreSmall = false;
        float LengthX = Mathf.Abs((835.0f * ScreenWidth) - img.gameObject.transform.localPosition.x);
        float LengthY = Mathf.Abs(750.0f * ScreenHeight - img.gameObject.transform.localPosition.y);
        float SpeedY = LengthY / TotalSpeed;
        float SpeedX = LengthX / TotalSpeed;

        float SpeedSize = Mathf.Abs((134.0f * ScreenWidth) - img.gameObject.transform.localScale.x) / TotalSpeed;

        if ((835.0f * ScreenWidth) - img.gameObject.transform.localPosition.x > 0.0f)
            RightX = true;

        if (750.0f * ScreenHeight - img.gameObject.transform.localPosition.y > 0.0f)
            UpY = true;

        if ((134.0f*ScreenWidth) - img.gameObject.transform.localScale.x < 0.0f)
            MoreSmall = true;

        while (!arrived)
        {
            if (RightX)
            {
                vec.x += SpeedX;
            }

            else
            {
                vec.x -= SpeedX;
            }


            if (UpY)
            {
                vec.y += SpeedY;
            }
            else
            {
                vec.y -= SpeedY;
            }


            if (MoreSmall)
            {

                vecScale.x -= SpeedSize;
                vecScale.y -= SpeedSize;
            }
            else
            {
                vecScale.x += SpeedSize;
                vecScale.y += SpeedSize;

            }

            img.gameObject.transform.localPosition = vec;
            img.gameObject.transform.localScale = vecScale;

            SpeedX += SpeedX * 0.1f;
            SpeedY += SpeedY * 0.1f;

            if (vec.y >= 750.0f * ScreenHeight)
            {
                arrived = true;
            }
            yield return 0;
        }
        Destroy(img);
        Completed = true;

    }
    /// <summary>
    /// Takes its image from IconPool.instance.GetIcon instead of a copy, and a null icon skips the
    /// effect. The icon is resized to 0.43 by 0.43 with auto sizing and pixel-perfect turned off,
    /// then placed and scaled like the other effects.
    /// </summary>
    public void CopyWorldToScreenPosItem(Vector3 vec,GeneralItem _item)
    {
       
        UIImageLabel ImgLabel = IconPool.instance.GetIcon(_item);
        
     
        if (ImgLabel != null)
        {

            ImgLabel.pixelPerfect = false;			
            ImgLabel.autoResize = false;
            ImgLabel.width =0.43f;
            ImgLabel.height = 0.43f;

            Vector3 ResolutionVec = vec / SizeSelectorForUICamera.ResolutionType;
            ResolutionVec = ResolutionVec / AndroidDevice.Scale;
            ResolutionVec = ResolutionVec + new Vector3(AndroidDevice.SpaceWidthn, 0.0f, 0.0f);
            ResolutionVec.z = 120.0f;
           
            ImgLabel.gameObject.transform.parent = this.gameObject.transform;
            ImgLabel.gameObject.transform.localPosition = ResolutionVec;          

            ImgLabel.gameObject.transform.localScale = new Vector3(SizeSelectorForUICamera.Perspective * (1.0f / GlobalCameraReference.instance.SpaceCamera.orthographicSize), SizeSelectorForUICamera.Perspective * (1.0f / GlobalCameraReference.instance.SpaceCamera.orthographicSize), 1.0f);

            StartCoroutine("CopyWorldToScreenPosItem_", ImgLabel);
        }
    }

    /// <summary>
    /// Aims at (946.5*ScreenWidth + AndroidDevice.SpaceWidth, 73.5*ScreenHeight) instead of the 750
    /// height used by the others, so the icon may move down as well as up.
    /// </summary>
    private IEnumerator CopyWorldToScreenPosItem_(UIImageLabel img)
    {
        
       
        Vector3 vec = img.gameObject.transform.localPosition;
        Vector3 vecScale = img.gameObject.transform.localScale;
        bool arrived = false;
        
        bool RightX = false;
        bool UpY = false;
        bool MoreSmall = false;
        float SpeedY = Mathf.Abs((73.5f * ScreenHeight) - img.gameObject.transform.localPosition.y)/TotalSpeed;
        float SpeedX = Mathf.Abs((946.5f * ScreenWidth + AndroidDevice.SpaceWidth) - img.gameObject.transform.localPosition.x) / TotalSpeed;

        float SpeedSize = Mathf.Abs((134.0f*ScreenWidth) - img.gameObject.transform.localScale.x) / TotalSpeed;

        if ((946.5f * ScreenWidth + AndroidDevice.SpaceWidth) - img.gameObject.transform.localPosition.x > 0.0f)
            RightX = true;

        if ((73.5f * ScreenHeight) - img.gameObject.transform.localPosition.y > 0.0f)
            UpY = true;

        if ((134.0f*ScreenWidth) - img.gameObject.transform.localScale.x < 0.0f)
            MoreSmall = true;

        while (!arrived)
        {
            if (RightX)
            {
                vec.x += SpeedX;
            }

            else
            {
                vec.x -= SpeedX;
            }


            if (UpY)
            {
                vec.y += SpeedY;
            }
            else
            {
                vec.y -= SpeedY;
            }


            if (MoreSmall)
            {

                vecScale.x -= SpeedSize;
                vecScale.y -= SpeedSize;
            }
            else
            {
                vecScale.x += SpeedSize;
                vecScale.y += SpeedSize;

            }

            img.gameObject.transform.localPosition = vec;
            img.gameObject.transform.localScale = vecScale;

            SpeedX += SpeedX * 0.1f;
            SpeedY += SpeedY * 0.1f;

            // Arrival needs both axes past their targets in the direction of travel, with one case
            // for each pair of directions; the x tests compare against 946.5*ScreenWidth alone,
            // without the SpaceWidth term of the aim point.
            if (RightX && !UpY && vec.x >= (946.5f*ScreenWidth) && vec.y < (73.5f*ScreenHeight))
            {
     
                arrived = true;
            }

            else if (RightX && UpY && vec.x >= (946.5f * ScreenWidth) && vec.y >= (73.5f * ScreenHeight))
            {
               arrived = true;             
            }
         
            else if (!RightX && UpY && vec.x < (946.5f * ScreenWidth) && vec.y >= 73.5f * ScreenHeight)
            {
                arrived = true;
            }
            else if(!RightX && !UpY && vec.x < (946.5f * ScreenWidth) && vec.y < 73.5f * ScreenHeight)
            {
                arrived = true;
            }
            yield return 0;
        }

        // Ends by destroying the GameObject of the icon taken from IconPool.
        UnityEngine.Object.DestroyObject(img.gameObject);
      
    }
}
