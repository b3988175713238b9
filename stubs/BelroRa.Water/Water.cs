// Stand-in for the BelroRa.Water ocean renderer asset: rendering is not rebuilt; a calm, flat sea at the Water object's height.
using UnityEngine;

namespace BelroRa.Water
{
    public class WaterProfile : ScriptableObject { }

    public class Water : MonoBehaviour
    {
        public struct WeightedProfile
        {
            public WaterProfile profile;
            public float weight;

            public WeightedProfile(WaterProfile profile, float weight)
            {
                this.profile = profile;
                this.weight = weight;
            }
        }

        public class WaterProfilesManager
        {
            public WeightedProfile[] Profiles { get; private set; } = new WeightedProfile[0];

            /// <summary>Blends the look of the sea from these profiles by weight.</summary>
            public void SetProfiles(params WeightedProfile[] profiles) { Profiles = profiles; }
        }

        public WaterProfilesManager ProfilesManager { get; } = new WaterProfilesManager();

        /// <summary>The time the waves are animated by.</summary>
        public float Time;
    }

    /// <summary>Samples the sea at points; the flat sea has no displacement and no wave forces.</summary>
    public class WaterSample
    {
        public enum DisplacementMode { Height, Displacement, HeightAndForces }

        public WaterSample(Water water, DisplacementMode mode, float precision) { }

        public void Start(Vector3 origin) { }

        public void Stop() { }

        /// <summary>Displacement of the surface above (x, z) from the Water object's height, and the wave forces there.</summary>
        public void GetAndResetFast(float x, float z, float time, ref Vector3 result, ref Vector3 forces)
        {
            result = Vector3.zero;
            forces = Vector3.zero;
        }
    }

    public class WaterCamera : MonoBehaviour { }

    public class UnderwaterIME : MonoBehaviour { }

    public class WaterDropsIME : MonoBehaviour { }
}
