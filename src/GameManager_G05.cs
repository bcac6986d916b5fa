/*
 * Runs a 60-second catch round. Start shows the rule screen and, in challenge or continue mode,
 * begins the round at once. GameStart plays the start cue; one second later StartAnimation shows
 * the start text, and two seconds after that FinishAnimation shows the game UI and calls Init.
 * Init resets lives, score and timer and starts the loop coroutine. That loop ticks once per
 * second, counting the timer down and spawning a random okazu prefab every three seconds and an
 * ocha prefab every one or two seconds. The player script reports contacts through GetOcha and
 * HitOkazu. The round ends through the inherited GameOver when the timer or Hp runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameManager_G05 : GameManager {
	public GameObject player;

    public GameObject CanvasUI;
    public GameObject CanvasRule;
    public GameObject CanvasGame;

    public GameObject BackButton;
    public GameObject StartText;
    public GameObject ScoreText;
    public GameObject TimerText;

	public GameObject okazu01Prefab;
	public GameObject okazu02Prefab;
	public GameObject okazu03Prefab;
	public GameObject okazu04Prefab;
	public GameObject okazu05Prefab;
	public GameObject okazu06Prefab;
	public GameObject okazu07Prefab;

	public GameObject ochaPrefab;
	public GameObject Goal;

	public GameObject Life01;
	public GameObject Life02;
	public GameObject Life03;

    GameObject SoundManager;
	int Score;
	public int Hp;
	int Timer;
	int StartCount = 0;
	int OchaStartCount = 0;
	/// <summary>
	/// Seconds between okazu spawns. OchaGeneTime is set in Init: 1 in challenge mode, 2 otherwise.
	/// </summary>
	int OkazuGeneTime = 3;
	int OchaGeneTime;

	void Start () {
		CanvasUI.SetActive(false);
		player.SetActive(false);
		CanvasRule.SetActive(true);
        CanvasGame.SetActive(false);

		Life01.SetActive(false);
		Life02.SetActive(false);
		Life03.SetActive(false);

        //SE関連
        SoundManager = GameObject.FindGameObjectWithTag("Sound");
        if (SoundManager != null) {
			SoundManager.GetComponent<SoundManager> ().PlayBGM (2);
        }

        if (MainController.isChallengeMode || MainController.isContinue) {
            GameStart();
        }
	}

    IEnumerator loop() {
        // The loop never exits. Once gameMode is GAMEOVER, each tick just waits and does nothing.
        while (true) {

            //1秒処理を止める
            // (Wait before iterating)
            yield return new WaitForSeconds(1);

            // (Action which is repeated...)
            if (gameMode != GAME_MODE.GAMEOVER) {
                Timer = Timer - 1;

                if (Timer <= 0)
                {
                    // Clamps the timer to 0 so the label shows 0, then stores Score in
                    // MainController.resultScore before calling GameOver.
                    Timer = 0;
                    TimerText.GetComponent<Text>().text = "" + Timer;
                    gameMode = GAME_MODE.GAMEOVER;
                    MainController.resultScore = Score;
                    GameOver();
                }else if (Timer == 4)
                {
                    SoundManager.GetComponent<SoundManager>().PlaySE(3);
                }

                // With OkazuGeneTime 3 the counter goes 1, 2, 3, spawns on that third tick and
                // restarts from 0.
                StartCount = StartCount + 1;
                if (StartCount >= OkazuGeneTime)
                {
                    StartCount = 0;
                    OkazuStart(false);
                }

                OchaStartCount = OchaStartCount + 1;
                if (OchaStartCount >= OchaGeneTime)
                {
                    OchaStartCount = 0;
                    OkazuStart(true);
                }
            }
        }
    }

    void OkazuStart(bool ocha) {
		if (ocha) {
			Instantiate(ochaPrefab, new Vector3(0, 0, 0), Quaternion.identity);
		}
		else
		{
			// Random.Range with int arguments excludes the upper bound, so rand is 0 to 6, one
			// value per prefab.
			int rand = Random.Range(0, 7);
			if (rand == 0) {
				Instantiate(okazu01Prefab, new Vector3(0, 0, 0), Quaternion.identity);
			}
			else if (rand == 1)
			{
				Instantiate(okazu02Prefab, new Vector3(0, 0, 0), Quaternion.identity);
			}
            else if (rand == 2)
            {
                Instantiate(okazu03Prefab, new Vector3(0, 0, 0), Quaternion.identity);
            }
            else if (rand == 3)
            {
                Instantiate(okazu04Prefab, new Vector3(0, 0, 0), Quaternion.identity);
            }
            else if (rand == 4)
            {
                Instantiate(okazu05Prefab, new Vector3(0, 0, 0), Quaternion.identity);
            }
            else if (rand == 5)
            {
                Instantiate(okazu06Prefab, new Vector3(0, 0, 0), Quaternion.identity);
            }
            else if (rand == 6)
            {
                Instantiate(okazu07Prefab, new Vector3(0, 0, 0), Quaternion.identity);
            }
		}
    }

    public void GetOcha()
    {
        SoundManager.GetComponent<SoundManager>().PlaySE(11);
        Score = Score + 1;
	}

	public void HitOkazu() {
		SoundManager.GetComponent<SoundManager>().PlaySE(12);
		// Life icons are hidden from the top down: Hp 2 hides Life03, Hp 1 hides Life02, and Hp 0
		// or less hides Life01 and ends the game. Challenge mode starts at Hp 1, so one hit ends
		// the round.
		Hp = Hp - 1;
        if (Hp == 2)
        {
            Life03.SetActive(false);
        }
        else if (Hp == 1)
        {
            Life02.SetActive(false);
        }
        if (Hp <= 0)
		{
			Life01.SetActive(false);
			gameMode = GAME_MODE.GAMEOVER;
			MainController.resultScore = Score;
			GameOver();
		}
	}

	void Init () {
		Life01.SetActive(true);
		Life02.SetActive(true);
		Life03.SetActive(true);
		player.SetActive(true);
		// A continued game keeps the score from the previous round held in
		// MainController.resultScore.
		if (MainController.isContinue) {
			Score = MainController.resultScore;
		} else {
			Score = 0;
		}
		Timer = 60;
		if (MainController.isChallengeMode) {
			OchaGeneTime = 1;
			Hp = 1;
            Life03.SetActive(false);
            Life02.SetActive(false);
		} else {
			OchaGeneTime = 2;
			Hp = 3;
		}
		gameMode = GAME_MODE.PLAY;

        //ループ処理開始
        StartCoroutine(loop());
    }

    void Update() {
        if (gameMode == GAME_MODE.PLAY) {
            // スコア表示
            if (Score > 0) {
                ScoreText.GetComponent<Text>().text = "" + Score;
            }
            // 時間表示
            if (Timer >= 0) {
                TimerText.GetComponent<Text>().text = "" + Timer;
            }
        }
	}

    // スタート
    public void GameStart() {
        CanvasUI.SetActive(true);
        BackButton.SetActive(false);
        ScoreText.SetActive(false);
        TimerText.SetActive(false);
        StartText.SetActive(false);
        CanvasRule.SetActive(false);

		SoundManager.GetComponent<SoundManager>().StopBGM();
		SoundManager.GetComponent<SoundManager>().PlaySE (1);

		// Invoke looks methods up by name, so renaming StartAnimation or FinishAnimation breaks
		// this chain without a compile error.
		Invoke("StartAnimation", 1f);
    }

    // スタートテキスト表示
    void StartAnimation() {
        StartText.SetActive(true);
		SoundManager.GetComponent<SoundManager>().PlaySE (2);
        Invoke("FinishAnimation", 2f);
    }

    // スタートアニメーション終了
    void FinishAnimation() {
		player.SetActive(true);
        ScoreText.SetActive(true);
        TimerText.SetActive(true);
        BackButton.SetActive(true);
        StartText.SetActive(false);
        CanvasGame.SetActive(true);
        Init();
    }

}
