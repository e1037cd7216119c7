// Stand-in for the Spine runtime's SkeletonAnimation (Spine.Unity), a skeletal renderer: the
// fields the scripts set, nothing drawn.
namespace Spine.Unity
{
	public class SkeletonAnimation : UnityEngine.Behaviour
	{
		public bool loop;
		public float timeScale = 1f;
	}
}
