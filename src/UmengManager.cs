/*
 * Keeps its GameObject across scene loads and passes the app's pause, resume and quit events to
 * Umeng Analytics.
 */
using UnityEngine;
using Umeng;

public class UmengManager : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }
	
    private void OnApplicationPause(bool isPause)
    {
		if (isPause) {
			Analytics.onPause ();
		} else {
			Analytics.onResume ();
		}
    }

	private void OnApplicationQuit()
	{
		Analytics.onKillProcess ();
	}
}
