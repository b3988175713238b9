// Stand-in for an outside tool component of unknown origin (GlEsTools): the game only finds and destroys it.
using UnityEngine;

namespace GlEsTools
{
    public class GlEsTools : MonoBehaviour { }
}
