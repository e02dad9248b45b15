/*
 * Measures wall-clock time between launches and gates a spin behind a ten-hour cooldown. Init
 * reads the last start time, which is stored as DateTime.ToBinary text, and sets
 * minutesSinceLastStart, which the need managers use for offline changes. It then calls
 * InitSpinValues, which compares the saved spin time with now and calls EnableSpin or DisableSpin.
 * SpinTimerTick advances the elapsed span in memory by one second per call and returns the
 * remaining cooldown as text.
 */
using UnityEngine;

public static class S_TimeManager{
	static System.DateTime currentDate;
	static System.DateTime oldDate;
	static System.TimeSpan timeDiference;

	public static int minutesSinceLastStart;

	static System.DateTime oldSpinTime;
	static System.TimeSpan timeDiferenceSinceLastSpin;

	static System.TimeSpan tenHours;
	static System.TimeSpan oneSecond;
	static System.TimeSpan tmpSpan;

	static string timer;

	public static void Init(){
		oneSecond = new System.TimeSpan(0, 0,1);
		tenHours = new System.TimeSpan(10,0 ,0);
		string tmpTime = PlayerPrefs.GetString("lastStart");
		// An empty or missing key marks the first launch: the current time is saved at once, so
		// the difference computed below is about zero.
		if(string.IsNullOrEmpty(tmpTime)){
			Debug.Log("FIST START EVER");
			oldDate = System.DateTime.Now;
			string binaryDate = oldDate.ToBinary().ToString();
			PlayerPrefs.SetString("lastStart", binaryDate);
			LevelManagerScript.firstStartEver = true;
		}
		else{
			long tmpLong = System.Convert.ToInt64(tmpTime);
			oldDate = System.DateTime.FromBinary(tmpLong);
			LevelManagerScript.firstStartEver = false;
		}
		currentDate = System.DateTime.Now;
		timeDiference = currentDate.Subtract(oldDate);
		// This is rounded to whole minutes; for example, 90 seconds is 1.5 minutes, which rounds
		// to 2.
		minutesSinceLastStart = Mathf.RoundToInt((float)timeDiference.TotalMinutes);
		Debug.Log("minutes since last start: "+minutesSinceLastStart);
		
		InitSpinValues();
	}
	public static void InitSpinValues(){
		if(!PlayerPrefs.HasKey("lastSpinTime")){
			
			LevelManagerScript.canSpin = true;
			
			LevelManagerScript.Instance.EnableSpin();
			return;
		}
		string tmpString = PlayerPrefs.GetString("lastSpinTime");
		long tmpLong = System.Convert.ToInt64(tmpString);
		oldSpinTime = System.DateTime.FromBinary(tmpLong);
		timeDiferenceSinceLastSpin = System.DateTime.Now.Subtract(oldSpinTime);
		Debug.Log("timeDiferenceSinceLastSpin   "+timeDiferenceSinceLastSpin);
		// Here only strictly more than ten hours enables the spin, whereas SpinTimerTick also
		// accepts exactly ten hours.
		if(timeDiferenceSinceLastSpin.CompareTo(tenHours) > 0){
			
			LevelManagerScript.canSpin = true;
			
			LevelManagerScript.Instance.EnableSpin();
		}
		else{
			
			LevelManagerScript.canSpin = false;
			
			LevelManagerScript.Instance.DisableSpin();
		}
	}
	public static void SetState(System.DateTime timeToSave){
		string tmpString = timeToSave.ToBinary().ToString();
		// This overwrites the start time that the next Init compares against, which sets the
		// offline minutes on the next launch.
		PlayerPrefs.SetString("lastStart", tmpString);
	}
	public static void SetLastSpinTime(){
		string tmpString = System.DateTime.Now.ToBinary().ToString();
		// Zeroing the span restarts the countdown at the full ten hours without rereading
		// PlayerPrefs.
		timeDiferenceSinceLastSpin = new System.TimeSpan();
		PlayerPrefs.SetString("lastSpinTime", tmpString);
	}
	public static string SpinTimerTick(){
		timer = string.Empty;
		if(timeDiferenceSinceLastSpin.CompareTo(tenHours) >= 0){
			
			LevelManagerScript.canSpin = true;
			
			LevelManagerScript.Instance.EnableSpin();
		}
		// Each call counts one second, so the countdown tracks real time only when this is called
		// once per second.
		timeDiferenceSinceLastSpin = timeDiferenceSinceLastSpin.Add(oneSecond);
		tmpSpan = tenHours.Subtract(timeDiferenceSinceLastSpin);
		if(tmpSpan < System.TimeSpan.Zero){
			tmpSpan = System.TimeSpan.Zero;
		}
		// Each field is padded to two digits; for example, 9 h 5 min 3 s becomes 09:05:03, and a
		// negative remainder is shown as 00:00:00.
		if(tmpSpan.Hours < 10){
			timer = "0" + tmpSpan.Hours.ToString() + ":";
		}
		else{
			timer = tmpSpan.Hours.ToString() + ":";
		}
		if(tmpSpan.Minutes < 10){
			timer = timer + "0" + tmpSpan.Minutes.ToString() + ":";
		}
		else{
			timer = timer + tmpSpan.Minutes.ToString() + ":";
		}
		if(tmpSpan.Seconds < 10){
			timer = timer + "0" + tmpSpan.Seconds.ToString();
		}
		else{
			timer = timer + tmpSpan.Seconds.ToString();
		}
		return timer;
	}
}
