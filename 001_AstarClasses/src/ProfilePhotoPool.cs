/*
 * Persistent singleton that downloads one profile photo at a time with WWW and holds it in
 * texTempPhoto. Callers start GetUserPhoto(url), poll Completed, then read the texture through
 * GetUserPhoto().
 */
using System.Collections;

using UnityEngine;

public class ProfilePhotoPool : MonoBehaviour
{
    static ProfilePhotoPool s_Instance = null;
    public static ProfilePhotoPool instance
    {
        get { return s_Instance; }
    }

    public GameObject DefaultPhotoLabel;
    void Awake()
    {
        s_Instance = this;
        DontDestroyOnLoad(this);

    }
    public Texture2D texTempPhoto;
    void OnApplicationQuit()
    {
        s_Instance = null;
    }
    bool completed_ = false;
    public bool Completed
    {
        get { return completed_; }
    }

    public void GetUserPhoto(string PhotoURL)
    {
        // Reset first so the getter returns null until this download ends; a second call while one
        // is running shares texTempPhoto and this flag with it.
        completed_ = false;
        StartCoroutine_Auto(GetUserPhoto_(PhotoURL));
    }

    System.Collections.IEnumerator GetUserPhoto_(string photoUrl)
    {
        WWW wwwPhotoURL = new WWW(photoUrl);
        // On error the download is disposed and the request ends with no photo.
        while (!wwwPhotoURL.isDone || wwwPhotoURL.error != null)
        {

            yield return 0;
            if (wwwPhotoURL.error != null)
            {
                wwwPhotoURL.Dispose();
                wwwPhotoURL = null;
                texTempPhoto = null;
                completed_ = true;
                yield break;
            }
        }
        // The texture is taken before Dispose releases the download.
        texTempPhoto = wwwPhotoURL.texture;

        wwwPhotoURL.Dispose();
        completed_ = true;
    }

    public Texture2D GetUserPhoto()
    {
        // Null both while pending and after a failed download, so Completed is what tells the two
        // apart.
        if (!completed_)
        {
            return null;
        }
        return texTempPhoto;
    }
}
