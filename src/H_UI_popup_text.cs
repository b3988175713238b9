/*
 * Floating text label: Show reparents it under the given transform, then a coroutine raises it at
 * 100 units per second while fading it over 2 seconds, and finally destroys its GameObject, so
 * each instance can be shown once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Text))]
public class H_UI_popup_text : RectTransformMonoBehaviour
{
    Text textControl;

    const float DefaultDuration = 2;
    const float DefaultSpeed = 100;
    readonly Color DefaultTextColor = Color.white;
    readonly Vector3 DefaultLocalPosition = Vector3.zero;

    protected override void Awake()
    {
        base.Awake();

        textControl = GetComponent<Text>();
    }

    public void Show(string text, Color textColor, Transform parent, Vector3 localPosition)
    {
        StartCoroutine(MovingCoroutine(text, textColor, DefaultDuration, DefaultSpeed, parent, localPosition));
    }

    private IEnumerator MovingCoroutine(string text, Color textColor, float duration, float speed, Transform parent, Vector3 localPosition)
    {
        RectTransform.SetParent(parent, false);
        RectTransform.localPosition = localPosition;

        textControl.text = text;
        textControl.color = textColor;

        float time = 0f;
        // Time and movement use scaled deltaTime, so the popup freezes while the time scale is 0.
        while (time < duration)
        {
            var anchPos = RectTransform.anchoredPosition;
            anchPos.y += speed * Time.deltaTime;
            RectTransform.anchoredPosition = anchPos;
            // Alpha falls linearly from the given colour's alpha: with alpha 1, it is 0.5 after 1
            // of the 2 seconds.
            textControl.color = new Color(textColor.r, textColor.g, textColor.b, Mathf.Lerp(textColor.a, 0f, time / duration));

            time += Time.deltaTime;
            yield return null;
        }

        Destroy(gameObject);
    }
}
