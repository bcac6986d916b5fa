/*
 * Screen for choosing the challenge side. Each side's picture and button are greyed when its story
 * is not cleared, and its button then does nothing. A cleared side's button sets the shared
 * MainController flags (side, challenge on) and then loads the stage-select scene, which reads
 * them. Other buttons return to the title or open the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ModeSelectManager : MonoBehaviour
{
    //　Inspectorからゲームオブジェクトを取得
    public GameObject GohanImg;
    public GameObject PanImg;
    public Button GohanButton;
    public Button PanButton;

    private GameObject SoundManager;

    void Start()
    {
        if (!MainController.GohanClearStory)
        {
            // 「ごはん」を暗く
            GohanImg.GetComponent<Image>().color = new Color(100f / 255f, 100f / 255f, 100f / 255f, 200f / 255f);
            GohanButton.GetComponent<Image>().color = new Color(100f / 255f, 100f / 255f, 100f / 255f, 200f / 255f);
        }

        if (!MainController.PanClearStory)
        {
            // 「パン」を暗く
            PanImg.GetComponent<Image>().color = new Color(100f / 255f, 100f / 255f, 100f / 255f, 200f / 255f);
            PanButton.GetComponent<Image>().color = new Color(100f / 255f, 100f / 255f, 100f / 255f, 200f / 255f);
        }

        // Looked up by tag and may be missing, so every sound call checks it first.
        SoundManager = GameObject.FindGameObjectWithTag("Sound");
        if (SoundManager != null)
        {
            SoundManager.GetComponent<SoundManager>().PlayBGM(1);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // もどるボタン
    public void PushBackSelectButton()
    {
        if (SoundManager != null)
        {
            SoundManager.GetComponent<SoundManager>().PlaySE(1);
        }
        SceneManager.LoadScene("TitleScene");
    }

    // メニューボタン
    public void PushMenuSelectButton()
    {
        if (SoundManager != null)
        {
            SoundManager.GetComponent<SoundManager>().PlaySE(1);
        }
        // Tells the menu scene where it was opened from. The stage-select screen sets 0 instead.
        MainController.collection_back_type = 2;
        SceneManager.LoadScene("MenuScene");
    }



    //　ごはんボタン
    public void SelectMode_Gohan()
    {
        if (MainController.GohanClearStory)
        {
            if (SoundManager != null)
            {
                SoundManager.GetComponent<SoundManager>().PlaySE(1);
            }

            Debug.Log("ごはんモード");
            // StageSelectManager reads both flags on load to choose the progress key and the
            // layout.
            MainController.isModeGohan = true;
            MainController.isChallengeMode = true;
            SceneManager.LoadScene("SelectStageScene");
        }

    }

    //　パンボタン
    public void SelectMode_Pan()
    {
        if(MainController.PanClearStory)
        {
            if (SoundManager != null)
            {
                SoundManager.GetComponent<SoundManager>().PlaySE(1);
            }

            Debug.Log("パンモード");
            MainController.isModeGohan = false;
            MainController.isChallengeMode = true;
            SceneManager.LoadScene("SelectStageScene");
        }

    }

}
