/*
 * Plays a five-page opening as a small state machine built on PageNo, FinishFadeIn and
 * isProcessing. Each page fades in by itself and then waits for a tap. A tap fades the page out,
 * and one second later FinishFade calls Opening again to fade in the next page. Those one-second
 * Invoke timers advance the state, while the fades themselves run frame by frame in the
 * FadeController on OpeningImg. After the fifth page fades out, the title scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OpeningManager : MonoBehaviour
{
    /// <summary>
    /// Page being shown, from 0 to 4. A value of 5 means the opening has finished.
    /// </summary>
    public int PageNo;
    /// <summary>
    /// False while the current page still has to fade in. True once it is shown and waiting for a
    /// tap to fade out. FinishFade flips it.
    /// </summary>
    public bool FinishFadeIn;
    /// <summary>
    /// Set when a step starts and cleared by FinishFade a second later, so calls made in between
    /// are ignored.
    /// </summary>
    public bool isProcessing;

    // 画像
    public GameObject OpeningImg;


    private GameObject SoundManager;

    void Start()
    {
        OpeningImg.SetActive(false);
        PageNo = 0;

        // オープニングBGM停止
        SoundManager = GameObject.FindGameObjectWithTag("Sound");
        if (SoundManager != null)
        {
            SoundManager.GetComponent<SoundManager>().StopBGM();
        }
         
        // LaunchApp 1 with isLaunch false means a fresh run after the title has been reached once,
        // so the scene jumps straight to the title. When isLaunch is already true, the scene was
        // reopened from the title, so the opening plays.
        if (PlayerPrefs.GetInt("LaunchApp", 0) == 1)
        {
            if (!MainController.isLaunch)
            {
                OpeningImg.SetActive(false);
                MainController.isLaunch = true;
                SceneManager.LoadScene("TitleScene");
            }
            else
            {
                OpeningImg.SetActive(true);
                Opening();
            }
        }
        else 
        {
            // LaunchApp 0 means no title screen has started yet, so the opening plays.
            // TitleManager sets the key later.
            OpeningImg.SetActive(true);
            MainController.isLaunch = true;
            Opening();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Runs one second after each step. After a fade-in it only sets FinishFadeIn and waits for a
    /// tap. After a fade-out it clears the flag and calls Opening at once. For example, after the
    /// tap on page 0, PageNo is 1, so Opening takes the branch that fades in the second picture.
    /// </summary>
    private void FinishFade()
    {
        isProcessing = false;

        if (FinishFadeIn)
        {
            FinishFadeIn = false;
            Opening();
        }
        else
        {
            FinishFadeIn = true;
        }
    }

    //　演出
    private void Opening()
    {
        // １ページ目表示
        if (PageNo == 0 && !FinishFadeIn 
            && !OpeningImg.GetComponent<FadeController>().isFadeIn 
            && !isProcessing)
        {
            // The first page uses the sprite FadeController chose in Start, so no ChangeSprite
            // call is needed here.
            isProcessing = true;

            SoundManager.GetComponent<SoundManager>().StopBGM();
            SoundManager.GetComponent<SoundManager>().PlaySE(6);

            Debug.Log("Opening 1_1");

            // Reset to transparent first, because the previous fade-out may have stopped slightly
            // below zero, or the Image may start at any alpha.
            OpeningImg.GetComponent<FadeController>().SetZeroAlfa();
            OpeningImg.GetComponent<FadeController>().isFadeIn = true;
            Invoke("FinishFade", 1.0f);
        }
        // １ページ目表示終了後フェードアウト
        else if (PageNo == 0 && FinishFadeIn 
            && !OpeningImg.GetComponent<FadeController>().isFadeOut
            && !isProcessing)
        {
            isProcessing = true;
            Debug.Log("Opening 1_2");

            OpeningImg.GetComponent<FadeController>().isFadeOut = true;
            // PageNo advances as the fade-out starts, so the next Opening call, made by
            // FinishFade, matches the next page's fade-in branch.
            PageNo = 1;
            Debug.Log("No:" + PageNo);
            Invoke("FinishFade", 1.0f);
        }
        // ２ページ目表示
        else if (PageNo == 1 && !FinishFadeIn
            && !OpeningImg.GetComponent<FadeController>().isFadeIn 
            && !isProcessing)
        {
            Debug.Log("Opening 2_1");
            isProcessing = true;

            SoundManager.GetComponent<SoundManager>().StopBGM();
            SoundManager.GetComponent<SoundManager>().PlaySE(7);

            // The sprite number is PageNo + 1, so PageNo 1 shows picture 2.
            OpeningImg.GetComponent<FadeController>().ChangeSprite(2);
            OpeningImg.GetComponent<FadeController>().SetZeroAlfa();
            OpeningImg.GetComponent<FadeController>().isFadeIn = true;
            Invoke("FinishFade", 1.0f);
        }
        // ２ページ目表示終了後フェードアウト
        else if (PageNo == 1 && FinishFadeIn 
            && !OpeningImg.GetComponent<FadeController>().isFadeOut
            && !isProcessing)
        {
            isProcessing = true;
            Debug.Log("Opening 2_2");

            OpeningImg.GetComponent<FadeController>().isFadeOut = true;
            PageNo = 2;
            Debug.Log("No:" + PageNo);
            Invoke("FinishFade", 1.0f);
        }
        // ３ページ目表示
        else if (PageNo == 2 && !FinishFadeIn
            && !OpeningImg.GetComponent<FadeController>().isFadeIn
            && !isProcessing)
        {
            Debug.Log("Opening 3_1");
            isProcessing = true;

            SoundManager.GetComponent<SoundManager>().StopBGM();
            SoundManager.GetComponent<SoundManager>().PlaySE(8);

            OpeningImg.GetComponent<FadeController>().ChangeSprite(3);
            OpeningImg.GetComponent<FadeController>().SetZeroAlfa();
            OpeningImg.GetComponent<FadeController>().isFadeIn = true;
            Invoke("FinishFade", 1.0f);
        }
        // ３ページ目表示終了後フェードアウト
        else if (PageNo == 2 && FinishFadeIn
           && !OpeningImg.GetComponent<FadeController>().isFadeOut
           && !isProcessing)
        {
            isProcessing = true;
            Debug.Log("Opening 3_2");

            OpeningImg.GetComponent<FadeController>().isFadeOut = true;
            PageNo = 3;
            Debug.Log("No:" + PageNo);
            Invoke("FinishFade", 1.0f);
        }
        // ４ページ目表示
        else if (PageNo == 3 && !FinishFadeIn
            && !OpeningImg.GetComponent<FadeController>().isFadeIn
            && !isProcessing)
        {
            Debug.Log("Opening 4_1");
            isProcessing = true;
            OpeningImg.GetComponent<FadeController>().ChangeSprite(4);

            SoundManager.GetComponent<SoundManager>().StopBGM();
            SoundManager.GetComponent<SoundManager>().PlaySE(9);

            OpeningImg.GetComponent<FadeController>().SetZeroAlfa();
            OpeningImg.GetComponent<FadeController>().isFadeIn = true;
            Invoke("FinishFade", 1.0f);
        }
        // ４ページ目表示終了後フェードアウト
        else if (PageNo == 3 && FinishFadeIn
            && !OpeningImg.GetComponent<FadeController>().isFadeOut
            && !isProcessing)
        {
            isProcessing = true;
            Debug.Log("Opening 4_2");

            OpeningImg.GetComponent<FadeController>().isFadeOut = true;
            PageNo = 4;
            Debug.Log("No:" + PageNo);
            Invoke("FinishFade", 1.0f);
        }
        // ５ページ目表示
        else if (PageNo == 4 && !FinishFadeIn
            && !OpeningImg.GetComponent<FadeController>().isFadeIn
            && !isProcessing)
        {
            Debug.Log("Opening 5_1");
            isProcessing = true;

            OpeningImg.GetComponent<FadeController>().ChangeSprite(5);

            SoundManager.GetComponent<SoundManager>().StopBGM();
            SoundManager.GetComponent<SoundManager>().PlaySE(10);

            OpeningImg.GetComponent<FadeController>().SetZeroAlfa();
            OpeningImg.GetComponent<FadeController>().isFadeIn = true;
            Invoke("FinishFade", 1.0f);
        }
        // ５ページ目表示終了後フェードアウト
        else if (PageNo == 4 && FinishFadeIn
            && !OpeningImg.GetComponent<FadeController>().isFadeOut
            && !isProcessing)
        {
            isProcessing = true;
            Debug.Log("Opening 5_2");

            OpeningImg.GetComponent<FadeController>().isFadeOut = true;
            PageNo = 5;
            Debug.Log("No:" + PageNo);

            Invoke("FinishFade", 1.0f);
        }
        // 演出終了してタイトルへ
        else if (PageNo >= 5)
        {
            isProcessing = true;
            SceneManager.LoadScene("TitleScene");
        }
    }

    //　最初に画面がタップされたら
    public void TapScreen()
    {
        // A tap counts only when no fade is running and no timer is pending, that is, while a page
        // is fully shown. The tap is what starts that page's fade-out.
        if (!OpeningImg.GetComponent<FadeController>().isFadeIn
            && !OpeningImg.GetComponent<FadeController>().Loading
            && !OpeningImg.GetComponent<FadeController>().isFadeOut
            && !isProcessing)
        {
            SoundManager.GetComponent<SoundManager>().PlaySE(1);
            Opening();
        }
    }

}
