/*
 * Scales font sizes from a 720-pixel reference height, gives Unix times in seconds, and picks
 * English or Japanese text.
 */
using UnityEngine;
using System;

public static class GrUtil {
	public static int font16, font20, font24, font32, font40, font60;

	public static void Init(){
		// On a 1280-high screen the scale is about 1.78, so font40 becomes 71 after truncation.
		float scale = Screen.height / 720f;
		font16 = (int)(16 * scale);
		font20 = (int)(20 * scale);
		font24 = (int)(24 * scale);
		font32 = (int)(32 * scale);
		font40 = (int)(40 * scale);
		font60 = (int)(60 * scale);
	}

	public static long NowTimestamp(){
		return ConvertToUnixTimestamp(DateTime.UtcNow);
	}

	public static long ConvertToUnixTimestamp(DateTime date){
		return (long)(date.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	public static bool Japanese(){
		return Application.systemLanguage == SystemLanguage.Japanese;
	}

	public static string SelectMessage(string[] messages){
		return Japanese() ? messages[1] : messages[0];
	}
}
