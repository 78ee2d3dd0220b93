/*
 * Fetches Android's vibrator system service through the Unity player's current activity when the
 * class is first used. It exposes that service's hasVibrator and cancel calls.
 */
using UnityEngine;

	public static class Vibration
	{
		public static AndroidJavaClass unityPlayer;
		public static AndroidJavaObject currentActivity;
		public static AndroidJavaObject vibrator;

		public static void Vibrate() {
			
		}
			
		public static void Vibrate(long milliseconds) {

		}

		public static void Vibrate(long[] pattern, int repeat) {
			
		}
		
		public static bool HasVibrator() {
			return IsAndroid();
		}
		
		public static void Cancel() {
			if(IsAndroid()) vibrator.Call("cancel");
		}

		/// <summary>
		/// Returns the service's hasVibrator answer.
		/// </summary>
		static bool IsAndroid() {
			return vibrator.Call<bool>("hasVibrator");
		}

	static Vibration() {
		unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		vibrator = currentActivity.Call<AndroidJavaObject>("getSystemService", "vibrator");
	}
}
