/*
 * Runs a timed tapping minigame: a rules screen, then GameStart, StartAnimation one second later,
 * FinishAnimation two seconds after that, and finally Init, which resets lives, score and a
 * 60-second timer and starts the once-per-second loop coroutine. The loop spawns falling items
 * from three prefabs, configures each through SendMessage, and ends the game when the timer
 * reaches zero. Update turns clicks into a single or double punch pose. Collision scripts call
 * GetNori, GetCome and HitBomb to add score, speed up spawning or spend a life. The inherited
 * gameMode gates both Update and the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager_G02 : GameManager {
	public GameObject baseObj;
	public GameObject CanvasUI;
	public GameObject CanvasRule;
	public GameObject BackButton;
	public GameObject StartAnime;
	public GameObject ScoreText;
	public GameObject TimerText;

	private bool isDoubleTapStart = false;
	private bool isDoubleTapFinish = false;
	/// <summary>
	/// Seconds since the first tap; a second click before 0.3 s counts as a double tap.
	/// </summary>
	private float doubleTapTime = 0;

	public GameObject noriPrefab;
	public GameObject comePrefab;
	public GameObject bombPrefab;

	/// <summary>
	/// Seconds between spawns from noriPrefab; GetCome drops it to 1, and the loop restores 3 after
	/// ten ticks.
	/// </summary>
	private int NoriFallTime = 3;
	private int NoriFallCount;
	private int ComeTime = 10;
	private int ComeFallCount;
	private int BombFallCount;

	public bool HasCome;
	public GameObject Life01;
	public GameObject Life02;
	public GameObject Life03;
	/// <summary>
	/// Lives: 3 in normal mode and 1 in challenge mode; each HitBomb spends one.
	/// </summary>
	private int BombHp;

	private int Score;
	private int Timer;

	public GameObject punch;
	public GameObject dowblepunch;
	public GameObject hitObj;

	private GameObject SoundManager;

	void Start () {
		Life01.SetActive(false);
		Life02.SetActive(false);
		Life03.SetActive(false);
		baseObj.SetActive(false);
		CanvasUI.SetActive(false);
		CanvasRule.SetActive(true);

		SoundManager = GameObject.FindGameObjectWithTag("Sound");
		if (SoundManager != null)
		{
			SoundManager.GetComponent<SoundManager>().PlayBGM(global::SoundManager.BGM.STAGE);
		}

		// Challenge and continue runs skip the rules screen and start at once.
		if (MainController.isChallengeMode || MainController.isContinue)
		{
			GameStart();
		}
	}
	
	private void NoriFall()
	{
		GameObject Prefab = Instantiate(noriPrefab,new Vector3(0,0,0),Quaternion.identity);
		if(MainController.isChallengeMode){
			Prefab.gameObject.SendMessage("setChallengeMode",true);
		}
		// In the last 30 seconds every spawned item gets setFast.
		if(Timer <= 30){
			Prefab.gameObject.SendMessage("setFast",true);
		}

		// The integer Random.Range excludes its upper bound, so this yields 0–5, one for each path
		// case in NoriMoving.
		int falltype = Random.Range(0,6);

		Prefab.gameObject.SendMessage("setFallType",falltype);
	}

	private void ComeFall()
	{
		GameObject Prefab = Instantiate(comePrefab,new Vector3(0,0,0),Quaternion.identity);
		if(MainController.isChallengeMode){
			Prefab.gameObject.SendMessage("setChallengeMode",true);
		}
		if(Timer <= 30){
			Prefab.gameObject.SendMessage("setFast",true);
		}
		int falltype = Random.Range(0,3);

		Prefab.gameObject.SendMessage("setFallType",falltype);
	}

	private void BombFall()
	{
		GameObject Prefab = Instantiate(bombPrefab,new Vector3(0,0,0),Quaternion.identity);
		if(MainController.isChallengeMode){
			Prefab.gameObject.SendMessage("setChallengeMode",true);
		}
		if(Timer <= 30){
			Prefab.gameObject.SendMessage("setFast",true);
		}
		int falltype = Random.Range(0,3);

		Prefab.gameObject.SendMessage("setFallType",falltype);
	}

	/// <summary>
	/// Each tick counts up. With NoriFallTime 3, the counts go 1, 2, 3, then spawn and reset,
	/// giving one item every three seconds, or every second while HasCome is true.
	/// </summary>
	IEnumerator loop()
	{
		while(true){
			yield return new WaitForSeconds(1f);
			if (gameMode != GAME_MODE.GAMEOVER)
			{
				NoriFallCount++;
				if(NoriFallCount >= NoriFallTime){
					NoriFallCount = 0;
					NoriFall();
				}

				// While HasCome is false, one come item spawns every 10 ticks. While it is true,
				// that counter pauses and ComeTime counts back up to 10, which ends the boost.
				if(!HasCome){
					ComeFallCount++;
					if(ComeFallCount>=10){
						ComeFallCount=0;
						ComeFall();
					}
				}
				else{
					ComeTime++;
					if(ComeTime >= 10)
					{
						HasCome = false;
						ComeTime = 10;
						NoriFallTime = 3;
					}
				}

				BombFallCount++;

				// Bombs spawn every 5 ticks in challenge mode and every 15 otherwise.
				if(MainController.isChallengeMode){
					if(BombFallCount>=5){
						BombFallCount=0;
						BombFall();
					}
				}
				else{
					if(BombFallCount>=15){
						BombFallCount=0;
						BombFall();
					}
				}

				Timer--;
				if(Timer <= 0){
					Timer = 0;
					// The final 0 is written here because Update stops refreshing the text once
					// gameMode leaves PLAY.
					TimerText.GetComponent<Text>().text = string.Empty + Timer;
					gameMode = GAME_MODE.GAMEOVER;
					MainController.resultScore = Score;
					GameOver();
				}
				else if (Timer == 4)
				{
					SoundManager.GetComponent<SoundManager>().PlaySE(global::SoundManager.SE.COUNTDOWN);
				}
			}
		}
	}

	public void HideHitObj()
	{
		hitObj.SetActive(false);
	}

	public void HitBomb(Vector3 position)
	{
		SoundManager.GetComponent<SoundManager>().PlaySE(global::SoundManager.SE.EX_BOMB);
		hitObj.GetComponent<Transform>().position = position;
		hitObj.SetActive(true);
		Invoke("HideHitObj",0.5f);
		BombHp--;

		// Icons are hidden from the top down: 3→2 hides Life03, 2→1 hides Life02, and 1→0 hides
		// Life01 and ends the game. Challenge mode starts at 1, so one hit ends it.
		if(BombHp == 2)
		{
			Life03.SetActive(false);
		}
		else if(BombHp == 1)
		{
			Life02.SetActive(false);
		}

		if(BombHp <= 0)
		{
			Life01.SetActive(false);
			gameMode = GAME_MODE.GAMEOVER;
			MainController.resultScore = Score;
			GameOver();
		}
	}

	public void GetNori(Vector3 position)
	{
		hitObj.GetComponent<Transform>().position = position;
		hitObj.SetActive(true);
		Invoke("HideHitObj",0.5f);
		Score++;
	}

	public void GetCome(Vector3 position)
	{
		hitObj.GetComponent<Transform>().position = position;
		hitObj.SetActive(true);
		Invoke("HideHitObj",0.5f);
		HasCome = true;
		// Restarting ComeTime at 0 gives the loop ten ticks of one-second spawning before it
		// resets.
		ComeTime = 0;
		NoriFallTime = 1;
	}

	private void Init(){
		Life01.SetActive(true);
		Life02.SetActive(true);
		Life03.SetActive(true);

		if(MainController.isContinue)
		{
			// Continuing carries the previous resultScore forward instead of starting from zero.
			Score = MainController.resultScore;
		}
		else
		{
			Score = 0;
		}

		Timer = 60;
		if(MainController.isChallengeMode)
		{
			BombHp = 1;
			Life03.SetActive(false);
			Life02.SetActive(false);
		}
		else
		{
			BombHp = 3;
		}
		
		gameMode = GAME_MODE.PLAY;
		punch.SetActive(false);
		dowblepunch.SetActive(false);
		// Spawns the first item immediately rather than after the loop's first three ticks.
		NoriFall();
		StartCoroutine(loop());
	}
	
	void Update () {
		if(gameMode == GAME_MODE.PLAY)
		{
			// The first click shows the punch and makes the base sprite transparent. Later frames
			// add time, and a click within 0.3 s shows the double punch. isDoubleTapFinish then
			// blocks input until ResetPlayerState runs 0.5 s later. Otherwise the pose reverts
			// after 0.3 s.
			if(isDoubleTapStart && !isDoubleTapFinish){
				doubleTapTime += Time.deltaTime;
				//ダブルタップ
				if (doubleTapTime < 0.3f)
				{
					if(Input.GetMouseButtonDown(0)){
						isDoubleTapStart = false;
						doubleTapTime = 0;
						punch.SetActive(false);
						dowblepunch.SetActive(true);
						baseObj.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f, 0f);
						
						isDoubleTapFinish = true;
						SoundManager.GetComponent<SoundManager>().PlaySE(global::SoundManager.SE.HAKU);
						Invoke("ResetPlayerState",0.5f);
					}
				}
				//ダブルタップの遅延
				else
				{
					isDoubleTapStart = false;
					doubleTapTime = 0;
					punch.SetActive(false);
					dowblepunch.SetActive(false);
					baseObj.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f, 1f);
				}
			}
			else if(Input.GetMouseButtonDown(0) && !isDoubleTapFinish)
			{
				isDoubleTapStart = true;
				punch.SetActive(true);
				dowblepunch.SetActive(false);
				baseObj.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f, 0f);
				SoundManager.GetComponent<SoundManager>().PlaySE(global::SoundManager.SE.HAKU);
			}

			if(Score >= 0)
			{
				ScoreText.GetComponent<Text>().text = string.Empty + Score;
			}

			if(Timer >= 0)
			{
				TimerText.GetComponent<Text>().text = string.Empty + Timer;
			}
		}
		else if(gameMode == GAME_MODE.GAMEOVER)
		{

		}
		else
		{
			
		}
		
	}

	private void ResetPlayerState()
	{
		isDoubleTapFinish = false;
		isDoubleTapStart = false;
		doubleTapTime = 0;
		punch.SetActive(false);
		dowblepunch.SetActive(false);
		baseObj.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f, 1f);
	}

	public void GameStart()
	{
		CanvasUI.SetActive(true);
		BackButton.SetActive(false);
		ScoreText.SetActive(false);
		TimerText.SetActive(false);
		StartAnime.SetActive(false);
		CanvasRule.SetActive(false);

		baseObj.SetActive(true);
		SoundManager.GetComponent<SoundManager>().StopBGM();
		SoundManager.GetComponent<SoundManager>().PlaySE(global::SoundManager.SE.CLICK);
		// Invoke finds methods by name, so these strings must match the method names exactly.
		Invoke("StartAnimation",1f);
	}

	private void StartAnimation()
	{
		StartAnime.SetActive(true);
		SoundManager.GetComponent<SoundManager>().PlaySE(global::SoundManager.SE.START);
		Invoke("FinishAnimation",2f);
	}

	private void FinishAnimation()
	{
		ScoreText.SetActive(true);
		TimerText.SetActive(true);
		BackButton.SetActive(true);
		StartAnime.SetActive(false);
		Init();
	}
}
