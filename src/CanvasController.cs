/*
 * Runs the title menu once OnTransitionCompleteFirst has set firstEffectEnd. Horizontal input
 * toggles between START and EXIT, vertical input cycles CoreController.selectStage, and a confirm
 * key plays the transition and fades the stage5_talk audio. OnTransitionComplete then either quits
 * or initializes the game and loads the TestProject scene.
 */
using UnityEngine;
using UnityEngine.UI;
public class CanvasController : MonoBehaviour {

	public EMTransition transition;

	private bool firstEffectEnd = false;
	//セレクト中に次画面への遷移開始
	private bool secondEffectStart = false;
	public bool isFade = false;
	public Text[] texts;
	//--------
	//SE
	public AudioClip[] seClip;
	private AudioSource seSource;
	private int titleIndex = 0;
	private int titleIndexCount = 0;
	public float vol = 1;
	// Use this for initialization
	void Start () {
		seSource = GameObject.Find ("SEAudioSource").GetComponent<AudioSource> ();
	}
	// Update is called once per frame
	void Update () {
		if (firstEffectEnd && !secondEffectStart) {
			// Counts frames since the last menu change; a move needs more than 20, so holding a
			// direction repeats every 21 frames.
			titleIndexCount ++;


			//横切り替え
			if(Input.GetAxisRaw("Horizontal") != 0 && titleIndexCount > 20){
                titleIndex++;
				titleIndexCount = 0;
				seSource.PlayOneShot (seClip [0]);

			}else if(Input.GetAxisRaw("Vertical") > 0 && titleIndexCount > 20){	//上切り替え
				titleIndexCount = 0;
				seSource.PlayOneShot (seClip [0]);

				CoreController.selectStage++;
				// selectStage wraps within 1 to 30 in both directions.
				if(CoreController.selectStage > 30){
					CoreController.selectStage = 1;
				}
			}else if(Input.GetAxisRaw("Vertical") < 0 && titleIndexCount > 20){	//下切り替え
				titleIndexCount = 0;
				seSource.PlayOneShot (seClip [0]);

				CoreController.selectStage--;
				if(CoreController.selectStage < 1){
					CoreController.selectStage = 30;
				}
			}

			string tmp = "<  START  >";
			// An odd titleIndex means EXIT, and every horizontal press flips it, whichever way the
			// stick points.
			if(titleIndex % 2 == 1){
				tmp = "<  EXIT  >";
			}

			texts[0].text = tmp;
			texts[1].text = tmp;
			//キー選択で本編を起動する．
			if(Input.GetKey(KeyCode.Space)
				|| Input.GetButton("Fire1")
				|| Input.GetKey(KeyCode.Z)
				|| Input.GetButton("Fire2"))
			{
				//GameScene開始または終了


				secondEffectStart = true;
				transition.Play();
				//-------------------
				//フェードアウト開始
				isFade = true;
				//SE
				seSource.PlayOneShot (seClip[1]);
			}
		}
		if (isFade) {
			if(vol > 0){
				// Subtracting about 1/90 per frame takes the volume from 1 to 0 in roughly 90
				// frames, then holds it at 0.
				vol -= 0.0111111111f;
			}else{
				vol = 0;
			}
			//BGMの音量をだんだん下げていく
			GameObject tmpTalkObj = GameObject.Find ("stage5_talk");
			AudioSource tmpTalkSource = tmpTalkObj.GetComponent<AudioSource> ();
			tmpTalkSource.volume = vol;
		}	
	}
	public void OnTransitionStart () {

	}
	public void OnTransitionComplete () {
		//遷移エフェクト終了後にGameSceneをロード
		if (titleIndex % 2 == 1) {
			Application.Quit();
		} else {
			CoreController.initGame();
			Application.LoadLevel("TestProject");
		}
	}	public void OnTransitionStartFirst () {
		//最初の遷移開始

	}
	public void OnTransitionCompleteFirst () {
		//最初の遷移終了
		firstEffectEnd = true;
	}
}
