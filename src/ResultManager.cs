/*
 * Builds the result screen shown after a stage. Start reads the round data held in
 * MainController's static fields (mode, stage, score, challenge flag), stops the music and swaps
 * the banner ad for a rectangle ad. It then calls SetGameOverWindow or SetResultWindow, depending
 * on a per-stage score bound. SetResultWindow awards one of four items through GetItem and records
 * cleared stages in PlayerPrefs; Start has already recorded challenge best scores there. The
 * public button handlers leave the scene, retry, show video ads or share the result, and the
 * isRewardPlaying and isIntersticial flags let the two ad buttons share the one HandleShowResult
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

/// <summary>
/// Start runs once when the result scene loads, and the public Select methods are public so UI
/// buttons can call them. All inputs come from MainController's static fields, so those must be set
/// before this scene is loaded.
/// </summary>
public class ResultManager : MonoBehaviour {

    /// <summary>
    /// Item pictures for gohan mode, four per stage in stage order, so index = (stage - 1) * 4 +
    /// tier - 1. GetItem reads indexes 0 to 19, so the array needs at least 20 entries.
    /// </summary>
    public Sprite[] gohan_Item_Img;

    /// <summary>
    /// Same four-per-stage layout as gohan_Item_Img, used for pan mode.
    /// </summary>
    public Sprite[] pan_Item_Img;

    /// <summary>
    /// Name images that pair index for index with gohan_Item_Img; GetItem puts the sprite at the
    /// same index into ItemName.
    /// </summary>
    public Sprite[] gohan_Item_Text;

    /// <summary>
    /// Pan counterpart of gohan_Item_Text, pairing index for index with pan_Item_Img.
    /// </summary>
    public Sprite[] pan_Item_Text;

    /// <summary>
    /// Holds a UI Text; SetResultWindow writes the score into it and SetGameOverWindow hides it.
    /// </summary>
    public GameObject ScoreText;

    /// <summary>
    /// UI Text for the stored best score; shown only in challenge mode, and hidden again on game
    /// over.
    /// </summary>
    public GameObject BestScoreText;

    /// <summary>
    /// CL_Image01 and CL_Image02 are activated only in challenge mode. CL_Image02 carries a
    /// SpriteRenderer whose sprite becomes GohanFace or PanFace.
    /// </summary>
    public GameObject CL_Image01;

    public GameObject CL_Image02;

    /// <summary>
    /// Text01 is only ever switched off (on game over). Text02 is on in normal play, off in
    /// challenge play and off on game over.
    /// </summary>
    public GameObject Text01;

    public GameObject Text02;

    /// <summary>
    /// SpriteRenderer background; its sprite is set to BackGameOver or BackNomal by the two window
    /// methods.
    /// </summary>
    public GameObject BackImage;

    /// <summary>
    /// Shown only by SetGameOverWindow, with its sprite picked by mode; SetResultWindow hides it
    /// and GameOverText.
    /// </summary>
    public GameObject GameOverFace;

    public GameObject GameOverText;

    public Sprite BackGameOver;

    public Sprite BackNomal;

    /// <summary>
    /// Faces placed into CL_Image02 on a challenge result.
    /// </summary>
    public Sprite GohanFace;
    public Sprite PanFace;
    /// <summary>
    /// Faces placed into GameOverFace, chosen by mode.
    /// </summary>
    public Sprite GameOver_GohanFace;
    public Sprite GameOver_PanFace;

    /// <summary>
    /// Set by SetGameOverWindow; SNSShare reads it to choose between game-over and clear share
    /// text.
    /// </summary>
    bool isGameOver = false;
    /// <summary>
    /// True while the ad on screen is the "video" placement started by SelectBack, false for the
    /// "rewardedVideo" one. HandleShowResult uses it to decide between leaving the scene and
    /// continuing the stage.
    /// </summary>
    bool isIntersticial = false;
    /// <summary>
    /// True from the moment an ad is shown until HandleShowResult ends the ad phase. While it is
    /// true, SelectBack, SelectCollection and SelectRetry return at once, so a second scene change
    /// cannot start during an ad.
    /// </summary>
    bool isRewardPlaying = false;

    public GameObject ItemImage;

    public GameObject ItemName;

	/// <summary>
	/// Found by tag in Start. The window methods and button handlers call PlaySE on it without a
	/// null check, so a tagged object with a SoundManager must exist.
	/// </summary>
	private GameObject soundManager;

	/// <summary>
	/// Found by tag in Start and checked for null before every use, so the screen still works with
	/// no ad object present.
	/// </summary>
	private GameObject adMobManager;

    // Use this for initialization
    void Start() {
        //サウンドマネージャー取得.
        soundManager = GameObject.FindGameObjectWithTag("Sound");
        // Music is stopped only if the tagged sound object was found.
        if (soundManager != null)
        {
            //BGMを再生している場合.
            soundManager.GetComponent<SoundManager>().StopBGM();
        }
		//アドマネージャー取得.
		adMobManager = GameObject.FindGameObjectWithTag("AdMob");
		// The banner is hidden and the rectangle shown for as long as this screen is up. Each exit
		// path (BackMethod, SelectCollection, SelectRetry, a finished reward) hides the rectangle
		// and shows the banner again before changing scene.
		if(adMobManager != null){
			//アドマネージャー発見.
			adMobManager.GetComponent<AdMobManager>().HideBanner();
            adMobManager.GetComponent<AdMobManager>().ShowRectangle();
        }
	    //アイテム欄フラグ分岐.
        if (MainController.isChallengeMode == false)
        {
            //通常プレイアイテム欄有効.
            CL_Image01.SetActive(false);
            // Normal play: challenge images and best score off, item panel on. SetResultWindow
            // later fills the item panel, or SetGameOverWindow hides it again.
            CL_Image02.SetActive(false);
            Text02.SetActive(true);
            BestScoreText.SetActive(false);
            ItemName.SetActive(true);
            ItemImage.SetActive(true);            
        }
        else
        {
            //チャレンジプレイ枚数欄有効.
            CL_Image01.SetActive(true);
            CL_Image02.SetActive(true);
            Text02.SetActive(false);

            if (MainController.isModeGohan)
            {
                // The key is the prefix plus the stage number, e.g. "Best_G_S3" for gohan stage 3.
                // It is written only when the new score is at least the stored one (default 0), so
                // a score of 12 against a stored 15 leaves 15. This runs before the game-over
                // decision, so a game-over score can still be saved as the best.
                if (PlayerPrefs.GetInt("Best_G_S" + MainController.selectStage, 0) <= MainController.resultScore)
                {
                    PlayerPrefs.SetInt("Best_G_S" + MainController.selectStage, MainController.resultScore);
                }
                // Reads the value back from PlayerPrefs rather than using resultScore, so the text
                // shows the larger of the old and new scores.
                BestScoreText.GetComponent<Text>().text = "" + PlayerPrefs.GetInt("Best_G_S" + MainController.selectStage, 0);
            }
            else
            {
                if (PlayerPrefs.GetInt("Best_P_S" + MainController.selectStage, 0) <= MainController.resultScore)
                {
                    PlayerPrefs.SetInt("Best_P_S" + MainController.selectStage, MainController.resultScore);
                }
                BestScoreText.GetComponent<Text>().text = "" + PlayerPrefs.GetInt("Best_P_S" + MainController.selectStage, 0);
            }
            BestScoreText.SetActive(true);

            //画像差し替え.
            if (MainController.isModeGohan)
            {
                // The challenge screen shows the face of the mode just played.
                CL_Image02.GetComponent<SpriteRenderer>().sprite = GohanFace;
            }
            else
            {
                CL_Image02.GetComponent<SpriteRenderer>().sprite = PanFace;
            }
            
            // Challenge results hide the item panel. GetItem still sets its sprites and unlock key
            // through SetResultWindow; they just stay hidden.
            ItemName.SetActive(false);
            ItemImage.SetActive(false);
        }

        //ステージ別分岐.
        if (MainController.isModeGohan)
        {
            //ごはんモード.
            if (MainController.selectStage == 1)
            {
                //ゲームオーバー.
                if (0 <= MainController.resultScore && MainController.resultScore <= 5)
                {
                   
                    // Each gohan stage has its own game-over bound: scores 0–5, 0–9, 0–4, 0–49 and
                    // 0–3 for stages 1 to 5 end the game, and anything higher opens the result
                    // window. GetItem's lowest tier starts one above each bound. A stage outside
                    // 1–5 takes neither path, so the panels stay as set above.
                    SetGameOverWindow();
                }
                else
                {
                   
                    SetResultWindow();
                }
            }
            else if (MainController.selectStage == 2)
            {
               
                //ゲームオーバー.
                if (0 <= MainController.resultScore && MainController.resultScore <= 9)
                {
                   
                    SetGameOverWindow();
                }
                else
                {
                   
                    SetResultWindow();
                }
            }
            else if (MainController.selectStage == 3)
            {
             
                //ゲームオーバー.
                if (0 <= MainController.resultScore && MainController.resultScore <= 4)
                {
                   
                    SetGameOverWindow();
                }
                else
                {
                    
                    SetResultWindow();
                }
            }
            else if (MainController.selectStage == 4)
            {
              
                //ゲームオーバー.
                if (0 <= MainController.resultScore && MainController.resultScore <= 49)
                {
                    
                    SetGameOverWindow();
                }
                else
                {
                    
                    SetResultWindow();
                }
            }
            else if (MainController.selectStage == 5)
            {
              
                //ゲームオーバー.
                if (0 <= MainController.resultScore && MainController.resultScore <= 3)
                {
                  
                    SetGameOverWindow();
                }
                else
                {
                  
                    SetResultWindow();
                }
            }
        }
        else
        {
            //ぱんモード.
            if (MainController.selectStage == 1)
            {
               
                //ゲームオーバー.
                if (0 <= MainController.resultScore && MainController.resultScore <= 100)
                {
                   
                    // Pan bounds are 0–100, 0–20, 0–2, 0–4 and 0–1 for stages 1 to 5. For example,
                    // pan stage 3 with a score of 3 is a clear, and GetItem gives the first tier.
                    SetGameOverWindow();
                }
                else
                {
                   
                    SetResultWindow();
                }

            }
            else if (MainController.selectStage == 2)
            {
               
                //ゲームオーバー.
                if (0 <= MainController.resultScore && MainController.resultScore <= 20)
                {
                   
                    SetGameOverWindow();
                }
                else
                {
                  
                    SetResultWindow();
                }
            }
            else if (MainController.selectStage == 3)
            {
               
                //ゲームオーバー.
                if (0 <= MainController.resultScore && MainController.resultScore <= 2)
                {
                   
                    SetGameOverWindow();
                }
                else
                {
                 
                    SetResultWindow();
                }
            }
            else if (MainController.selectStage == 4)
            {
             
                //ゲームオーバー.
                if (0 <= MainController.resultScore && MainController.resultScore <= 4)
                {
                   
                    SetGameOverWindow();
                }
                else
                {
              
                    SetResultWindow();
                }
            }
            else if (MainController.selectStage == 5)
            {
             
                //ゲームオーバー.
                if (0 <= MainController.resultScore && MainController.resultScore <= 1)
                {
                  
                    SetGameOverWindow();
                }
                else
                {
               
                    SetResultWindow();
                }
            }
        }
    }

    //ゲームオーバー.
    void SetGameOverWindow()
    {
        // Set first so that SNSShare later builds the game-over text.
        isGameOver = true;
        //ゲームオーバー用ウィンドウセットメソッド.
        ItemName.SetActive(false);
        ItemImage.SetActive(false);
        //SE("pon_n24")再生.
        soundManager.GetComponent<SoundManager>().PlaySE(5);
        // Swaps the background and hides every score and challenge element, including the best
        // score shown in Start, leaving only the game-over face and text.
        BackImage.GetComponent<SpriteRenderer>().sprite = BackGameOver;
        CL_Image01.SetActive(false);
        CL_Image02.SetActive(false);
        Text01.SetActive(false);
        Text02.SetActive(false);
        BestScoreText.SetActive(false);
        ScoreText.SetActive(false);
        GameOverText.SetActive(true);
        GameOverFace.SetActive(true);

        // The game-over face follows the mode just played.
        if (MainController.isModeGohan)
        {
            GameOverFace.GetComponent<SpriteRenderer>().sprite = GameOver_GohanFace;
        }
        else
        {
            GameOverFace.GetComponent<SpriteRenderer>().sprite = GameOver_PanFace;
        }
    }

    //リザルト用ウィンドウセットメソッド.
    void SetResultWindow()
    {
        //SE("pon_n15")再生.
        soundManager.GetComponent<SoundManager>().PlaySE(4);
        // Hides the game-over elements in case they are active as placed in the scene.
        GameOverFace.SetActive(false);
        GameOverText.SetActive(false);
        // Concatenating with an empty string turns the int score into the label text.
        ScoreText.GetComponent<Text>().text = "" +MainController.resultScore;
        BackImage.GetComponent<SpriteRenderer>().sprite = BackNomal;
        // GetItem sets the item sprites and the unlock key for the tier reached, before the clear
        // record below is updated.
        GetItem();

        //クリアステージファイル管理.
        if(MainController.isChallengeMode == false){
            //通常プレイ.
            if(MainController.isModeGohan){
                // CLEAR_G and CLEAR_P (and the CL_ keys for challenge play) hold the highest stage
                // cleared, and the value only rises. For example, with 3 stored, clearing stage 2
                // leaves 3, while clearing stage 4 writes 4. Normal and challenge progress are
                // kept under separate keys.
                if (PlayerPrefs.GetInt("CLEAR_G",0) <= MainController.selectStage) { 
                PlayerPrefs.SetInt("CLEAR_G",MainController.selectStage);
                }
            }else {
                if (PlayerPrefs.GetInt("CLEAR_P",0) <= MainController.selectStage) { 
                PlayerPrefs.SetInt("CLEAR_P",MainController.selectStage);
                }
            }
        }else
        {
            //チャレンジプレイ.
            if(MainController.isModeGohan){
                if (PlayerPrefs.GetInt("CL_CLEAR_G",0) <= MainController.selectStage) 
                { 
                PlayerPrefs.SetInt("CL_CLEAR_G",MainController.selectStage);
                }
            }else {
                if (PlayerPrefs.GetInt("CL_CLEAR_P",0) <= MainController.selectStage) 
                {
                PlayerPrefs.SetInt("CL_CLEAR_P",MainController.selectStage);
                }
            }
        }
    }


    /// <summary>
    /// Picks one of four tiers from the score for the current mode and stage, shows that item's
    /// picture and name, and stores 1 under a key such as "G03_Item_2" (mode letter, two-digit
    /// stage, tier) to mark the item as obtained. Each final else takes every score above the third
    /// band, giving the top tier. A stage outside 1–5 changes nothing.
    /// </summary>
    void GetItem(){
		if(MainController.isModeGohan){
			//ごはんモード.
			if(MainController.selectStage == 1){
				// Gohan stage 1 bands: 6–10 tier 1, 11–15 tier 2, 16–19 tier 3, 20 or more tier 4.
				// For example, a score of 13 uses index 1 and sets "G01_Item_2".
				if (6 <= MainController.resultScore && MainController.resultScore <= 10) {
                    ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[0];
                    ItemName.GetComponent<Image>().sprite = gohan_Item_Text[0];
					PlayerPrefs.SetInt("G01_Item_1",1);
				}else if(11 <= MainController.resultScore && MainController.resultScore <= 15){
					ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[1];
                    ItemName.GetComponent<Image>().sprite = gohan_Item_Text[1];
					PlayerPrefs.SetInt("G01_Item_2",1);
				}else if(16 <= MainController.resultScore && MainController.resultScore <= 19){
					ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[2];
                    ItemName.GetComponent<Image>().sprite = gohan_Item_Text[2];
					PlayerPrefs.SetInt("G01_Item_3",1);
				}else {
					ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[3];
                    ItemName.GetComponent<Image>().sprite = gohan_Item_Text[3];
					PlayerPrefs.SetInt("G01_Item_4",1);
				}
			}else if(MainController.selectStage == 2){
				// Stage 2 uses indexes 4–7, with bands 10–19, 20–24, 25–29, then 30 and above.
				if(10 <= MainController.resultScore && MainController.resultScore <= 19){
					ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[4];
                    ItemName.GetComponent<Image>().sprite = gohan_Item_Text[4];
					PlayerPrefs.SetInt("G02_Item_1",1);
				}else if(20 <= MainController.resultScore && MainController.resultScore <= 24){
					ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[5];
                    ItemName.GetComponent<Image>().sprite = gohan_Item_Text[5];
					PlayerPrefs.SetInt("G02_Item_2",1);
				}else if(25 <= MainController.resultScore && MainController.resultScore <= 29){
					ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[6];
                    ItemName.GetComponent<Image>().sprite = gohan_Item_Text[6];
					PlayerPrefs.SetInt("G02_Item_3",1);
				}else {
					ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[7];
                    ItemName.GetComponent<Image>().sprite = gohan_Item_Text[7];
					PlayerPrefs.SetInt("G02_Item_4",1);
				}
			} else if (MainController.selectStage == 3) {
				// Stage 3 uses indexes 8–11. For example, a score of 10 falls in 9–12, so index 9
				// and key "G03_Item_2".
				if(5 <= MainController.resultScore && MainController.resultScore <= 8){
					ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[8];
                    ItemName.GetComponent<Image>().sprite = gohan_Item_Text[8];
					PlayerPrefs.SetInt("G03_Item_1",1);
				}else if(9 <= MainController.resultScore && MainController.resultScore <= 12){
					ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[9];
                    ItemName.GetComponent<Image>().sprite = gohan_Item_Text[9];
					PlayerPrefs.SetInt("G03_Item_2",1);
				}else if(13 <= MainController.resultScore && MainController.resultScore <= 16){
					ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[10];
                    ItemName.GetComponent<Image>().sprite = gohan_Item_Text[10];
					PlayerPrefs.SetInt("G03_Item_3",1);
				}else {
					ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[11];
					ItemName.GetComponent<Image>().sprite = gohan_Item_Text[11];
                    PlayerPrefs.SetInt("G03_Item_4",1);
				}
			}else if(MainController.selectStage == 4){
				// Stage 4 uses indexes 12–15, with bands 50–119, 120–159, 160–199, then 200 and
				// above.
				if(50 <= MainController.resultScore && MainController.resultScore <= 119){
					ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[12];
                    ItemName.GetComponent<Image>().sprite = gohan_Item_Text[12];
					PlayerPrefs.SetInt("G04_Item_1",1);
				}else if(120 <= MainController.resultScore && MainController.resultScore <= 159){
					ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[13];
                    ItemName.GetComponent<Image>().sprite = gohan_Item_Text[13];
					PlayerPrefs.SetInt("G04_Item_2",1);
				}else if(160 <= MainController.resultScore && MainController.resultScore <= 199){
					ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[14];
                    ItemName.GetComponent<Image>().sprite = gohan_Item_Text[14];
					PlayerPrefs.SetInt("G04_Item_3",1);
				}else {
					ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[15];
                    ItemName.GetComponent<Image>().sprite = gohan_Item_Text[15];
					PlayerPrefs.SetInt("G04_Item_4",1);
				}
			}else if(MainController.selectStage == 5){
				// Stage 5 uses indexes 16–19, with bands 4–7, 8–11, 12–14, then 15 and above.
				if(4 <= MainController.resultScore && MainController.resultScore <= 7){
					ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[16];
                    ItemName.GetComponent<Image>().sprite = gohan_Item_Text[16];
					PlayerPrefs.SetInt("G05_Item_1",1);
				}else if(8 <= MainController.resultScore && MainController.resultScore <= 11){
					ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[17];
                    ItemName.GetComponent<Image>().sprite = gohan_Item_Text[17];
					PlayerPrefs.SetInt("G05_Item_2",1);
				}else if(12 <= MainController.resultScore && MainController.resultScore <= 14){
					ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[18];
                    ItemName.GetComponent<Image>().sprite = gohan_Item_Text[18];
					PlayerPrefs.SetInt("G05_Item_3",1);
				}else {
					ItemImage.GetComponent<Image>().sprite = gohan_Item_Img[19];
                    ItemName.GetComponent<Image>().sprite = gohan_Item_Text[19];
					PlayerPrefs.SetInt("G05_Item_4",1);
				}
			}
		}else{
			//ぱんモード.
			if(MainController.selectStage == 1){
				// Pan stage 1 uses indexes 0–3, with bands 101–250, 251–350, 351–430, then 431 and
				// above. For example, a score of 300 gives index 1 and key "P01_Item_2".
				if(101 <= MainController.resultScore && MainController.resultScore <= 250){
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[0];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[0];
					PlayerPrefs.SetInt("P01_Item_1",1);
				}else if(251 <= MainController.resultScore && MainController.resultScore <= 350){
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[1];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[1];
					PlayerPrefs.SetInt("P01_Item_2",1);
				}else if(351 <= MainController.resultScore && MainController.resultScore <= 430){
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[2];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[2];
					PlayerPrefs.SetInt("P01_Item_3",1);
				}else {
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[3];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[3];
					PlayerPrefs.SetInt("P01_Item_4",1);
				}
			}else if(MainController.selectStage == 2){
				// Pan stage 2 uses indexes 4–7, with bands 21–30, 31–40, 41–50, then 51 and above.
				if(21 <= MainController.resultScore && MainController.resultScore <= 30){
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[4];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[4];
					PlayerPrefs.SetInt("P02_Item_1",1);
				}else if(31 <= MainController.resultScore && MainController.resultScore <= 40){
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[5];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[5];
					PlayerPrefs.SetInt("P02_Item_2",1);
				}else if(41 <= MainController.resultScore && MainController.resultScore <= 50){
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[6];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[6];
					PlayerPrefs.SetInt("P02_Item_3",1);
				}else {
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[7];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[7];
					PlayerPrefs.SetInt("P02_Item_4",1);
				}
			}else if(MainController.selectStage == 3){
				// Pan stage 3 bands are narrow: 3–4, 5–6, 7–9, then 10 and above, for indexes
				// 8–11.
				if(3 <= MainController.resultScore && MainController.resultScore <= 4){
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[8];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[8];
					PlayerPrefs.SetInt("P03_Item_1",1);
				}else if(5 <= MainController.resultScore && MainController.resultScore <= 6){
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[9];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[9];
					PlayerPrefs.SetInt("P03_Item_2",1);
				}else if(7 <= MainController.resultScore && MainController.resultScore <= 9){
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[10];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[10];
					PlayerPrefs.SetInt("P03_Item_3",1);
				}else {
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[11];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[11];
					PlayerPrefs.SetInt("P03_Item_4",1);
				}
			}else if(MainController.selectStage == 4){
				// Pan stage 4 uses bands 5–9, 10–14, 15–19, then 20 and above, for indexes 12–15.
				if(5 <= MainController.resultScore && MainController.resultScore <= 9){
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[12];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[12];
					PlayerPrefs.SetInt("P04_Item_1",1);
				}else if(10 <= MainController.resultScore && MainController.resultScore <= 14){
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[13];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[13];
					PlayerPrefs.SetInt("P04_Item_2",1);
				}else if(15 <= MainController.resultScore && MainController.resultScore <= 19){
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[14];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[14];
					PlayerPrefs.SetInt("P04_Item_3",1);
				}else {
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[15];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[15];
					PlayerPrefs.SetInt("P04_Item_4",1);
				}
			}else if(MainController.selectStage == 5){
				// Pan stage 5 uses bands 2–3, 4–5, 6–7, then 8 and above, for indexes 16–19.
				if(2 <= MainController.resultScore && MainController.resultScore <= 3){
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[16];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[16];
					PlayerPrefs.SetInt("P05_Item_1",1);
				}else if(4 <= MainController.resultScore && MainController.resultScore <= 5){
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[17];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[17];
					PlayerPrefs.SetInt("P05_Item_2",1);
				}else if(6 <= MainController.resultScore && MainController.resultScore <= 7){
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[18];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[18];
					PlayerPrefs.SetInt("P05_Item_3",1);
				}else {
					ItemImage.GetComponent<Image>().sprite = pan_Item_Img[19];
                    ItemName.GetComponent<Image>().sprite = pan_Item_Text[19];
					PlayerPrefs.SetInt("P05_Item_4",1);
				}
			}
		}
	}
    // Update is called once per frame
    void Update () {

	}

	//---------------ボタン----------------------.

	//左ボタン　ステージ選択へ戻る.
	public void SelectBack(){
        // Ignores the press while an ad is playing; HandleShowResult either clears the flag or
        // leaves the scene itself.
        if (isRewardPlaying)
        {
            return;
        }

        //SE("pon_n17")再生.
        soundManager.GetComponent<SoundManager>().PlaySE(1);

        //動画
        if (Advertisement.IsReady("video"))
        {
            // If the "video" placement is ready, it is shown first and the scene change waits for
            // HandleShowResult, which calls BackMethod whatever the outcome. Otherwise BackMethod
            // runs at once.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("video", options);

            //フラグ設定.
            isRewardPlaying = true;
            // Marks this ad as the leave-scene one, so HandleShowResult does not treat a finished
            // view as a reward.
            isIntersticial = true;
        }
        else
        {
            BackMethod();
        }
	}

    /// <summary>
    /// Leaves for the stage select scene: restores the banner, replaces MainController.getcards
    /// with an empty list and destroys every child of the object tagged CopyObj. Unity's Destroy
    /// takes effect after the current frame's update, so the loop can keep enumerating the
    /// transform while it destroys.
    /// </summary>
    void BackMethod()
    {
		if (adMobManager != null)
		{
			//アドマネージャー発見.
			adMobManager.GetComponent<AdMobManager>().HideRectangle();
			adMobManager.GetComponent<AdMobManager>().ShowBanner();
		}

        //新ビス配列の初期化.
        MainController.getcards = new List<int>();
        //子オブジェクト取得.
        if (GameObject.FindGameObjectWithTag("CopyObj") != null)
        {
            // Only the children of the tagged object are destroyed here, not the object itself.
            Transform children = GameObject.FindGameObjectWithTag("CopyObj").transform;

            //子オブジェクトを順に破壊.
            foreach (Transform child in children)
            {
                Destroy(child.gameObject);
            }
        }
        //ステージ選択へ戻る.
        SceneManager.LoadScene("SelectStageScene");
    }

	//中ボタン　既得ビス一覧へ.
	public void SelectCollection(){
        // Same ad guard as SelectBack.
        if (isRewardPlaying)
        {
            return;
        }

		if(adMobManager != null){
			//アドマネージャー発見.
			adMobManager.GetComponent<AdMobManager>().HideRectangle();
			adMobManager.GetComponent<AdMobManager>().ShowBanner();
		}
		//新ビス配列の初期化.
		MainController.getcards = new List<int>();
		//SE("pon_n17")再生.
		soundManager.GetComponent<SoundManager>().PlaySE(1);
		MainController.collection_back_type = 1;
		SceneManager.LoadScene("MenuScene");
	}

	//右ボタン　ビスをもっと貰う.
	public void SelectReword(){
        //SE("pon_n17")再生.
        soundManager.GetComponent<SoundManager>().PlaySE(1);
		Debug.Log("動画リワード");
        //動画リワード.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // Shows the "rewardedVideo" placement only when it is ready; otherwise the press does
            // nothing beyond the sound. isIntersticial = false tells HandleShowResult that a
            // finished view earns a continue.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);

            //フラグ設定.
            isRewardPlaying = true;
            isIntersticial = false;
        }
	}

    /// <summary>
    /// Callback shared by both ad buttons. On Finished, a reward sets MainController.isContinue,
    /// restores the banner and reloads the stage scene, while the "video" ad goes to BackMethod. On
    /// Skipped or Failed, a reward only clears isRewardPlaying so the buttons work again, while the
    /// "video" ad clears both flags and still calls BackMethod, so a back press ends in stage
    /// select whatever the ad result.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("動画を最後まで見た");

                if (isIntersticial == false)
                {
                    //確定.
                    MainController.isContinue = true;

                    if (adMobManager != null)
                    {
                        //アドマネージャー発見.
                        adMobManager.GetComponent<AdMobManager>().HideRectangle();
                        adMobManager.GetComponent<AdMobManager>().ShowBanner();
                    }

                    //シーン遷移.
                    if (MainController.isModeGohan)
                    {
                        // The scene name is the prefix plus the stage number, e.g. stage 2 gives
                        // "GohanStage02". The "0" is fixed, so this pattern fits single-digit
                        // stages.
                        SceneManager.LoadScene("GohanStage0" + MainController.selectStage);
                    }
                    else
                    {
                        SceneManager.LoadScene("PanStage0" + MainController.selectStage);
                    }
                }
                else
                {
                    // isRewardPlaying is left set because BackMethod loads another scene.
                    isIntersticial = false;

                    BackMethod();
                }
                break;

            case ShowResult.Skipped:
                Debug.Log("途中で終了した");

                // A skipped reward grants nothing; only the block on the other buttons is lifted.
                if (isIntersticial == false)
                {
                    //続行ボタンを表示する.
                    isRewardPlaying = false;
                }
                else
                {
                    //広告表示フェーズ終了.
                    isRewardPlaying = false;
                    isIntersticial = false;

                    BackMethod();
                }
                break;

            case ShowResult.Failed:
                Debug.LogError("表示に失敗した");

                // Handled the same way as Skipped, but logged as an error.
                if (isIntersticial == false)
                {
                    //続行ボタンを表示する.
                    isRewardPlaying = false;
                }
                else
                {
                    //広告表示フェーズ終了.
                    isRewardPlaying = false;
                    isIntersticial = false;

                    BackMethod();
                }
                break;
        }
    }

    //右下ボタン　リトライ.
    public void SelectRetry(){
        // Same ad guard as SelectBack.
        if (isRewardPlaying)
        {
            return;
        }

        if (adMobManager != null)
		{
			//アドマネージャー発見.
			adMobManager.GetComponent<AdMobManager>().HideRectangle();
			adMobManager.GetComponent<AdMobManager>().ShowBanner();
		}

		//新ビス配列の初期化.
		MainController.getcards = new List<int>();
        //SE("pon_n17")再生.
        soundManager.GetComponent<SoundManager>().PlaySE(1);
        //子オブジェクト取得.
        if (GameObject.FindGameObjectWithTag("CopyObj") != null) {
            // Same cleanup as BackMethod, then reloads the current stage by the name pattern used
            // in HandleShowResult. This path leaves MainController.isContinue unchanged.
            Transform children = GameObject.FindGameObjectWithTag("CopyObj").transform;
            //子オブジェクトを順に破壊.
            foreach (Transform child in children) {
                Destroy(child.gameObject);
            }
        }
		Debug.Log("リトライ");
        if (MainController.isModeGohan){
            //リトライ.
            SceneManager.LoadScene("GohanStage0"+MainController.selectStage);
        }else {
            //リトライ.
            SceneManager.LoadScene("PanStage0"+MainController.selectStage);
        }
    }
    //右ボタン　twitter　シェア.
    public void SelectTwitter()
    {
        // Twitter goes through SocialConnector in SNSShare.
        SNSShare(false);
    }
    //左ボタン　line　シェア.
    public void SelectLine()
    {
        // LINE goes through the escaped URL in SNSShare.
        SNSShare(true);
    }

    /// <summary>
    /// Builds the share text from the mode, the challenge flag and isGameOver, which only
    /// SetGameOverWindow sets. A clear adds the score and a mode-specific image from
    /// StreamingAssets; a game over has neither. The text then goes either to LINE as one escaped
    /// URL or to SocialConnector.Share with text, address and image path kept separate.
    /// </summary>
    void SNSShare(bool isLine)
    {
        string shareTxt = "";
        string url = "";
        string imgUrl = "";

        soundManager.GetComponent<SoundManager>().PlaySE(1);
        if (MainController.isModeGohan)
        {
            if (isGameOver)
            {
                //ゲームオーバー

                if (MainController.isChallengeMode) { 
                    // The text ends with "DL→", followed by the store address. On the LINE path
                    // they are joined with a space; on the other path they are passed separately
                    // to Share.
                    shareTxt = "アプリ #ごはんvsパン\nごはんのチャレンジモード ステージ" + MainController.selectStage + " ゲームオーバー\nDL→";
                }
                else
                {
                    shareTxt = "アプリ #ごはんvsパン\nごはんモード ステージ" + MainController.selectStage + " ゲームオーバー\nDL→";
                }
            }else
            {
                //ゲームクリア
                if (MainController.isChallengeMode)
                {
                    // Only the clear branches set imgUrl, here to sns_g.png under
                    // Application.streamingAssetsPath.
                    shareTxt = "アプリ #ごはんvsパン\nごはんのチャレンジモード ステージ" + MainController.selectStage + "クリア! 記録 " + MainController.resultScore + " \nDL→";
                }
                else
                {
                    shareTxt = "アプリ #ごはんvsパン\nごはんモード ステージ" + MainController.selectStage + "クリア! 記録 " + MainController.resultScore + " \nDL→";
                }

                //ガヒガヒ
                imgUrl = Application.streamingAssetsPath + "/sns_g.png";
            }
        }
        else
        {
            if (isGameOver)
            {
                //ゲームオーバー
                if (MainController.isChallengeMode) {
                    shareTxt = "アプリ #ごはんvsパン\nパンのチャレンジモード ステージ" + MainController.selectStage + " ゲームオーバー\nDL→";
                }
                else
                {
                    shareTxt = "アプリ #ごはんvsパン\nパンモード ステージ" + MainController.selectStage + " ゲームオーバー\nDL→";
                }
            }
            else
            {
                //ゲームクリア
                if (MainController.isChallengeMode)
                {
                    // Pan clears use sns_p.png, set just below.
                    shareTxt = "アプリ #ごはんvsパン\nパンのチャレンジモード ステージ" + MainController.selectStage + "クリア! 記録 " + MainController.resultScore + " \nDL→";
                }
                else
                {
                    shareTxt = "アプリ #ごはんvsパン\nパンモード ステージ" + MainController.selectStage + "クリア! 記録 " + MainController.resultScore + " \nDL→";
                }

                //パンパン
                imgUrl = Application.streamingAssetsPath + "/sns_p.png";
            }
        }
        // One fixed store address, used by both share targets.
        url = "https://play.google.com/store/apps/details?id=com.example.gohanpan";

        if (isLine)
        {
            //lineシェア.
            Application.OpenURL("http://line.naver.jp/R/msg/text/?" + WWW.EscapeURL((shareTxt + " " + url), System.Text.Encoding.UTF8));
        }
        else
        {
            //twitterシェア.
            SocialConnector.SocialConnector.Share(shareTxt, url, imgUrl);
        }
    }
}
