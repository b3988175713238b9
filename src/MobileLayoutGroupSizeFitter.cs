/*
 * Resizes this panel to fit its layout groups each time it is enabled. OnEnable hides the panel
 * with zero scale and defers CalculateSize to the end of the frame, when the groups' preferred
 * sizes are ready. CalculateSize restores the scale, combines the sizes, adds padding, and clamps
 * the result by the max and min entries chosen by CurrentMaxSize and CurrentMinSize. OnDisable
 * restores the original size and resets both choices to the first entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobileLayoutGroupSizeFitter : RectTransformMonoBehaviour {

	[SerializeField]
	private bool verticalMode;
	[SerializeField]
	private Vector2 padding = new Vector2(0f, 0f);

	[SerializeField]
	private Vector2[] minSizes;
	public Vector2[] MinSizes
	{
		get
		{
			return minSizes;
		}
	}
	public int CurrentMinSize { get; set; }

	[SerializeField]
	private Vector2[] maxSizes;
	public Vector2[] MaxSizes
	{
		get
		{
			return maxSizes;
		}
	}
	public int CurrentMaxSize { get; set; }

	[SerializeField]
	private LayoutGroup[] layoutGroups;

	[SerializeField]
	private ScrollRect scrollRect;

	private Vector2 startSize;
	private Vector3 startLocalScale;

	protected override void Awake ()
	{
		base.Awake();

		startSize = new Vector2(RectTransform.sizeDelta.x, RectTransform.sizeDelta.y);

		startLocalScale = transform.localScale;
	}

	private void OnEnable()
	{
		transform.localScale = Vector3.zero;

		this.ActionAfterFrame(CalculateSize);
	}

	private void OnDisable()
	{
		RectTransform.sizeDelta = startSize;
		CurrentMaxSize = 0;
		CurrentMinSize = 0;
	}

	private void CalculateSize()
	{
		transform.localScale = startLocalScale;

		var width = 0f;
		var height = 0f;

		// Only vertical mode reads the groups, taking the widest width and the sum of heights;
		// otherwise the size is the padding alone before clamping.
		foreach (var layoutGroup in layoutGroups)
		{
			if (verticalMode)
			{
				if (layoutGroup.preferredWidth > width)
				{
					width = layoutGroup.preferredWidth;
				}

				height += layoutGroup.preferredHeight;
			}
		}

		var maxSize = new Vector2(-1f, -1f);
		if (MaxSizes != null && MaxSizes.Length > 0 && CurrentMaxSize >= 0 && CurrentMaxSize < MaxSizes.Length)
		{
			maxSize = MaxSizes[CurrentMaxSize];
		}

		// A -1 component means no maximum. For example, groups (200,100) and (250,80), padding
		// (20,10) and max (260,-1) give 260 by 190.
		width = maxSize.x != -1f ? Mathf.Min(width + padding.x, maxSize.x) : width + padding.x;
		height = maxSize.y != -1f ? Mathf.Min(height + padding.y, maxSize.y) : height + padding.y;

		var minSize = Vector2.zero;
		if (MinSizes != null && MinSizes.Length > 0 && CurrentMinSize >= 0 && CurrentMinSize < MinSizes.Length)
		{
			minSize = MinSizes[CurrentMinSize];
		}

		// The minimum is applied last, so it wins over the maximum; an out-of-range choice uses
		// zero.
		width = width < minSize.x ? minSize.x : width;
		height = height < minSize.y ? minSize.y : height;

		RectTransform.sizeDelta = new Vector2(width, height);

		if (verticalMode && scrollRect)
		{
			// 1 = Top
			scrollRect.verticalNormalizedPosition = 1;
		}
	}
}
