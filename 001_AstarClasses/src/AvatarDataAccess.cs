/*
 * Bundles inspector-assigned references to the avatar's loader, object, controllers, random
 * pattern and callback caster in one component.
 */
using UnityEngine;

public class AvatarDataAccess : MonoBehaviour
{
    public AvatarLoader avatarLoader;
    public AvatarObject avatarObject;
    public AvatarController avatarController;
    public AvatarCamController avatarCamController;
    public AvatarRandomPattern avatarRandomPattern;
    public ActionCallbackCaster actionCallbackCaster;
}
