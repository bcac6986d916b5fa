/*
 * Fades a UI Image in or out by changing only its alpha once per frame while a caller's flag stays
 * set, and swaps which numbered picture it shows. Start picks the first picture and caches the
 * colour. Other scripts then call SetZeroAlfa, optionally call ChangeSprite, and set isFadeIn or
 * isFadeOut. This component clears that flag and Loading when alpha reaches its end.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FadeController : MonoBehaviour
{
    /// <summary>
    /// Cached from the Image in Start. SetAlpha rebuilds the colour from these, so a fade keeps the
    /// original tint and only alpha moves.
    /// </summary>
    float red; //現在の赤
    float green; //現在の緑
    float blue; //現在の青
    float alfa; //現在の透明度
    /// <summary>
    /// Alpha change per frame, not scaled by frame time. From 0, a fade-in needs about 50 frames (1
    /// / 0.02) to reach 1, so its length in seconds depends on the frame rate.
    /// </summary>
    float fadeSpeed = 0.02f; //変化するスピード

    public bool isFadeOut;
    public bool isFadeIn;
    /// <summary>
    /// True from the first step of a fade until the step that ends it. OpeningManager reads it to
    /// ignore taps during a fade.
    /// </summary>
    public bool Loading;

    public bool isEnding;

    //画像
    private Image fadeImage;

    //　リソースフォルダからアタッチ
    public Sprite op01;
    public Sprite op02;
    public Sprite op03;
    public Sprite op04;
    public Sprite op05;

    public Sprite ed01_g;
    public Sprite ed01_p;
    public Sprite ed02;
    public Sprite ed03;
    public Sprite ed04;
    public Sprite ed05_g;
    public Sprite ed05_p;

    void Start()
    {
        fadeImage = GetComponent<Image>();
        if(!isEnding)
        {
            fadeImage.sprite = op01;
        }
        else
        {
            fadeImage.sprite = ed01_g;
        }

        red = fadeImage.color.r;
        green = fadeImage.color.g;
        blue = fadeImage.color.b;
        alfa = fadeImage.color.a;
    }

    // Update is called once per frame
    void Update()
    {
        // If both flags are set, each frame adds one step and then removes it, so alpha stays put.
        if (isFadeIn) StartFadeIn();
        
        if (isFadeOut) StartFadeOut();
    }

    //フェードアウト
    void StartFadeOut()
    {
        Loading = true;
        alfa -= fadeSpeed;        
        SetAlpha();
        // There is no clamping, so the last step can leave alfa slightly below 0. The next fade
        // starts from there unless SetZeroAlfa resets it.
        if (alfa <= 0)
        {        
            isFadeOut = false;
            Loading = false;
        }
    }
        
    //フェードイン
    void StartFadeIn()
    {
        Loading = true;
        alfa += fadeSpeed;
        SetAlpha();
        if (alfa >= 1)
        {          
            isFadeIn = false;
            Loading = false;
        }
    }

    void SetAlpha()
    {
        fadeImage.color = new Color(red, green, blue, alfa);
    }

    // なぜ？強制的に透明にするのを初期化
    public void SetZeroAlfa()
    {
        alfa = 0;
        fadeImage.color = new Color(red, green, blue, alfa);
    }

    // おまねきにゃんスプライトを変更
    public void ChangeSprite(int No)
    {
        if(!isEnding)
        {
            if (No == 1)
            {
                fadeImage.sprite = op01;
            }
            if (No == 2)
            {
                fadeImage.sprite = op02;
            }
            if (No == 3)
            {
                fadeImage.sprite = op03;
            }
            if (No == 4)
            {
                fadeImage.sprite = op04;
            }
            if (No == 5)
            {
                fadeImage.sprite = op05;
            }
        }
        else
        {
            if (No == 1)
            {
                if (MainController.isModeGohan)
                {
                    fadeImage.sprite = ed01_p;
                }
                else
                {
                    fadeImage.sprite = ed01_g;
                }
            }
            if (No == 2)
            {
                fadeImage.sprite = ed02;
            }
            if (No == 3)
            {
                fadeImage.sprite = ed03;
            }
            if (No == 4)
            {
                fadeImage.sprite = ed04;
            }
            if (No == 5)
            {

                if (MainController.isModeGohan)
                {
                    fadeImage.sprite = ed05_g;
                }
                else
                {
                    fadeImage.sprite = ed05_p;
                }
            }
        }
    }
}
