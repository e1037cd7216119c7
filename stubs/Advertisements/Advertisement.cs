// Stand-in for the Unity Ads service (UnityEngine.Advertisements): an ad is always ready, and
// showing one logs that it was shown and returns; no ad is played.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static int shownCount;
		public static bool IsReady() => true;
		public static bool IsReady(string placementId) => true;
		public static void Show() => Show(null);
		public static void Show(string placementId)
		{
			shownCount++;
			Debug.Log("Advertisement shown" + (placementId != null ? ": " + placementId : ""));
		}
	}
}
