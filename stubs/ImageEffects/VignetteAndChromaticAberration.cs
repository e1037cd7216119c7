// Stand-in for the standard assets' image effect VignetteAndChromaticAberration
// (UnityStandardAssets.ImageEffects): keeps the value set, draws nothing.
namespace UnityStandardAssets.ImageEffects
{
	public class VignetteAndChromaticAberration : UnityEngine.Behaviour
	{
		public float chromaticAberration;
	}
}
