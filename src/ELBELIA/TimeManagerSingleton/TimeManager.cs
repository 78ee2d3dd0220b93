/*
 * Measures how much time has passed since per-key timestamps were saved. It uses a Unix time read
 * from a web server when one arrives within 1.5 seconds, and the device's UTC clock otherwise.
 * UpdateTimeManager resets the state, starts a coroutine that polls the request, and schedules
 * OnServerTimeout. Whichever comes first, a successful parse or the timeout, calls
 * InitTimeManagerWithServerTimeValue. That method snapshots device and server time, sets the
 * device validation level, replays queued resets, saves, and raises OnTimeManagerUpdated. Each
 * caller key keeps a device and server timestamp pair in SecurePlayerPrefs, and a separate seasons
 * fetch reports a time through OnTMServerForSeasonsUpdated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ELBELIA.TimeManagerSingleton {
	public class TimeManager : Singleton<TimeManager> {

		/// <summary>
		/// Set true at the end of initialisation; UpdateTimeManager clears _timeManagerUpdated but
		/// not this flag.
		/// </summary>
		public bool TMReady = false;

		public event System.Action<TimeManager> OnTimeManagerUpdated;
		public event System.Action<int> OnTMServerForSeasonsUpdated;
		/// <summary>
		/// Seconds; a server and device clock closer than this raise the validation level to 2.
		/// </summary>
		private const int MAX_TIME_DIFFERENCE_SD = 120;
		/// <summary>
		/// Seconds before OnServerTimeout runs through Invoke.
		/// </summary>
		private const float SERVER_TIMEOUT = 1.5f;

		/// <summary>
		/// kDeviceTime holds the last device time recorded at initialisation; the other two
		/// constants prefix caller keys.
		/// </summary>
		private const string kDeviceTime = "kdt";
		private const string kDeviceTimestamp = "kdts";
		private const string kServerTimestamp = "ksts";
		
		private const string kServerAddress = "https://unblip.com/cgi-bin/time1.cgi";

		/// <summary>
		/// 0 means no check passed, 1 means the device clock moved forward since the stored
		/// kDeviceTime, and 2 means it is within MAX_TIME_DIFFERENCE_SD of the server.
		/// </summary>
		private int _deviceTimeValidationLevel = 0;
		private bool _serverTimeIsValid = false;
		private bool _timeManagerUpdated = false;
		/// <summary>
		/// _deviceTime and _serverTime are captured together, so the current server time is
		/// estimated as _serverTime + (now - _deviceTime). For example, server 1000 and device 990
		/// at init, then device 1020, gives 1030.
		/// </summary>
		private int _deviceTime = 0;
		private int _serverTime = 0;

		/// <summary>
		/// Keys whose reset was requested before initialisation; they are replayed and cleared once
		/// it finishes.
		/// </summary>
		private List<string> _delayedResetKeys = null;

		/// <summary>
		/// Cleared by OnServerTimeout to stop a fetch coroutine's polling loop.
		/// </summary>
		private bool _waitingForTimeGet = false;
		public bool serverTimeReady = false;
		/// <summary>
		/// Out target for both parsers.
		/// </summary>
		public int serverTimeResult;

		private void Awake() {
			_delayedResetKeys = new List<string>();
		}

		public void UpdateNow() {
			UpdateTimeManager();
		}

		public int serverTime;

		public bool IsReady() {
			return _timeManagerUpdated;
		}

		public bool HasKey(string key) {
			return SecPlayerPrefs.SecurePlayerPrefs.HasKey(GetKeyForDeviceTimeStamp(key));
		}

		public void RemoveKey(string key) {
			SecPlayerPrefs.SecurePlayerPrefs.DeleteKey(GetKeyForDeviceTimeStamp(key));
			SecPlayerPrefs.SecurePlayerPrefs.DeleteKey(GetKeyForServerTimeStamp(key));
		}

		/// <summary>
		/// Writes both timestamps for the key, each shifted by timeCorrection. Before
		/// initialisation only the key is queued, and the replay calls this again with no
		/// correction.
		/// </summary>
		public void ResetTimeStampForKey(string key, int timeCorrection = 0) {

			if (_timeManagerUpdated == true) {
				int deviceTime = TimeIntervalSince1970();

				SecPlayerPrefs.SecurePlayerPrefs.SetInt (GetKeyForDeviceTimeStamp(key), deviceTime + timeCorrection);
				if (_serverTimeIsValid == true) {

					// Server timestamp is the estimated current server time, not the device time.
					int dt = deviceTime - this._deviceTime;
					int serverTime = this._serverTime + dt;

					SecPlayerPrefs.SecurePlayerPrefs.SetInt (GetKeyForServerTimeStamp(key), serverTime + timeCorrection);
				} else {
					SecPlayerPrefs.SecurePlayerPrefs.SetInt (GetKeyForServerTimeStamp(key), deviceTime + timeCorrection);
				}
			} else {
				_delayedResetKeys.Add(key);
			}
			// *** Save the key value without delay ***
			SecPlayerPrefs.SecurePlayerPrefs.Save();
		}

		/// <summary>
		/// Returns -1 before initialisation, and the current Unix time when the key was never
		/// reset, so an unknown key reads as a very long elapsed time. Otherwise a positive device
		/// difference wins at level 2. Next comes a positive server difference when server time is
		/// valid and the stored server stamp is nonzero. Failing both, the device difference is
		/// returned, and it may be zero or negative.
		/// </summary>
		public int ElapsedTimeForKey(string key) {
			if (_timeManagerUpdated == false) {
				return -1;
			}

			if (SecPlayerPrefs.SecurePlayerPrefs.HasKey(GetKeyForDeviceTimeStamp(key)) == true) {
				int deviceTime = TimeIntervalSince1970();
				int timeStampDevice = SecPlayerPrefs.SecurePlayerPrefs.GetInt(GetKeyForDeviceTimeStamp(key));
				int deviceDifference = deviceTime - timeStampDevice;

				if (_deviceTimeValidationLevel == 2 && deviceDifference > 0) {
					return deviceDifference;
				}

				if (_serverTimeIsValid == true && SecPlayerPrefs.SecurePlayerPrefs.GetInt(GetKeyForServerTimeStamp(key)) != 0) {
					int dt = deviceTime - this._deviceTime;
					int serverTime = this._serverTime + dt;
					int timeStampServer = SecPlayerPrefs.SecurePlayerPrefs.GetInt(GetKeyForServerTimeStamp(key));

					int serverDifference = serverTime - timeStampServer;
					if (serverDifference > 0) {
						return serverDifference;
					}
				}

				if (_deviceTimeValidationLevel == 1 && deviceDifference > 0) {
					return deviceDifference;
				}
				return deviceDifference;
			}
			return TimeIntervalSince1970();
		}


		/// <summary>
		/// Seconds left until timeInterval has passed since the key was reset. Interval 300 with
		/// elapsed 120 gives 180, and elapsed 400 gives 0. A negative elapsed value adds to the
		/// interval: -1 (not ready) gives 301.
		/// </summary>
		public int FireTimeWithTimeInterval(int timeInterval, string key) {
			int elapsedTime = ElapsedTimeForKey(key);

			if (elapsedTime < 0) {
				return timeInterval - elapsedTime;
			}

			if (elapsedTime >= timeInterval) {
				return 0;
			}
			return (timeInterval - elapsedTime);
		}

		/// <summary>
		/// Seconds from the estimated server time to dateToCheck, positive when the date is later.
		/// UnixTimeStamp does no time zone conversion, so the date is measured as if it were UTC.
		/// </summary>
		public int GetDifferenceTime(DateTime dateToCheck) {
			// *** Setup timers
			int dateToCheckValue = UnixTimeStamp(dateToCheck);
			int deviceTime = TimeIntervalSince1970();
			int dt = deviceTime - this._deviceTime;
			int serverTime = this._serverTime + dt;

			int difference = dateToCheckValue - serverTime;
			return difference;
		}



		#region Private
			
		/// <summary>
		/// Flags are cleared before the fetch so IsReady and ElapsedTimeForKey report not ready,
		/// and ResetTimeStampForKey queues, until initialisation runs again.
		/// </summary>
		void UpdateTimeManager() {

			_timeManagerUpdated = false;
			_serverTimeIsValid = false;
			_deviceTimeValidationLevel = 0;

			ReadServerTime();
			// Scheduled by name; the success path cancels it with the same string.
			Invoke("OnServerTimeout", SERVER_TIMEOUT);
		}
		
		void ReadServerTime() {
			StartCoroutine(GetServerTime());
		}

		/// <summary>
		/// Polls every 0.1 s until the request completes or the timeout clears _waitingForTimeGet.
		/// </summary>
		IEnumerator GetServerTime() {
			string url = kServerAddress;

			Log.Green("TM: Asking server for UTC time");

			WWW www = new WWW(url);
			_waitingForTimeGet = true;

			while (www.isDone == false && _waitingForTimeGet == true) {
				yield return new WaitForSeconds(0.1f);
			}

			// Still true means the request finished before the timeout.
			if (_waitingForTimeGet == true) {
				ParseAndSaveServerTime(www.text);
			} else {
				Log.Green("TM: Server timed out, using regular time");
			}
		}

		private void ParseAndSaveServerTime(string timeString) {

			// The response body must be a plain integer.
			bool result = Int32.TryParse(timeString, out serverTimeResult);
			if (result == false) {
				Log.Green ("TM: Error parsing server time, another try sheduled");
				// The retry shares the still-pending timeout, so 1.5 s bounds all attempts
				// together.
				ReadServerTime();
			} else {
				serverTimeReady = true;
				Log.Green ("TM: Parsed server time: " + serverTimeResult);

				// Cancelling keeps OnServerTimeout from later clearing _waitingForTimeGet for
				// another fetch; a second initialisation would already return early.
				CancelInvoke ("OnServerTimeout");

				// *** Server is the primary time source ***

				InitTimeManagerWithServerTimeValue (serverTimeResult);
			}


		}

		/// <summary>
		/// serverTimeStamp -1 means no server time, giving device-only initialisation. Runs at most
		/// once per UpdateTimeManager because of the guard.
		/// </summary>
		private void InitTimeManagerWithServerTimeValue(int serverTimeStamp) {
			if (_timeManagerUpdated == true) {
				return;
			}

			if (serverTimeStamp != -1) {
				Log.Green("TM: Using server time");
			}
			
			// Set before the replay loop so ResetTimeStampForKey writes the queued keys instead of
			// queueing them again.
			_timeManagerUpdated = true;

			_deviceTime = TimeIntervalSince1970();

			// Compares with the device time saved by the previous initialisation. Saved 1000 and
			// now 1500 gives dt 500, so level 1.
			int dt = _deviceTime - SecPlayerPrefs.SecurePlayerPrefs.GetInt(kDeviceTime);
			if (dt > 0) {
				_deviceTimeValidationLevel = 1;
			}
			
			SecPlayerPrefs.SecurePlayerPrefs.SetInt(kDeviceTime, _deviceTime);
			
			if (serverTimeStamp != -1) {

				_serverTimeIsValid = true;

				_serverTime = serverTimeStamp;

				// Server 1000 and device 1060 gives 60, under 120, so level 2; a 200 s gap leaves
				// the level from the device check.
				int dv = Mathf.Abs(_serverTime - _deviceTime);
				if (dv < MAX_TIME_DIFFERENCE_SD) {
					_deviceTimeValidationLevel = 2;
				}
			}

			foreach (string key in _delayedResetKeys) {
				ResetTimeStampForKey(key);
			}
			_delayedResetKeys.Clear();
			
			SecPlayerPrefs.SecurePlayerPrefs.Save();



			TMReady = true;
			Log.Green ("TM: Notify delegates");
			if (OnTimeManagerUpdated != null) {
				OnTimeManagerUpdated(this);
			}

		}


		/// <summary>
		/// Stops any fetch loop and initialises from device time alone.
		/// </summary>
		void OnServerTimeout() {
			_waitingForTimeGet = false;
			InitTimeManagerWithServerTimeValue(-1);
		}

		public void ReadServerTimeForSeasons() {
			StartCoroutine(GetServerTimeForSeasons());
		}

		/// <summary>
		/// Shares _waitingForTimeGet and the OnServerTimeout name with the main fetch, so a pending
		/// timeout from UpdateTimeManager also stops this wait, which then reports device time.
		/// </summary>
		IEnumerator GetServerTimeForSeasons() {
			string url = kServerAddress;

			Log.Green("TM: Asking server for UTC time");

			WWW www = new WWW(url);
			_waitingForTimeGet = true;

			while (www.isDone == false && _waitingForTimeGet == true) {
				yield return new WaitForSeconds(0.1f);
			}

			if (_waitingForTimeGet == true) {
				ParseAndSaveServerTimeForSeasons(www.text);
			} else {
				Log.Green("TM: Server timed out, using regular time");
				if (OnTMServerForSeasonsUpdated != null) {
					OnTMServerForSeasonsUpdated (TimeIntervalSince1970 ());
				}
			}
		}
		/// <summary>
		/// Counts consecutive seasons parse attempts; reset to 0 on success or after giving up.
		/// </summary>
		int timeTries = 0;

		private void ParseAndSaveServerTimeForSeasons(string timeString) {
			timeTries++;
			bool result = Int32.TryParse(timeString, out serverTimeResult);
			if (result == false) {

				// Up to five attempts, then the device time is reported instead.
				if (timeTries < 5) {
					ReadServerTimeForSeasons ();
				} else {
					if (OnTMServerForSeasonsUpdated != null) {
						OnTMServerForSeasonsUpdated (TimeIntervalSince1970 ());
					}
					timeTries = 0;
				}

			} else {


				timeTries = 0;

				if (OnTMServerForSeasonsUpdated != null) {
					OnTMServerForSeasonsUpdated (serverTimeResult);
				}
				// Also cancels a timeout left pending by UpdateTimeManager.
				CancelInvoke ("OnServerTimeout");
			}
		}

		/// <summary>
		/// Returns -1 before initialisation. With valid server time it returns the server value
		/// captured at init, without the device time elapsed since. Every other path returns the
		/// current device time.
		/// </summary>
		public int GetTime(){
			if(!_timeManagerUpdated) return -1;
			if (_serverTimeIsValid && _serverTime > 0) {
				return _serverTime;
			}

			int deviceTime = TimeIntervalSince1970();
			if (_deviceTimeValidationLevel == 2 && deviceTime > 0) {
				return deviceTime;
			}
			if (_deviceTimeValidationLevel == 1 && deviceTime > 0) {
				return deviceTime;
			}
			return deviceTime;
		}



		/// <summary>
		/// Whole seconds since 1970-01-01, rounded by Convert.ToInt32, which throws when the value
		/// exceeds the Int32 range.
		/// </summary>
		int UnixTimeStamp(DateTime timeToConvert) {
			TimeSpan span = timeToConvert.Subtract(new DateTime(1970, 1, 1));
			return Convert.ToInt32(span.TotalSeconds);
		}


		public int TimeIntervalSince1970 () {
			return UnixTimeStamp(DateTime.UtcNow);
		}

		/// <summary>
		/// The device and server prefixes keep a key's two stored values apart.
		/// </summary>
		private string GetKeyForDeviceTimeStamp(string key) {
			return kDeviceTimestamp + key;
		}

		private string GetKeyForServerTimeStamp(string key) {
			return kServerTimestamp + key;
		}

		#endregion
	}
}
