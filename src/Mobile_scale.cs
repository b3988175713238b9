/*
 * On Awake, sets this object's local scale to scaleTo and then removes the component, so the scale
 * is applied once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mobile_scale : BaseMonoBehaviour {

    [SerializeField]
    private Vector3 scaleTo;
    [SerializeField]
    private Vector3 iPhoneXScaleTo = new Vector3(float.NaN, float.NaN, float.NaN);
    [SerializeField]
    private bool android = true;
    [SerializeField]
    private bool iphone = true;

    protected void Awake()
    {
        transform.localScale = scaleTo;
        Destroy(this);
    }

}
