/*
 * Slides a banner along X in per-frame steps, and ready chooses which banner: 0 READY, 1 GO, 2
 * FINISH, 3 CONTINUE. READY and GO follow a fixed frame timeline: slide in from x 40, pause at 0,
 * slide out, then destroy the object. FINISH waits for CoreController.isClear, then slides in and
 * stays. CONTINUE uses counters stored on CoreController, so its progress outlives this object.
 */
using UnityEngine;
public class ReadyController : MonoBehaviour {
	public int ready;
	int counter;

	//時間差
	int c1;

	//SE
	public AudioClip[] seClip;
	private AudioSource seSource;
	void Start () {
		seSource = GameObject.Find ("SEAudioSource").GetComponent<AudioSource> ();
	}
	void Update () {
		//READY
		if(ready == 0){
			//SE
			if(counter == 10){
				seSource.PlayOneShot (seClip [0]);
			}


			// The banner waits at x 40 until frame 31, then frames 31–49 move it from 38 down to 2
			// in steps of 2. c1 resets during the pause, so the slide-out reaches −40 at frame
			// 119.
			float tmpX = 40;
			//インから現れアウトする
			if(counter > 30 && counter < 50){
				c1++;
				tmpX = 40 - 2*c1;
			}
			//出っ張りが留まる
			else if(counter >= 50 && counter < 100){
				tmpX = 0;
				c1 = 0;
			}
			//アウト
			else if(counter >= 100 && counter < 120){
				c1++;
				tmpX = 2*c1 * -1;
			}
			else if(counter >= 120){
				Destroy (gameObject);
			}


			gameObject.transform.position = new Vector3 (tmpX, transform.position.y, transform.position.z);
			counter++;
		
		}
		//GO!!
		else if(ready == 1){
			// Same shape as READY, but the timeline runs 70 frames later.
			float tmpX = 40;
			//インから現れアウトする
			if(counter > 100 && counter < 120){
				c1++;
				tmpX = 40 - 2*c1;
			}
			//出っ張りが留まる
			else if(counter >= 120 && counter < 170){
				tmpX = 0;
				c1 = 0;
			}
			//アウト
			else if(counter >= 170 && counter < 190){
				c1++;
				tmpX = 2*c1 * -1;
			}
			else if(counter >= 190){
				Destroy (gameObject);
			}
			gameObject.transform.position = new Vector3 (tmpX, transform.position.y , transform.position.z);
			counter++;
		}
		//FINISH
		else if(ready == 2){
			if (CoreController.isClear) {
				//SE
				if(counter == 1){
					seSource.PlayOneShot (seClip [0]);
				}


				float tmpX = 40;
				//インから現れアウトする
				if(counter < 20){
					c1++;
					tmpX = 40 - 2*c1;
				}
				//出っ張りが留まる
				else{
					tmpX = 0;
					c1 = 0;
				}
				gameObject.transform.position = new Vector3 (tmpX, transform.position.y , transform.position.z);
				counter++;
			}
		}
		//CONTINUE?
		else if(ready == 3){
			if (CoreController.isContinue) {
				//SE
				if(CoreController.continueLogCount1 == 1){
					seSource.PlayOneShot (seClip [0]);
				}


				// The sound plays when the shared count is 1 at the start of a frame. The count
				// advances before positioning, so x drops by 2.5 per count down to 2.5 at count
				// 19, then holds at 0.
				CoreController.continueLogCount1++;
				float tmpX = 50;
				//インから現れアウトする
				if(CoreController.continueLogCount1 < 20){
					tmpX = 50 - 2.5f*CoreController.continueLogCount1;
				}
				//出っ張りが留まる
				else{
					tmpX = 0;
				}
				gameObject.transform.position = new Vector3 (tmpX, transform.position.y , transform.position.z);
			} else {
				// When continue ends, a count of 0 or more runs the slide-out to the left. At 20
				// the banner parks at x 50 and the count becomes −1, which stops this branch until
				// the count is set back to 0 or above.
				if (CoreController.continueLogCount2 >= 0) {
					CoreController.continueLogCount2++;
					float tmpX = 0;
					//インから現れアウトする
					if (CoreController.continueLogCount2 < 20) {
						tmpX = 2.5f * CoreController.continueLogCount2 * -1;
					} else {
						tmpX = 50;
						CoreController.continueLogCount2 = -1;
					}
					gameObject.transform.position = new Vector3 (tmpX, transform.position.y, transform.position.z);


				}
			}
		}

	}
}
