// Stand-in for the Unity Ads service (UnityEngine.Advertisements), which can't be reached here: ready once
// initialised, and Show logs that an ad was shown.
namespace UnityEngine.Advertisements {
	public static class Advertisement {
		private static bool initialized;
		public static void Initialize (string gameId, bool testMode) => initialized = true;
		public static bool IsReady () => initialized;
		public static void Show () => Debug.Log ("Unity Ads: ad shown");
	}
}
