/*
 * Static recording and broadcasting queries that always report unavailable and inactive, while
 * StartRecording reports success and the stop, preview and discard calls do nothing.
 */
using UnityEngine;

public class ReplayKitHelper : MonoBehaviour
{
	public static bool isBroadcastAvaliable ()
	{
		return false;
	}

	public static void StopBroadcasting ()
	{
		
	}

	public static bool isBroadcasting ()
	{
		return false;
	}

	public static bool isRecordAvaliable ()
	{
		return false;
	}

	public static bool StartRecording ()
	{
		// The try body cannot throw, so callers always get true.
		try {
			return true;
		} catch (System.Exception) {
			return false;
		}
	} //StartRecording

	public static void StopRecording ()
	{
	}
	
	public static bool isRecording () {
        return false;
		
	}

	public static void PreviewRecording () {
		
	}

	public static void DiscardRecording () {
		
	}

}
