/*
 * Runs GET requests as coroutines and returns the response text through a callback. It keeps a
 * list of URLs that have not yet succeeded, and OnGUI draws that list every frame.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

public class WebRequestService : SceneSingletonMonoBehaviour<WebRequestService>
{
	List<string> loadingLog = new List<string>();
	public IEnumerator GetJsonParams(string inURL, UnityAction<string> inCallback)
	{
		string retval = null;

		UnityWebRequest request = UnityWebRequest.Get(inURL);
		loadingLog.Add(inURL);
		//--- Send request
		yield return request.SendWebRequest();
		//--- Check for errors
		if (request.isNetworkError) { } else if (request.responseCode == 200)
		{
			retval = request.downloadHandler.text;
			loadingLog.Remove(inURL);
		}

		//--- Return
		inCallback(retval);
	}

	private void OnGUI()
	{
		// GUI.skin.box is a shared style, so setting its font size here changes every box drawn
		// with the current skin.
		var style = GUI.skin.box;

		const int kFontSize = 42;

		GUI.skin.label.fontSize = kFontSize;
		GUI.skin.button.fontSize = kFontSize;
		style.fontSize = kFontSize;


		foreach (var item in loadingLog)
		{
			GUILayout.Label($"NetUpdate: {item}");
		}
	}
}
