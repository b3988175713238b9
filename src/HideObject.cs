/*
 * On Start, the object stays active only when mobile is true.
 */
using UnityEngine;

public class HideObject : MonoBehaviour
{
    public bool mobile;
    public bool pc;
    void Start()
    {
        gameObject.SetActive(mobile);
    }
}
