/*
 * Drives a collection menu with three tabs: collected stage items, four result pictures (Tyoshoku)
 * unlocked by play outcomes, and pages of saved custom pictures (Henshin) read from PNG files,
 * each in one of two modes, Gohan or Pan. Start copies the mode from MainController, fills all
 * three tabs from PlayerPrefs flags and files, and may open the Tyoshoku tab straight onto a newly
 * unlocked picture. The public handlers switch tabs, page through custom pictures four at a time,
 * enlarge one picture into KakudaiImg, flip the mode and redraw, or leave for a scene picked by
 * MainController.collection_back_type. A rewarded ad gates the hint view, and while it plays
 * isRewardPlaying makes most handlers return early.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System.IO;
using System.Collections.Generic;

public class MenuManager : MonoBehaviour {

	/// <summary>
	/// Item icons for the Gohan mode, read as five stages of four items each, so SetItems expects
	/// at least 20 entries ordered stage by stage.
	/// </summary>
	public GameObject[] gohan_stageItem;
	/// <summary>
	/// Same stage-by-stage layout as gohan_stageItem, used for the Pan mode.
	/// </summary>
	public GameObject[] pan_stageItem;
	/// <summary>
	/// Shows the icon of the mode that ChangeType would switch to; SetItems sets it.
	/// </summary>
	public GameObject ChangeButton;
	/// <summary>
	/// Set when a rewarded ad starts and cleared by each of the three results HandleShowResult
	/// handles; while true, the tab, page, enlarge, scene and mode handlers return at once.
	/// </summary>
	bool isRewardPlaying = false;
	/// <summary>
	/// Which hint HintSelect asked for (1 to 4), kept until the ad callback picks the hint sprite
	/// from it.
	/// </summary>
	int hint_type;

	public GameObject Tab_Henshin;
	public GameObject Tab_Tyoshoku;
	public GameObject Tab_Item;

	public GameObject BackGround;
	public Sprite Back_pan;
	public Sprite Back_gohan;
	public Sprite icon_gohan;
	public Sprite icon_pan;



	public GameObject PanItems;
	public GameObject GohanItems;

	/// <summary>
	/// Enlarged view: its own Image takes the frame background and KakudaiImgContents takes the
	/// picture; Result_ImgBig shows it and Kakudai_Close hides it.
	/// </summary>
	public GameObject KakudaiImg;
	public GameObject KakudaiImgContents;

	public GameObject Tyoshoku_Waku01;
	public GameObject Tyoshoku_Waku02;
	public GameObject Tyoshoku_Waku03;
	public GameObject Tyoshoku_Waku04;

	/// <summary>
	/// Each result frame has three children: Hatena and Button while the result is locked, Result
	/// once it is unlocked; SetTyoshoku keeps the two states apart.
	/// </summary>
	public GameObject Tyoshoku_Waku01_Hatena;
	public GameObject Tyoshoku_Waku01_Button;
	public GameObject Tyoshoku_Waku01_Result;

	public GameObject Tyoshoku_Waku02_Hatena;
	public GameObject Tyoshoku_Waku02_Button;
	public GameObject Tyoshoku_Waku02_Result;

	public GameObject Tyoshoku_Waku03_Hatena;
	public GameObject Tyoshoku_Waku03_Button;
	public GameObject Tyoshoku_Waku03_Result;

	public GameObject Tyoshoku_Waku04_Hatena;
	public GameObject Tyoshoku_Waku04_Button;
	public GameObject Tyoshoku_Waku04_Result;
	

	/// <summary>
	/// Background of a locked result frame; the result_back sprites replace it once a result is
	/// unlocked, with the special one used in both modes.
	/// </summary>
	public Sprite flame_back;
	public Sprite result_back_g;
	public Sprite result_back_p;
	public Sprite result_back_special;

	public Sprite result_g_win;
	public Sprite result_g_lose;
	public Sprite result_g_draw;
	public Sprite result_g_special;

	public Sprite result_p_win;
	public Sprite result_p_lose;
	public Sprite result_p_draw;
	public Sprite result_p_special;

	public GameObject Henshin_Waku01;
	public GameObject Henshin_Waku02;
	public GameObject Henshin_Waku03;
	public GameObject Henshin_Waku04;


	public GameObject Henshin_Img01;
	public GameObject Henshin_Img02;
	public GameObject Henshin_Img03;
	public GameObject Henshin_Img04;

	public GameObject Henshin_Button01;
	public GameObject Henshin_Button02;
	public GameObject Henshin_Button03;
	public GameObject Henshin_Button04;

	public GameObject Henshin_Left;
	public GameObject Henshin_Right;

	/// <summary>
	/// henshin_no marks an empty custom slot and henshin_back a filled one; henshin_back is also
	/// used behind an enlarged custom picture.
	/// </summary>
	public Sprite henshin_no;
	public Sprite henshin_back;
	// The pictures loaded for the page on show; the next refresh destroys them before it loads.
	List<Sprite> customImgs = new List<Sprite> ();



	/// <summary>
	/// 1 for items, 2 for Tyoshoku, 3 for Henshin; Result_ImgBig reads it to decide which tab's
	/// picture to enlarge, so every tab switch must update it.
	/// </summary>
	public int current_tab;
	/// <summary>
	/// Zero-based page of custom pictures, four per page; page p starts at picture number CUSTOM_G
	/// or CUSTOM_P minus 4p and counts down.
	/// </summary>
	public int current_custom_page;
	/// <summary>
	/// Local copy of the mode taken from MainController in Start; ChangeType flips only this copy,
	/// and the PlayerPrefs keys, file names and sprites used here are chosen from it.
	/// </summary>
	bool isModeGohan;
	GameObject SoundManager;
	

	public GameObject CanvasUI;
	public GameObject CanvasHint;

	public GameObject HintText;

	public Sprite HintText_Callenge;
	public Sprite HintText_Win;
	public Sprite HintText_Draw;
	public Sprite HintText_Lose;


	/// <summary>
	/// Opens on the item tab with the hint canvas and enlarged view hidden, then fills every tab;
	/// SetItems, SetTyoshoku and SetHenshin all read isModeGohan, so the mode is copied before they
	/// run.
	/// </summary>
	void Start () {
		current_tab = 1;
		CanvasUI.SetActive (true);
		CanvasHint.SetActive (false);
		Tab_Item.SetActive (true);
		Tab_Tyoshoku.SetActive (false);
		Tab_Henshin.SetActive (false);
		KakudaiImg.SetActive (false);
		SoundManager = GameObject.FindGameObjectWithTag ("Sound");
		if (SoundManager != null) {
			SoundManager.GetComponent<SoundManager> ().PlayBGM (1);
		}

		if (MainController.isModeGohan) {
			isModeGohan = true;
		} else {
			isModeGohan = false;
		}
		
		SetItems ();
		SetTyoshoku ();
		
		// Custom pictures start on the first page, which holds the highest-numbered ones.
		current_custom_page = 0;
		SetHenshin ();

		

	
		// At most one newly unlocked result is announced per visit: the first of win, draw, lose
		// and special whose flag is 1 and whose _NEW flag is still 0 gets _NEW set to 1 and is
		// enlarged, and the others wait for later visits. SelectTyoshoku runs first because
		// Result_ImgBig only enlarges a result when current_tab is 2.
		if(isModeGohan){
			if (PlayerPrefs.GetInt ("WIN_G_NEW", 0) == 0 && PlayerPrefs.GetInt ("WIN_G", 0) == 1) {
				PlayerPrefs.SetInt ("WIN_G_NEW", 1);
				SelectTyoshoku ();
				Result_ImgBig (1);
			} else if (PlayerPrefs.GetInt ("DRAW_G_NEW", 0) == 0 && PlayerPrefs.GetInt ("DRAW_G", 0) == 1) {
				PlayerPrefs.SetInt ("DRAW_G_NEW", 1);
				SelectTyoshoku ();
				Result_ImgBig (2);
			} else if (PlayerPrefs.GetInt ("LOSE_G_NEW", 0) == 0 && PlayerPrefs.GetInt ("LOSE_G", 0) == 1) {
				PlayerPrefs.SetInt ("LOSE_G_NEW", 1);
				SelectTyoshoku ();
				Result_ImgBig (3);
			} else if (PlayerPrefs.GetInt ("SPECIAL_G_NEW", 0) == 0 && PlayerPrefs.GetInt ("SPECIAL_G", 0) == 1) {
				PlayerPrefs.SetInt ("SPECIAL_G_NEW", 1);
				SelectTyoshoku ();
				Result_ImgBig (4);
			}
		}else{
			// Same order and logic with the _P keys for the Pan mode.
			if (PlayerPrefs.GetInt ("WIN_P_NEW", 0) == 0 && PlayerPrefs.GetInt ("WIN_P", 0) == 1) {
				PlayerPrefs.SetInt ("WIN_P_NEW", 1);
				SelectTyoshoku ();
				Result_ImgBig (1);
			} else if (PlayerPrefs.GetInt ("DRAW_P_NEW", 0) == 0 && PlayerPrefs.GetInt ("DRAW_P", 0) == 1) {
				PlayerPrefs.SetInt ("DRAW_P_NEW", 1);
				SelectTyoshoku ();
				Result_ImgBig (2);
			} else if (PlayerPrefs.GetInt ("LOSE_P_NEW", 0) == 0 && PlayerPrefs.GetInt ("LOSE_P", 0) == 1) {
				PlayerPrefs.SetInt ("LOSE_P_NEW", 1);
				SelectTyoshoku ();
				Result_ImgBig (3);
			} else if (PlayerPrefs.GetInt ("SPECIAL_P_NEW", 0) == 0 && PlayerPrefs.GetInt ("SPECIAL_P", 0) == 1) {
				PlayerPrefs.SetInt ("SPECIAL_P_NEW", 1);
				SelectTyoshoku ();
				Result_ImgBig (4);
			}
		}
	}




	/// <summary>
	/// Undoes the canvas swap made when a hint ad finished, bringing the main UI back.
	/// </summary>
	public void HintClose(){

		SoundManager.GetComponent<SoundManager>().PlaySE (1);

		CanvasUI.SetActive (true);
		CanvasHint.SetActive (false);
	}


	/// <summary>
	/// Redraws the current custom page from the saved count CUSTOM_G or CUSTOM_P. Example with 6
	/// pictures: page 0 has 6 left, so it shows 4 (numbers 6 down to 3); page 1 has 6 - 4 = 2 left,
	/// so it shows numbers 2 and 1. Both arrows appear whenever there are more than 4 pictures in
	/// all, whatever the page.
	/// </summary>
	public void SetHenshin() {
		//カスタマイズされた数を確認する
		int custom_count = 0;
		if(isModeGohan){
			custom_count = PlayerPrefs.GetInt ("CUSTOM_G", 0);
		}else{
			custom_count = PlayerPrefs.GetInt ("CUSTOM_P", 0);
		}
		//全体数が4を超える場合は矢印を表示
		if (custom_count > 4) {
			Henshin_Left.SetActive (true);
			Henshin_Right.SetActive (true);
		} else {
			Henshin_Left.SetActive (false);
			Henshin_Right.SetActive (false);
		}

		//現在のページでの残り枚数
		int n_customs = custom_count - 4 * current_custom_page;

		//現在のページで表示する枚数
		if(n_customs > 4) {
			CurrentHenshinPageShow(custom_count,4);
		} else {
			CurrentHenshinPageShow(custom_count,n_customs);
		}
	}

	/// <summary>
	/// Loads customize_g_N.png or customize_p_N.png from persistent data into a new texture and
	/// sprite. File.ReadAllBytes throws if the file is missing, so every picture number from 1 to
	/// the saved count must have a file. LoadImage resizes the texture to the PNG's own size, so
	/// 800 by 800 is only a starting size; the sprite covers the whole texture with a centred
	/// pivot. Each sprite is added to customImgs so the next page refresh frees it.
	/// </summary>
	private Sprite GetCustomImg(int custom_number){
		string FilePath = "";
		if (isModeGohan) {
			FilePath = Path.Combine (Application.persistentDataPath, "customize_g_" + custom_number + ".png");
		} else {
			FilePath = Path.Combine (Application.persistentDataPath, "customize_p_" + custom_number + ".png");
		}

		//していしたカスタマイズボタンの数まで画像を読み込む
		byte[] imageData = File.ReadAllBytes (FilePath);
		Texture2D texture2d = new Texture2D (800, 800);
		texture2d.LoadImage (imageData);
		//texture2dをFitで入ってるから容器と画像のアスペクトを変えていない限りは無理やりアスペクトを変えずに貼り付ける処理しなくていいよ
		//pos,size,pivot
		Sprite img = Sprite.Create (texture2d, new Rect (0, 0, texture2d.width, texture2d.height), new Vector2 (0.5f, 0.5f));
		customImgs.Add (img);
		return img;
	}


	/// <summary>
	/// Frees the previous page's textures and sprites, then fills slots 1 to Imgcount with pictures
	/// numbered downward from all - 4 * current_custom_page, so slot 1 holds the highest number on
	/// the page. Unused slots get henshin_no and are hidden together with their image and button.
	/// The final branch is the four-picture case.
	/// </summary>
	private void CurrentHenshinPageShow(int all,int Imgcount){
		// Textures are destroyed as well as sprites because destroying a Sprite leaves its texture
		// loaded, and each texture here belongs to exactly one sprite from GetCustomImg.
		foreach (Sprite old in customImgs) {
			Destroy (old.texture);
			Destroy (old);
		}
		customImgs.Clear ();
		// Number of the highest picture on this page; with 6 pictures on page 1 it is 6 - 4 = 2.
		int custom_n = all - current_custom_page * 4;
		if (Imgcount == 0) {
			Henshin_Img01.SetActive (false);
			Henshin_Img02.SetActive (false);
			Henshin_Img03.SetActive (false);
			Henshin_Img04.SetActive (false);

			Henshin_Button01.SetActive (false);
			Henshin_Button02.SetActive (false);
			Henshin_Button03.SetActive (false);
			Henshin_Button04.SetActive (false);

			Henshin_Waku01.GetComponent<Image> ().sprite = henshin_no;
			Henshin_Waku02.GetComponent<Image> ().sprite = henshin_no;
			Henshin_Waku03.GetComponent<Image> ().sprite = henshin_no;
			Henshin_Waku04.GetComponent<Image> ().sprite = henshin_no;

			Henshin_Waku01.SetActive (false);
			Henshin_Waku02.SetActive (false);
			Henshin_Waku03.SetActive (false);
			Henshin_Waku04.SetActive (false);
		} else if (Imgcount == 1) {
			Henshin_Img01.GetComponent<Image> ().sprite = GetCustomImg (custom_n);
			Henshin_Img01.SetActive (true);
			Henshin_Img02.SetActive (false);
			Henshin_Img03.SetActive (false);
			Henshin_Img04.SetActive (false);

			Henshin_Button01.SetActive (true);
			Henshin_Button02.SetActive (false);
			Henshin_Button03.SetActive (false);
			Henshin_Button04.SetActive (false);

			Henshin_Waku01.GetComponent<Image> ().sprite = henshin_back;
			Henshin_Waku02.GetComponent<Image> ().sprite = henshin_no;
			Henshin_Waku03.GetComponent<Image> ().sprite = henshin_no;
			Henshin_Waku04.GetComponent<Image> ().sprite = henshin_no;

			Henshin_Waku01.SetActive (true);
			Henshin_Waku02.SetActive (false);
			Henshin_Waku03.SetActive (false);
			Henshin_Waku04.SetActive (false);
		} else if (Imgcount == 2) {
			Henshin_Img01.GetComponent<Image> ().sprite = GetCustomImg (custom_n);
			Henshin_Img02.GetComponent<Image> ().sprite = GetCustomImg (custom_n - 1);
			Henshin_Img01.SetActive (true);
			Henshin_Img02.SetActive (true);
			Henshin_Img03.SetActive (false);
			Henshin_Img04.SetActive (false);

			Henshin_Button01.SetActive (true);
			Henshin_Button02.SetActive (true);
			Henshin_Button03.SetActive (false);
			Henshin_Button04.SetActive (false);

			Henshin_Waku01.GetComponent<Image> ().sprite = henshin_back;
			Henshin_Waku02.GetComponent<Image> ().sprite = henshin_back;
			Henshin_Waku03.GetComponent<Image> ().sprite = henshin_no;
			Henshin_Waku04.GetComponent<Image> ().sprite = henshin_no;

			Henshin_Waku01.SetActive (true);
			Henshin_Waku02.SetActive (true);
			Henshin_Waku03.SetActive (false);
			Henshin_Waku04.SetActive (false);
		} else if (Imgcount == 3) {
			Henshin_Img01.GetComponent<Image> ().sprite = GetCustomImg (custom_n);
			Henshin_Img02.GetComponent<Image> ().sprite = GetCustomImg (custom_n - 1);
			Henshin_Img03.GetComponent<Image> ().sprite = GetCustomImg (custom_n - 2);
			Henshin_Img01.SetActive (true);
			Henshin_Img02.SetActive (true);
			Henshin_Img03.SetActive (true);
			Henshin_Img04.SetActive (false);

			Henshin_Button01.SetActive (true);
			Henshin_Button02.SetActive (true);
			Henshin_Button03.SetActive (true);
			Henshin_Button04.SetActive (false);

			Henshin_Waku01.GetComponent<Image> ().sprite = henshin_back;
			Henshin_Waku02.GetComponent<Image> ().sprite = henshin_back;
			Henshin_Waku03.GetComponent<Image> ().sprite = henshin_back;
			Henshin_Waku04.GetComponent<Image> ().sprite = henshin_no;

			Henshin_Waku01.SetActive (true);
			Henshin_Waku02.SetActive (true);
			Henshin_Waku03.SetActive (true);
			Henshin_Waku04.SetActive (false);

		} else {
			Henshin_Img01.GetComponent<Image> ().sprite = GetCustomImg (custom_n);
			Henshin_Img02.GetComponent<Image> ().sprite = GetCustomImg (custom_n - 1);
			Henshin_Img03.GetComponent<Image> ().sprite = GetCustomImg (custom_n - 2);
			Henshin_Img04.GetComponent<Image> ().sprite = GetCustomImg (custom_n - 3);
			Henshin_Img01.SetActive (true);
			Henshin_Img02.SetActive (true);
			Henshin_Img03.SetActive (true);
			Henshin_Img04.SetActive (true);

			Henshin_Button01.SetActive (true);
			Henshin_Button02.SetActive (true);
			Henshin_Button03.SetActive (true);
			Henshin_Button04.SetActive (true);

			Henshin_Waku01.GetComponent<Image> ().sprite = henshin_back;
			Henshin_Waku02.GetComponent<Image> ().sprite = henshin_back;
			Henshin_Waku03.GetComponent<Image> ().sprite = henshin_back;
			Henshin_Waku04.GetComponent<Image> ().sprite = henshin_back;

			Henshin_Waku01.SetActive (true);
			Henshin_Waku02.SetActive (true);
			Henshin_Waku03.SetActive (true);
			Henshin_Waku04.SetActive (true);
		}

		// preserveAspect keeps each loaded PNG's proportions inside its fixed-size slot.
		Henshin_Img01.GetComponent<Image> ().preserveAspect = true;
		Henshin_Img02.GetComponent<Image> ().preserveAspect = true;
		Henshin_Img03.GetComponent<Image> ().preserveAspect = true;
		Henshin_Img04.GetComponent<Image> ().preserveAspect = true;
	}


	/// <summary>
	/// Plays the rewarded ad and remembers which hint (1 to 4) to show afterwards. If the ad is not
	/// ready, only the sound plays and isRewardPlaying stays false. Setting the flag makes the
	/// other handlers ignore taps until HandleShowResult clears it.
	/// </summary>
	public void HintSelect(int type){

		//再生中は弾く
		if (isRewardPlaying) {
			return;
		}
		

		SoundManager.GetComponent<SoundManager>().PlaySE (1);

		hint_type = type;
		if (Advertisement.IsReady ("rewardedVideo")) {
			var options = new ShowOptions {
				resultCallback = HandleShowResult
			};
			Advertisement.Show ("rewardedVideo", options);
			isRewardPlaying = true;
		}

	}

	/// <summary>
	/// Ad callback: only a finished ad swaps the hint sprite and opens the hint canvas, while
	/// skipped and failed ads just release the isRewardPlaying lock. A hint_type outside 1 to 4
	/// leaves the previous hint sprite in place.
	/// </summary>
	private void HandleShowResult(ShowResult result){
		

		switch (result) {
		case ShowResult.Finished:
			{
				Debug.Log ("動画を最後まで見た");
				//クリア

				if(hint_type == 1){
					HintText.GetComponent<Image> ().sprite = HintText_Win;
				}else if(hint_type == 2){
					HintText.GetComponent<Image> ().sprite = HintText_Draw;
				}else if(hint_type == 3){
					HintText.GetComponent<Image> ().sprite = HintText_Lose;
				}else if(hint_type == 4){
					HintText.GetComponent<Image> ().sprite = HintText_Callenge;
				}

				CanvasUI.SetActive (false);
				CanvasHint.SetActive (true);


				isRewardPlaying = false;

				break;

			}
		case ShowResult.Skipped:
			{
				Debug.Log ("途中で終了した");
				isRewardPlaying = false;
				break;
			}
		case ShowResult.Failed:
			{
				Debug.LogError ("表示に失敗した");
				isRewardPlaying = false;
				break;
			}
		}

	}






	/// <summary>
	/// Sets each of the four result frames from its unlock flag (WIN, DRAW, LOSE and SPECIAL with
	/// _G or _P). A value of exactly 1 shows the result picture on its mode's background, or on the
	/// special background for the fourth frame, and hides Hatena and Button. Any other value shows
	/// flame_back with Hatena and Button visible.
	/// </summary>
	private void SetTyoshoku() {

		Tyoshoku_Waku04_Result.SetActive (false);


		if (isModeGohan) {
			//初回クリア

			//ごはん
			if(PlayerPrefs.GetInt("WIN_G",0) == 1){
				Tyoshoku_Waku01.GetComponent<Image> ().sprite = result_back_g;
				Tyoshoku_Waku01_Result.GetComponent<Image> ().preserveAspect = true;
				Tyoshoku_Waku01_Result.GetComponent<Image> ().sprite = result_g_win;
				Tyoshoku_Waku01_Hatena.SetActive (false);
				Tyoshoku_Waku01_Button.SetActive (false);
				Tyoshoku_Waku01_Result.SetActive (true);
			}else{
				Tyoshoku_Waku01.GetComponent<Image> ().sprite = flame_back;
				Tyoshoku_Waku01_Hatena.SetActive (true);
				Tyoshoku_Waku01_Button.SetActive (true);
				Tyoshoku_Waku01_Result.SetActive (false);
			}

			if(PlayerPrefs.GetInt("DRAW_G",0) == 1){
				Tyoshoku_Waku02.GetComponent<Image> ().sprite = result_back_g;
				Tyoshoku_Waku02_Result.GetComponent<Image> ().preserveAspect = true;
				Tyoshoku_Waku02_Result.GetComponent<Image> ().sprite = result_g_draw;
				Tyoshoku_Waku02_Hatena.SetActive (false);
				Tyoshoku_Waku02_Button.SetActive (false);
				Tyoshoku_Waku02_Result.SetActive (true);
			}else{
				Tyoshoku_Waku02.GetComponent<Image> ().sprite = flame_back;
				Tyoshoku_Waku02_Hatena.SetActive (true);
				Tyoshoku_Waku02_Button.SetActive (true);
				Tyoshoku_Waku02_Result.SetActive (false);
			}

			if(PlayerPrefs.GetInt("LOSE_G",0) == 1){
				Tyoshoku_Waku03.GetComponent<Image> ().sprite = result_back_g;
				Tyoshoku_Waku03_Result.GetComponent<Image> ().preserveAspect = true;
				Tyoshoku_Waku03_Result.GetComponent<Image> ().sprite = result_g_lose;
				Tyoshoku_Waku03_Hatena.SetActive (false);
				Tyoshoku_Waku03_Button.SetActive (false);
				Tyoshoku_Waku03_Result.SetActive (true);
			}else{
				Tyoshoku_Waku03.GetComponent<Image> ().sprite = flame_back;
				Tyoshoku_Waku03_Hatena.SetActive (true);
				Tyoshoku_Waku03_Button.SetActive (true);
				Tyoshoku_Waku03_Result.SetActive (false);
			}

			if(PlayerPrefs.GetInt("SPECIAL_G",0) == 1){
				Tyoshoku_Waku04.GetComponent<Image> ().sprite = result_back_special;
				Tyoshoku_Waku04_Result.GetComponent<Image> ().preserveAspect = true;
				Tyoshoku_Waku04_Result.GetComponent<Image> ().sprite = result_g_special;
				Tyoshoku_Waku04_Hatena.SetActive (false);
				Tyoshoku_Waku04_Button.SetActive (false);
				Tyoshoku_Waku04_Result.SetActive (true);
			}else{
				Tyoshoku_Waku04.GetComponent<Image> ().sprite = flame_back;
				Tyoshoku_Waku04_Hatena.SetActive (true);
				Tyoshoku_Waku04_Button.SetActive (true);
				Tyoshoku_Waku04_Result.SetActive (false);
			}
		} else {
			//パン
			if(PlayerPrefs.GetInt("WIN_P",0) == 1){
				Tyoshoku_Waku01.GetComponent<Image> ().sprite = result_back_p;
				Tyoshoku_Waku01_Result.GetComponent<Image> ().preserveAspect = true;
				Tyoshoku_Waku01_Result.GetComponent<Image> ().sprite = result_p_win;
				Tyoshoku_Waku01_Hatena.SetActive (false);
				Tyoshoku_Waku01_Button.SetActive (false);
				Tyoshoku_Waku01_Result.SetActive (true);
			}else{
				Tyoshoku_Waku01.GetComponent<Image> ().sprite = flame_back;
				Tyoshoku_Waku01_Hatena.SetActive (true);
				Tyoshoku_Waku01_Button.SetActive (true);
				Tyoshoku_Waku01_Result.SetActive (false);
			}

			if(PlayerPrefs.GetInt("DRAW_P",0) == 1){
				Tyoshoku_Waku02.GetComponent<Image> ().sprite = result_back_p;
				Tyoshoku_Waku02_Result.GetComponent<Image> ().preserveAspect = true;
				Tyoshoku_Waku02_Result.GetComponent<Image> ().sprite = result_p_draw;
				Tyoshoku_Waku02_Hatena.SetActive (false);
				Tyoshoku_Waku02_Button.SetActive (false);
				Tyoshoku_Waku02_Result.SetActive (true);
			}else{
				Tyoshoku_Waku02.GetComponent<Image> ().sprite = flame_back;
				Tyoshoku_Waku02_Hatena.SetActive (true);
				Tyoshoku_Waku02_Button.SetActive (true);
				Tyoshoku_Waku02_Result.SetActive (false);
			}

			if(PlayerPrefs.GetInt("LOSE_P",0) == 1){
				Tyoshoku_Waku03.GetComponent<Image> ().sprite = result_back_p;
				Tyoshoku_Waku03_Result.GetComponent<Image> ().preserveAspect = true;
				Tyoshoku_Waku03_Result.GetComponent<Image> ().sprite = result_p_lose;
				Tyoshoku_Waku03_Hatena.SetActive (false);
				Tyoshoku_Waku03_Button.SetActive (false);
				Tyoshoku_Waku03_Result.SetActive (true);
			}else{
				Tyoshoku_Waku03.GetComponent<Image> ().sprite = flame_back;
				Tyoshoku_Waku03_Hatena.SetActive (true);
				Tyoshoku_Waku03_Button.SetActive (true);
				Tyoshoku_Waku03_Result.SetActive (false);
			}

			if(PlayerPrefs.GetInt("SPECIAL_P",0) == 1){
				Tyoshoku_Waku04.GetComponent<Image> ().sprite = result_back_special;
				Tyoshoku_Waku04_Result.GetComponent<Image> ().preserveAspect = true;
				Tyoshoku_Waku04_Result.GetComponent<Image> ().sprite = result_p_special;
				Tyoshoku_Waku04_Hatena.SetActive (false);
				Tyoshoku_Waku04_Button.SetActive (false);
				Tyoshoku_Waku04_Result.SetActive (true);
			}else{
				Tyoshoku_Waku04.GetComponent<Image> ().sprite = flame_back;
				Tyoshoku_Waku04_Hatena.SetActive (true);
				Tyoshoku_Waku04_Button.SetActive (true);
				Tyoshoku_Waku04_Result.SetActive (false);
			}
		}
	}




	/// <summary>
	/// Lights up each collected item by setting its Image colour to opaque white when a key such as
	/// G03_Item_2 holds more than 0; that key maps to index (3 - 1) * 4 + 2 - 1 = 9. Icons with a
	/// count of 0 are not touched, so they keep their existing colour. It also switches the
	/// background, the visible item group and the ChangeButton icon to match the mode.
	/// </summary>
	private void SetItems() {
		if (isModeGohan) {
			for (int i = 1; i <= 5; ++i) {
				for (int j = 1; j <= 4; ++j) {
					if (PlayerPrefs.GetInt ("G0" + i + "_Item_" + j, 0) > 0) {
						gohan_stageItem [(i - 1) * 4 + j - 1].GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
					}
				}
			}


			//タブ表示するものをここで切り替える
			BackGround.GetComponent<Image> ().sprite = Back_gohan;
			ChangeButton.GetComponent<Image> ().sprite = icon_pan;


			PanItems.SetActive (false);
			GohanItems.SetActive (true);

		} else {
			for (int i = 1; i <= 5; ++i) {
				for (int j = 1; j <= 4; ++j) {
					if (PlayerPrefs.GetInt ("P0" + i + "_Item_" + j, 0) > 0) {
						pan_stageItem [(i - 1) * 4 + j - 1].GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
					}
				}
			}
			PanItems.SetActive (true);
			GohanItems.SetActive (false);

			//タブ表示するものをここで切り替える
			BackGround.GetComponent<Image> ().sprite = Back_pan;
			ChangeButton.GetComponent<Image> ().sprite = icon_gohan;


		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Tab switches close the enlarged view without a second sound (false) and set current_tab,
	/// which Result_ImgBig depends on.
	/// </summary>
	public void SelectItem(){
		//再生中は弾く
		if (isRewardPlaying) {
			return;
		}

		SoundManager.GetComponent<SoundManager>().PlaySE (1);

		Kakudai_Close (false);
		current_tab = 1;
		Debug.Log ("SelectItem");
		Tab_Item.SetActive (true);
		Tab_Tyoshoku.SetActive (false);
		Tab_Henshin.SetActive (false);
	}

	/// <summary>
	/// Also called from Start just before a new result is enlarged, so that current_tab is 2 when
	/// Result_ImgBig runs.
	/// </summary>
	public void SelectTyoshoku(){
		//再生中は弾く
		if (isRewardPlaying) {
			return;
		}

		SoundManager.GetComponent<SoundManager>().PlaySE (1);

		Kakudai_Close (false);
		current_tab = 2;
		Debug.Log ("SelectTyoshoku");
		Tab_Item.SetActive (false);
		Tab_Tyoshoku.SetActive (true);
		Tab_Henshin.SetActive (false);
	}

	/// <summary>
	/// Sets current_tab to 3 so that Result_ImgBig enlarges custom pictures.
	/// </summary>
	public void SelectHenshin(){
		//再生中は弾く
		if (isRewardPlaying) {
			return;
		}

		SoundManager.GetComponent<SoundManager>().PlaySE (1);

		Kakudai_Close (false);
		KakudaiImg.SetActive (false);
		current_tab = 3;
		Debug.Log ("SelectHenshin");
		Tab_Item.SetActive (false);
		Tab_Tyoshoku.SetActive (false);
		Tab_Henshin.SetActive (true);
	}



	/// <summary>
	/// Enlarges picture number type (1 to 4) of the tab in current_tab: on tab 2 the win, draw,
	/// lose or special result, and on tab 3 the sprite already in that custom slot. It hides that
	/// tab's frames, and on tab 3 also the arrows, so only the enlarged view shows. On tab 1 it
	/// only plays the sound.
	/// </summary>
	public void Result_ImgBig(int type) {
		//再生中は弾く
		if (isRewardPlaying) {
			return;
		}

		SoundManager.GetComponent<SoundManager>().PlaySE (1);


		if (current_tab == 2) {
			Tyoshoku_Waku01.SetActive (false);
			Tyoshoku_Waku02.SetActive (false);
			Tyoshoku_Waku03.SetActive (false);
			Tyoshoku_Waku04.SetActive (false);

			if (type == 1) {
				//win
				if (isModeGohan) {
					//init
					KakudaiImg.GetComponent<Image> ().sprite = result_back_g;
					KakudaiImgContents.GetComponent<Image> ().sprite = result_g_win;
				} else {
					//init
					KakudaiImg.GetComponent<Image> ().sprite = result_back_p;
					KakudaiImgContents.GetComponent<Image> ().sprite = result_p_win;
				}
				KakudaiImg.SetActive (true);
			} else if (type == 2) {
				//draw
				if (isModeGohan) {
					//init
					KakudaiImg.GetComponent<Image> ().sprite = result_back_g;
					KakudaiImgContents.GetComponent<Image> ().sprite = result_g_draw;
				} else {
					//init
					KakudaiImg.GetComponent<Image> ().sprite = result_back_p;
					KakudaiImgContents.GetComponent<Image> ().sprite = result_p_draw;
				}
				KakudaiImg.SetActive (true);
			} else if (type == 3) {
				//lose
				if (isModeGohan) {
					//init
					KakudaiImg.GetComponent<Image> ().sprite = result_back_g;
					KakudaiImgContents.GetComponent<Image> ().sprite = result_g_lose;
				} else {
					//init
					KakudaiImg.GetComponent<Image> ().sprite = result_back_p;
					KakudaiImgContents.GetComponent<Image> ().sprite = result_p_lose;
				}
				KakudaiImg.SetActive (true);
			} else if (type == 4) {
				//special
				if (isModeGohan) {
					//init
					KakudaiImg.GetComponent<Image> ().sprite = result_back_special;
					KakudaiImgContents.GetComponent<Image> ().sprite = result_g_special;
				} else {
					//init
					KakudaiImg.GetComponent<Image> ().sprite = result_back_special;
					KakudaiImgContents.GetComponent<Image> ().sprite = result_p_special;
				}
				KakudaiImg.SetActive (true);
			}
		} else if (current_tab == 3) {
			Henshin_Waku01.SetActive (false);
			Henshin_Waku02.SetActive (false);
			Henshin_Waku03.SetActive (false);
			Henshin_Waku04.SetActive (false);

			Henshin_Left.SetActive (false);
			Henshin_Right.SetActive (false);

			if (type == 1) {
				if (isModeGohan) {
					KakudaiImg.GetComponent<Image> ().sprite = henshin_back;
					// The slot's Sprite object is shared rather than copied, so it stays valid
					// only until the next SetHenshin frees the page.
					KakudaiImgContents.GetComponent<Image> ().sprite = Henshin_Img01.GetComponent<Image> ().sprite;
				} else {
					KakudaiImg.GetComponent<Image> ().sprite = henshin_back;
					KakudaiImgContents.GetComponent<Image> ().sprite = Henshin_Img01.GetComponent<Image> ().sprite;
				}
				KakudaiImg.SetActive (true);
			} else if (type == 2) {
				if (isModeGohan) {
					KakudaiImg.GetComponent<Image> ().sprite = henshin_back;
					KakudaiImgContents.GetComponent<Image> ().sprite = Henshin_Img02.GetComponent<Image> ().sprite;
				} else {
					KakudaiImg.GetComponent<Image> ().sprite = henshin_back;
					KakudaiImgContents.GetComponent<Image> ().sprite = Henshin_Img02.GetComponent<Image> ().sprite;
				}
				KakudaiImg.SetActive (true);
			} else if (type == 3) {
				if (isModeGohan) {
					KakudaiImg.GetComponent<Image> ().sprite = henshin_back;
					KakudaiImgContents.GetComponent<Image> ().sprite = Henshin_Img03.GetComponent<Image> ().sprite;
				} else {
					KakudaiImg.GetComponent<Image> ().sprite = henshin_back;
					KakudaiImgContents.GetComponent<Image> ().sprite = Henshin_Img03.GetComponent<Image> ().sprite;
				}
				KakudaiImg.SetActive (true);
			} else if (type == 4) {
				if (isModeGohan) {
					KakudaiImg.GetComponent<Image> ().sprite = henshin_back;
					KakudaiImgContents.GetComponent<Image> ().sprite = Henshin_Img04.GetComponent<Image> ().sprite;
				} else {
					KakudaiImg.GetComponent<Image> ().sprite = henshin_back;
					KakudaiImgContents.GetComponent<Image> ().sprite = Henshin_Img04.GetComponent<Image> ().sprite;
				}
				KakudaiImg.SetActive (true);
			}
		}

	}

	/// <summary>
	/// Hides the enlarged view and restores both tabs' frames; the sound plays only when isbutton
	/// is true, and the internal callers pass false. SetHenshin runs after KakudaiImg is hidden
	/// because it frees the sprite the view may still show. It also brings back the Henshin frames
	/// and arrows that Result_ImgBig hid.
	/// </summary>
	public void Kakudai_Close(bool isbutton) {
		if (isbutton) {
			SoundManager.GetComponent<SoundManager>().PlaySE (1);
		}

		KakudaiImg.SetActive (false);
		Tyoshoku_Waku01.SetActive (true);
		Tyoshoku_Waku02.SetActive (true);
		Tyoshoku_Waku03.SetActive (true);
		Tyoshoku_Waku04.SetActive (true);

		SetHenshin ();
	}

	/// <summary>
	/// Moves back one page unless already on page 0, and redraws only when the earlier page would
	/// still hold at least one picture.
	/// </summary>
	public void HenshinLeft(){
		//再生中は弾く
		if (isRewardPlaying) {
			return;
		}

		//今より1⼩さければページ数を減らして変更
		if (current_custom_page - 1 < 0) {
			return;
		}


		int custom_count = 0;
		if(isModeGohan){
			custom_count = PlayerPrefs.GetInt ("CUSTOM_G", 0);
		}else{
			custom_count = PlayerPrefs.GetInt ("CUSTOM_P", 0);
		}

		int n_customs = custom_count - 4 * (current_custom_page - 1);
		if(n_customs>0){
			current_custom_page = current_custom_page - 1;
			SetHenshin ();
		}else{
			return;
		}

		//増やした枚数ー４＊変更予定ページ数＞0なら戻す
		//それ以上戻らない
	}

	/// <summary>
	/// Moves forward only when the next page would hold at least one picture. With 8 pictures, page
	/// 0 gives 8 - 4 = 4 and moves; page 1 gives 8 - 8 = 0 and stays.
	/// </summary>
	public void HenshinRight(){
		//再生中は弾く
		if (isRewardPlaying) {
			return;
		}

		//⺟数ー４＊(今+1＞0なら、またはやめる）
		int custom_count = 0;
		if(isModeGohan){
			custom_count = PlayerPrefs.GetInt ("CUSTOM_G", 0);
		}else{
			custom_count = PlayerPrefs.GetInt ("CUSTOM_P", 0);
		}

		int n_customs = custom_count - 4 * (current_custom_page + 1);
		if(n_customs>0){
			current_custom_page = current_custom_page + 1;
			SetHenshin ();
		}else{
			return;
		}
	}



	/// <summary>
	/// Leaves for the scene chosen by MainController.collection_back_type: 0 SelectStageScene, 1
	/// ResultScene, 2 ModeSelectScene. With any other value the menu stays open after the sound.
	/// </summary>
	public void PushBackSelectButton() {
		//再生中は弾く
		if (isRewardPlaying) {
			return;
		}

		SoundManager.GetComponent<SoundManager>().PlaySE (1);


		if(MainController.collection_back_type == 0){
			SceneManager.LoadScene ("SelectStageScene");
		}else if(MainController.collection_back_type == 1){
			SceneManager.LoadScene ("ResultScene");
		}else if(MainController.collection_back_type == 2){
			SceneManager.LoadScene ("ModeSelectScene");
		}
	}




	/// <summary>
	/// Flips between the Gohan and Pan modes and rebuilds all three tabs for the new mode,
	/// returning the custom pictures to page 0. current_tab is kept, so the same tab stays open.
	/// Kakudai_Close runs first so that no enlarged picture from the old mode stays on screen.
	/// </summary>
	public void ChangeType() {
		//再生中は弾く
		if (isRewardPlaying) {
			return;
		}

		SoundManager.GetComponent<SoundManager>().PlaySE (1);

		Kakudai_Close (false);
		if (isModeGohan) {
			isModeGohan = false;
		} else {
			isModeGohan = true;
		}

		SetItems ();
		SetTyoshoku ();
		
		current_custom_page = 0;
		SetHenshin ();
	}
}
