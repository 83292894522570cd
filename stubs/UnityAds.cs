// Stands in for the ad service: a rewarded video is always ready and reports at once whether it was watched to the end.
using System;

public static class UnityAds {
	// Only a test's own call sets it false.
	public static bool finishes = true;

	public static bool IsRewardReady () {
		return true;
	}

	public static void ShowRewardedVideo (Action<bool> onResult) {
		onResult (finishes);
	}
}
