/*
 * One-time setup run at Start: when ImageMob is unassigned but SpriteMob is set, SpriteMob goes
 * onto this object's Image; disableImageObject, if set, is disabled; then the component removes
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImagePlatform : MonoBehaviour
{
    [SerializeField]
    private Image ImagePC;

    [SerializeField]
    private Image ImageMob;

    [SerializeField]
    private Sprite SpritePC;

    [SerializeField]
    private Sprite SpriteMob;

    [SerializeField]
    private Image disableImageObject;



    Image imageObject;

    void Start()
    {
        imageObject = GetComponent<Image>();
        if (ImageMob != null)
        {
            imageObject = ImageMob;
        }
        else if (SpriteMob != null)
        {
            imageObject.sprite = SpriteMob;
        }

        if(disableImageObject != null)
        {
            disableImageObject.enabled = false;
        }

        // Removes only this component; the GameObject and the changes above stay.
        Destroy(this);
    }
}
