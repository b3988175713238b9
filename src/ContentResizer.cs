/*
 * Each frame, moves the text area down by half its height and sets the content height to the text
 * height plus 180; enabling moves this object to (0, -270).
 */
using UnityEngine;

public class ContentResizer : MonoBehaviour
{
    public RectTransform TextArea_getfrom;
    public RectTransform ContentArea_set;

    void Update()
    {
        TextArea_getfrom.anchoredPosition = new Vector2(0, -TextArea_getfrom.rect.height / 2f);
        ContentArea_set.sizeDelta = new Vector2(ContentArea_set.rect.width, TextArea_getfrom.rect.height + 180);
    }

    private void OnEnable()
    {
        transform.localPosition = new Vector3(0, -270, 0);
    }
}
