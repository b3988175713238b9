/*
 * Animates the sea surface each frame: scrolls texture offsets on whichever water material the
 * saved waterQuality selects, flips through waterAnim frames on the low-quality material, drifts
 * the object along its local z and keeps it within 5 units of the camera by 10-unit jumps.
 * ChangeQuality writes that same setting and assigns the material to the root and every child
 * renderer, so Update's switch and the visible material stay in step. SetHighWater swaps the
 * meshes, and the scroll offsets are static, so all instances share them.
 */
using UnityEngine;

public class SeaWaterAnim : MonoBehaviour
{
	public Mesh Def_water;

	public Mesh Hight_Water;

	public Mesh Def_water_huge;

	public Mesh Hight_Water_huge;

	private static float startZ;

	public Material WaterM_HQ;

	public Material WaterM_LQ;

	public Material WaterM_RQ;

	public GameObject Reflector;

	public Texture[] waterAnim;

	/// <summary>
	/// Index into waterAnim; it wraps at 28, so the array needs at least 28 textures.
	/// </summary>
	private static int frameWater;

	private static float framechange;

	public AudioSource MyWind;

	private static float ofs;

	private static float ofs2;

	public static float ofs2Speed = 0.1f;

	public static float waterSpeed = 1f;

	/// <summary>
	/// Multiplies both offsets after each step; at its default of 1 it leaves them unchanged.
	/// </summary>
	private float waterScale = 1f;

	public float normalWaterSpeed = 0.19f;

	public void SetWaterScale(float scale)
	{
		// Bump maps get half the tiling of the main texture, and Update also scrolls them at half
		// rate.
		WaterM_HQ.SetTextureScale("_MainTex", new Vector2(scale, scale));
		WaterM_HQ.SetTextureScale("_BumpMap", new Vector2(scale * 0.5f, scale * 0.5f));
		WaterM_HQ.SetTextureScale("_DetailedBumpMap", new Vector2(scale, scale));
		WaterM_LQ.SetTextureScale("_MainTex", new Vector2(scale, scale));
		WaterM_LQ.SetTextureScale("_BumpMap", new Vector2(scale * 0.5f, scale * 0.5f));
	}

	public void SetWaterVisiblity(bool vis)
	{
		// Covers the root and its direct children only, not deeper descendants.
		GetComponent<Renderer>().enabled = vis;
		for (int i = 0; i < base.transform.childCount; i++)
		{
			base.transform.GetChild(i).GetComponent<Renderer>().enabled = vis;
		}
	}

	public void ChangeQuality(int HQ)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality = HQ;
		// Values 1 and 2 select the high-quality material and every other value the low-quality
		// one; camera limits, reflector and visibility are set identically in both branches.
		switch (HQ)
		{
		case 1:
		case 2:
			H_camera.CurCamera.Rot_Limit_X_direction = 22f;
			H_camera.CurCamera.Rot_Limit_X_value = 25f;
			Reflector.SetActive(false);
			SetWaterVisiblity(true);
			GetComponent<Renderer>().material = WaterM_HQ;
			{
				for (int j = 0; j < base.transform.childCount; j++)
				{
					base.transform.GetChild(j).GetComponent<Renderer>().material = WaterM_HQ;
				}
				break;
			}
		default:
			H_camera.CurCamera.Rot_Limit_X_direction = 22f;
			H_camera.CurCamera.Rot_Limit_X_value = 25f;
			Reflector.SetActive(false);
			SetWaterVisiblity(true);
			GetComponent<Renderer>().material = WaterM_LQ;
			for (int i = 0; i < base.transform.childCount; i++)
			{
				base.transform.GetChild(i).GetComponent<Renderer>().material = WaterM_LQ;
			}
			break;
		}
	}

	private void Start()
	{
		ofs = 0f;
		ofs2 = 0f;
	}

	public void SetHighWater(bool val)
	{
		if (!val)
		{
			((Component)base.transform).GetComponent<MeshFilter>().mesh = Def_water_huge;
		}
		else
		{
			((Component)base.transform).GetComponent<MeshFilter>().mesh = Hight_Water_huge;
		}
		// The root takes the huge variant while children before the last take the small one; the
		// last child's mesh is left as it is.
		for (int i = 0; i < base.transform.childCount - 1; i++)
		{
			if (!val)
			{
				((Component)base.transform.GetChild(i)).GetComponent<MeshFilter>().mesh = Def_water;
			}
			else
			{
				((Component)base.transform.GetChild(i)).GetComponent<MeshFilter>().mesh = Hight_Water;
			}
		}
	}

	private void Update()
	{
		// At the default speeds and 60 frames per second ofs falls about 0.0032 per frame,
		// reaching -2 after roughly 10.5 seconds before being wrapped back by 2.
		ofs -= Time.deltaTime * waterSpeed * normalWaterSpeed;
		if (ofs < -2f)
		{
			ofs += 2f;
		}
		ofs *= waterScale;
		// Reads the setting ChangeQuality saved, so only the material currently shown is animated.
		switch (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality)
		{
		case 1:
		case 2:
		{
			WaterM_HQ.SetTextureOffset("_MainTex", new Vector2(0f - ofs, 0f));
			WaterM_HQ.SetTextureOffset("_BumpMap", new Vector2(0f - ofs * 0.5f, 0f));
			// The detail bump map scrolls on its own, in the opposite direction to the main
			// texture, wrapped into the range 0 to 1.
			ofs2 -= ofs2Speed * Time.deltaTime;
			if (ofs2 < 0f)
			{
				ofs2 += 1f;
			}
			ofs2 *= waterScale;
			WaterM_HQ.SetTextureOffset("_DetailedBumpMap", new Vector2(ofs2, 0f));
			break;
		}
		default:
		{
			WaterM_LQ.SetTextureOffset("_MainTex", new Vector2(0f - ofs, 0f));
			WaterM_LQ.SetTextureOffset("_BumpMap", new Vector2(0f - ofs * 0.5f, 0f));
			framechange += Time.deltaTime;
			// A new frame every 0.037 s gives about 27 frames per second; resetting to 0 drops the
			// leftover time rather than carrying it.
			if (framechange > 0.037f)
			{
				framechange = 0f;
				frameWater++;
				if (frameWater == 28)
				{
					frameWater = 0;
				}
				WaterM_LQ.SetTexture("_MainTex", waterAnim[frameWater]);
			}
			break;
		}
		}
		// Translate moves in local space, here at 0.33 units per second times waterSpeed.
		base.transform.Translate(0f, 0f, 1f * Time.deltaTime * 0.33f * waterSpeed);
		// Each pass shifts at most 10 units per axis toward the camera and the loop stops on the
		// first pass with no shift: with water z at 0 and camera z at 23, passes move it to 10,
		// then 20, and the third pass breaks. The 20-pass cap limits one frame's correction to 200
		// units per axis.
		for (int i = 0; i < 20; i++)
		{
			bool snapped = false;
			if (base.transform.position.z < H_camera.CurCamera.transform.position.z - 5f)
			{
				Vector3 position = base.transform.position;
				position.z += 10f;
				base.transform.position = position;
				snapped = true;
			}
			else if (base.transform.position.z > H_camera.CurCamera.transform.position.z + 5f)
			{
				Vector3 position = base.transform.position;
				position.z -= 10f;
				base.transform.position = position;
				snapped = true;
			}
			if (base.transform.position.x < H_camera.CurCamera.transform.position.x - 5f)
			{
				Vector3 position = base.transform.position;
				position.x += 10f;
				base.transform.position = position;
				snapped = true;
			}
			else if (base.transform.position.x > H_camera.CurCamera.transform.position.x + 5f)
			{
				Vector3 position = base.transform.position;
				position.x -= 10f;
				base.transform.position = position;
				snapped = true;
			}
			if (!snapped)
			{
				break;
			}
		}
	}
}
