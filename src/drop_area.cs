using UnityEngine;

/// <summary>
/// Holds three flags only; this class has no behaviour of its own.
/// </summary>
public class drop_area : MonoBehaviour
{
    public bool ConvertTo_parus;
    public bool ConvertTo_abord;
    public bool ConvertTo_canon;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
