/*
 * Runs one block: its shot pattern and its reaction to ball hits. bulletState, set through
 * SetBullet, picks one of five patterns in Update. nextRappid is a frame countdown decremented
 * every frame; at zero or below a pattern fires, with rappidCount and rappidCounter pacing bursts.
 * On a contact the block either loses one life or, at life 1, scores, raises the shared ball
 * speed, destroys itself and lowers the stage count, calling clear when the count reaches zero.
 * Scoring and clearing go through the CoreController on the object named Core.
 */
using UnityEngine;

public class BlockController : MonoBehaviour {

	/// <summary>
	/// setBlockLife sets both; maxLife stays fixed and only chooses a plain block's score on its
	/// breaking hit.
	/// </summary>
	int life = 1;
	int maxLife = 1;
	public GameObject bulletPrefab;
	int bulletState = 0;
	int counter = 0;

	/// <summary>
	/// Frames until the next shot or burst; it keeps falling below zero, and the blue pattern never
	/// resets it, so blue fires continuously once started.
	/// </summary>
	int nextRappid = 0;

	int rappidCount = 0;
	float rappidRot = 0;
	/// <summary>
	/// A shot sets rappidCounter to 2 and it is decremented in the same frame, so shots within a
	/// burst land every third frame.
	/// </summary>
	int rappidCounter = -1;
	float rappidRot2 = 355;

	AudioSource seSource;
	public AudioClip[] seClip;

	// Use this for initialization
	void Start () {
		// Start runs before the first Update, after the factory's SetBullet call, so the delay
		// already reflects bulletState: 600, 700 or 800 frames for states 2, 4 and 5, otherwise
		// 480..719.
		int nextInt = 300;
		counter = 0;
		if(bulletState == 2) {
			nextRappid = nextInt + 300;
		}
		else if(bulletState == 4) {
			nextRappid = nextInt + 400;
		}
		else if(bulletState == 5) {
			nextRappid = nextInt + 500;
		}
		else {
			nextRappid = nextInt + UnityEngine.Random.Range (180, 420);
		}

		seSource = GameObject.Find("SEAudioSource").GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {

		// PURPLE
		if(bulletState == 1) {
			if(nextRappid <= 0) {
				GameObject bulletObject = ObjectPool.instance.GetGameObject(bulletPrefab, BulletController.getInitPos(gameObject.transform.position, 7));
				BulletController bulletController = bulletObject.GetComponent<BulletController>();
				bulletController.SetColor(7);
				// Passing 90 to MoveNormal sends the bullet toward +z, the side where the Core
				// starts.
				bulletController.MoveNormal(90f, 0.08f);
				bulletController.Init ();
				seSource.PlayOneShot(seClip[2]);
				nextRappid = UnityEngine.Random.Range(300, 450);
			}
		}
		// BLUE
		else if(bulletState == 2) {
			if(nextRappid <= 0) {
				if(rappidCounter < 0){
					if(rappidCount == 0) {
						seSource.PlayOneShot(seClip[3]);
					}
					else if(rappidCount == 8) {
						seSource.PlayOneShot(seClip[3]);
					}
					if(rappidCount < 8) {
						// Each volley is a ring of 8 bullets 45 degrees apart. The first 8 volleys
						// turn their ring 3 degrees forward each time; the next 8 turn a second
						// ring 3 degrees backward.
						for(var i=0; i<8; i++) {
							GameObject bulletObject = ObjectPool.instance.GetGameObject(bulletPrefab, BulletController.getInitPos(gameObject.transform.position, 4));
							BulletController bulletController = bulletObject.GetComponent<BulletController>();
							bulletController.SetColor(4);
							bulletController.MoveNormal(rappidRot + 45 * i, 0.1f);
							bulletController.Init ();
						}
						rappidRot = rappidRot + 3;
					}
					else {
						for(var i=0; i<8; i++) {
							GameObject bulletObject = ObjectPool.instance.GetGameObject(bulletPrefab, BulletController.getInitPos(gameObject.transform.position, 2));
							BulletController bulletController = bulletObject.GetComponent<BulletController>();
							bulletController.SetColor(2);
							bulletController.MoveNormal(rappidRot2 + 45 * i, 0.1f);
							bulletController.Init ();
						}
						rappidRot2 = rappidRot2 - 3;
					}

					rappidCount ++;
					if(rappidCount == 8) {
						// After volley 8 or 16 the gap is 30 instead of 2, so the next volley
						// comes 31 frames later; at 16 the cycle restarts.
						rappidCounter = 30;
						rappidRot = rappidRot - 3.2f;
					}
					else if(rappidCount == 16) {
						rappidCounter = 30;
						rappidCount = 0;
						rappidRot = rappidRot + 3.2f;
					}
					else {
						rappidCounter = 2;
					}
				}
				rappidCounter--;
			}
		}
		// ORANGE
		else if(bulletState == 3) {
			if(nextRappid <= 0) {
				GameObject bulletObject = ObjectPool.instance.GetGameObject(bulletPrefab, BulletController.getInitPos(gameObject.transform.position, 6));
				BulletController bulletController = bulletObject.GetComponent<BulletController>();
				bulletController.SetColor(6);
				GameObject coreObject = GameObject.Find("Core");
				float aim = 90;
				if(coreObject != null) {
					// 540 minus the angle, mod 360, cancels the 540-minus step inside MoveNormal,
					// so the bullet heads at the Core. With the Core straight toward -z, GetAim
					// gives -90, aim becomes 270, and MoveNormal stores 270, so motion is (0, -1).
					// Without a Core it stays 90.
					aim = GetAim(new Vector2(gameObject.transform.position.x, gameObject.transform.position.z), 
					             new Vector2(coreObject.transform.position.x, coreObject.transform.position.z));
					aim = 360 - aim + 180;
					aim = aim % 360;
				}
				bulletController.MoveNormal(aim, 0.1f);
				bulletController.Init ();
				seSource.PlayOneShot(seClip[2]);
				nextRappid = UnityEngine.Random.Range (300, 450);
			}
		}
		// RED
		else if(bulletState == 4) {
			if(nextRappid <= 0) {
				// The aim is taken once, on the burst's first frame, so all 6 shots follow one
				// line.
				if(rappidCount == 0) {
					GameObject coreObject = GameObject.Find("Core");
					rappidRot = 90f;
					if(coreObject != null) {
						rappidRot = GetAim(new Vector2(gameObject.transform.position.x, gameObject.transform.position.z), 
					             new Vector2(coreObject.transform.position.x, coreObject.transform.position.z));
						rappidRot = 360 - rappidRot + 180;
						rappidRot = rappidRot % 360;
					}
					seSource.PlayOneShot(seClip[0]);
				}

				if(rappidCounter < 0) {
					GameObject bulletObject = ObjectPool.instance.GetGameObject(bulletPrefab, BulletController.getInitPos(gameObject.transform.position, 5));
					BulletController bulletController = bulletObject.GetComponent<BulletController>();
					bulletController.SetColor(5);
					bulletController.MoveNormal(rappidRot, 0.3f);
					bulletController.Init ();
					rappidCounter = 2;
					rappidCount++;
				}
				rappidCounter--;
				// After 6 shots the burst state resets and the next burst waits 400 frames.
				if(rappidCount >= 6) {
					rappidCounter = -1;
					rappidCount = 0;
					nextRappid = 400;
				}
			}
		}

		// NIRDLE
		else if(bulletState == 5) {
			if(nextRappid <= 0) {
				if(rappidCount == 0) {
					GameObject coreObject = GameObject.Find("Core");
					rappidRot = 90f;
					if(coreObject != null) {
						rappidRot = GetAim(new Vector2(gameObject.transform.position.x, gameObject.transform.position.z), 
					             new Vector2(coreObject.transform.position.x, coreObject.transform.position.z));
						rappidRot = 360 - rappidRot + 180;
						rappidRot = rappidRot % 360;
					}
					seSource.PlayOneShot(seClip[1]);
				}

				if(rappidCounter < 0) {
					for(var j=0; j<3; j++) {
						float x = 20;
						GameObject bulletObject = ObjectPool.instance.GetGameObject(bulletPrefab, BulletController.getInitPos(gameObject.transform.position, 3));
						BulletController bulletController = bulletObject.GetComponent<BulletController>();
						bulletController.SetColor(3);
						// Three bullets: at the aim and 20 degrees either side of it.
						bulletController.MoveNormal(rappidRot - x + x * j, 0.35f);
						bulletController.Init ();
					}

					rappidCounter = 2;
					rappidCount++;
				}
				rappidCounter--;
				if(rappidCount >= 6) {
					rappidCounter = -1;
					rappidCount = 0;
					nextRappid = 380;
				}
			}
		}
		nextRappid--;
		counter ++;
	}

	void OnCollisionEnter(Collision collision){

		// 壊れる前に死んだ場合は跳ねるだけ
		if (CoreController.isDeath) {
			return;
		}
		GameObject coreObj = GameObject.Find("Core");
		CoreController controller = coreObj.GetComponent<CoreController>();
		// Life 1 is the breaking hit. A block without a pattern scores 500 base if it was given 3
		// life, else 100; CoreController.Score then scales every value.
		if(life == 1) {
			if(bulletState == 1) {
				controller.Score(150);
			}
			else if(bulletState == 2) {
				controller.Score(5000);
			}
			else if(bulletState == 3) {
				controller.Score(300);
			}
			else if(bulletState == 4) {
				controller.Score(500);
			}
			else if(bulletState == 5) {
				controller.Score(1000);
			}
			else if(maxLife == 3) {
				controller.Score(500);
			}
			else {
				controller.Score(100);
			}

			BallController.speedUp(0.05f);
			Destroy(gameObject);
			CoreController.stageBlockCount--;
			seSource.PlayOneShot(seClip[4]);
			// The last counted block adds stage × 10000 as a base value, which Score multiplies by
			// stage again.
			if(CoreController.stageBlockCount <= 0) {
				controller.Score(CoreController.stage * 10000);
				coreObj.GetComponent<CoreController>().clear();
			}
		}
		else {
			// Blocks with more life lose one per hit, so life 3 breaks on the third hit. A life of
			// 0 or below, as the factory's -1, never breaks; each hit adds 0.2 speed and 10 base
			// points.
			if(life > 0) {
				BallController.speedUp(0.1f);
				life --;
				controller.Score(50);
			}
			else {
				BallController.speedUp(0.2f);
				controller.Score(10);
			}
			seSource.PlayOneShot(seClip[5]);
		}

	}

	public void setBlockLife(int life) {
		this.life = life;
		maxLife = life;
	}

	public void SetBullet(int bulletState) {
		this.bulletState = bulletState;
	}

	/// <summary>
	/// Angle from p1 to p2 in degrees, -180..180; callers pass z as y.
	/// </summary>
	public float GetAim(Vector2 p1, Vector2 p2){
		float dx = p2.x - p1.x;
		float dy = p2.y - p1.y;
		float rad = Mathf.Atan2(dy, dx);
		return rad * Mathf.Rad2Deg;
    }

}
