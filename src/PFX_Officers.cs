/*
 * Rewrites particle lifetimes every frame from the camera's yaw, a fixed offset and the shared
 * per-slot angle values, giving the first PercentHP share of particles those values and the rest a
 * fixed 2.
 */
using UnityEngine;

public class PFX_Officers : MonoBehaviour
{		private ParticleSystem MyPFX;
		public float PercentHP =1f;
		private ParticleSystem MyPFX_shoot;
        private static Color ShootColor = new Color(0.83f, 0.89f, 1);
		public static int[] angle= new int[7];
		private ParticleSystem.Particle[] p ;
		private int Rotation=9;
	void Start ()
	{
			MyPFX=GetComponent<ParticleSystem>();
	}
		private int[] angleOut= new int[7];
	void LateUpdate ()
	{
			if (p==null||p.Length!=MyPFX.particleCount+1)
			{
			p= new ParticleSystem.Particle[MyPFX.particleCount+1];
			}
			// Yaw in 10-degree steps, reversed: 95 degrees gives (int)(36 - 9.5) = 26.
			int R= (int)(36-((Auto_camera.singletone.MainCamera.transform.rotation.eulerAngles.y)/10));
			for (int i=0;i<7;i++)
			{
				// Wrapped into 0..35, then shifted to 5..40; 26 + 9 + 0 = 35 stays 35 and is
				// stored as 40.
				angleOut[i]=(R+Rotation+angle[i])%36;
				if (angleOut[i]<0)
				{angleOut[i]+=36;}
				angleOut[i]+=5;
			}
			int topSize=0;
			int ParSize = MyPFX.GetParticles(p);
			for (;topSize<ParSize*PercentHP;topSize++)
			{
				p[topSize].remainingLifetime =angleOut[topSize%7];
			}
			for (;topSize>=ParSize*PercentHP&&topSize<ParSize;topSize++)
			{
				p[topSize].remainingLifetime =2;
			}
			MyPFX.SetParticles(p, ParSize);
	}
	
	
}
