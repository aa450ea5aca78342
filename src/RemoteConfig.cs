/*
 * Once the network is reachable and CheckHoursInterval hours have passed since the stored
 * timestamp, downloads a per-market text file of key=value lines and copies each pair into
 * PlayerPrefs, deleting keys whose value is empty. Failures and timeouts are only logged.
 */
using UnityEngine;
using System;
using System.Collections;

public class RemoteConfig : MonoBehaviour {
	public float CheckHoursInterval = 24f;
	public string ConfigUrlPrefix = "http://config.example/f18";
	void Start()
	{
		if(Application.internetReachability!=NetworkReachability.NotReachable)
		{
			// The stored value is DateTime ticks; without an entry it parses "0", which is year 1,
			// so a first run downloads.
			if(DateTime.Now>new DateTime(long.Parse(PlayerPrefs.GetString("LastDownloadConfig","0"))).AddHours(CheckHoursInterval))
				StartCoroutine(downloadConfig());
			else
				Debug.Log("SKIP");
		}
	}
	IEnumerator downloadConfig()
	{
		// Stamped before the request, so a failed or timed-out download still waits a full
		// interval before the next try.
		PlayerPrefs.SetString ("LastDownloadConfig", DateTime.Now.Ticks.ToString());

		if(Application.internetReachability!=NetworkReachability.NotReachable)
		{
			string cfg_url=string.Empty;
			if(Master.LiteVersion)
				cfg_url=string.Format("{0}/cfg_{1}.txt",ConfigUrlPrefix, Master.Market.ToString().ToLower());
			else
				cfg_url=string.Format("{0}/cfg_pro_{1}.txt", ConfigUrlPrefix, Master.Market.ToString().ToLower());

			Debug.Log(cfg_url);

			WWW w = new WWW (cfg_url);
			float duration=0f;
			while(!w.isDone && duration<30f && w.error==null)
			{
				duration+=Time.deltaTime;
				yield return 0;
			}

			if(string.IsNullOrEmpty(w.error) && duration<30f)
			{
				string fileData=w.text;
				Debug.Log(w.text);
				if(!string.IsNullOrEmpty(fileData))
				{
					try{
						string[] lines=fileData.Split('\n');
						foreach(string line in lines)
						{
							if(line.Contains("="))
							{
								string key=line.Split('=')[0];
								// The value is everything after the first '=', so "a=b=c" gives
								// key "a" and value "b=c".
								string value=line.Substring(line.IndexOf('=')+1);
							
								if(string.IsNullOrEmpty(value))
								{
									if(PlayerPrefs.HasKey(key))
										PlayerPrefs.DeleteKey(key);
								}
								else
								{
									PlayerPrefs.SetString(key, value);
								}
							}
						}
					}
					catch(Exception ex)
					{
						Debug.Log (ex.ToString());
					}
				}
			}
			else
				Debug.Log(w.error);

			w.Dispose();
		}
	}
}
