/*
 * Shows a Unity Ads video when one is ready and, whatever the result, sets Time.timeScale back to
 * 1.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class PlayAd : MonoBehaviour {

    public void ShowAd()
    {
        // If no ad is ready, nothing is shown and the time scale stays as it is.
        if (Advertisement.IsReady())
        {
            Advertisement.Show("video", new ShowOptions() { resultCallback = HandleAdResult });
        }
    }

    void HandleAdResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Time.timeScale = 1;
        }
        else if (result == ShowResult.Skipped)
        {
            Time.timeScale = 1;
        }
        else
        {
            Time.timeScale = 1;
        }
    }
}
