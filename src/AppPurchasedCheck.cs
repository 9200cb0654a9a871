using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using XML;

public class AppPurchasedCheck
{
	private string queryUrl = string.Empty;
	private string purchasedAPIKey = string.Empty;

	private AppPurchasedCheck()
	{
	}

	/// <summary>
    /// Checks the output from CheckAppPurchased.  Method is static so can be invoked then discarded if not required
    /// </summary>
    /// <param name="purchaseID">Machine generated purchase ID retrieved through platform service</param>
	public static void IsValidPurchaseID(string purchaseID)
	{
        AppPurchasedCheck appPurchasedCheck = new AppPurchasedCheck();
        // This class is not a MonoBehaviour, so the coroutine runs on the GameManager singleton.
        Singleton<GameManager>.Instance.StartCoroutine(appPurchasedCheck.invokeWebMethod(new System.Action<bool, XML.WebResponse_AppPurchasedCheck>(appPurchasedCheck.PurchaseCheckCallback), new string[]
		{
            purchaseID
		}));
	}

    /// <summary>
    /// Processes the URL request for CheckAppPurchased
    /// </summary>
    /// <param name="success">Indicates success in the request</param>
    /// <param name="response">The generated XML response object</param>
    private void PurchaseCheckCallback(bool success, XML.WebResponse_AppPurchasedCheck response)
	{
	}

    /// <summary>
    /// Extracts the data from the API call and returns as a WebResponse object
    /// </summary>
    /// <param name="response">The raw string response from the API</param>
	private XML.WebResponse_AppPurchasedCheck generateResponse(string response)
	{
		try
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(XML.WebResponse_AppPurchasedCheck));
			using (StringReader stringReader = new StringReader(response))
			{
				return xmlSerializer.Deserialize(stringReader) as XML.WebResponse_AppPurchasedCheck;
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("generateResponse Failed: " + ex.Message);
		}
		// Null means the reply could not be parsed, and invokeWebMethod treats it as a failure.
		return null;
	}

    /// <summary>
    /// Common invoke method for making API calls
    /// </summary>
    /// <param name="callback">Callback after return</param>
    /// <param name="args">Array of string arguments, must be in the format - "key=value" and not empty</param>
	private IEnumerator invokeWebMethod(Action<bool, XML.WebResponse_AppPurchasedCheck> callback, params string[] args)
	{
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("api_key", this.purchasedAPIKey);
		foreach (string text in args)
		{
			// Each argument must contain '='. Without it array[1] throws, and anything after a
			// second '=' is dropped, so "k=a=b" sends only "a".
			string[] array = text.Split(new char[] { '=' });
			wwwform.AddField(array[0], array[1]);
		}
		// A stored value of 1 reports failure without sending any request.
		if (PlayerPrefs.GetInt("INTERNETDISABLE") == 1)
		{
			Debug.LogError("Internet disabled via player prefs: " + this.queryUrl);
			callback(false, null);
			yield break;
		}
		WWW www = new WWW(this.queryUrl, wwwform);
		// Unscaled time keeps the 10 second limit running while Time.timeScale is 0, as it is when
		// the game is paused.
		float timeout = 10f;
		while (!www.isDone && timeout > 0f)
		{
			yield return null;
			timeout -= Time.unscaledDeltaTime;
		}
		if (!www.isDone)
		{
			Debug.LogError("Timed out query to : " + this.queryUrl);
			callback(false, null);
			// Disposing after the timeout abandons the pending request, and the callback has
			// already been told it failed.
			www.Dispose();
		}
		else if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError(www.error);
			callback(false, null);
		}
		else
		{
			XML.WebResponse_AppPurchasedCheck response = this.generateResponse(www.text);
			if (response != null)
			{
                // An Error-type reply still reaches the callback, with success false, so the
                // caller can read ErrorMessage.
                if (response.Type == WebResponse_AppPurchasedCheck.eMessageType.Error)
				{
					Debug.LogError("Failed: " + response.ErrorMessage);
					callback(false, response);
				}
				else
				{
					callback(true, response);
				}
			}
			else
			{
				Debug.LogError("response is null");
				callback(false, null);
			}
		}
		yield break;
	}
}
