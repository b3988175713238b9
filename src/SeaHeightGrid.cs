using UnityEngine;

public class SeaHeightGrid : MonoBehaviour
{
    public static SeaHeightGrid singletone;

    public GameObject boxpref;

    public bool GENERATOR_MODE;

    public float[] HEIGHT_NEW;

    public float[] HEIGHT80;

    public float GetDepth_Smoots(float x, float y)
    {
        float num = T_Core.MySelf.Sea.transform.localScale.y * 0.1f;
        // Maps world x to a grid column: cells are 0.125 wide, offset half a cell, centered at 40;
        // e.g. x equal to the sea origin plus 0.0625 gives column 40.
        int num2 = Mathf.RoundToInt((x - T_Core.MySelf.Sea.transform.position.x - 0.0625f) / 0.125f + 40f);
        int num3 = Mathf.RoundToInt((y - T_Core.MySelf.Sea.transform.position.z - 0.0625f) / 0.125f + 40f);
        // C# remainder keeps the sign, so negatives are shifted up by 80 to wrap the grid as a
        // tile.
        int num4 = num2 % 80;
        int num5 = num3 % 80;
        if (num4 < 0)
        {
            num4 += 80;
        }

        if (num5 < 0)
        {
            num5 += 80;
        }

        // Flat index is column * 80 + row, matching the order Start fills HEIGHT_NEW in generator
        // mode.
        int num6 = num4 * 80 + num5;
        num4 = Mathf.RoundToInt(num2 + 1) % 80;
        if (num4 < 0)
        {
            num4 += 80;
        }

        int num7 = num4 * 80 + num5;
        num4 = Mathf.RoundToInt(num2 - 1) % 80;
        if (num4 < 0)
        {
            num4 += 80;
        }

        int num8 = num4 * 80 + num5;
        num4 = Mathf.RoundToInt(num2) % 80;
        num5 = Mathf.RoundToInt(num3 + 1) % 80;
        if (num4 < 0)
        {
            num4 += 80;
        }

        if (num5 < 0)
        {
            num5 += 80;
        }

        int num9 = num4 * 80 + num5;
        num5 = Mathf.RoundToInt(num3 - 1) % 80;
        if (num4 < 0)
        {
            num4 += 80;
        }

        if (num5 < 0)
        {
            num5 += 80;
        }

        int num10 = num4 * 80 + num5;
        // Five-point average of the cell and its four neighbours, scaled by the sea's vertical
        // scale times 0.1; high water uses its own grid damped to 70%.
        if (Events.HighWATER)
        {
            return (HEIGHT_NEW[num6] + HEIGHT_NEW[num8] + HEIGHT_NEW[num7] + HEIGHT_NEW[num10] + HEIGHT_NEW[num9]) * 0.2f * num * 0.7f;
        }
        return (HEIGHT80[num6] + HEIGHT80[num8] + HEIGHT80[num7] + HEIGHT80[num10] + HEIGHT80[num9]) * 0.2f * num;
    }

    /// <summary>
    /// Single-cell lookup with the same mapping and scaling as GetDepth_Smoots, without neighbour
    /// smoothing.
    /// </summary>
    public float GetDepth_Point(float x, float y)
    {
        float num = T_Core.MySelf.Sea.transform.localScale.y * 0.1f;
        int num2 = Mathf.RoundToInt((x - T_Core.MySelf.Sea.transform.position.x - 0.0625f) / 0.125f + 40f);
        int num3 = Mathf.RoundToInt((y - T_Core.MySelf.Sea.transform.position.z - 0.0625f) / 0.125f + 40f);
        int num4 = num2 % 80;
        int num5 = num3 % 80;
        if (num4 < 0)
        {
            num4 += 80;
        }

        if (num5 < 0)
        {
            num5 += 80;
        }

        int num6 = num4 * 80 + num5;
        if (Events.HighWATER)
        {
            return HEIGHT_NEW[num6] * num * 0.7f;
        }
        return HEIGHT80[num6] * num;
    }

    private void Start()
    {
        if (GENERATOR_MODE)
        {
            int num = 0;
            for (int i = 0; i < 80; i++)
            {
                for (int j = 0; j < 80; j++)
                {
                    GameObject gameObject = Object.Instantiate(boxpref, base.transform.position + new Vector3((i - 40) * 0.125f + 0.0625f, 0f, (j - 40) * 0.125f + 0.0625f), H_math.ZeroAngle);
                    // A miss leaves the counter unchanged, so later heights shift to earlier
                    // indexes and the last entries stay unwritten.
                    if (Physics.Raycast(gameObject.transform.position + Vector3.up * 10f, Vector3.down * 20f, out RaycastHit hitInfo))
                    {
                        gameObject.transform.position = hitInfo.point;
                        HEIGHT_NEW[num] = hitInfo.point.y - base.transform.position.y;
                        num++;
                    }
                }
            }
        }

        // The singleton is set before the object is deactivated; lookups keep working through the
        // static reference while the object is inactive.
        singletone = this;
        base.gameObject.SetActive(false);
    }
}
