/*
 * Idles a character by re-rolling random rotation targets for its Case and Head transforms at
 * short random intervals and easing the applied angles toward them each frame. Awake registers the
 * static singletone and places the camera by screen aspect; Start toggles a child object from the
 * saved map day and month or the current town event.
 */
using UnityEngine;

public class PirateAnimation : MonoBehaviour {
	public static PirateAnimation singletone;
	public float caseRotationZ;
	public float caseRotationX;
	public float caseRotationY;

	public float headRotationX;
	public float headRotationY;
	public float headRotationZ;

	public float _caseRotationZ;
	public float _caseRotationX;
	public float _caseRotationY;

	public float _headRotationX;
	public float _headRotationY;
	public float _headRotationZ;

	float ChangerBehav=0;
	
	public Transform Case;
	public Transform Head;

	public H_camera Camera;

	void Awake ()
	{
		singletone=this;
		// An aspect below 1.5 takes the first offset; a 4:3 screen gives 1.33 and uses it.
		Vector3 camPos = (float)(Screen.width) / (float)(Screen.height) < 1.5f ? new Vector3(-0.096f,-0.2f,0.12f) :new Vector3(-0.075f,-0.2f,0.118f);
		
		Camera.transform.localPosition =camPos;
	}
	void Start ()
	{
		bool halloween=false;
		int day =(int)SavesManager.Profile.map.day;
		int month =(int)SavesManager.Profile.map.month;
		if (day==8&month==8)halloween=true;
		if (day==22&month==2)halloween=true;
		if (day==1&month==3)halloween=true;
		if (day==29&month==11)halloween=true;
		if (Events.Town_Event!=null&&Events.Town_Event.SaveIndex==2105)halloween=true;
		
		
		// Requires hierarchy child 0 to have a child at index 1.
		transform.GetChild(0).GetChild(1).gameObject.SetActive(halloween);
	}
	void Update ()
	{
		ChangerBehav+=Time.deltaTime;
		if (ChangerBehav>0.95)
		{
		// Restarting between 0 and 0.7 makes the next re-roll come 0.25 to 0.95 seconds later.
		ChangerBehav=Random.Range(0,0.7f);
			// Each axis changes with its own odds: Random.Range(0,100) < 17 is a 17 in 100 chance.
			if (Random.Range(0,100)<17){caseRotationZ=Random.Range(-9,18);}
			if (Random.Range(0,100)<10){caseRotationX=Random.Range(-10,4);}
			if (Random.Range(0,100)<17){caseRotationY=Random.Range(-4,4);}
			if (Random.Range(0,100)<10){headRotationX=Random.Range(25,-19);}
			if (Random.Range(0,100)<17){headRotationY=Random.Range(-10,10);}
			if (Random.Range(0,100)<17){headRotationZ=Random.Range(-50,50);}
		}

		H_math.Flow(ref _caseRotationZ, caseRotationZ, 8, 9);
		H_math.Flow(ref _caseRotationX, caseRotationX, 9, 10);
		H_math.Flow(ref _caseRotationY, caseRotationY, 9, 10);

		H_math.Flow(ref _headRotationX, headRotationX, 5, 6);
		H_math.Flow(ref _headRotationY, headRotationY, 5, 6);
		H_math.Flow(ref _headRotationZ, headRotationZ, 4, 5);

		if (Case!=null)
		{
			Case.localRotation=Quaternion.Euler(_caseRotationX,_caseRotationY,_caseRotationZ);
		}
		if (Head!=null)
		{
			Head.localRotation=Quaternion.Euler(_headRotationX,_headRotationY,_headRotationZ);
		}
	}
}
