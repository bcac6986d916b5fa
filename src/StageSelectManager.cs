/*
 * Stage-select screen for one side, gohan or pan, in either story or challenge mode; both come
 * from MainController flags. Start reads the stored count of cleared stages for that side and
 * mode, greys the stage buttons beyond it, and shades the other side's boss picture. ChangeMode
 * then shows the matching canvas and background, and in challenge mode the bonus character. Button
 * handlers check the same count before loading a stage, the boss scene or the menu. The side
 * buttons change MainController.isModeGohan and rerun Start to redraw everything.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageSelectManager : MonoBehaviour
{
    /// <summary>
    /// Indexed from 0. Element i is lit once clearStageNo is at least i, and it corresponds to
    /// stage number i + 1 in PushStageSelectButton.
    /// </summary>
    public GameObject[] pan_stageButtons; // パンのステージボタン
    public GameObject[] gohan_stageButtons; // ごはんのステージボタン

    // キャンバス
    public GameObject CanvasPanStage;
    public GameObject CanvasGohanStage;
    public GameObject BackImage;

    // ボスイメージ
    public GameObject BossImage_Pan;
    public GameObject BossImage_Gohan;

    // 特殊キャラ
    public GameObject Special_Gohan;
    public GameObject Special_Pan;

    public Sprite SpecialImg_Gohan;
    public Sprite SpecialImg_Pan;
    public Sprite SpecialImg_Hatena;

    public Sprite Back_Pan;
    public Sprite Back_Gohan;


    // おまけキャラ解錠の吹き出し
    public GameObject Fukidashi_Gohan;
    public GameObject Fukidashi_Pan;

    public Sprite ChallengeFukidashi;

    private GameObject SoundManager;

    /// <summary>
    /// Count of cleared stages for the current side and mode. Start replaces the initial 1, and a
    /// value of 5 or more unlocks the boss and the bonus character.
    /// </summary>
    private int clearStageNo = 1;

    void Start()
    {
        SoundManager = GameObject.FindGameObjectWithTag("Sound");
        if (SoundManager != null)
        {
            SoundManager.GetComponent<SoundManager>().PlayBGM(1);
        }

        // Story and challenge progress are stored under separate keys for each side. Each reads as
        // 0 if it was never saved.
        if (!MainController.isChallengeMode)
        {
            // 通常モードの場合
            // ごはんの場合
            if(MainController.isModeGohan)
            {
                clearStageNo = PlayerPrefs.GetInt("CLEAR_G", 0);
            }
            else
            {
                clearStageNo = PlayerPrefs.GetInt("CLEAR_P", 0);
            }
        }
        else
        {
            // チャレンジモードの場合
            // ごはんの場合
            if (MainController.isModeGohan)
            {
                clearStageNo = PlayerPrefs.GetInt("CL_CLEAR_G", 0);
            }
            else
            {
                clearStageNo = PlayerPrefs.GetInt("CL_CLEAR_P", 0);
            }
        }

        // 特殊キャラの解錠判定
        if (MainController.isModeGohan)
        {
            // ごはんの場合
            for (int i = 0; i <= gohan_stageButtons.GetUpperBound(0); i++)
            {
                // ステージボタン

                if (clearStageNo < i)
                {
                    // Example with clearStageNo 2: buttons 0, 1 and 2 stay white and button 3
                    // onward turns grey. This matches PushStageSelectButton, which lets stages 1
                    // to 3 through.
                    gohan_stageButtons[i].GetComponent<UnityEngine.UI.Image>().color = new Color(100f / 255f, 100f / 255f, 100f / 255f, 255f / 255f);
                }
                else
                {
                    gohan_stageButtons[i].GetComponent<UnityEngine.UI.Image>().color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
                }
            }
            if (!MainController.isChallengeMode)
            {
                // On the gohan side the pan boss picture is the one shown (see ChangeMode). It
                // lights up once five stages are cleared.
                if(clearStageNo >= 5)
                {
                    // パンのボスのイメージ
                    BossImage_Pan.GetComponent<UnityEngine.UI.Image>().color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
                }
                else
                {
                    // パンのボスのイメージ
                    BossImage_Pan.GetComponent<UnityEngine.UI.Image>().color = new Color(100f / 255f, 100f / 255f, 100f / 255f, 255f / 255f);
                }
            }
        }
        else
        {
            // パンの場合
            for (int i = 0; i <= pan_stageButtons.GetUpperBound(0); i++)
            {
                // ステージボタン

                if (clearStageNo < i)
                {
                    pan_stageButtons[i].GetComponent<UnityEngine.UI.Image>().color = new Color(100f / 255f, 100f / 255f, 100f / 255f, 255f / 255f);
                }
                else
                {
                    pan_stageButtons[i].GetComponent<UnityEngine.UI.Image>().color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
                }
            }
            if (!MainController.isChallengeMode)
            {
                if (clearStageNo >= 5)
                {
                    // ごはんのボスのイメージ
                    BossImage_Gohan.GetComponent<UnityEngine.UI.Image>().color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
                }
                else
                {
                    // ごはんのボスのイメージ
                    BossImage_Gohan.GetComponent<UnityEngine.UI.Image>().color = new Color(100f / 255f, 100f / 255f, 100f / 255f, 255f / 255f);
                }
            }

        }

        // Both branches call ChangeMode; only the log text differs.
        if(MainController.isModeGohan)
        {
            Debug.Log("通常モード：ごはん");

            ChangeMode();
        }
        else
        {
            Debug.Log("通常モード：パン");

            ChangeMode();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// stageNo counts from 1, and a stage is open when clearStageNo is at least stageNo − 1. With 2
    /// cleared, stages 1 to 3 load, while stage 4 returns without a sound. The scene name is built
    /// by concatenation, so stage 3 loads GohanStage03 or PanStage03.
    /// </summary>
    public void PushStageSelectButton(int stageNo)
    {
        if(clearStageNo < stageNo - 1)
        {
            return;
        }

        SoundManager.GetComponent<SoundManager>().PlaySE(1);
        Debug.Log("ステージ" + stageNo);
        MainController.selectStage = stageNo;

        if(MainController.isModeGohan)
        {
            SceneManager.LoadScene("GohanStage0"+ stageNo);
        }
        else
        {
            SceneManager.LoadScene("PanStage0" + stageNo);
        }
    }

    // パン　おまけキャラ
    public void PushSpecialPan()
    {
        // Uses the same five-stage threshold as the boss and bonus-picture checks, so values 0 to
        // 4 do nothing.
        if(clearStageNo <= 4)
        {
            return;
        }

        // Stores SPECIAL_P as 1 and SPECIAL_P_NEW as 0, then opens the menu through the menu
        // button's handler, click sound included.
        PlayerPrefs.SetInt("SPECIAL_P_NEW", 0);
        PlayerPrefs.SetInt("SPECIAL_P", 1);

        PushMenuSelectButton();

    }

    // ごはん　おまけキャラ
    public void PushSpecialGohan()
    {
        if (clearStageNo <= 4)
        {
            return;
        }

        PlayerPrefs.SetInt("SPECIAL_G_NEW", 0);
        PlayerPrefs.SetInt("SPECIAL_G", 1);

        PushMenuSelectButton();

    }

    public void PushBackSelectButton()
    {
        SoundManager.GetComponent<SoundManager>().PlaySE(1);

        // Story mode is entered from the title and challenge mode from the mode-select screen, so
        // back returns to whichever one applies.
        if (!MainController.isChallengeMode)
        {
            SceneManager.LoadScene("TitleScene");
        }
        else
        {
            SceneManager.LoadScene("ModeSelectScene");
        }
            
    }

    // ステージ選択画面などで「ごはん」と「パン」うを切り替え
    public void ChangeMode()
    {
        // Reads clearStageNo, so it must run after Start has loaded the progress for the current
        // side.
        if (MainController.isModeGohan)
        {

            CanvasPanStage.SetActive(false);
            CanvasGohanStage.SetActive(true);

            // In story mode the opposite side's boss picture is shown, the one whose colour Start
            // set. Challenge mode hides it again just below.
            BossImage_Pan.SetActive(true);
            BossImage_Gohan.SetActive(false);

            BackImage.GetComponent<UnityEngine.UI.Image>().sprite = Back_Gohan;

            // チャレンジモードなら別の方法で処理
            if (MainController.isChallengeMode)
            {
                BossImage_Pan.SetActive(false);

                // Below five cleared stages, the bonus slot shows the question-mark sprite instead
                // of the character.
                if (clearStageNo >= 5)
                {
                    Special_Gohan.GetComponent<UnityEngine.UI.Image>().sprite = SpecialImg_Gohan;
                }
                else
                {
                    Special_Gohan.GetComponent<UnityEngine.UI.Image>().sprite = SpecialImg_Hatena;
                }

                Special_Gohan.SetActive(true);

                // Challenge mode also swaps the speech-bubble picture; story mode leaves the
                // default.
                Fukidashi_Gohan.GetComponent<UnityEngine.UI.Image>().sprite = ChallengeFukidashi;
            }
            else
            {
                Special_Gohan.SetActive(false);
            }
        }

        // パンの場合 ============================================================
        else
        {
            CanvasPanStage.SetActive(true);
            CanvasGohanStage.SetActive(false);

            BossImage_Pan.SetActive(false);
            BossImage_Gohan.SetActive(true);

            BackImage.GetComponent<UnityEngine.UI.Image>().sprite = Back_Pan;

            // チャレンジモードなら別の方法で処理
            if (MainController.isChallengeMode)
            {
                BossImage_Gohan.SetActive(false);

                if (clearStageNo >= 5)
                {
                    Special_Pan.GetComponent<UnityEngine.UI.Image>().sprite = SpecialImg_Pan;
                }
                else
                {
                    Special_Pan.GetComponent<UnityEngine.UI.Image>().sprite = SpecialImg_Hatena;
                }

                Special_Pan.SetActive(true);
                Fukidashi_Pan.GetComponent<UnityEngine.UI.Image>().sprite = ChallengeFukidashi;
            }
            else
            {
                // パン特殊画像 を　非表示
                Special_Pan.SetActive(false);
            }
        }

    }


    // メニューボタン
    public void PushMenuSelectButton()
    {
        SoundManager.GetComponent<SoundManager>().PlaySE(1);

        // 0 tells the menu it was opened from stage select; the mode-select screen uses 2.
        MainController.collection_back_type = 0;
        SceneManager.LoadScene("MenuScene");
    }

    // ごはん　キャラ　ボス
    public void SelectGohan_Boss()
    {
        // The boss scene needs all five stages: clearStageNo 5 passes and 4 returns silently. Both
        // sides load the same TransformScene, so the side is carried only by
        // MainController.isModeGohan.
        if(clearStageNo <= 4)
        {
            return;
        }

        SoundManager.GetComponent<SoundManager>().PlaySE(1);


        SceneManager.LoadScene("TransformScene");
    }

    // パン　キャラ　ボス
    public void SelectPan_Boss()
    {
        if(clearStageNo <= 4)
        {
            return;
        }

        SoundManager.GetComponent<SoundManager>().PlaySE(1);

        SceneManager.LoadScene("TransformScene");
    }

    // ごはんボタン
    public void SelectGameMode_Gohan()
    {
        SoundManager.GetComponent<SoundManager>().PlaySE(1);

        Debug.Log("チャレンジモード：ごはん");
        // No scene load is needed. Start also calls PlayBGM(1) again and reruns ChangeMode, which
        // hides the previous side's canvas.
        MainController.isModeGohan = true;
        // Reads this side's progress and redraws the screen for it, as on entry.
        Start();
    }

    // パンボタン
    public void SelectGameMode_Pan()
    {
        SoundManager.GetComponent<SoundManager>().PlaySE(1);

        Debug.Log("チャレンジモード：パン");
        MainController.isModeGohan = false;
        Start();
    }
}
