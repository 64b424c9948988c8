/*
 * Survives scene loads and tells Umeng analytics when the app pauses, resumes or quits.
 */
using UnityEngine;

public class UmengAndroidLifeCycleCallBack : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
	}

	void OnApplicationPause(bool isPause)
	{
		if (isPause)
		{
			Umeng.Analytics.onPause();
		}
		else
		{
			Umeng.Analytics.onResume();
		}
	}

	void OnApplicationQuit()
	{
		Umeng.Analytics.onKillProcess();
	}
}
