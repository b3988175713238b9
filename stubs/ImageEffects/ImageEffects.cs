// Stand-in for the Standard Assets camera image effects: rendering is not rebuilt; plain components the camera removes.
using UnityEngine;

public class Vignetting : MonoBehaviour { }

public class SunShafts : MonoBehaviour { }

public class BloomAndLensFlares : MonoBehaviour { }

public class ColorCorrectionCurves : MonoBehaviour { }
