using Newtonsoft.Json.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;

#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// Camera handler.
/// 
/// The class responsible for the main camera and auxiliary camera.
/// It takes into account the zooming, panning, rotation, 
/// movements by hand and camera shake when a shot.
/// </summary>
public class H_camera : MonoBehaviour
{
    private SaveDataSettings settings;

    public static AudioReverbFilter HQwaterReverb;

    /// <summary>
    /// Is the camera set in a free camera mode?
    /// </summary>
    private static bool FreeCameraMode = false;

    /// <summary>
    /// Stereoimage settings.
    /// </summary>
    public static bool Stereo3D = false, Stereo3D_splitVertical = false, Stereo3D_optimized;
    public static float Stereo3D_eyeDst = 0.001f, Stereo3D_depth = 0.1f;
    private bool Rotation_as_VR = false, Accelerometr_movement = false;
    private float Accelerometr_movement_speed = 1.0f;
    public GameObject FirstEyeCamera, SecondEyeCamera;

    /// <summary>
    /// Camera with initial settings.
    /// </summary>
    public bool InitialCamera = false;

    /// <summary>
    /// True if all control is blocked
    /// </summary>
    public bool LockCameraControl = false;

    /// <summary>
    /// Link on itself.
    /// </summary>
	public static H_camera CurCamera;

    /// <summary>
    /// Attached camera.
    /// </summary>
	public GameObject CamHolder;

    /// <summary>
    /// Smooth update of camera position and rotation.
    /// </summary>
	public bool Smooth_Camera_Paning, Smooth_Camera_Rotation;
    public int SmoothPowerPanMin0 = 1, SmoothPowerRotMin0 = 1;

    /// <summary>
    /// True if a camera at your disposal (with small displacements and rotations) 
    /// </summary>
	public bool InHand_Mode = false;

    /// <summary>
    /// Variables <and control amplitude for small fluctuations millimeter camera
    /// </summary>
	public float InHand_Amplituda = 0.25f;

	public bool Pan_2D;
    public float Pan_Speed = 15;
    public bool Pan_As_Align_Active = true;
    public Transform Pan_As_Align_To_Object = null;
    public Vector3 Pan_align_offset;

	public bool Pan_By_LMB_or_Finger = false, Pan_By_RMB_or_TwoFingers = false, Pan_By_Moving = false, Pan_By_Gamepad_Arrows, Pan_By_Gamepad_LStick = false, Pan_By_Gamepad_RStick = false, Pan_By_Keyboard;

    /// <summary>
    /// Movement limitation camera
    /// </summary>
	public bool Pan_Limit = false;
    public Vector2 Pan_Limit_X_min_max;
    public Vector2 Pan_Limit_Y_min_max;
    public Vector2 Pan_Limit_Z_min_max;

    /// <summary>
    /// Camera rotation.
    /// </summary>
	public Transform Rot_As_Fallow_object = null;
    public float Rot_Speed = 200f;
    public bool Rot_As_Fallow_Active = true;

    /// <summary>
    /// «Swing» rotation on the X axis.
    /// </summary>
	public bool Rot_Limited_X;
    public float Rot_Limit_X_direction;
    public float Rot_Limit_X_value;

    /// <summary>
    /// «Swing» rotation on the Z axis.
    /// </summary>
	public bool Rot_Limited_Z = false;
    public float Rot_Limit_Z_direction = 0f;
    public float Rot_Limit_Z_value;

	public bool Rot_By_MouseMove = false;
    public bool Rot_By_MouseMove_lock_cursor;
    public bool Rot_By_LMB_or_Finger, Rot_By_RMB_or_TwoFingers, Rot_By_Gamepad_Arrows, Rot_By_Gamepad_LStick, Rot_By_Gamepad_RStick = false, Rot_By_Keyboard;

	public bool Zoom_By_Keyboard;
    public bool Zoom_By_Doubletap_or_Click;
    public KeyCode ZoomIn_key;
    public KeyCode ZoomOut_key;
    public bool Zoom_Gamepad_Arrows = false, Zoom_Gamepad_Left_Stick, Zoom_Gamepad_Right_Stick = false;

    /// <summary>
    /// Zoom by an capturet angle.
    /// </summary>
	public bool CapturetAngle = false;
    public Quaternion wasRot;
    public float RotX_was = 0, RotZ_was = 0;

    /// <summary>
    /// Zoom values.
    /// </summary>
	public float Zoom, Zoom_targ, Zoom_min, Zoom_max = 10, Zoom_speed = 2;

    /// <summary>
    /// Shaking parameters.
    /// </summary>
	public float MaximalShakingAccumulation = 80f, ShakingFalloffSpeed = 50f, ShakingAmplitude = 5f, ShakingFrequencyMin = 0.025f, ShakingFrequencyMax = 0.3f, RegularCameraShakingPower = 0f;

    /// <summary>
    /// Displacement paning camera.
    /// </summary>
	public float PaningX = 0, PaningY, PaningZ = 0, PaningX_targ = 0, PaningY_targ, PaningZ_targ = 0;

    private float CalcValue = 0;

	public float TARGposOfsX, TARGposOfsY, TARGposOfsZ, posOfsX, posOfsY, posOfsZ;
    private float CamShk, CamShkCnt;

    /// <summary>
    /// Shocks for rotation.
    /// </summary>
	public float randYkeep, randXkeep, randZkeep, YrotOfs, XrotOfs, ZrotOfs;

    /// <summary>
    /// Rotation around the screen plane.
    /// </summary>
	public float Rot_X = 0, Rot_Z = 0, Rot_Y = 0;

	private Quaternion rotFix = new Quaternion(0f, 0f, .7071f, 0f);
    private Vector3 initial = new Vector3(90f, 180f, 0f);

	public float Targ_Rot_X, Targ_Rot_Z, Targ_Rot_Y;

#pragma warning disable 0169, 0414

    // Bind RotX changes to current zoom value
    [SerializeField]
    private bool enableRotXImpact = false;
    [SerializeField]
    private float impactValue = 3f;

#pragma warning restore 0169, 0414

#if UNITY_EDITOR

    /// <summary>
    /// Camera rotation in the inspector.
    /// </summary>
    public static bool LeftMouseButtonRotationCam = false;

    [MenuItem("Game/Preferences/Rotate camera view on LMB %l")]
    private static void NewMenuOption()
    {
        H_camera.LeftMouseButtonRotationCam = !H_camera.LeftMouseButtonRotationCam;
        Menu.SetChecked("Game/Preferences/Rotate camera view on LMB %l", H_camera.LeftMouseButtonRotationCam);
    }
#endif

    /// <summary>
    /// Component.
    /// </summary>
    public Camera CameraComponent { get; private set; }

    /// <summary>
    /// Is the camera set in a free camera mode?
    /// </summary>
    public static bool CameraFree
    {
        get { return FreeCameraMode; }
        set { FreeCameraMode = value; }
    }

    public void Set3Dsettings()
    {
        // Work with eye dist and depth dist
        if (FirstEyeCamera != null)
        {
            Vector3 TEMPpos = FirstEyeCamera.transform.localPosition;
            if (CurCamera.gameObject.name == "CameraNPC")
                TEMPpos.x = -Stereo3D_eyeDst * .1f;
            else
            if (T_Core.MyShip != null && T_Core.MyShip.UnderAbordage != null)
                TEMPpos.x = -Stereo3D_eyeDst * .25f;
            else
            if (Auto_camera.FirstPerson)
                TEMPpos.x = -Stereo3D_eyeDst * .06f;
            else
                TEMPpos.x = -Stereo3D_eyeDst;

            TEMPpos.y = 0;
            FirstEyeCamera.transform.localPosition = TEMPpos;
            FirstEyeCamera.transform.localRotation = Quaternion.Euler(0, Stereo3D_depth, 0);
        }
        if (SecondEyeCamera != null)
        {
            Vector3 TEMPpos = SecondEyeCamera.transform.localPosition;
            if (CurCamera.gameObject.name == "CameraNPC")
                TEMPpos.x = Stereo3D_eyeDst * .1f;
            else
            if (T_Core.MyShip != null && T_Core.MyShip.UnderAbordage != null)
                TEMPpos.x = Stereo3D_eyeDst * .25f;
            else
            if (Auto_camera.FirstPerson)
                TEMPpos.x = Stereo3D_eyeDst * .06f;
            else
                TEMPpos.x = Stereo3D_eyeDst;

            TEMPpos.y = 0;
            SecondEyeCamera.transform.localPosition = TEMPpos;
            SecondEyeCamera.transform.localRotation = Quaternion.Euler(0, -Stereo3D_depth, 0);
        }
    }

    public void ResetStereo3D()
    {
        if (Stereo3D)
        {
            Cursor.SetCursor(H_input.singletone.CursorTexScaled, Vector2.zero, CursorMode.Auto);
            H_UI_Resizer.singletone.transform.position = Vector3.zero;
            H_UI_Resizer.singletone.CameraUI.gameObject.SetActive(true);
            H_UI_Resizer.singletone.CameraUI_3D.gameObject.SetActive(true);
            if (Stereo3D_splitVertical)
                H_UI_Resizer.singletone.transform.localScale = new Vector3(1f, .5f, 1f);
            else
                H_UI_Resizer.singletone.transform.localScale = new Vector3(1f, 1f, 1f);

            Input.gyro.enabled = Rotation_as_VR;

            if (!Input.gyro.enabled && Rotation_as_VR) Rotation_as_VR = false;

            if (Accelerometr_movement) Smooth_Camera_Paning = false;

            if (Rotation_as_VR)
            {
                CurCamera.InHand_Mode = false;
                CurCamera.Smooth_Camera_Rotation = false;
            }

            Vector3 temp = CurCamera.transform.localPosition;

            if (SecondEyeCamera == null)
            {
                SecondEyeCamera = Instantiate(CurCamera.gameObject) as GameObject;
                for (int i = 0; i < SecondEyeCamera.transform.childCount; i++)
                {
                    Destroy(SecondEyeCamera.transform.GetChild(i).gameObject);
                }
                GameObject TempSwap = SecondEyeCamera.transform.parent.gameObject;
                SecondEyeCamera.transform.parent = CurCamera.transform;
                SecondEyeCamera.GetComponent<Camera>().enabled = true;
                if (Stereo3D_splitVertical)
                {
                    SecondEyeCamera.GetComponent<Camera>().aspect = SecondEyeCamera.GetComponent<Camera>().aspect;
                    SecondEyeCamera.GetComponent<Camera>().rect = new Rect(0, 0, 1, .5f);
                }
                else
                {
                    SecondEyeCamera.GetComponent<Camera>().rect = new Rect(0.5f, 0, 1, 1);
                    SecondEyeCamera.GetComponent<Camera>().ResetAspect();
                }
                Vector3 tpos = SecondEyeCamera.transform.localPosition;
                tpos.x = Stereo3D_eyeDst;

                tpos.y = 0;
                tpos.z = 0;
                SecondEyeCamera.transform.localPosition = tpos;
                SecondEyeCamera.transform.localRotation = Quaternion.Euler(0, -Stereo3D_depth, 0);
                SecondEyeCamera.transform.localScale = CurCamera.transform.localScale;

                DestroyImmediate(SecondEyeCamera.GetComponent<H_camera>());
                DestroyImmediate(SecondEyeCamera.GetComponent<AudioListener>());
                DestroyImmediate(TempSwap);

                FirstEyeCamera = Instantiate(CurCamera.gameObject) as GameObject;
                for (int i = 0; i < FirstEyeCamera.transform.childCount; i++)
                {
                    Destroy(FirstEyeCamera.transform.GetChild(i).gameObject);
                }
                TempSwap = FirstEyeCamera.transform.parent.gameObject;
                FirstEyeCamera.transform.parent = CurCamera.transform;
                FirstEyeCamera.GetComponent<Camera>().enabled = true;
                if (Stereo3D_splitVertical)
                {
                    FirstEyeCamera.GetComponent<Camera>().aspect = FirstEyeCamera.GetComponent<Camera>().aspect;
                    FirstEyeCamera.GetComponent<Camera>().rect = new Rect(0, .5f, 1f, .5f);
                }
                else
                {
                    FirstEyeCamera.GetComponent<Camera>().rect = new Rect(0f, 0f, 0.5f, 1.0f);
                    FirstEyeCamera.GetComponent<Camera>().ResetAspect();
                }
                tpos = FirstEyeCamera.transform.localPosition;
                tpos.x = -Stereo3D_eyeDst;

                tpos.y = 0;
                tpos.z = 0;
                FirstEyeCamera.transform.localPosition = tpos;
                FirstEyeCamera.transform.localRotation = Quaternion.Euler(0, Stereo3D_depth, 0); ;
                FirstEyeCamera.transform.localScale = CurCamera.transform.localScale;

                DestroyImmediate(FirstEyeCamera.GetComponent<H_camera>());
                DestroyImmediate(FirstEyeCamera.GetComponent<AudioListener>());
                DestroyImmediate(FirstEyeCamera.GetComponent<AudioReverbFilter>());
                DestroyImmediate(TempSwap);

                Camera FirstCam = SecondEyeCamera.GetComponent<Camera>();
                int cm = CurCamera.GetComponent<Camera>().cullingMask;
                FirstEyeCamera.GetComponent<Camera>().cullingMask = cm;
                FirstCam.cullingMask = cm;
                CurCamera.GetComponent<Camera>().cullingMask = 0;

                CurCamera.GetComponent<Camera>().enabled = false;

                FirstEyeCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.Color;
                SecondEyeCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.Color;
            }

            H_UI_Resizer.singletone.GetComponent<H_UI_Resizer>().CallFixedUpdate();
        }
        else
        {
            Cursor.SetCursor(H_input.singletone.CursorTex, Vector2.zero, CursorMode.Auto);

            H_UI_Resizer.singletone.transform.position = Vector3.zero;
            H_UI_Resizer.singletone.transform.localScale = new Vector3(1f, 1f, 1f);

            H_UI_Resizer.singletone.CameraUI.gameObject.SetActive(true);
            H_UI_Resizer.singletone.CameraUI_3D.gameObject.SetActive(false);

            if (SecondEyeCamera != null)
                CurCamera.GetComponent<Camera>().cullingMask = SecondEyeCamera.GetComponent<Camera>().cullingMask;

            CurCamera.GetComponent<Camera>().enabled = true;

            if (SecondEyeCamera != null)
            {
                DestroyImmediate(SecondEyeCamera);
            }

            if (FirstEyeCamera != null)
            {
                DestroyImmediate(FirstEyeCamera);
            }

            H_UI_Resizer.singletone.GetComponent<H_UI_Resizer>().CallFixedUpdate();
        }

        Set3Dsettings();
    }

    public void Exit_firstPerson()
    {
        if (!Explore.AbordageMode && !Explore.ExploreMode && !Explore.Singletone.FREE_EXPLORE)
        {
            Auto_camera.FirstPerson = false;
            T_Core.MyShip.SetShipView(Ship.ViewType.Default);
            if (T_Core.MyShip.UnderAbordage == null) { Zoom = 1.3f; Zoom_targ = 2f; }// EXIT TO ABORDAGE
            Zoom_min = 1.3f;
            Zoom_max = 5.5f;
            Zoom_speed = 6f;

            GetComponent<Camera>().fieldOfView = 35f;
            transform.localPosition = Vector3.zero;
            posOfsX = 0;
            posOfsY = 0;
            posOfsZ = 0;
            ShakingAmplitude = 5f;
            TARGposOfsX = 0;
            TARGposOfsY = 0;
            TARGposOfsZ = 0;
            Rot_Limit_X_direction = 22f;
            Rot_Limit_X_value = 25f;
            if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3)
            {
                Rot_Limit_X_direction = 12;
                Rot_Limit_X_value = 35;
            }
            Rot_X = 370 + 2;
            Targ_Rot_X = 370 + 2;
            if (transform.parent.parent == null)
                this.transform.parent.rotation = Quaternion.Euler(Targ_Rot_X, Targ_Rot_Z, Rot_Y);
            else
                this.transform.parent.localRotation = Quaternion.Euler(Targ_Rot_X, Targ_Rot_Z, Rot_Y);
            Smooth_Camera_Paning = true;
            PaningY_targ = PaningY = 0f;
            Pan_align_offset = new Vector3(0, 0.35f, 0);
            InHand_Amplituda = 0.1f;
            Pan_As_Align_To_Object = Auto_camera.singletone.transform;
        }
    }

    public static void ChangeCamera(string CameraName)
    {
        if (HQwaterReverb == null)
        {
            HQwaterReverb = FindObjectOfType<AudioReverbFilter>();
        }
        else
            HQwaterReverb.enabled = (CameraName == "H_Camera_Main" && SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3);
        // Unaply all effects on current/last camera
        if (CurCamera != null && CurCamera.name != CameraName)
        {
            CurCamera.enabled = false;
            CurCamera.GetComponent<Camera>().enabled = false;

            if (CurCamera.GetComponent<AudioListener>() != null)
                CurCamera.GetComponent<AudioListener>().enabled = false;

            if (CurCamera.FirstEyeCamera != null)
            {
                CurCamera.FirstEyeCamera.GetComponent<Camera>().enabled = false;
                CurCamera.SecondEyeCamera.GetComponent<Camera>().enabled = false;
            }

            if (CurCamera.transform.childCount != 0) if (CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>() != null)
                {
                    CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = false;
                    CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>().enableEmission = false;
                    if (CurCamera.transform.childCount >= 3)
                        if (CurCamera.transform.GetChild(2).GetComponent<ParticleSystem>() != null)
                            CurCamera.transform.GetChild(2).GetComponent<ParticleSystem>().enableEmission = false;
                }
        }

        // Apply it on camera
        if (CurCamera == null || CurCamera.name != CameraName)
        {
            GameObject NewOne = GameObject.Find(CameraName);
            if (NewOne != null && NewOne.GetComponent<Camera>() != null)
            {
                CurCamera = NewOne.GetComponent<H_camera>();

                CurCamera.enabled = true;
                if (CurCamera.FirstEyeCamera != null)
                {
                    CurCamera.GetComponent<Camera>().enabled = false;
                    CurCamera.FirstEyeCamera.GetComponent<Camera>().enabled = true;
                    CurCamera.SecondEyeCamera.GetComponent<Camera>().enabled = true;
                }
                else
                    CurCamera.GetComponent<Camera>().enabled = true;
                if (CurCamera.GetComponent<AudioListener>() != null)
                    CurCamera.GetComponent<AudioListener>().enabled = true;

                if (CurCamera.Rot_By_MouseMove_lock_cursor)
                {
                    Cursor.lockState = CursorLockMode.Locked;
                    H_input.Hide_Cursor();
                }
                else
                {
                    H_input.Show_Cursor();
                    if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.lockCursorInWindow)
                    {
                        Cursor.lockState = CursorLockMode.None;
                        Cursor.lockState = CursorLockMode.Confined;
                    }
                    else
                        Cursor.lockState = CursorLockMode.None;
                }


                NewOne.GetComponent<Camera>().transparencySortMode = TransparencySortMode.Perspective;
                Camera.SetupCurrent(NewOne.GetComponent<Camera>());
                if (CurCamera.transform.childCount != 0) if (CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>() != null)
                    {
                        CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = Events.RAIN;
                        CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>().enableEmission = Events.WIND;
                        if (CurCamera.transform.childCount >= 3)
                            if (CurCamera.transform.GetChild(2).GetComponent<ParticleSystem>() != null)
                                CurCamera.transform.GetChild(2).GetComponent<ParticleSystem>().enableEmission = true;
                    }

                NewOne.GetComponent<H_camera>().ResetStereo3D();
            }
        }

        if (CameraName == "H_Camera_Main")
        {
            if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3)
            {
                CurCamera.Rot_Limit_X_direction = 12f;
                CurCamera.Rot_Limit_X_value = 35f;
            }
            else
            {
                CurCamera.Rot_Limit_X_direction = 22f;
                CurCamera.Rot_Limit_X_value = 25f;
            }
        }
    }

    public static void ChangeCamera(Camera CameraLink)
    {
		if (HQwaterReverb == null)
        {
            HQwaterReverb = FindObjectOfType<AudioReverbFilter>();
        }
        else
            HQwaterReverb.enabled = (CameraLink.gameObject.name == "H_Camera_Main" && SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3);
		// Unaply all effects on current/last camera
		if (CurCamera == null || CurCamera.GetComponent<Camera>() != CameraLink)
		{
            var NewOne = CameraLink.GetComponent<H_camera>();
            if (!NewOne.CapturetAngle)
            {
                NewOne.wasRot = CameraLink.transform.localRotation;
                NewOne.RotX_was = NewOne.Rot_X;
                NewOne.RotZ_was = NewOne.Rot_Z;
                NewOne.CapturetAngle = true;
            }
            else
            {
                CameraLink.transform.localRotation = NewOne.wasRot;

                NewOne.Targ_Rot_X = NewOne.Rot_X = NewOne.RotX_was;
                NewOne.Targ_Rot_Z = NewOne.Rot_Z = NewOne.RotZ_was;

            }
            NewOne.Rot_As_Fallow_Active = false;
            if (CurCamera != null)
			{
				CurCamera.enabled = false;

				if (CurCamera.FirstEyeCamera != null)
				{
					CurCamera.FirstEyeCamera.GetComponent<Camera>().enabled = false;
					CurCamera.SecondEyeCamera.GetComponent<Camera>().enabled = false;
				}

				CurCamera.GetComponent<Camera>().enabled = false;

				if (CurCamera.GetComponent<AudioListener>() != null)
					CurCamera.GetComponent<AudioListener>().enabled = false;

				if (CurCamera.transform.childCount >= 2 && CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>() != null && CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>() != null)
				{
					CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = false;
					CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>().enableEmission = false;
					if (CurCamera.transform.childCount >= 3)
						if (CurCamera.transform.GetChild(2).GetComponent<ParticleSystem>() != null)
							CurCamera.transform.GetChild(2).GetComponent<ParticleSystem>().enableEmission = false;
				}
			}

			// Apply it on camera
				if (CameraLink != null)
			{
				CurCamera = CameraLink.GetComponent<H_camera>();

				CurCamera.enabled = true;
				if (CurCamera.FirstEyeCamera != null)
				{
					CurCamera.GetComponent<Camera>().enabled = false;
					CurCamera.FirstEyeCamera.GetComponent<Camera>().enabled = true;
					CurCamera.SecondEyeCamera.GetComponent<Camera>().enabled = true;
				}
				else
					CurCamera.GetComponent<Camera>().enabled = true;
				if (CurCamera.GetComponent<AudioListener>() != null)
					CurCamera.GetComponent<AudioListener>().enabled = true;

				if (CurCamera.Rot_By_MouseMove_lock_cursor)
				{
					Cursor.lockState = CursorLockMode.Locked;
					H_input.Hide_Cursor();
				}
				else
				{
					H_input.Show_Cursor();
					if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.lockCursorInWindow)
					{
						Cursor.lockState = CursorLockMode.None;
						Cursor.lockState = CursorLockMode.Confined;
					}
					else
						Cursor.lockState = CursorLockMode.None;
				}


				CameraLink.transparencySortMode = TransparencySortMode.Perspective;
				Camera.SetupCurrent(CameraLink.GetComponent<Camera>());
				CameraLink.GetComponent<H_camera>().ResetStereo3D();
				if (CurCamera.transform.childCount >= 2 && CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>() != null && CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>() != null)
				{
					CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = Events.RAIN;
					CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>().enableEmission = Events.WIND;
					if (CurCamera.transform.childCount >= 3)
						if (CurCamera.transform.GetChild(2).GetComponent<ParticleSystem>() != null)
							CurCamera.transform.GetChild(2).GetComponent<ParticleSystem>().enableEmission = false;
				}
			}
		}
		if (CameraLink.gameObject.name == "H_Camera_Main")
        {
            if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3)
            {
                CurCamera.Rot_Limit_X_direction = 12f;
                CurCamera.Rot_Limit_X_value = 35f;
            }
            else
            {
                CurCamera.Rot_Limit_X_direction = 22f;
                CurCamera.Rot_Limit_X_value = 25f;
            }
        }
    }
    #region Core functions

    /// <summary>
    /// Camera shake once given power parameter
    /// </summary>
    public static void ShakeOnce(float powerDefault30)
    {
        CurCamera.CamShk += powerDefault30;
    }

    /// <summary>
    /// Camera shake wait given power parameter
    /// </summary>
    public static void ShakeRegular(float powerDefault20)
    {
        if (CurCamera.CamShk < powerDefault20)
            CurCamera.CamShk = powerDefault20;
    }

    /// <summary>
    /// Activates and deactivates the free camera.
    /// </summary>
    public static void ToggleFreeCamera()
    {
        if (!FreeCameraMode)
        {
            if (NewGlobalMap.MapShowed) return;
            if (!Explore.ExploreMode)
                NewControlling.SetZoom(false);
            
            H_camera old = CurCamera;
            ChangeCamera("FreeCamera");
            CurCamera.PaningX = old.PaningX;
            CurCamera.PaningY = old.PaningY;
            CurCamera.PaningZ = old.PaningZ;

            CurCamera.Zoom = old.Zoom;
            CurCamera.InHand_Mode = false;
            CurCamera.transform.parent.transform.position = old.transform.position;
            CurCamera.transform.parent.transform.rotation = old.transform.rotation;
            
            if (Explore.ExploreMode)
            {
                var PL = Explore.Singletone.Personague.transform;
                CurCamera.PaningX = PL.position.x;
                CurCamera.PaningY = PL.position.y;
                CurCamera.PaningZ = PL.position.z;
                
            }

            CurCamera.Smooth_Camera_Paning = false;
            CurCamera.PaningY = 0.22f;
            Auto_camera.FirstPerson = false;
			CurCamera.Set3Dsettings();
        }
        else
        {
            if (Explore.ExploreMode)
            {
                ChangeCamera("CameraEXPLORE");
                CurCamera.Zoom = 0f;
            }
            else
                ChangeCamera("H_Camera_Main");
        }

        FreeCameraMode = !FreeCameraMode;
    }
    #endregion

    private void Awake()
    {
        CameraComponent = GetComponent<Camera>();

        Type[] typesToDestroy = { typeof(BloomAndLensFlares), typeof(SunShafts), typeof(Vignetting), typeof(BelroRa.Water.WaterDropsIME), typeof(BelroRa.Water.UnderwaterIME), typeof(BelroRa.Water.WaterCamera) };

        foreach (Type _type in typesToDestroy)
        {
            Component _comp = GetComponent(_type);
            if (_comp) Destroy(_comp);
        }

        Component _comp2 = GetComponent(typeof(ColorCorrectionCurves));
        if (_comp2) Destroy(_comp2);

        if (InitialCamera)
            CamHolder = new GameObject("H_camera_holder_INITIAL");
        else
            CamHolder = new GameObject("H_camera_holder");
        CamHolder.transform.position = (this.transform.position + this.transform.forward * Zoom);
        CamHolder.transform.rotation = this.transform.rotation;
        if (this.transform.parent != null) CamHolder.transform.parent = this.transform.parent;
        this.transform.parent = CamHolder.transform;
        this.transform.localPosition = Vector3.zero;
        this.transform.localRotation = Quaternion.Euler(0, 0, 0);

        if (CamHolder.transform.parent == null)
        {
            Targ_Rot_X = Rot_X = CamHolder.transform.rotation.eulerAngles.x;
            Targ_Rot_Z = Rot_Z = CamHolder.transform.rotation.eulerAngles.y;
            Rot_Y = CamHolder.transform.rotation.eulerAngles.z;
            PaningY_targ = PaningY = CamHolder.transform.position.y;
            PaningX_targ = PaningX = CamHolder.transform.position.x;
            PaningZ_targ = PaningZ = CamHolder.transform.position.z;
        }
        else
        {
            Targ_Rot_X = Rot_X = CamHolder.transform.localRotation.eulerAngles.x;
            Targ_Rot_Z = Rot_Z = CamHolder.transform.localRotation.eulerAngles.y;
            Rot_Y = CamHolder.transform.localRotation.eulerAngles.z;
            PaningY_targ = PaningY = CamHolder.transform.localPosition.y;
            PaningX_targ = PaningX = CamHolder.transform.localPosition.x;
            PaningZ_targ = PaningZ = CamHolder.transform.localPosition.z;
        }

        Zoom_targ = Zoom;

        if (!InitialCamera)
        {
            this.enabled = false;
            if (GetComponent<AudioListener>() != null)
                GetComponent<AudioListener>().enabled = false;
            GetComponent<Camera>().enabled = false;
        }
        else if (CurCamera == null)
        {
            CurCamera = this;
            GetComponent<Camera>().transparencySortMode = TransparencySortMode.Perspective;
            if (CurCamera.Rot_By_MouseMove_lock_cursor)
            {
                H_input.Hide_Cursor();
                Screen.lockCursor = true;
            }
            else
            {
                H_input.Show_Cursor();
                Screen.lockCursor = false;
            }
            Camera.SetupCurrent(GetComponent<Camera>());

            ResetStereo3D();
        }
        else
        {
            this.enabled = false;
            if (GetComponent<AudioListener>() != null)
                GetComponent<AudioListener>().enabled = false;
            GetComponent<Camera>().enabled = false;
        }
    }


    public void Start()
    {
        settings = SingletonMonoBehaviour<SavesManager>.Instance.Settings;
    }

    #region Update

    private void LateUpdate()
    {
        if (H_Core.Main_Gameplay && H_Menu.UnderMainMenu) return;
        if (H_Network.TournamentSpectator && !NewGlobalMap.MapShowed)
            Zoom_max += 5;
        if (this.InHand_Mode)
        {
            CalcValue -= Time.deltaTime;
            if (CalcValue < 0)
            {
                CalcValue = UnityEngine.Random.Range(0.2f, 0.7f);
                TARGposOfsX = UnityEngine.Random.Range(-this.InHand_Amplituda, this.InHand_Amplituda);
                TARGposOfsY = UnityEngine.Random.Range(-this.InHand_Amplituda, this.InHand_Amplituda);
                TARGposOfsZ = UnityEngine.Random.Range(-this.InHand_Amplituda, this.InHand_Amplituda);
            }

            float tx = posOfsX;
            float ty = posOfsY;
            float tz = posOfsZ;
            H_math.Flow(ref posOfsX, TARGposOfsX, 99, 100, false);
            H_math.Flow(ref posOfsY, TARGposOfsY, 99, 100, false);
            H_math.Flow(ref posOfsZ, TARGposOfsZ, 99, 100, false);
            tx -= posOfsX; ty -= posOfsY; tz -= posOfsZ;
            transform.localPosition += new Vector3(tx, ty, tz);

        }



        float ttx = XrotOfs;
        float tty = YrotOfs;
        float ttz = ZrotOfs;
        float usedShk = CamShk;

        if (RegularCameraShakingPower > usedShk)
            usedShk = RegularCameraShakingPower;

        if (usedShk > 0)
        {
            if (CamShk > MaximalShakingAccumulation)  // HardLimits on max Shake accumulation
                CamShk = MaximalShakingAccumulation;
            if (CamShk > 0)
            {
                CamShk -= ShakingFalloffSpeed * Time.deltaTime;
                if (CamShk < 0)
                    CamShk = 0;
            }

            CamShkCnt -= 8 * Time.deltaTime;
            if (CamShkCnt < 0)
            {
                CamShkCnt = UnityEngine.Random.Range(ShakingFrequencyMin, ShakingFrequencyMax);
                randYkeep = (UnityEngine.Random.Range(-ShakingAmplitude, ShakingAmplitude)) * usedShk * 0.3f;
                randXkeep = (UnityEngine.Random.Range(-ShakingAmplitude, ShakingAmplitude)) * usedShk * 0.3f;
                randZkeep = (UnityEngine.Random.Range(-ShakingAmplitude, ShakingAmplitude)) * usedShk * 0.3f;
            }
            XrotOfs += randXkeep * Time.deltaTime;
            YrotOfs += randYkeep * Time.deltaTime;
            ZrotOfs += randZkeep * Time.deltaTime;
        }
        H_math.Flow(ref XrotOfs, 0, 4, 5, false);
        H_math.Flow(ref YrotOfs, 0, 4, 5, false);
        H_math.Flow(ref ZrotOfs, 0, 4, 5, false);
        ttx -= XrotOfs; tty -= YrotOfs; ttz -= ZrotOfs;
        if (!FreeCameraMode)
        {
            transform.localPosition += new Vector3(tty * 0.01f, ttx * 0.01f, ttz * 0.01f);

            Vector3 vv = transform.localRotation.eulerAngles;
            transform.localRotation = Quaternion.Euler(vv.x + ttx, vv.y + tty, vv.z + ttz);
        }





        if (!LockCameraControl)
        {
            float _Rot_X = -H_math.GRADsin(Rot_Z);
            float _Rot_Y = -H_math.GRADcos(Rot_Z);

            if (Pan_As_Align_To_Object != null && Pan_As_Align_Active)
            {
                PaningX = Pan_As_Align_To_Object.position.x + Pan_align_offset.x;
                PaningY = Pan_As_Align_To_Object.position.y + Pan_align_offset.y;
                PaningZ = Pan_As_Align_To_Object.position.z + Pan_align_offset.z;
            }

            if (Pan_By_LMB_or_Finger && H_input.Moving[0] && !H_input.Moving[1] && !H_input.OnGui && !H_input.OverGui)
            {
                if (Pan_2D)
                {
                    PaningX -= H_input.Frame_delta[0].x * Pan_Speed;
                    PaningY -= H_input.Frame_delta[0].y * Pan_Speed;
                }
                else
                {
                    PaningX += H_input.Frame_delta[0].y * Pan_Speed * _Rot_X + H_input.Frame_delta[0].x * Pan_Speed * _Rot_Y;
                    PaningZ -= H_input.Frame_delta[0].x * Pan_Speed * _Rot_X - H_input.Frame_delta[0].y * Pan_Speed * _Rot_Y;
                }
            }
            if (Pan_By_RMB_or_TwoFingers && H_input.Moving[1])
            {
				if (Pan_2D)
                {
                    PaningX -= H_input.Frame_delta[1].x * Pan_Speed;
                    PaningY -= H_input.Frame_delta[1].y * Pan_Speed;
                }
                else
                {
                    PaningX += H_input.Frame_delta[1].y * Pan_Speed * _Rot_X + H_input.Frame_delta[1].x * Pan_Speed * _Rot_Y;
                    PaningZ -= H_input.Frame_delta[1].x * Pan_Speed * _Rot_X - H_input.Frame_delta[1].y * Pan_Speed * _Rot_Y;

                }
            }

			if (Pan_By_Moving && !H_input.Down[0])
			{
				float INPUTaxisX = Input.GetAxis("Mouse X") * H_input.DivMultiplayer * 20;
				float INPUTaxisY = Input.GetAxis("Mouse Y") * H_input.DivMultiplayer * 20;
				if (Pan_2D)
				{
					PaningX -= INPUTaxisX * Pan_Speed;
					PaningY -= INPUTaxisY * Pan_Speed;
				}
				else
				{
					PaningX += INPUTaxisY * Pan_Speed * _Rot_X + INPUTaxisX * Pan_Speed * _Rot_Y;
					PaningZ -= INPUTaxisX * Pan_Speed * _Rot_X - INPUTaxisY * Pan_Speed * _Rot_Y;
				}
			}

		}

        if (Pan_Limit)
        {
            H_math.Limit(ref PaningX, Pan_Limit_X_min_max.x, Pan_Limit_X_min_max.y);
            H_math.Limit(ref PaningY, Pan_Limit_Y_min_max.x, Pan_Limit_Y_min_max.y);
            H_math.Limit(ref PaningZ, Pan_Limit_Z_min_max.x, Pan_Limit_Z_min_max.y);
        }


        if (Smooth_Camera_Paning)
        {
            H_math.Flow(ref PaningX_targ, PaningX, SmoothPowerPanMin0, SmoothPowerPanMin0 + 1);
            H_math.Flow(ref PaningY_targ, PaningY, SmoothPowerPanMin0, SmoothPowerPanMin0 + 1);
            H_math.Flow(ref PaningZ_targ, PaningZ, SmoothPowerPanMin0, SmoothPowerPanMin0 + 1);

            H_math.Flow(ref PaningX_targ, PaningX, SmoothPowerPanMin0, SmoothPowerPanMin0 + 1);
            H_math.Flow(ref PaningY_targ, PaningY, SmoothPowerPanMin0, SmoothPowerPanMin0 + 1);
            H_math.Flow(ref PaningZ_targ, PaningZ, SmoothPowerPanMin0, SmoothPowerPanMin0 + 1);
        }
        else
        {
            PaningX_targ = PaningX;
            PaningY_targ = PaningY;
            PaningZ_targ = PaningZ;
        }

        if (!FreeCameraMode)
        {
            if (this.transform.parent.parent == null) // If camera global object
            {
                Vector3 temp = transform.parent.position;
                temp.x = PaningX_targ;
                temp.y = PaningY_targ;
                temp.z = PaningZ_targ;
                transform.parent.position = temp;
            }
            else
            {
                Vector3 temp = transform.parent.localPosition;
                temp.x = PaningX_targ;
                temp.y = PaningY_targ;
                temp.z = PaningZ_targ;
                transform.parent.localPosition = temp;
            }
        }

        if (Rot_As_Fallow_object != null && Rot_As_Fallow_Active)
        {
            Vector3 direction = (Rot_As_Fallow_object.position - transform.parent.position);
            Quaternion cameraAngle = Quaternion.LookRotation(direction);

            Rot_X = cameraAngle.eulerAngles.x;
            Rot_Z = cameraAngle.eulerAngles.y - transform.parent.parent.rotation.eulerAngles.y;
        }


        if (!LockCameraControl)
        {
            if ((Rot_By_LMB_or_Finger && !H_Network.TournamentSpectator && !ConfigPanel.Singleton.BackBtn.activeSelf && !NEW_UI_aditional.singletne.UI_Journal.activeSelf && H_input.Moving[0] && !H_input.Moving[1] && !H_input.OverGuiByIndex(0)))
            {
                if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedY)
                    Rot_X += H_input.Frame_delta[0].y * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
                else
                    Rot_X -= H_input.Frame_delta[0].y * Rot_Speed * (0.7f + settings.mainCameraSensitivity);

                if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedX)
                    Rot_Z -= H_input.Frame_delta[0].x * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
                else
                    Rot_Z += H_input.Frame_delta[0].x * Rot_Speed * (0.7f + settings.mainCameraSensitivity);

                if (Mathf.Abs(H_input.delta[0].x) > 0.05f)
                {
                     if(!NewControlling.zoom)
                    NewControlling.singletone.LinkToIt(-1);
                }

            }
            if (Rot_By_RMB_or_TwoFingers && H_input.Moving[1] && !H_input.OverGuiByIndex(1))
            {
                if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedY)
                    Rot_X += H_input.Frame_delta[1].y * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
                else
                    Rot_X -= H_input.Frame_delta[1].y * Rot_Speed * (0.7f + settings.mainCameraSensitivity);

                if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedX)
                    Rot_Z -= H_input.Frame_delta[1].x * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
                else
                    Rot_Z += H_input.Frame_delta[1].x * Rot_Speed * (0.7f + settings.mainCameraSensitivity);

                if (Mathf.Abs(H_input.delta[0].x) > 0.05f|| Mathf.Abs(H_input.delta[1].x) > 0.05f)
                {
                    if(!NewControlling.zoom)
                    NewControlling.singletone.LinkToIt(-1);
                }
            }
        }




        #region Angle Limitation

        if (Rot_Limited_X)
        {
            float impact = 0f;
            float maxZoom = Zoom_max - Zoom_min;
            if (enableRotXImpact && Zoom > 0f && maxZoom > 0f)
            {
                float multiplier = (Zoom - Zoom_min) / maxZoom;
                multiplier *= 1.25f;
                multiplier -= 0.25f;

                H_math.Limit(ref multiplier, 0f, 1f);

                impact = impactValue * multiplier;
            }

            float ld = Rot_Limit_X_direction + impact;

            while (ld < 360f) ld += 360f;
            while (Rot_X > 360f) Rot_X -= 360f;
            while (ld - Rot_X > 180f) Rot_X += 360f;

            H_math.Limit(ref Rot_X, ld - Rot_Limit_X_value, ld + Rot_Limit_X_value);
            H_math.Limit(ref Targ_Rot_X, ld - Rot_Limit_X_value, ld + Rot_Limit_X_value);
        }
        if (Rot_Limited_Z)
        {
            float ld = Rot_Limit_Z_direction;
            while (ld < 360) ld += 360;
            while (Rot_Z > 360) Rot_Z -= 360;
            while (ld - Rot_Z > 180) Rot_Z += 360;


            H_math.Limit(ref Rot_Z, ld - Rot_Limit_Z_value, ld + Rot_Limit_Z_value);
            H_math.Limit(ref Targ_Rot_Z, ld - Rot_Limit_Z_value, ld + Rot_Limit_Z_value);
        }
        else
            if (Rot_Z > 360)
        {
            Rot_Z -= 360;
        }
        else
            if (Rot_Z < 0)
        {
            Rot_Z += 360;
        }
        #endregion


        if (Smooth_Camera_Rotation)
        {
            if (Rot_Limited_Z)
            {
                H_math.Flow(ref Targ_Rot_Z, Rot_Z, SmoothPowerRotMin0, SmoothPowerRotMin0 + 1);
            }
            else
            {
                H_math.AngularFlow_GRAD(ref Targ_Rot_Z, Rot_Z, SmoothPowerRotMin0, SmoothPowerRotMin0 + 1);
            }

            if (Rot_Limited_X)
            {
                H_math.Flow(ref Targ_Rot_X, Rot_X, SmoothPowerRotMin0, SmoothPowerRotMin0 + 1);
            }
            else
            {
                H_math.AngularFlow_GRAD(ref Targ_Rot_X, Rot_X, SmoothPowerRotMin0, SmoothPowerRotMin0 + 1);
            }


            if (Rot_Limited_Z)
            {
                H_math.Flow(ref Targ_Rot_Z, Rot_Z, SmoothPowerRotMin0, SmoothPowerRotMin0 + 1);
            }
            else
            {
                H_math.AngularFlow_GRAD(ref Targ_Rot_Z, Rot_Z, SmoothPowerRotMin0, SmoothPowerRotMin0 + 1);
            }

            if (Rot_Limited_X)
            {
                H_math.Flow(ref Targ_Rot_X, Rot_X, SmoothPowerRotMin0, SmoothPowerRotMin0 + 1);
            }
            else
            {
                H_math.AngularFlow_GRAD(ref Targ_Rot_X, Rot_X, SmoothPowerRotMin0, SmoothPowerRotMin0 + 1);
            }
        }
        else
        {
            Targ_Rot_Z = Rot_Z;
            Targ_Rot_X = Rot_X;
        }

        if (!FreeCameraMode)
        {
            if (this.transform.parent.parent == null)
            {
                this.transform.parent.rotation = Quaternion.Euler(Targ_Rot_X, Targ_Rot_Z, Rot_Y);

            }
            else
            {
                this.transform.parent.localRotation = Quaternion.Euler(Targ_Rot_X, Targ_Rot_Z, Rot_Y);

            }
        }
        if (!LockCameraControl)
        {
            if (Zoom_By_Doubletap_or_Click)
            {
                if (H_input.DoubleClickTap && !H_input.OverGui && !TUT.Lock_zoom)
                {
                    float a = Mathf.Abs(Zoom - Zoom_max);
                    float b = Mathf.Abs(Zoom - Zoom_min);
                    if (a > b)
                        Zoom = Zoom_max;
                    else
                        Zoom = Zoom_min;
                }
            }
        }

        if (!NewGlobalMap.MapShowed)
        {
            if (!H_Network.TournamentSpectator && !TUT.Lock_firstPerson && Zoom < Zoom_min && T_Core.MyShip.UnderAbordage == null && !Auto_camera.FirstPerson && !T_Core.MyShip.DEFEATED && Auto_camera.singletone.MainCamera.enabled)
            {
                Auto_camera.FirstPerson = true;
                T_Core.MyShip.SetShipView(Ship.ViewType.FirstPerson);
                Zoom = 0;
                Zoom_targ = 0;
                Zoom_max = 0;
                Zoom_min = 0;
                GetComponent<Camera>().fieldOfView = 42f;
                transform.localPosition = Vector3.zero;
                posOfsX = 0;
                posOfsY = 0;
                posOfsZ = 0;
                ShakingAmplitude = 1;
                TARGposOfsX = 0;
                TARGposOfsY = 0;
                TARGposOfsZ = 0;
                randYkeep = 0;
                randXkeep = 0;
                randZkeep = 0;
                YrotOfs = 0;
                XrotOfs = 0;
                ZrotOfs = 0;
                Rot_Limit_X_direction = -3f;
                Rot_Limit_X_value = 22f;
                Rot_X = 716;
                Targ_Rot_X = 716;

                if (this.transform.parent.parent == null)
                    this.transform.parent.rotation = Quaternion.Euler(Targ_Rot_X, Targ_Rot_Z, Rot_Y);
                else
                    this.transform.parent.localRotation = Quaternion.Euler(Targ_Rot_X, Targ_Rot_Z, Rot_Y);
                Smooth_Camera_Paning = false;
                PaningY_targ = PaningY = 0f;
                Pan_align_offset = Vector3.zero;
                InHand_Amplituda = 0.007f;
                Pan_As_Align_To_Object = T_Core.MyShip.FirstPersonCampos;
            }
            else
            if (Zoom > Zoom_max && Auto_camera.FirstPerson)
            {
                Exit_firstPerson();
            }
        }


        H_math.Limit(ref Zoom, Zoom_min, Zoom_max);

        H_math.Flow(ref Zoom_targ, Zoom, SmoothPowerPanMin0, SmoothPowerPanMin0 + 1);
        H_math.Flow(ref Zoom_targ, Zoom, SmoothPowerPanMin0, SmoothPowerPanMin0 + 1);

        Vector3 tt = transform.localPosition;
        tt.z = -Zoom_targ + posOfsZ;
        if (!FreeCameraMode)
        {
            transform.localPosition = tt;

        }
        if (H_Network.TournamentSpectator && !NewGlobalMap.MapShowed)
            Zoom_max -= 5;
	}
    #endregion
}
