// Stand-in for the SocialConnector share plugin: prints what the share sheet would get.
using System.IO;
using UnityEngine;

public static class SocialConnector {
	public static void Share(string text, string url, string imagePath) {
		Debug.Log("Share \"" + text + "\" " + url + " image " + imagePath + (File.Exists(imagePath) ? " (exists)" : " (missing)"));
	}
}
