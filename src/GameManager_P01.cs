/*
 * Runs a one-minute timed round with two parallel tasks, toasting bread and filling milk, scored
 * by tapping at the right stage. Start shows the rules screen, and GameStart leads through two
 * delayed Invoke calls to Init, which sets lives, score and timer and starts the loop coroutine.
 * Each second, loop counts the timer down, advances the toast and milk stages, fails a task that
 * runs past its limit and restarts an idle task after ReadyTime seconds. ToasterTap and MilkTap
 * judge the current stage and call Success or Failed, and zero time or zero lives ends the round
 * through GameOver.
 */
using System.Collections;
using System.Collections.Generic; 
using UnityEngine;
using UnityEngine.UI;
public class GameManager_P01 : GameManager 
{
	public GameObject CanvasUI;
	public GameObject CanvasRule;
	public GameObject CanvasGame;
	public GameObject BackButton;

	public GameObject StartText;
	public GameObject ScoreText;
	public GameObject TimerText;

	public GameObject Pan;
	public GameObject Milk;
	public GameObject Milk_Sen;
	public GameObject Toaster;
	public GameObject Toaster_Result;
	public GameObject Milk_Result;

	public GameObject Toaster_Obj;
	public Sprite	Toaster_01;
	public Sprite Toaster_02;
	public Sprite Toaster_03;
	public Sprite Toaster_04;
	public Sprite Toaster_05;

	public Sprite	Pan_01;
	public Sprite Pan_02;
	public Sprite Pan_03;
	public Sprite Pan_04;

	public Sprite	Milk_01;
	public Sprite Milk_02;
	public Sprite Milk_03;
	public Sprite Milk_04;
	public Sprite Milk_05;
	public Sprite Milk_06;
	public Sprite Milk_07;

	public Sprite	ResultOK;
	public Sprite ResultNG;

	private int Score;
	/// <summary>
	/// Lives left: 5 normally and 3 in challenge mode. Each wrong tap or overrun takes one.
	/// </summary>
	public int Hp;
	/// <summary>
	/// Seconds left in the round. Init sets it to 60, and each loop tick lowers it by one.
	/// </summary>
	private int Timer;

	/// <summary>
	/// MilkTimer and ToastTimer count the seconds a running task has been going. The two Set timers
	/// count the idle seconds before that task restarts.
	/// </summary>
	private int MilkTimer;
	private int MilkSetTimer;
	private int ToastTimer;
	private int ToastSetTimer;
	/// <summary>
	/// Idle seconds between a task ending, by tap or overrun, and its next start.
	/// </summary>
	private int ReadyTime = 2;

	/// <summary>
	/// panstate runs from 1 to 4 as the toast darkens, and only 3 wins a ToasterTap. milkstate runs
	/// from 0 to 5 as the milk rises, and it wins a MilkTap only when it equals Milk_Sentype.
	/// </summary>
	private int panstate;
	private int milkstate;
	/// <summary>
	/// True while that task is running. While false, the loop counts its restart delay instead.
	/// </summary>
	private bool MilkStart;
	private bool ToastStart;
	private bool PanSccuess;
	private bool MilkSccuess;

	private int Milk_Sentype;
	/// <summary>
	/// Switched on once fewer than 30 seconds remain, which shortens the normal-mode stage timings
	/// to the challenge ones. This class only ever sets it to true.
	/// </summary>
	private bool isFast;

	public GameObject Life01;
	public GameObject Life02;
	public GameObject Life03;
	public GameObject Life04;
	public GameObject Life05;

	private GameObject SoundManager;
	private void Start()
	{
		Life01.SetActive (false);
		Life02.SetActive (false);
		Life03.SetActive (false);
		Life04.SetActive (false);
		Life05.SetActive (false);

		CanvasUI.SetActive (false);
		CanvasRule.SetActive (true);
		CanvasGame.SetActive (false);

		// Found by tag. If no such object exists, the BGM call here is skipped.
		SoundManager = GameObject.FindGameObjectWithTag ("Sound");
		if (SoundManager != null) {
			SoundManager.GetComponent<SoundManager> ().PlayBGM (2);
		}
		// In challenge or continue mode the rules screen is skipped and the start sequence begins
		// at once.
		if (MainController.isChallengeMode || MainController.isContinue) {
			GameStart ();
		} 
	}
	private IEnumerator loop()
	{
		while(true)
		{
			// One tick per second. The body runs only while the round is not over, but the
			// coroutine itself keeps looping.
			yield return new WaitForSeconds (1.0f);
			
			if(gameMode != GAME_MODE.GAMEOVER)
			{
				Timer -=1;
				if(Timer <= 0)
				{
					Timer = 0;
					// Update stops refreshing the texts once the mode leaves PLAY, so the final 0
					// is written here before the switch.
					TimerText.GetComponent<Text>().text = ""+Timer;
					gameMode = GAME_MODE.GAMEOVER;	
					MainController.resultScore = Score;
					GameOver ();
				}
				else if (Timer == 4) {
					SoundManager.GetComponent<SoundManager> ().PlaySE (3);
				}

				// The rest of this tick still runs after a timeout, so a task can still overrun in
				// the same second.
				if (Timer < 30) {
					isFast = true;
				}
				// ToastTimer is raised before the checks, so a fresh toast reads 1 on its first
				// tick. With normal timing, ticks 1-2 are stage 1, 3-4 stage 2, 5-6 stage 3, 7-8
				// stage 4 and tick 9 is burnt. With challenge or fast timing, ticks 1, 2, 3 and 4
				// are stages 1 to 4 and tick 5 is burnt.
				if (ToastStart == true) {

					ToastTimer += 1;
					int limit = 0;
					if (MainController.isChallengeMode){
						limit = 5;
						if (ToastTimer >= 0 && ToastTimer < 2) {
							Toaster.GetComponent<SpriteRenderer> ().sprite = Toaster_01;
							panstate = 1;
						} else if (ToastTimer >= 2 && ToastTimer < 3) {
							Toaster.GetComponent<SpriteRenderer> ().sprite = Toaster_02;
							panstate = 2;
						} else if (ToastTimer >= 3 && ToastTimer < 4) {
							Toaster.GetComponent<SpriteRenderer> ().sprite = Toaster_03;
							panstate = 3;
						} else if (ToastTimer >= 4 && ToastTimer < limit) {
							Toaster.GetComponent<SpriteRenderer> ().sprite = Toaster_04;
							panstate = 4;
						} 
					}
					else if (isFast == false) {
						limit = 9;
						if (ToastTimer >= 0 && ToastTimer < 3) {
							Toaster.GetComponent<SpriteRenderer> ().sprite = Toaster_01;
							panstate = 1;
						} else if (ToastTimer >= 3 && ToastTimer < 5) {
							Toaster.GetComponent<SpriteRenderer> ().sprite = Toaster_02;
							panstate = 2;
						} else if (ToastTimer >= 5 && ToastTimer < 7) {
							Toaster.GetComponent<SpriteRenderer> ().sprite = Toaster_03;
							panstate = 3;
						} else if (ToastTimer >= 7 && ToastTimer < limit) {
							Toaster.GetComponent<SpriteRenderer> ().sprite = Toaster_04;
							panstate = 4;
						}
					}
					else {
						limit = 5;
						if (ToastTimer >= 0 && ToastTimer < 2) {
							Toaster.GetComponent<SpriteRenderer> ().sprite = Toaster_01;
							panstate = 1;
						} else if (ToastTimer >= 2 && ToastTimer < 3) {
							Toaster.GetComponent<SpriteRenderer> ().sprite = Toaster_02;
							panstate = 2;
						} else if (ToastTimer >= 3 && ToastTimer < 4) {
							Toaster.GetComponent<SpriteRenderer> ().sprite = Toaster_03;
							panstate = 3;
						} else if (ToastTimer >= 4 && ToastTimer < limit) {
							Toaster.GetComponent<SpriteRenderer> ().sprite = Toaster_04;
							panstate = 4;
						}
					}

					// Reaching the limit burns the toast and counts as a failure. Clearing
					// ToastStart hands the task to the restart branch below.
					if (ToastTimer >= limit) {
						Toaster.GetComponent<SpriteRenderer> ().sprite = Toaster_05;

						Debug.Log ("パン失敗");
						ToastTimer = 0;
						ToastStart = false;
						PanSccuess = false;
						Toaster_Result.GetComponent<SpriteRenderer> ().sprite = ResultNG;
						Toaster_Result.SetActive (true);
						Failed ();
					}

				} else {

					// After ReadyTime ticks (2 s) a new toast starts. The pan and result icons are
					// hidden and the toaster is shown again, undoing what ToasterTap displayed.
					ToastSetTimer += 1;
					if (ToastSetTimer >= ReadyTime) {
						Debug.Log ("パン準備完了");
						Toaster.GetComponent<SpriteRenderer> ().sprite = Toaster_01;
						ToastSetTimer = 0;
						ToastTimer = 0;
						panstate = 1;
						ToastStart = true;
						PanSccuess = false;
						Toaster_Result.SetActive (false);
						Pan.SetActive (false);
						Toaster.SetActive (true);
						Toaster_Obj.SetActive (false);
					}
				}

				// Milk follows the same pattern with six stages. Normal timing holds each stage 2
				// s: stage 0 at ticks 1-2, up to stage 5 at ticks 11-12, and overflow at 13.
				// Challenge and fast timing hold each stage 1 s: stage 0 at tick 1, up to stage 5
				// at tick 6, and overflow at 7.
				if (MilkStart == true) {

					MilkTimer += 1;
					int limit = 0;
					if (MainController.isChallengeMode){
						limit = 7;
						if (MilkTimer >= 0 && MilkTimer < 2) {
							Milk.GetComponent<SpriteRenderer> ().sprite = Milk_01;
							milkstate = 0;
						} else if (MilkTimer >= 2 && MilkTimer < 3) {
							Milk.GetComponent<SpriteRenderer> ().sprite = Milk_02;
							milkstate = 1;
						} else if (MilkTimer >= 3 && MilkTimer < 4) {
							Milk.GetComponent<SpriteRenderer> ().sprite = Milk_03;
							milkstate = 2;
						} else if (MilkTimer >= 4 && MilkTimer < 5) {
							Milk.GetComponent<SpriteRenderer> ().sprite = Milk_04;
							milkstate = 3;
						}else if (MilkTimer >= 5 && MilkTimer < 6) {
							Milk.GetComponent<SpriteRenderer> ().sprite = Milk_05;
							milkstate = 4;
						}else if (MilkTimer >= 6 && MilkTimer < limit) {
							Milk.GetComponent<SpriteRenderer> ().sprite = Milk_06;
							milkstate = 5;
						}
					}
					else if (isFast == false) {
						limit = 13;
						if (MilkTimer >= 0 && MilkTimer < 3) {
							Milk.GetComponent<SpriteRenderer> ().sprite = Milk_01;
							milkstate = 0;
						} else if (MilkTimer >= 3 && MilkTimer < 5) {
							Milk.GetComponent<SpriteRenderer> ().sprite = Milk_02;
							milkstate = 1;
						} else if (MilkTimer >= 5 && MilkTimer < 7) {
							Milk.GetComponent<SpriteRenderer> ().sprite = Milk_03;
							milkstate = 2;
						} else if (MilkTimer >= 7 && MilkTimer < 9) {
							Milk.GetComponent<SpriteRenderer> ().sprite = Milk_04;
							milkstate = 3;
						}else if (MilkTimer >= 9 && MilkTimer < 11) {
							Milk.GetComponent<SpriteRenderer> ().sprite = Milk_05;
							milkstate = 4;
						}else if (MilkTimer >= 11 && MilkTimer < limit) {
							Milk.GetComponent<SpriteRenderer> ().sprite = Milk_06;
							milkstate = 5;
						}
					}
					else {
						limit = 7;
						if (MilkTimer >= 0 && MilkTimer < 2) {
							Milk.GetComponent<SpriteRenderer> ().sprite = Milk_01;
							milkstate = 0;
						} else if (MilkTimer >= 2 && MilkTimer < 3) {
							Milk.GetComponent<SpriteRenderer> ().sprite = Milk_02;
							milkstate = 1;
						} else if (MilkTimer >= 3 && MilkTimer < 4) {
							Milk.GetComponent<SpriteRenderer> ().sprite = Milk_03;
							milkstate = 2;
						} else if (MilkTimer >= 4 && MilkTimer < 5) {
							Milk.GetComponent<SpriteRenderer> ().sprite = Milk_04;
							milkstate = 3;
						}else if (MilkTimer >= 5 && MilkTimer < 6) {
							Milk.GetComponent<SpriteRenderer> ().sprite = Milk_05;
							milkstate = 4;
						}else if (MilkTimer >= 6 && MilkTimer < limit) {
							Milk.GetComponent<SpriteRenderer> ().sprite = Milk_06;
							milkstate = 5;
						}
					}

					if (MilkTimer >= limit) {
						Milk.GetComponent<SpriteRenderer> ().sprite = Milk_07;
						Debug.Log ("ミルク失敗");
						MilkTimer = 0;
						MilkStart = false;
						MilkSccuess = false;
						Milk_Result.GetComponent<SpriteRenderer> ().sprite = ResultNG;
						Milk_Result.SetActive (true);
						Failed ();
					}

				} else {

					MilkSetTimer += 1;
					if (MilkSetTimer >= ReadyTime) {
						Debug.Log ("ミルク準備完了");
						Milk.GetComponent<SpriteRenderer> ().sprite = Milk_01;
						// Each new milk round picks a fresh target level before it starts.
						setMilkSen ();
						MilkSetTimer = 0;
						MilkStart = true;
						MilkSccuess = false;
						milkstate = 0;
						Milk_Result.SetActive (false);
					}
				}
			}
		}
	}

	private void setMilkSen()
	{
		// Range(0, 5) gives 0 to 4, which maps to target levels 1 to 5, with the marker placed
		// higher for each level. Level 0 is never a target, so a tap during the first milk stage
		// always fails.
		int rd = Random.Range (0, 5);
		if (rd == 0) {
			Milk_Sentype = 1;
			Milk_Sen.transform.localPosition = new Vector2 (-33f, -628);

		} else if (rd == 1) {
			Milk_Sentype = 2;
			Milk_Sen.transform.localPosition = new Vector2 (-33f, -547);

		} else if (rd == 2) {
			Milk_Sentype = 3;
			Milk_Sen.transform.localPosition = new Vector2 (-33f, -458);

		} else if (rd == 3) {
			Milk_Sentype = 4;
			Milk_Sen.transform.localPosition = new Vector2 (-33f, -367);

		} else {
			Milk_Sentype = 5;
			Milk_Sen.transform.localPosition = new Vector2 (-33f, -293);

		}

	}

	private void Failed()
	{
		SoundManager.GetComponent<SoundManager> ().PlaySE (33);
		Hp -= 1;
		// Hides the icon for the life just lost: dropping to 4 hides Life05, and dropping to 1
		// hides Life02. The last icon is handled below with the game-over check.
		if (Hp == 4) {
			Life05.SetActive (false);
		} else if (Hp == 3) {
			Life04.SetActive (false);
		} else if (Hp == 2) {
			Life03.SetActive (false);
		} else if (Hp == 1) {
			Life02.SetActive (false);
		}
		// At zero lives the round ends at once, even with time left, and the score so far is
		// passed on as the result; a round already over is not ended twice.
		if(Hp <= 0 && gameMode != GAME_MODE.GAMEOVER)
		{
			Life01.SetActive (false);
			gameMode = GAME_MODE.GAMEOVER;
			MainController.resultScore = Score;
			GameOver ();
		}
	}
	private void Success()
	{
		SoundManager.GetComponent<SoundManager> ().PlaySE (32);
		// Copied into MainController.resultScore when the round ends.
		Score += 1;
	}
	private void Init()
	{
		Life01.SetActive(true);
		Life02.SetActive (true);
		Life03.SetActive (true);
		Life04.SetActive (true);
		Life05.SetActive (true);
		// A continued game carries over the score stored at the end of the previous round.
		if (MainController.isContinue) {
			Score = MainController.resultScore;
		} else {
			Score = 0;
		}
		Timer = 60;
		if (MainController.isChallengeMode) {
			// Challenge mode has three lives, so the two extra icons switched on above are hidden
			// again.
			Hp = 3;
			Life04.SetActive (false);
			Life05.SetActive (false);
		} else {
			Hp = 5;
		}

		gameMode = GAME_MODE.PLAY;
		// The loop starts before ReadySet, but its first tick waits one second, so both tasks are
		// set up by then.
		StartCoroutine(loop());
		ReadySet ();
	}
	private void Update()
	{
		if(gameMode != GAME_MODE.PLAY)
		{
			if(gameMode == GAME_MODE.GAMEOVER)
			{
			}
			return;
		}
		// At 0 the text keeps whatever it already shows until the first point.
		if(Score > 0){
			ScoreText.GetComponent<Text>().text = ""+Score;
		}
		if(Timer >= 0){
			TimerText.GetComponent<Text>().text = ""+Timer;
		}
	}

	public void ReadySet()
	{
		Debug.Log ("セット");
		// Starts both tasks at once with no ReadyTime wait, unlike the per-task restarts in loop.
		panstate = 1;
		milkstate = 0;
		ToastStart = true;
		MilkStart = true;
		ToastTimer = 0;
		MilkTimer = 0;
		PanSccuess = false;
		MilkSccuess = false;

		Pan.SetActive (false);

		setMilkSen ();
		Toaster_Result.SetActive (false);
		Milk_Result.SetActive (false);
	}

	public void MilkTap()
	{
		// Ignored while the milk is idle. A tap ends the milk round whether it hits or misses, so
		// the loop restarts it ReadyTime seconds later.
		if (MilkStart == true && MilkSccuess == false) {
			int limit = 0;
			if (MainController.isChallengeMode) {
				limit = 7;
				// The three branches differ only in limit. A hit needs milkstate to equal
				// Milk_Sentype: for example, target 3 with normal timing is hit by a tap at ticks
				// 7-8.
				if (MilkTimer < limit) {
					if (Milk_Sentype == milkstate) {
						MilkSccuess = true;
						
						Debug.Log ("ミルクOK");
						MilkTimer = 0;
						MilkStart = false;
						Milk_Result.GetComponent<SpriteRenderer> ().sprite = ResultOK;
						Milk_Result.SetActive (true);
						Success();
					} else {
						MilkSccuess = false;
						MilkTimer = 0;
						MilkStart = false;
						Milk_Result.GetComponent<SpriteRenderer> ().sprite = ResultNG;
						Milk_Result.SetActive (true);
						Failed();
					}
				}
			} else if (isFast == false) {
				limit = 13;
				if (MilkTimer < limit) {
					if (Milk_Sentype == milkstate) {
						MilkSccuess = true;

						Debug.Log ("ミルクOK");
						MilkTimer = 0;
						MilkStart = false;
						Milk_Result.GetComponent<SpriteRenderer> ().sprite = ResultOK;
						Milk_Result.SetActive (true);
						Success();
					} else {
						MilkSccuess = false;
						MilkTimer = 0;
						MilkStart = false;
						Milk_Result.GetComponent<SpriteRenderer> ().sprite = ResultNG;
						Milk_Result.SetActive (true);
						Failed();
					}
				}
			}
			else {
				limit = 7;
				if (MilkTimer < limit) {
					if (Milk_Sentype == milkstate) {
						MilkSccuess = true;

						Debug.Log ("ミルクOK");
						MilkTimer = 0;
						MilkStart = false;
						Milk_Result.GetComponent<SpriteRenderer> ().sprite = ResultOK;
						Milk_Result.SetActive (true);
						Success();
					} else {
						MilkSccuess = false;
						MilkTimer = 0;
						MilkStart = false;
						Milk_Result.GetComponent<SpriteRenderer> ().sprite = ResultNG;
						Milk_Result.SetActive (true);
						Failed();
					}
				}
			}

		}
	}

	public void ToasterTap()
	{
		// Ignored while the toaster is idle. A tap always ends the toast round, and the Pan sprite
		// then shows how dark the toast was.
		if (ToastStart == true && PanSccuess == false) {
			int limit = 0;
			if (MainController.isChallengeMode){
				limit = 5;
				// Only stage 3 wins: ticks 5-6 with normal timing, or only tick 3 with challenge
				// or fast timing. Inside this branch panstate is 3, so the sprite chain always
				// picks Pan_03.
				if (ToastTimer < limit && panstate == 3) {
					PanSccuess = true;

					Debug.Log ("パンOK");

					if (panstate == 1) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_01;
					} else if (panstate == 2) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_02;
					} else if (panstate == 3) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_03;
					} else if (panstate == 4) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_04;
					} 

					// The toast leaves the toaster: Pan and Toaster_Obj replace Toaster until the
					// restart branch in loop swaps them back.
					Pan.SetActive (true);
					Toaster.SetActive (false);
					Toaster_Obj.SetActive (true);
					ToastTimer = 0;
					ToastStart = false;
					Toaster_Result.GetComponent<SpriteRenderer> ().sprite = ResultOK;
					Toaster_Result.SetActive (true);
					Success();
				} else {
					// A tap at any other stage fails and shows the pan at that stage.
					PanSccuess = false;
					if (panstate == 1) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_01;
					} else if (panstate == 2) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_02;
					} else if (panstate == 3) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_03;
					} else if (panstate == 4) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_04;
					} 

					Pan.SetActive (true);
					Toaster.SetActive (false);
					Toaster_Obj.SetActive (true);
					ToastTimer = 0;
					ToastStart = false;
					Toaster_Result.GetComponent<SpriteRenderer> ().sprite = ResultNG;
					Toaster_Result.SetActive (true);
					Failed();
				}
			}
			else if (isFast == false) {
				limit = 9;
				if (ToastTimer < limit && panstate == 3) {
					PanSccuess = true;

					Debug.Log ("パンOK");

					if (panstate == 1) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_01;
					} else if (panstate == 2) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_02;
					} else if (panstate == 3) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_03;
					} else if (panstate == 4) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_04;
					} 

					Pan.SetActive (true);
					Toaster.SetActive (false);
					Toaster_Obj.SetActive (true);
					ToastTimer = 0;
					ToastStart = false;
					Toaster_Result.GetComponent<SpriteRenderer> ().sprite = ResultOK;
					Toaster_Result.SetActive (true);
					Success();
				} else {
					PanSccuess = false;
					if (panstate == 1) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_01;
					} else if (panstate == 2) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_02;
					} else if (panstate == 3) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_03;
					} else if (panstate == 4) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_04;
					} 

					Pan.SetActive (true);
					Toaster.SetActive (false);
					Toaster_Obj.SetActive (true);
					ToastTimer = 0;
					ToastStart = false;
					Toaster_Result.GetComponent<SpriteRenderer> ().sprite = ResultNG;
					Toaster_Result.SetActive (true);
					Failed();
				}
			} else {
				limit = 5;
				if (ToastTimer < limit && panstate == 3) {
					PanSccuess = true;

					Debug.Log ("パンOK");

					if (panstate == 1) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_01;
					} else if (panstate == 2) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_02;
					} else if (panstate == 3) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_03;
					} else if (panstate == 4) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_04;
					} 

					Pan.SetActive (true);
					Toaster.SetActive (false);
					Toaster_Obj.SetActive (true);
					ToastTimer = 0;
					ToastStart = false;
					Toaster_Result.GetComponent<SpriteRenderer> ().sprite = ResultOK;
					Toaster_Result.SetActive (true);
					Success();
				} else {
					PanSccuess = false;
					if (panstate == 1) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_01;
					} else if (panstate == 2) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_02;
					} else if (panstate == 3) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_03;
					} else if (panstate == 4) {
						Pan.GetComponent<SpriteRenderer> ().sprite = Pan_04;
					} 

					Pan.SetActive (true);
					Toaster.SetActive (false);
					Toaster_Obj.SetActive (true);
					ToastTimer = 0;
					ToastStart = false;
					Toaster_Result.GetComponent<SpriteRenderer> ().sprite = ResultNG;
					Toaster_Result.SetActive (true);
					Failed();
				}
			}

		}
	}
		
	/// <summary>
	/// Entered from the rules screen, or from Start in challenge and continue mode. Play begins 3 s
	/// later through StartAnimation and FinishAnimation.
	/// </summary>
	public void GameStart()
	{
		CanvasUI.SetActive (true);
		BackButton.SetActive (false);
		ScoreText.SetActive (false);
		TimerText.SetActive (false);
		StartText.SetActive (false);
		CanvasRule.SetActive (false);
		SoundManager.GetComponent<SoundManager> ().StopBGM ();
		SoundManager.GetComponent<SoundManager> ().PlaySE (1);
		// Invoke finds the method by its name string, so renaming StartAnimation or
		// FinishAnimation breaks the sequence without a compile error.
		Invoke("StartAnimation",1.0f);

	}

	void StartAnimation()
	{
		StartText.SetActive(true);
		SoundManager.GetComponent<SoundManager> ().PlaySE (2);
		Invoke("FinishAnimation", 2.0f);
	}

	void FinishAnimation()
	{
		ScoreText.SetActive(true);
		TimerText.SetActive(true);
		BackButton.SetActive(true);
		StartText.SetActive(false);
		CanvasGame.SetActive (true);
		// Init runs last, after the game canvas is shown, so the round and its timer start only
		// once the play screen is visible.
		Init();
	}

}
