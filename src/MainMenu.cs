/*
 * Runs the main menu. It shows the stored high score, opens and closes the credits and tutorial
 * panels through animator triggers, and passes sign-in and leaderboard requests on. StartScene
 * loads the chosen scene in the background with activation held back while a slider shows
 * progress. It then fades an image to opaque before letting the new scene appear. A banner ad is
 * requested in Start and removed once a scene is chosen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour {

    public Image FadeImage;
    public float FadeTime = 2;
    public Color col;

    public GameObject LeaderBoardButton;
    public GameObject LogInButton;
    public Text ScoreText;
    public GameObject SliderObject;
    public Animator CanvasAnim;
    public GameObject Tutorial;
    public GameObject T1, T2, T3, T4;

    private AudioSource ButtonSound;
    private Slider slider;
    private AsyncOperation Loading;
    private AdmobManager adManager;
    
	// Use this for initialization
	void Start () {
        adManager = GetComponent<AdmobManager>();
        ButtonSound = GetComponent<AudioSource>();
        slider = SliderObject.GetComponent<Slider>();

        SliderObject.SetActive(false);
        // Statics keep their values across scenes, so the per-session values are reset here.
        GlobalInfo.DeathCount = 0;
        GlobalInfo.wasUnityAds = true;

        ZPlayerPrefs.Initialize("PREFS_PASSWORD_PLACEHOLDER", "PREFS_SALT_PLACEHOLDER");

        // With no saved high score, the label is left blank rather than showing zero.
        if (ZPlayerPrefs.HasKey("HighScore"))
        {
            ScoreText.text = "High Score: " + ZPlayerPrefs.GetInt("HighScore");
        }
        else
        {
            ScoreText.text = string.Empty;
        }
        adManager.RequestBanner();
    }

    public void CreditsShow()
    {
        CanvasAnim.SetTrigger("CreditsShow");
        ButtonSound.Play();
    }

    public void CreditsHide()
    {
        CanvasAnim.SetTrigger("CreditsHide");
        ButtonSound.Play();
    }

    public void LogIn()
    {
        PlayGamesManager.LogIn();
    }

    /// <summary>
    /// Shows exactly one of the two buttons, depending on sign-in state.
    /// </summary>
    public void LoggedIn(bool loggedin)
    {
        if (loggedin)
        {
            LeaderBoardButton.SetActive(true);
            LogInButton.SetActive(false);
        }
        else
        {
            LeaderBoardButton.SetActive(false);
            LogInButton.SetActive(true);
        }
    }

    public void RateGame()
    {
        Application.OpenURL("market://details?id=com.VeldeRix.LightNinjaRunner");
    }

    public void OpenLeaderBoard()
    {
        PlayGamesManager.ShowLeaderBoard();
    }

    public void StartScene(int index)
    {
        adManager.RemoveBanner();
        // Loading stays set after the first call, so later calls do not start a second load; the
        // banner is still removed each time.
        if (Loading == null)
        {
            SliderObject.SetActive(true);
            StartCoroutine(LoadLevel(index));
        }else
        {
            Debug.Log("Scene already loaded");
        }
    }

    public void ShowTutorial()
    {
        CanvasAnim.SetTrigger("TutorialShow");
        ButtonSound.Play();
    }
    public void HideTutorial()
    {
        CanvasAnim.SetTrigger("TutorialHide");
        ButtonSound.Play();
    }
    /// <summary>
    /// Shows only the requested page of the four; any other number only plays the sound.
    /// </summary>
    public void TutorialPage(int page)
    {
        if (page == 1)
        {
            T1.SetActive(true);
            T2.SetActive(false);
            T3.SetActive(false);
            T4.SetActive(false);
        }else if(page == 2)
        {
            T1.SetActive(false);
            T2.SetActive(true);
            T3.SetActive(false);
            T4.SetActive(false);
        }
        else if (page == 3)
        {
            T1.SetActive(false);
            T2.SetActive(false);
            T3.SetActive(true);
            T4.SetActive(false);
        }
        else if (page == 4)
        {
            T1.SetActive(false);
            T2.SetActive(false);
            T3.SetActive(false);
            T4.SetActive(true);
        }
        ButtonSound.Play();
    }
    IEnumerator LoadLevel(int index)
    {
        Loading = SceneManager.LoadSceneAsync(index);
        Loading.allowSceneActivation = false;
        while (true)
        {
            // While activation is held, async progress stops at 0.9, so dividing by 0.9 maps it to
            // 0 to 100. A progress of 0.45 shows 50, and the loop ends once 100 is reached.
            int progress = Mathf.RoundToInt(Loading.progress / 0.9f * 100);
            slider.value = progress;
            yield return null;
            if (progress == 100)
            {
                break;
            }
        }
        Activate();
    }
    void Activate()
    {
        StartCoroutine(FadeOutToScene());
    }

    IEnumerator FadeOutToScene() {
        // Alpha rises by deltaTime/FadeTime each frame, so with FadeTime 2 the fade takes about
        // two seconds of scaled time, starting from col's own alpha.
        while (col.a < 1)
        {
            col.a += Time.deltaTime / FadeTime;
            FadeImage.color = col;
            yield return null;
        }
        // The scene switches only after the fade image is fully opaque.
        Loading.allowSceneActivation = true;
    }

    public void Quit()
    {
        Application.Quit();
    }
}
