/*
 * Runs the ending as a series of pages on one full-screen image, with PageNo counting from 0 to 5
 * and the image's FadeController doing the fading. Ending acts as a state machine. With
 * FinishFadeIn false it swaps in the next page's sprite and fades it in; with FinishFadeIn true it
 * fades the page out and advances PageNo. FinishFade runs by Invoke after each step, clears
 * isProcessing and flips FinishFadeIn, and after a fade-out calls Ending itself, so the next page
 * fades in without a tap. Fade-outs wait for TapScreen, except on page 2, whose timed animation
 * ends the page by itself.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;

public class EndingManager : MonoBehaviour
{
    /// <summary>
    /// Current alpha of the page-2 overlays during their frame-by-frame fade-out, taken from
    /// end_03_anim in Shoubu.
    /// </summary>
    private float alfa;
    /// <summary>
    /// Page index that selects Ending's branch; pages 0 to 4 are shown, and any value of 5 or more
    /// leaves the scene.
    /// </summary>
    public int PageNo;
    /// <summary>
    /// Set by FinishFade once a page has faded in, so the next Ending call takes that page's
    /// fade-out branch; cleared again after the fade-out.
    /// </summary>
    public bool FinishFadeIn;
    /// <summary>
    /// Set when an Ending step begins and cleared by FinishFade; while it is true, TapScreen
    /// ignores taps and the branches for pages 0 to 4 are skipped.
    /// </summary>
    public bool isProcessing;
    public GameObject EndingImg;        /*マンガの場面イメージ*/
    public GameObject MessageImg;       /* キャラ台詞の画像 */
    public Sprite end_01_g;
    public Sprite end_01_p;
    public Sprite end_02_text_g;
    public Sprite end_02_text_p;
    public GameObject end_03_text01;      /*アニメ中の描画*/
    public GameObject end_03_text02;      /*アニメ中の描画*/
    public GameObject end_03_anim;      /*アニメ中の描画*/
    public GameObject StartButton;      /*スタートボタン*/
    public GameObject End05_Result;     /* おじさんのリザルト.png用 */
    public Sprite end_05_g_win;
    public Sprite end_05_g_lose;
    public Sprite end_05_g_draw;
    public Sprite end_05_p_win;
    public Sprite end_05_p_lose;
    public Sprite end_05_p_draw;

    public GameObject ResultAnim;       /* 勝敗を表す画像 */
    public Sprite win_img;
    public Sprite lose_img;
    public Sprite draw_img;
    /// <summary>
    /// Copied from MainController.ending_type in Start; 1 picks the win images, 2 the draw images,
    /// and any other value the lose images.
    /// </summary>
    public int Result_type;

    public GameObject CustomChara;      /* カスタムの図 */

    /// <summary>
    /// Alpha removed each frame by StartFadeOut; starting from 1, the overlays reach 0 after about
    /// 50 frames.
    /// </summary>
    private float fadeSpeed=0.02f; //フェードのスピード
    /// <summary>
    /// Set by setFade; while it is true, Update steps the page-2 fade-out once per frame.
    /// </summary>
    private bool isEnd03FadeOut;     //フェードアウトするかどうか
    private GameObject SoundManager;        /*サウンド制御*/

    // Start is called before the first frame update
    void Start()
    {
        PageNo = 0;
        MessageImg.SetActive(false);
        end_03_anim.SetActive(false);
        end_03_text01.SetActive(false);
        end_03_text02.SetActive(false);
        CustomChara.SetActive(false);
        End05_Result.SetActive(false);

        Result_type = MainController.ending_type;
        // Leaves the page image invisible and not fading, so the first Ending call passes the
        // page-0 fade-in guard.
        EndingImg.GetComponent<FadeController>().SetZeroAlfa();
        EndingImg.GetComponent<FadeController>().isFadeIn = false;

        SoundManager = GameObject.FindGameObjectWithTag("Sound");
        if (SoundManager != null)
        {
            SoundManager.GetComponent<SoundManager>().StopBGM();
        }
        // The first page starts half a second after the scene loads.
        Invoke("Ending", 0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        // On page 1 the message and the custom picture copy the page image's colour every frame,
        // so they fade in and out with it.
        if (PageNo == 1)
        {
            MessageImg.GetComponent<Image>().color = EndingImg.GetComponent<Image>().color;
            CustomChara.GetComponent<Image>().color = EndingImg.GetComponent<Image>().color;
        }
        // The result picture follows the page image's colour in the same way on page 4.
        if (PageNo == 4)
        {
            End05_Result.GetComponent<Image>().color = EndingImg.GetComponent<Image>().color;
        }
        if (isEnd03FadeOut)
        {
            StartFadeOut();
        }
    }

    /*
     * 【FinishFade】
     * 役割：フェード終了フラグを戻し、次のページ処理を移すフラグセットを行う
     */
    private void FinishFade()
    {
        isProcessing = false;
        // After a fade-in this only sets FinishFadeIn and waits. After a fade-out it clears the
        // flag and calls Ending at once, which fades in the page that PageNo now names.
        if (FinishFadeIn)
        {
            Debug.Log("FinishFadeからEndingをcall");
            FinishFadeIn = false;
            Ending();
        }
        else
        {
            FinishFadeIn = true;
        }
    }

    /*
     * 【Ending】
     * 役割：エンディングのページ送り処理
     */
    private void Ending()
    {
        // Each page has two branches, chosen by PageNo and FinishFadeIn. The fade-in branch also
        // needs the FadeController's isFadeIn to be false, and the fade-out branch its isFadeOut,
        // so a call made during a running fade matches no branch for pages 0 to 4 and does
        // nothing.
        if (PageNo == 0 && !FinishFadeIn && !EndingImg.GetComponent<FadeController>().isFadeIn && !isProcessing)
        {
            isProcessing = true;
            SoundManager.GetComponent<SoundManager>().PlaySE(37);
            Debug.Log("エンディング01");
            EndingImg.GetComponent<FadeController>().ChangeSprite(1);
            EndingImg.GetComponent<FadeController>().SetZeroAlfa();
            EndingImg.GetComponent<FadeController>().isFadeIn = true;
            Invoke("FinishFade", 1f);
        }
        else if (PageNo == 0 && FinishFadeIn && !EndingImg.GetComponent<FadeController>().isFadeOut && !isProcessing)
        {
            isProcessing = true;
            EndingImg.GetComponent<FadeController>().isFadeOut = true;
            // PageNo advances as the fade-out starts, so the FinishFade call one second later
            // sends Ending into the next page's fade-in branch.
            PageNo = 1;
            Debug.Log("No:" + PageNo);
            Invoke("FinishFade", 1f);
        }
        else if (PageNo == 1 && !FinishFadeIn && !EndingImg.GetComponent<FadeController>().isFadeIn && !isProcessing)
        {//カスタム画面
            Debug.Log("No:" + PageNo+ "カスタム画面");
            isProcessing = true;
            if (MainController.isModeGohan)
            {
                MessageImg.GetComponent<Image>().sprite = end_02_text_g;
            }
            else
            {
                MessageImg.GetComponent<Image>().sprite = end_02_text_p;
            }
            ShowCustom();
            CustomChara.SetActive(true);
            // Both overlays start fully transparent; Update then matches them to the page image as
            // it fades in.
            CustomChara.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            MessageImg.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            MessageImg.SetActive(true);
            EndingImg.GetComponent<FadeController>().ChangeSprite(2);
            SoundManager.GetComponent<SoundManager>().PlaySE(38);
            EndingImg.GetComponent<FadeController>().SetZeroAlfa();
            EndingImg.GetComponent<FadeController>().isFadeIn = true;
            Invoke("FinishFade", 1f);
        }
        else if (PageNo == 1 && FinishFadeIn && !EndingImg.GetComponent<FadeController>().isFadeOut && !isProcessing)
        {
            isProcessing = true;
            EndingImg.GetComponent<FadeController>().isFadeOut = true;
            PageNo = 2;
            Debug.Log("No:" + PageNo);
            CustomChara.SetActive(false);
            MessageImg.SetActive(false);
            Invoke("FinishFade", 1f);
        }
        else if (PageNo == 2 && !FinishFadeIn && !EndingImg.GetComponent<FadeController>().isFadeIn && !isProcessing)
        {//アニメ中の吹き出し画面
            isProcessing = true;
            StartButton.SetActive(false);
            end_03_anim.SetActive(true);
            EndingImg.GetComponent<FadeController>().ChangeSprite(3);
            SoundManager.GetComponent<SoundManager>().PlaySE(39);
            EndingImg.GetComponent<FadeController>().SetZeroAlfa();
            EndingImg.GetComponent<FadeController>().isFadeIn = true;
            // This page does not invoke FinishFade here. Iza runs at 1.5 s and Shoubu at 2.5 s,
            // and Shoubu schedules FinishFade and setFade together at 4 s.
            Invoke("Iza", 1.5f);
        }
        else if (PageNo == 2 && FinishFadeIn && !EndingImg.GetComponent<FadeController>().isFadeOut && !isProcessing)
        {
            isProcessing = true;
            StartButton.SetActive(true);
            end_03_anim.SetActive(false);
            end_03_text01.SetActive(false);
            end_03_text02.SetActive(false);
            EndingImg.GetComponent<FadeController>().isFadeOut = true;
            PageNo = 3;
            Debug.Log("No:" + PageNo);
            Invoke("FinishFade", 1f);
        }
        else if (PageNo == 3 && !FinishFadeIn && !EndingImg.GetComponent<FadeController>().isFadeIn && !isProcessing)
        {//おじさん開始時の説明
            isProcessing = true;
            EndingImg.GetComponent<FadeController>().ChangeSprite(4);
            SoundManager.GetComponent<SoundManager>().PlaySE(40);
            EndingImg.GetComponent<FadeController>().SetZeroAlfa();
            EndingImg.GetComponent<FadeController>().isFadeIn = true;
            Invoke("FinishFade", 1f);
        }
        else if (PageNo == 3 && FinishFadeIn && !EndingImg.GetComponent<FadeController>().isFadeOut && !isProcessing)
        {
            isProcessing = true;
            EndingImg.GetComponent<FadeController>().isFadeOut = true;
            PageNo = 4;
            Debug.Log("No:" + PageNo);
            Invoke("FinishFade", 1f);
        }
        else if (PageNo == 4 && !FinishFadeIn && !EndingImg.GetComponent<FadeController>().isFadeIn && !isProcessing)
        {//勝敗画面
            isProcessing = true;
            // The result picture starts transparent and then follows the page image's colour
            // through Update.
            End05_Result.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);

            if (MainController.isModeGohan)
            {
                if (Result_type == 1)
                {
                    End05_Result.GetComponent<Image>().sprite = end_05_g_win;
                }
                else if (Result_type == 2)
                {
                    End05_Result.GetComponent<Image>().sprite = end_05_g_draw;
                }
                else
                {
                    End05_Result.GetComponent<Image>().sprite = end_05_g_lose;
                }
            }
            else
            {
                if (Result_type == 1)
                {
                    End05_Result.GetComponent<Image>().sprite = end_05_p_win;
                }
                else if (Result_type == 2)
                {
                    End05_Result.GetComponent<Image>().sprite = end_05_p_draw;
                }
                else
                {
                    End05_Result.GetComponent<Image>().sprite = end_05_p_lose;
                }
            }
            End05_Result.SetActive(true);
            EndingImg.GetComponent<FadeController>().ChangeSprite(5);
            SoundManager.GetComponent<SoundManager>().PlaySE(41);
            EndingImg.GetComponent<FadeController>().SetZeroAlfa();
            EndingImg.GetComponent<FadeController>().isFadeIn = true;
            // ShowResult fires at 1.5 s, before FinishFade at 2.5 s, so the win, draw or lose
            // image appears before the page accepts taps.
            Invoke("FinishFade", 2.5f);
            Invoke("ShowResult", 1.5f);
        }
        else if (PageNo == 4 && FinishFadeIn && !EndingImg.GetComponent<FadeController>().isFadeOut && !isProcessing)
        {
            isProcessing = true;
            ResultAnim.SetActive(false);
            End05_Result.SetActive(false);
            EndingImg.GetComponent<FadeController>().isFadeOut = true;
            PageNo = 5;
            Debug.Log("No:" + PageNo);
            Invoke("FinishFade", 1f);
        }
        else if(PageNo>=5)
        {
            isProcessing = true;
            if (MainController.isModeGohan)
            {
                PlayerPrefs.SetInt("ClearStory_G", 1);
            }
            else
            {
                PlayerPrefs.SetInt("ClearStory_P", 1);
            }
            SceneManager.LoadScene("MenuScene");
        }
    }

    public void ShowResult()
    {
        // Uses the same mapping as page 4: 1 is a win, 2 a draw, and anything else a loss.
        if (Result_type == 1)
        {
            ResultAnim.GetComponent<Image>().sprite = win_img;
        }
        else if (Result_type == 2)
        {
            ResultAnim.GetComponent<Image>().sprite = draw_img;
        }
        else
        {
            ResultAnim.GetComponent<Image>().sprite = lose_img;
        }
        ResultAnim.SetActive(true);
    }

    public void Iza()
    {
        // Second step of page 2's timeline: shows the first text and schedules Shoubu one second
        // later.
        end_03_text01.SetActive(true);
        Invoke("Shoubu", 1f);
    }
    public void Shoubu()
    {
        end_03_text02.SetActive(true);
        // The animation's current alpha becomes the starting point of the fade-out. FinishFade
        // sets FinishFadeIn at the same moment the frame-by-frame fade begins.
        alfa = end_03_anim.GetComponent<Image>().color.a;
        Invoke("setFade", 1.5f);
        Invoke("FinishFade", 1.5f);
    }

    public void setFade()
    {
        isEnd03FadeOut = true;
    }

    public void StartFadeOut()
    {
        // Called every frame from Update while isEnd03FadeOut is set. When alfa reaches zero it
        // stops and calls Ending itself, which takes page 2's fade-out branch without a tap
        // because FinishFade has already set FinishFadeIn.
        alfa -= fadeSpeed;
        SetAlpha();
        if (alfa<=0)
        {
            isEnd03FadeOut = false;
            Ending();
        }
    }

    private void SetAlpha()
    {
        // All three overlays take the same alpha, with their colour forced to white.
        end_03_anim.GetComponent<Image>().color = new Color(1, 1, 1, alfa);
        end_03_text01.GetComponent<Image>().color = new Color(1, 1, 1, alfa);
        end_03_text02.GetComponent<Image>().color = new Color(1, 1, 1, alfa);
    }

    #region タッチ画面 描写
    /****タッチ画面描写パート ****/
    /*
    * 【TapScreen】
   * 役割：画面がタップされた時の挙動制御
   */
    public void TapScreen()
    {
        // A tap counts only when the page image is not fading or loading and no step is in
        // progress; it then plays a sound and advances through Ending.
        if (!EndingImg.GetComponent<FadeController>().isFadeIn && !EndingImg.GetComponent<FadeController>().Loading && !EndingImg.GetComponent<FadeController>().isFadeOut && !isProcessing)
        {
            SoundManager.GetComponent<SoundManager>().PlaySE(1);
            Ending();
        }
    }
    #endregion

    #region カスタム画像の再現
    /****お絵かき画像を読み込む部分 ****/
    /*
  * 【ShowCustom】
  * 役割：カスタムした図鑑確認画像を読み込み
  */
    public void ShowCustom()
    {
        // Keeps the loaded drawing's proportions inside the Image.
        CustomChara.GetComponent<Image>().preserveAspect = true;
        int BaseType = 0;
        string loadpath = null;
        if (MainController.isModeGohan)
        {
            // The stored base number, 0 if unset, is part of the file name; for example, CUSTOM_G
            // = 3 loads customize_g_3.png from persistentDataPath.
            BaseType = PlayerPrefs.GetInt("CUSTOM_G", 0);
            loadpath = Path.Combine(Application.persistentDataPath, "customize_g_" + BaseType + ".png");
        }
        else
        {
            BaseType = PlayerPrefs.GetInt("CUSTOM_P", 0);
            loadpath = Path.Combine(Application.persistentDataPath, "customize_p_" + BaseType + ".png");
        }
        // File.ReadAllBytes throws if no such file exists.
        byte[] texBytes = File.ReadAllBytes(loadpath);
        // The 800x800 size is only a starting size; LoadImage resizes the texture to the PNG's own
        // dimensions, so the sprite rect uses tex.width and tex.height after loading.
        Texture2D tex = new Texture2D(800, 800);
        tex.LoadImage(texBytes);
        Sprite loadedSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        CustomChara.GetComponent<Image>().sprite = loadedSprite;
    }
    #endregion
}
