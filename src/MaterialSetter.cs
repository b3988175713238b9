/*
 * At Start, assigns the serialized material to the renderers on this object and on its active
 * children.
 */
using UnityEngine;

public class MaterialSetter : MonoBehaviour
{
    [SerializeField]
    private Material m;

	void Start ()
    {
        Renderer[] rs = GetComponentsInChildren<Renderer>();

        foreach (Renderer r in rs)
        {
            r.material = m;
        }
    }
}
