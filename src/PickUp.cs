/*
 * Floats a pickup on the sea and gives it a rocking, spinning pose each frame. With waterQuality 3
 * it follows two spawned wave track points 0.1 units ahead of and behind it; otherwise it runs
 * four spring-like bounce values against sea heights sampled around it. Wave1 and Wave2 are
 * created in Start and destroyed together with the pickup.
 */
using UnityEngine;

public class PickUp : MonoBehaviour
{
	/// <summary>
	/// Per sample point: x is the current height, y its vertical speed.
	/// </summary>
	private Vector2[] bounce= new Vector2[4];
	private float[] height= new float[4];
	
	public int Type=-1;
	public int Count=20;
	
		
	private GameObject Wave1;
	private GameObject Wave2;
	
	private float SmoothWave1;
	private float SmoothWave2;
	private float smoothMID;
	
	private float Waves;
	private float Rotation;
	
	void Awake ()
	{
			Waves= Random.Range(0,3);
			Rotation=Random.Range(0,360);
	}
	
	void Start ()
	{
		Wave1= Instantiate (T_Core.MySelf.HQwaterTrackPoint)as GameObject;
		Wave2= Instantiate (T_Core.MySelf.HQwaterTrackPoint)as GameObject;
	}
	void OnDestroy ()
	{
		if (Wave1!=null)
		{
			Destroy (Wave1);
			Destroy (Wave2);
		}
	}
	
		void Update ()
	{
		// Only x and z of the track points follow the pickup; their own y heights are kept.
		if (SavesManager.Instance.Settings.waterQuality==3)
		{
			
			float a =Wave1.transform.position.y;
			float b =Wave2.transform.position.y;
			
			
			Vector3 P1 = transform.position+Vector3.forward*0.1f;
			Vector3 P2 = transform.position-Vector3.forward*0.1f;
			
			P1.y=a;
			P2.y=b;
			
			H_math.Flow(ref SmoothWave1, P1.y,2, 3);
			H_math.Flow(ref SmoothWave2, P2.y,2, 3);
			
			Wave1.transform.position =P1;
			Wave2.transform.position =P2;
			
		}
		
		
		Vector3 newPos=transform.position;
		
		if (SavesManager.Instance.Settings.waterQuality==3)
		{
			//mixing buoyancy force
			float sm =(Wave1.transform.position.y+Wave2.transform.position.y)*0.5f;
			H_math.Flow(ref smoothMID, sm,3, 4);
			H_math.Flow(ref smoothMID, sm,2, 3);
			
			newPos.y = smoothMID;
		}else
		{
			Vector3 TS_Front = newPos-transform.forward*0.15f;
			Vector3 TS_Back = newPos+transform.forward*0.15f;
			Vector3 TS_Left = newPos-transform.right*0.15f;
			Vector3 TS_Right = newPos+transform.right*0.15f;
			
			
			height[0]=SeaHeightGrid.singletone.GetDepth_Point(TS_Front.x,TS_Front.z)+0.01f;
			height[1]=SeaHeightGrid.singletone.GetDepth_Point(TS_Back.x,TS_Back.z)+0.01f;
			
			height[2]=SeaHeightGrid.singletone.GetDepth_Point(TS_Left.x,TS_Left.z)+0.01f;
			height[3]=SeaHeightGrid.singletone.GetDepth_Point(TS_Right.x,TS_Right.z)+0.01f;
			for (int i=0;i<4;i++)
			{
				// Below its target a sample accelerates upward and keeps 60 percent of its speed
				// on crossing; above it, it accelerates downward and keeps 50 percent, which damps
				// the bounce.
				if (bounce[i].x<height[i])
				{
					bounce[i].y+=Time.deltaTime*0.25f;
					bounce[i].x+=bounce[i].y*Time.deltaTime;
					if (bounce[i].x>=height[i])
					{bounce[i].y*=0.6f;}
				}else
				{
					bounce[i].y-=Time.deltaTime*0.31f;
					bounce[i].x+=bounce[i].y*Time.deltaTime;
					if (bounce[i].x<height[i])
					{bounce[i].y*=0.5f;}
				}
			}
			newPos.y = (bounce[0].x+bounce[1].x+bounce[2].x+bounce[3].x)*0.25f;
		}
		
		transform.position =newPos;
		
		
		
		
		
		float AngleX=0;

		float AngleZ =0;
			if (SavesManager.Instance.Settings.waterQuality==3)
		{
		 AngleX =Quaternion.LookRotation(new Vector3(Wave1.transform.position.x,SmoothWave1,Wave1.transform.position.z)-new Vector3(Wave2.transform.position.x,SmoothWave2,Wave2.transform.position.z),Vector3.up).eulerAngles.x+90;
		}else
		{
		 // Slopes across the 0.3-unit spans between the front/back and left/right samples,
		 // converted from radians to degrees.
		 AngleX =H_math.GetAngle2D(0.3f,bounce[1].x*0.6f,0,bounce[0].x*0.6f)* 57.29578f;
		 AngleZ =H_math.GetAngle2D(bounce[3].x*0.6f,0.3f,bounce[2].x*0.6f,0)* 57.29578f;
		}
		
		
		Waves+=Time.deltaTime*2.5f;
		// Wrapping keeps the phase bounded instead of letting it grow without limit.
		if (Waves>H_math.PI2*200)
		{
			Waves-=H_math.PI2*200;
		}
		
		float waving =H_math.RADsin (Waves*0.3f);
		
		// Flipped 180 degrees on X, tilted by the slope plus a small sine wobble, and turned
		// slowly from its random starting yaw.
		transform.rotation =Quaternion.Euler (180+AngleX+waving*4,Rotation+Waves*3,AngleZ+waving*5);
		
			
	}
		
		
}
