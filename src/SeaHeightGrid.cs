/*
 * Looks up the height of the surface under the sea in an 80 by 80 table that tiles every 10 world
 * units around the sea object. GetDepth_Point reads the single cell under a point, while
 * GetDepth_Smoots averages that cell with its four wrapped neighbours. Events.HighWATER switches
 * both reads from HEIGHT80 to HEIGHT_NEW scaled by 0.7, and both multiply by a tenth of the sea's
 * y scale. In generator mode Start fills HEIGHT_NEW by raycasting down onto each cell, then
 * publishes the instance in singletone and deactivates the object.
 */
using UnityEngine;

public class SeaHeightGrid : MonoBehaviour
{
    public static SeaHeightGrid singletone;

    public GameObject boxpref;

    public bool GENERATOR_MODE;

    /// <summary>
    /// Filled by Start in generator mode and indexed column * 80 + row like HEIGHT80, so it needs
    /// at least 6400 entries.
    /// </summary>
    public float[] HEIGHT_NEW;

    public float[] HEIGHT80;

    public float GetDepth_Smoots(float x, float y)
    {
        float heightScale = T_Core.MySelf.Sea.transform.localScale.y * 0.1f;
        // Cells are 0.125 units wide and offset by 40, so the table spans 5 units either side of
        // the sea position; a point at sea.x + 0.0625 maps to column 40 and one at sea.x - 4.9375
        // to column 0.
        int column = Mathf.RoundToInt((x - T_Core.MySelf.Sea.transform.position.x - 0.0625f) / 0.125f + 40f);
        int row = Mathf.RoundToInt((y - T_Core.MySelf.Sea.transform.position.z - 0.0625f) / 0.125f + 40f);
        // C# remainder keeps the sign, so negative results are lifted by 80 below: column -3 gives
        // -3 % 80 = -3, then 77, while column 85 gives 5.
        int wrappedColumn = column % 80;
        int wrappedRow = row % 80;
        if (wrappedColumn < 0)
        {
            wrappedColumn += 80;
        }

        if (wrappedRow < 0)
        {
            wrappedRow += 80;
        }

        // Column-major index, matching the i * 80 + j layout that Start writes.
        int cellIndex = wrappedColumn * 80 + wrappedRow;
        // The four neighbours wrap around the table edges as well, so column 79's right neighbour
        // is column 0.
        wrappedColumn = Mathf.RoundToInt(column + 1) % 80;
        if (wrappedColumn < 0)
        {
            wrappedColumn += 80;
        }

        int nextColumnIndex = wrappedColumn * 80 + wrappedRow;
        wrappedColumn = Mathf.RoundToInt(column - 1) % 80;
        if (wrappedColumn < 0)
        {
            wrappedColumn += 80;
        }

        int prevColumnIndex = wrappedColumn * 80 + wrappedRow;
        wrappedColumn = Mathf.RoundToInt(column) % 80;
        wrappedRow = Mathf.RoundToInt(row + 1) % 80;
        if (wrappedColumn < 0)
        {
            wrappedColumn += 80;
        }

        if (wrappedRow < 0)
        {
            wrappedRow += 80;
        }

        int nextRowIndex = wrappedColumn * 80 + wrappedRow;
        wrappedRow = Mathf.RoundToInt(row - 1) % 80;
        if (wrappedColumn < 0)
        {
            wrappedColumn += 80;
        }

        if (wrappedRow < 0)
        {
            wrappedRow += 80;
        }

        int prevRowIndex = wrappedColumn * 80 + wrappedRow;
        if (Events.HighWATER)
        {
            // Multiplying the five-cell sum by 0.2 takes its mean before the scaling.
            return (HEIGHT_NEW[cellIndex] + HEIGHT_NEW[prevColumnIndex] + HEIGHT_NEW[nextColumnIndex] + HEIGHT_NEW[prevRowIndex] + HEIGHT_NEW[nextRowIndex]) * 0.2f * heightScale * 0.7f;
        }
        return (HEIGHT80[cellIndex] + HEIGHT80[prevColumnIndex] + HEIGHT80[nextColumnIndex] + HEIGHT80[prevRowIndex] + HEIGHT80[nextRowIndex]) * 0.2f * heightScale;
    }

    public float GetDepth_Point(float x, float y)
    {
        float heightScale = T_Core.MySelf.Sea.transform.localScale.y * 0.1f;
        int column = Mathf.RoundToInt((x - T_Core.MySelf.Sea.transform.position.x - 0.0625f) / 0.125f + 40f);
        int row = Mathf.RoundToInt((y - T_Core.MySelf.Sea.transform.position.z - 0.0625f) / 0.125f + 40f);
        int wrappedColumn = column % 80;
        int wrappedRow = row % 80;
        if (wrappedColumn < 0)
        {
            wrappedColumn += 80;
        }

        if (wrappedRow < 0)
        {
            wrappedRow += 80;
        }

        int cellIndex = wrappedColumn * 80 + wrappedRow;
        if (Events.HighWATER)
        {
            return HEIGHT_NEW[cellIndex] * heightScale * 0.7f;
        }
        return HEIGHT80[cellIndex] * heightScale;
    }

    private void Start()
    {
        if (GENERATOR_MODE)
        {
            for (int i = 0; i < 80; i++)
            {
                for (int j = 0; j < 80; j++)
                {
                    // Each box sits at a cell centre with the same 0.125 spacing and 40 offset the
                    // getters use, but relative to this object's position rather than the sea's.
                    GameObject box = Object.Instantiate(boxpref, base.transform.position + new Vector3((i - 40) * 0.125f + 0.0625f, 0f, (j - 40) * 0.125f + 0.0625f), H_math.ZeroAngle);
                    // A miss leaves that cell's height as it was.
                    if (Physics.Raycast(box.transform.position + Vector3.up * 10f, Vector3.down * 20f, out RaycastHit hitInfo))
                    {
                        box.transform.position = hitInfo.point;
                        // Height is stored relative to this grid's own y, and the box is left at
                        // the hit point.
                        HEIGHT_NEW[i * 80 + j] = hitInfo.point.y - base.transform.position.y;
                    }
                }
            }
        }

        // Set before the object is deactivated so the instance stays reachable for the GetDepth
        // calls.
        singletone = this;
        base.gameObject.SetActive(false);
    }
}
