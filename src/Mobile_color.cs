/*
 * On Awake, sets the attached Image's color to the serialized color and removes this component.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class Mobile_color : BaseMonoBehaviour {

    [SerializeField]
    private Color color;

    protected void Awake()
    {
        GetComponent<Image>().color = color;
        Destroy(this);
    }
}
