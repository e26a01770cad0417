/*
 * Drives the overlay shown on pause or death. On enable it records the distance as a possible high
 * score, freezes time, swaps canvases and buttons, and on some deaths shows an ad. Continue or
 * disabling restores time and removes the banner, and the other methods reload the scene, load
 * scene 0 or quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIControls : MonoBehaviour
{
    public GameObject DeathCanvas;
    public GameObject AliveCanvas;
    public GameObject Resume;
    public GameObject Restart;
    public AdmobManager admobManager;
    public Text DistanceText;
    public Text HighScore;
    private PlayAd Ad;

    private float TimeSave = 1f;
    private void OnEnable()
    {
        admobManager.RequestBanner();
        Ad = GetComponent<PlayAd>();
        // Distance is the x position rounded up, so 12.2 scores 13.
        int roundedDistance = Mathf.CeilToInt(gameObject.transform.position.x);
        if (ZPlayerPrefs.HasKey("HighScore"))
        {
            int HighScoreInt = ZPlayerPrefs.GetInt("HighScore");
            if (roundedDistance > HighScoreInt)
            {
                //new high score change leader board
                ZPlayerPrefs.SetInt("HighScore", roundedDistance);
                PlayGamesManager.UpdateLeaderBoard(roundedDistance);
                
                HighScore.text = "High Score: " + roundedDistance;
            }
            else
            {
                HighScore.text = "High Score: " + HighScoreInt;
            }
        }
        else
        {
            // With no stored score, the first result always becomes the high score and is
            // reported.
            PlayGamesManager.UpdateLeaderBoard(roundedDistance);
            //new high score change leader board
            ZPlayerPrefs.SetInt("HighScore", roundedDistance);
            HighScore.text = "High Score: " + roundedDistance;
        }

        
        DistanceText.text = "Distance Travelled: " + roundedDistance;

        //stop time
        TimeSave = Time.timeScale;
        Time.timeScale = 0f;
        AliveCanvas.SetActive(false);
        GlobalInfo.IsPaused = true;

        if (GlobalInfo.PlayerIsDead)
        {
            GlobalInfo.DeathCount++;
            // Every second death shows an ad: both branches call ShowAd and differ only in
            // flipping wasUnityAds. On odd deaths time is set back to 1, so the scene keeps
            // running behind the death screen.
            if (GlobalInfo.DeathCount % 2 == 0)
            {
                if (GlobalInfo.wasUnityAds)
                {
                    
                    GlobalInfo.wasUnityAds = false;
                    Ad.ShowAd();
                    
                }
                else
                {
                    GlobalInfo.wasUnityAds = true;
                    Ad.ShowAd();
                }
            }
            else
            {
                Time.timeScale = 1f;
            }
            Resume.SetActive(false);
            Restart.SetActive(true);
        }
        else
        {
            Resume.SetActive(true);
            Restart.SetActive(false);
        }
    }
    public void Continue()
    {
        Time.timeScale = TimeSave;
        AliveCanvas.SetActive(true);
        // Disabling this object also runs OnDisable, which removes the banner.
        gameObject.SetActive(false);
        GlobalInfo.IsPaused = false;
    }
    private void OnDisable()
    {
        admobManager.RemoveBanner();
        GlobalInfo.IsPaused = false;
        Time.timeScale = TimeSave;
    }
    public void Reset()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void MainMenu()
    {
        SceneManager.LoadScene(0);
    }
    public void Quit()
    {
        Application.Quit();
    }
}
