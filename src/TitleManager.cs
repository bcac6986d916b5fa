/*
 * Title screen. On start it loads saved settings and progress from PlayerPrefs into the sound
 * button and into MainController's story-clear flags, and records that the title has been reached.
 * Its buttons set MainController.isModeGohan and isChallengeMode before loading stage select or
 * mode select. Other buttons toggle and save the sound state, replay the opening or open an
 * external page.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TitleManager : MonoBehaviour
{

    public Button ChallengeModeButtton;
    public Button SoundButton;
    public Sprite Sound_ON;
    public Sprite Sound_OFF;

    private GameObject SoundManager;

    /// <summary>
    /// Mirrors the SoundState key, where 0 (the default) means on and 1 means off.
    /// </summary>
    public bool isSoundOn = true;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("TitleManager Start");

        SoundManager = GameObject.FindGameObjectWithTag("Sound");
        if (PlayerPrefs.GetInt("SoundState", 0) == 0)
        {
            isSoundOn = true;
            SoundButton.GetComponent<Image>().sprite = Sound_ON;

            if (SoundManager != null)
            {
                SoundManager.GetComponent<SoundManager>().PlayBGM(1);
            }
        }
        else
        {
            isSoundOn = false;
            SoundButton.GetComponent<Image>().sprite = Sound_OFF;

            if (SoundManager != null)
            {
                SoundManager.GetComponent<SoundManager>().StopBGM();
            }

        }

        // 起動したらオープニング表示フラグを立てる
        if (PlayerPrefs.GetInt("LaunchApp", 0) == 0)
        {
            // Once this is 1, OpeningManager sends a new run straight to the title instead of
            // playing the opening.
            PlayerPrefs.SetInt("LaunchApp", 1);
        }

        //　ストーリーモードゴハンクリアしているか
        if (PlayerPrefs.GetInt("ClearStory_G", 0) == 1)
        {
            // Cached in MainController because ModeSelectManager and the challenge button read
            // these flags rather than PlayerPrefs.
            MainController.GohanClearStory = true;
        }
        else
        {
            MainController.GohanClearStory = false;
        }

        //　ストーリーモードパンクリアしているか
        if (PlayerPrefs.GetInt("ClearStory_P", 0) == 1)
        {
            MainController.PanClearStory = true;
        }
        else
        {
            MainController.PanClearStory = false;
        }

        // Challenge mode needs at least one side's story cleared. Otherwise the button is only
        // greyed, and SelectMode_Challenge ignores taps.
        if(MainController.PanClearStory || MainController.GohanClearStory)
        {

        }
        else
        {
            ChallengeModeButtton.GetComponent<Image>().color = new Color(100f / 255f, 100f / 255f, 100f / 255f, 255f / 255f);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// When MainController.isLaunch is already true, OpeningManager plays the opening rather than
    /// redirecting back here.
    /// </summary>
    public void Select_Opening()
    {
        SceneManager.LoadScene("OpeningScene");
    }

    public void Select_OtherApps()
    {
        if (SoundManager != null)
        {
            SoundManager.GetComponent<SoundManager>().PlaySE(1);
        }

        string url = "https://apps.example";

        // URLを開く
        Application.OpenURL(url);
    
    }

    // 設定ボタン
    public void Select_Setting()
    {

        if (SoundManager != null)
        {
            SoundManager.GetComponent<SoundManager>().PlaySE(1);
        }

        Debug.Log("設定");
        // Toggles the sound and saves it immediately, so the next Start restores the same state.
        if (isSoundOn)
        {
            isSoundOn = false;
            SoundButton.GetComponent<Image>().sprite = Sound_OFF;
            PlayerPrefs.SetInt("SoundState", 1);

            if (SoundManager != null)
            {
                SoundManager.GetComponent<SoundManager>().StopBGM();
            }
        }
        else
        {
            isSoundOn = true;
            PlayerPrefs.SetInt("SoundState", 0);
            SoundButton.GetComponent<Image>().sprite = Sound_ON;
            if (SoundManager != null)
            {
                SoundManager.GetComponent<SoundManager>().PlayBGM(1);
            }
        }
    }

    //　ごはんモードボタン
    public void SelectMode_Gohan()
    {
        if (SoundManager != null)
        {
            SoundManager.GetComponent<SoundManager>().PlaySE(1);
        }

        Debug.Log("ごはんモード");
        MainController.isModeGohan = true;
        MainController.isChallengeMode = false;
        SceneManager.LoadScene("SelectStageScene");
    }

    //　パンモードボタン
    public void SelectMode_Pan()
    {
        if (SoundManager != null)
        {
            SoundManager.GetComponent<SoundManager>().PlaySE(1);
        }

        Debug.Log("パンモード");
        MainController.isModeGohan = false;
        MainController.isChallengeMode = false;
        SceneManager.LoadScene("SelectStageScene");
    }

    // チャレンジモードボタン
    public void SelectMode_Challenge()
    {
        if (MainController.PanClearStory || MainController.GohanClearStory)
        {
            if (SoundManager != null)
            {
                SoundManager.GetComponent<SoundManager>().PlaySE(1);
            }

            Debug.Log("チャレンジモード");
            MainController.isChallengeMode = true;
            // Mode select reads the clear flags to lock a side, and sets isModeGohan again when a
            // side is picked.
            MainController.isModeGohan = false;
            SceneManager.LoadScene("ModeSelectScene");
        }

    }
}
