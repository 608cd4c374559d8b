/*
 * Sizes the UI camera at Start and publishes screen and device values through static getters. Pads
 * get an orthographic size of 384, and other devices get 160. Screen size is cached and a speed
 * class is chosen. The statics hold their defaults until some Start has run, and the last Start to
 * run sets them.
 */
using UnityEngine;

public class SizeSelectorForUICamera : MonoBehaviour {
    static bool ispad_ = false;
    static float width_;
    static float height_;
    static float resolutionType_;
    static float perspective_;

    public bool useCamSizeSelect = true;
    /// <summary>
    /// Stays SLOW until Start assigns it.
    /// </summary>
    static DeviceSpeedType deviceSpeed_ = DeviceSpeedType.SLOW;

    public static DeviceSpeedType DeviceSpeed
    {
        get { return deviceSpeed_; }
    }

    public static bool IsPad
    {
        get { return ispad_; }
    }

    public static float Width
    {
        get { return width_; }
    }

    public static float Height
    {
        get { return height_; }
    }

    public static float ResolutionType
    {
        get { return resolutionType_; }
    }

    public static float Perspective
    {
        get { return perspective_; }
    }

	void Start () {
        Debug.Log("ScreenSize width " + this.gameObject.camera.GetScreenWidth());
        if (AndroidDevice.IsPad)
        {
            // resolutionType_ and perspective_ are paired with the camera size: 1 and 182 for
            // pads, 2 and 76 for other devices.
            this.gameObject.camera.orthographicSize = 384.0f;
            resolutionType_ = 1.0f;
            perspective_ = 182.0f;
            ispad_ = true;
        }
        else
        {
            this.gameObject.camera.orthographicSize = 160.0f;
            resolutionType_ = 2.0f;
            perspective_ = 76.0f;
            ispad_ = false;
        }

        width_ = this.gameObject.camera.GetScreenWidth();
        height_ = this.gameObject.camera.GetScreenHeight();

        // When this is false the size is forced back to 160. The pad's resolutionType_,
        // perspective_ and ispad_ values stay as already set.
        if (!useCamSizeSelect)
            this.gameObject.camera.orthographicSize = 160.0f;

        // Every platform other than iPhone counts as FAST.
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            deviceSpeed_ = DeviceSpeedType.FAST;
        }
        else
        {
            // iPhone 3G, 3GS and first-generation iPad are SLOW, or KESLOW when the OS version
            // check returns true. Every other iOS generation is MIDIUM.
            if (iPhoneSettings.generation == iPhoneGeneration.iPhone3G ||
                iPhoneSettings.generation == iPhoneGeneration.iPhone3GS ||
                iPhoneSettings.generation == iPhoneGeneration.iPad1Gen)
            {
                if(GalrarexHub.DeviceCurrentSystemVersionIOOS5())
                {
                    deviceSpeed_ = DeviceSpeedType.KESLOW;
                }
                else
                {
                    deviceSpeed_ = DeviceSpeedType.SLOW;
                }
            }
            else
            {
                deviceSpeed_ = DeviceSpeedType.MIDIUM;
            }
        }
    }
}
