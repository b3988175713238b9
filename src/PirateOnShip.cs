/*
 * Same idle motion as PirateAnimation, without its singleton, camera or start-up logic: random
 * rotation targets for Case and Head are re-rolled every 0.25 to 0.95 seconds, each axis with a 10
 * or 17 percent chance, and the applied angles are eased toward them every frame.
 */
using UnityEngine;

public class PirateOnShip : MonoBehaviour {
	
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
	
	void Update ()
	{
		ChangerBehav+=Time.deltaTime;
		if (ChangerBehav>0.95)
		{
			ChangerBehav=Random.Range(0,0.7f);
			if (Random.Range(0,100)<17){caseRotationZ=Random.Range(-9,18);}
			if (Random.Range(0,100)<10){caseRotationX=Random.Range(-10,4);}
			if (Random.Range(0,100)<17){caseRotationY=Random.Range(-4,4);}
			if (Random.Range(0,100)<10){headRotationX=Random.Range(25,-19);}
			if (Random.Range(0,100)<17){headRotationY=Random.Range(-10,10);}
			if (Random.Range(0,100)<17){headRotationZ=Random.Range(-50,50);}
		}
		
		// Targets jump, but only the underscored angles are applied, each passed through
		// H_math.Flow every frame.
		H_math.Flow(ref _caseRotationZ, caseRotationZ, 8, 9);
		H_math.Flow(ref _caseRotationX, caseRotationX, 9, 10);
		H_math.Flow(ref _caseRotationY, caseRotationY, 9, 10);
		
		H_math.Flow(ref _headRotationX, headRotationX, 5, 6);
		H_math.Flow(ref _headRotationY, headRotationY, 5, 6);
		H_math.Flow(ref _headRotationZ, headRotationZ, 4, 5);
		
		// Either transform may be left unassigned; its rotation is then skipped.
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
