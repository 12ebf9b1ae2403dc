/*
 * Runs the game flow around the player's core. Static flags and counters are shared with the ball,
 * block and bullet scripts. Other scripts enter a death or clear by calling Death and clear;
 * Update then counts frames and acts when a timer runs out (start pause, respawn, invincibility,
 * clear, continue screen). OnTransitionComplete loads the next scene once the transition ends.
 * Start does not reset score, continueCount, playerCount and stage, so they carry across scene
 * loads until initGame resets them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CoreController : MonoBehaviour {

	public const string VERSION = "1.0.0";

	public static bool isDeath;
	public static int playerDeathCounter = -1;

	public static bool isReady = true;
	public static int readyCounter;

	public static bool isMuteki;
	public static int mutekiCounter;

	public static bool isTouzyou;
	public static int touzyouCount;

	/// <summary>
	/// Breakable blocks still standing: BlockFactory fills it and BlockController lowers it.
	/// </summary>
	public static int stageBlockCount;

	public static bool isClear;
	public static bool isPause;
	public static bool isContinue;
	public static int continueLogCount1;
	public static int continueLogCount2 = -1;
	public static int continueIndex;
	public static bool isGameOver;
	public static bool isContinued;
	public static int clearCounter;

	public static bool isFade;
	public float vol = 1f;
	bool stageUpFlag;
	public GameObject effectPrefab;
	public Material[] coreMaterial;
	public EMTransition transition;

	public static long score = 0L;
	public static int continueCount = 0;
	public static int selectStage = 1;
	public static int playerCount = 5;
	public static int stage = 24;

	public Vector3 clearPosBall;
	public Vector3 clearPosCore;
	public Vector3 clearPosBar;
	public AudioClip[] audioClip;
	public AudioClip[] seClip;
	public Text[] texts;
	int continueIndexCount;
	private float rot = 1.1f;
	AudioSource seSource;
	int soundCounter = 20;

	List<GameObject> aliveEffectList  = new List<GameObject>();

	// Use this for initialization
	void Start () {
		playerDeathCounter = -1;
		isDeath = false;
		isMuteki = false;
		mutekiCounter = 0;
		isTouzyou = false;
		touzyouCount = 0;
		isReady = true;
		readyCounter = 0;
		BallController.speed = 10f;
		isClear = false;
		clearCounter = 0;
		isPause = false;
		isContinue = false;
		isGameOver = false;
		continueLogCount1 = 0;
		continueIndex = 0;
		continueLogCount2 = -1;
		isFade = false;
		isContinued = false;
		stageUpFlag = false;

		// Each value appears in two Text elements: 0–1 score, 2–3 lives, 4–5 continues, 6–7 stage;
		// 8–9 hold the continue prompt.
		texts[0].text = "" + score;
		texts[1].text = "" + score;
		texts[2].text = "" + playerCount;
		texts[3].text = "" + playerCount;
		texts[4].text = "" + continueCount;
		texts[5].text = "" + continueCount;
		texts[6].text = "" + stage;
		texts[7].text = "" + stage;

		seSource = GameObject.Find("SEAudioSource").GetComponent<AudioSource>();
	}

	public static void initGame(){
		score = 0L;
		continueCount = 0;
		playerCount = 5;
		stage = selectStage;
	}

	public void init(){
	}
	
	// Update is called once per frame
	void Update () {
		// Music starts 20 frames in, picked by stage (below 10, below 20, otherwise); setting -1
		// stops this block from running again.
		if(soundCounter > 0) {
			soundCounter --;
			if(soundCounter == 0) {
				AudioSource audioSource = GameObject.Find("SoundAudioSource").GetComponent<AudioSource>();
				if(stage < 10) {
					audioSource.clip = audioClip[0];
				}
				else if(stage < 20) {
					audioSource.clip = audioClip[1];
				}
				else {
					audioSource.clip = audioClip[2];
				}
				audioSource.loop = true;
				audioSource.Play ();
				soundCounter = -1;
			}
		}

		this.gameObject.transform.Rotate (0, rot, rot, Space.Self);

		if(isFade) {
			if(vol > 0f) {
				// Fades from full volume to 0 over about 90 frames.
				vol -= 1f/90;
			}
			else {
				vol = 0f;
			}
			GameObject.Find("SoundAudioSource").GetComponent<AudioSource>().volume = vol;
		}

		for(int i=0; i<aliveEffectList.Count; i++) {
			GameObject effect = aliveEffectList[i];
			if(!effect.GetComponent<ParticleSystem> ().IsAlive()) {
				aliveEffectList.RemoveAt(i);
				Destroy(effect);
				// Steps back after removal so the next effect, now at index i, is not skipped.
				i--;
			}
		}

		if(isReady) {
			readyCounter ++;
			GameObject ball = GameObject.Find("Ball");
			GameObject bar = GameObject.Find("Bar");
			this.gameObject.transform.position = new Vector3(0, 0, 27);
			ball.transform.position = new Vector3 (0, 0.5f, 25.5f);
			bar.transform.position = new Vector3 (0, 0, 27);
			// For the first 171 frames of a scene the core, ball and bar are held at their start
			// positions.
			if(readyCounter > 170) {
				isReady = false;
			}
		}

		// Once continue or game over is chosen, everything below stops while the transition plays.
		if(isGameOver || isContinued) {
			return;
		}

		if(isContinue) {
			if(continueLogCount1 > 20) {
				continueIndexCount ++;
				// continueIndexCount rises every frame, so a held direction moves the choice at
				// most once per 21 frames. An even index means continue, odd means game over.
				if (Input.GetAxisRaw ("Horizontal") != 0 && continueIndexCount > 20) {
					continueIndex ++;
					continueIndexCount = 0;
					seSource.PlayOneShot(seClip[1]);
				}
				string conStr = "<  CONTINUE  >";
				if(continueIndex % 2 == 1) {
					conStr = "<  GAME OVER  >";
				}
				texts[8].text = conStr;
				texts[9].text = conStr;
				if(Input.GetKey(KeyCode.Space) || Input.GetButton("Fire1")) {
					texts[8].text = "";
					texts[9].text = "";
					seSource.PlayOneShot(seClip[2]);
					if(continueIndex % 2 == 0) {
						// Continuing restores five lives and adds a continue, which lowers later
						// score multipliers.
						continueCount ++;
						playerCount = 5;
						isContinued = true;
						isFade = true;
						transition.Play();
						seSource.PlayOneShot(seClip[3]);
					}
					else {
						isFade = true;
						transition.Play();
						isGameOver = true;
						seSource.PlayOneShot(seClip[3]);
					}
				}
			}
		}
		else if(isDeath) {
			playerDeathCounter--;
			// Death sets this to 60, so the life is lost 61 frames after dying.
			if(playerDeathCounter < 0) {
				GameObject ball = GameObject.Find("Ball");
				GameObject bar = GameObject.Find("Bar");
				playerCount--;
				texts[2].text = "" + playerCount;
				texts[3].text = "" + playerCount;

				if(playerCount <= 0){
					isContinue = true;
					continueIndex = 0;
					continueLogCount1 = 0;
				}
				else
				{
					// 表示を戻して
					GetComponent<Renderer>().enabled = true;
					ball.GetComponent<Renderer>().enabled = true;
					bar.GetComponent<Renderer>().enabled = true;
					// 移動、デスポジションを元に戻して
					this.gameObject.transform.position = new Vector3(0, 0, 27);
					ball.transform.position = new Vector3 (0, 0.5f, 25.5f);
					bar.transform.position = new Vector3 (0, 0, 27);
					// ボール、色も戻して
					ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
					ball.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
					BallController.speed = 10f;
					PlayerController pc = bar.GetComponent<PlayerController>();
					pc.Init();
					// 透明になって
					GetComponent<Renderer>().material = coreMaterial[1];
					isTouzyou = true;
					touzyouCount = 30;
					isMuteki = true;
					mutekiCounter = 150;
					isDeath = false;

					seSource.PlayOneShot(seClip[3]);
				}
			}
		}

		// 透明処理
		if(isTouzyou) {
			touzyouCount--;
			GameObject ball = GameObject.Find("Ball");
			GameObject bar = GameObject.Find("Bar");
			// Scale falls from 10.6 at count 30 to 0.6 at 0; count 15 gives 5.6.
			float scale = 1f/3f*touzyouCount+0.6f;
			this.gameObject.transform.position = new Vector3(0, 0, 27);
			ball.transform.position = new Vector3 (0, 0.5f, 25.5f);
			bar.transform.position = new Vector3 (0, 0, 27);
			this.gameObject.transform.localScale = new Vector3(scale, scale, scale);
			if(touzyouCount < 0) {
				this.gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
				isTouzyou = false;
			}
		}
		// 無敵
		if(isMuteki) {
			mutekiCounter--;
			if(mutekiCounter < 0) {
				this.GetComponent<Renderer>().material = coreMaterial[0];
				isMuteki = false;
			}
		}

		// クリア
		if(isClear) {
			GameObject ball = GameObject.Find("Ball");
			GameObject bar = GameObject.Find("Bar");
			this.gameObject.transform.position = clearPosCore;
			ball.transform.position = clearPosBall;
			bar.transform.position = clearPosBar;
			clearCounter ++;
			// 61 frames after a clear the music fades and the transition starts.
			if(clearCounter > 60) {
				isFade = true;
				transition.Play();
			}
		}
	}

	public void Death() {
		GameObject effect = (GameObject)Instantiate (effectPrefab);
		effect.transform.position = this.gameObject.transform.position;
		effect.transform.localScale = new Vector3(5.0f, 5.0f, 5.0f);
		// Tracked so Update destroys the effect once its particles end.
		aliveEffectList.Add(effect);
		this.GetComponent<Renderer>().enabled = false;
		GameObject ball = GameObject.Find("Ball");
		GameObject effect2 = (GameObject)Instantiate (effectPrefab);
		effect2.transform.position = ball.transform.position;
		effect2.transform.localScale = new Vector3(5.0f, 5.0f, 5.0f);
		aliveEffectList.Add(effect2);
		ball.GetComponent<Renderer>().enabled = false;
		GameObject bar = GameObject.Find("Bar");
		bar.GetComponent<Renderer>().enabled = false;
		// Clearing these stops the respawn and invincibility timers during the death.
		isTouzyou = false;
		isMuteki = false;
		isDeath = true;
		playerDeathCounter = 60;

		seSource.PlayOneShot(seClip[0]);
	}

	public void clear() {
		GameObject ball = GameObject.Find("Ball");
		GameObject bar = GameObject.Find("Bar");
		clearPosBall = ball.gameObject.transform.position;
		clearPosCore = this.gameObject.transform.position;
		clearPosBar = bar.gameObject.transform.position;
		isClear = true;
		clearCounter = 0;
		isMuteki = true;
		// 9999 frames of invincibility keep bullets from killing the player while the clear plays
		// out.
		mutekiCounter = 9999;
		ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
		ball.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		// The stopped ball is then held at clearPosBall by Update.
		ball.GetComponent<Rigidbody>().Sleep();
	}

	public void OnTransitionComplete()
	{
		if(isGameOver) {
			// stageUpFlag, reset in Start, keeps the stage and ranking from advancing twice if
			// this is called again in the same scene.
			if(!stageUpFlag) {
				stageUpFlag = true;
				ranking();
			}
			Application.LoadLevel("Title");
		}
		else if(isContinued) {
			Application.LoadLevel("TestProject");
		}
		else if(stage == 30){
			if(!stageUpFlag) {
				stageUpFlag = true;
				stage++;
				ranking();
			}
			Application.LoadLevel("Ending");
		}
		else {
			if(!stageUpFlag) {
				stageUpFlag = true;
				stage ++;
			}
			Application.LoadLevel("TestProject");
		}
}
	public void Score(int baseScore) {
		// Base × stage × (99 - continues), with the last factor floored at 0. For example, base
		// 100 on stage 3 with 1 continue adds 100 × 3 × 98 = 29400; at 99 continues nothing is
		// added.
		score += (long)((float)baseScore * stage * (99f - Mathf.Min(continueCount, 99f)));
		texts[0].text = "" + score;
		texts[1].text = "" + score;
	}

	public void ranking(){
		string ranking = getRankingString();
	}

	public static string getRankingString() {
		string datetime = System.DateTime.Now.ToString("yyyy/MM/dd_HH:mm:ss");
		// Comma-separated: VERSION, score, continues, stage, then the current local time.
		string ranking = VERSION+","+CoreController.score+","+CoreController.continueCount +","+CoreController.stage +","+datetime;
		// 表示とかしてもよし
		return ranking;
	}
}
