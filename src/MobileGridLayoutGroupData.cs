/*
 * On Awake, overrides a GridLayoutGroup's cell size and constraint count, then removes itself. NaN
 * cell sizes and a constraint count of -1 mean the grid's own value is kept. The iPhoneX cell size
 * replaces the regular one on devices H_Core flags, but only when both cell sizes are set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
public class MobileGridLayoutGroupData : RectTransformMonoBehaviour
{
	[SerializeField]
	private Vector2 cellSize = new Vector2(float.NaN, float.NaN);
    [SerializeField]
    private Vector2 iPhoneXCellSize = new Vector2(float.NaN, float.NaN);

	[SerializeField]
	private int constraintCount = -1;

	protected override void Awake ()

	{
		base.Awake ();

		var gridLayoutGroup = GetComponent<GridLayoutGroup>();

		if (!float.IsNaN(cellSize.x) && !float.IsNaN(cellSize.y))
		{

            gridLayoutGroup.cellSize = ((H_Core.IsIphoneX && !float.IsNaN(iPhoneXCellSize.x) && !float.IsNaN(iPhoneXCellSize.y)) ? iPhoneXCellSize : cellSize);
		}

		if (constraintCount != -1)
		{
			gridLayoutGroup.constraintCount = constraintCount;
		}

		Destroy(this);
	}

}
