/*
 * Moves the player each frame from axis input inside a fixed rectangle, keeps the Core object on
 * the player, and lets the player trigger Core's Death. While the ball is held it follows the
 * player at a fixed offset until a fire button launches it. Init records the starting positions
 * again for that offset.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {

	public GameObject bulletPrefab;

	GameObject ballObject;
	GameObject coreObject;
	bool hasBall = true;
	Vector3 initBallPos;
	Vector3 initPlayerPos;

	float u, v;


	public void Init() {
		hasBall = true;
		initBallPos = ballObject.transform.position;
		initPlayerPos = gameObject.transform.position;
	}

	// Use this for initialization
	void Start () {
		ballObject = GameObject.Find("Ball");
		coreObject = GameObject.Find("Core");
		hasBall = true;
		initBallPos = ballObject.transform.position;
		initPlayerPos = gameObject.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		
		Material mat = this.gameObject.GetComponent<Renderer>().material;
		mat.SetTextureOffset("_MainTex", new Vector2(u, v));
		u += 0.01f;
		v += 0.03f;
		
		if(!(CoreController.isTouzyou || CoreController.isReady || CoreController.isClear)) {
			
			bool fireButton2Pressed = Input.GetKey(KeyCode.Z) || Input.GetButton("Fire2");
			float x = Input.GetAxisRaw("Horizontal");
			float y = Input.GetAxisRaw("Vertical");
			
			Vector3 playerPos = gameObject.transform.position;
			float playerPosZ = playerPos.z;
			float playerPosX = playerPos.x;
			
			float playerSpeed =	fireButton2Pressed ? (0.1f): (0.3f);
			// Dividing by the square root of two keeps diagonal speed equal to straight speed: 0.3
			// becomes about 0.212 on each axis.
			float playerSpeedDiagonal = playerSpeed / 1.41421356f;
			bool pressedDiagonal = x != 0 && y != 0;

			// Axes are inverted against world coordinates: left input raises X and up input lowers
			// Z.
			if(x < 0) {
				playerPosX += pressedDiagonal ? playerSpeedDiagonal : playerSpeed;
			}
			if(x > 0) {
				playerPosX -= pressedDiagonal ? playerSpeedDiagonal : playerSpeed;
			}
			if(y > 0) {
				playerPosZ -= pressedDiagonal ? playerSpeedDiagonal : playerSpeed;
			}
			if(y < 0) {
				playerPosZ += pressedDiagonal ? playerSpeedDiagonal : playerSpeed;
			}
			
			// Keeps the player within Z 20 to 27.2 and X -10.64 to 10.64.
			if(playerPosZ < 20) {
				playerPosZ = 20;
			}
			if(playerPosZ > 27.2) {
				playerPosZ = 27.2f;
			}
			
			if(playerPosX > 10.64f) {
				playerPosX = 10.64f;
			}
			if(playerPosX < -10.64f) {
				playerPosX = -10.64f;
			}
			
			gameObject.transform.position = new Vector3(playerPosX, playerPos.y, playerPosZ);
			coreObject.transform.position = gameObject.transform.position;
			
			if(Input.GetKey(KeyCode.Escape) || Input.GetButton("Fire3")) {

				if(!CoreController.isDeath && !CoreController.isMuteki) {
					GameObject go = GameObject.Find("Core");
					CoreController coreController = go.GetComponent<CoreController>();
					coreController.Death();
				}
			}
		}

		
		if(hasBall) {
			bool ballLunch = Input.GetKey(KeyCode.Space) || Input.GetButton("Fire1");
			
			if(ballLunch) {
				if(!CoreController.isTouzyou) {
					Rigidbody ballRigidbody = ballObject.GetComponent<Rigidbody>();
					// Rotating the X axis by 300 degrees about Y gives about (0.5, 0, 0.866). The
					// velocity of 1 plus the velocity change of 10 launches the ball at about 11
					// along it.
					Vector3 forward = Quaternion.Euler(0, 300, 0) * new Vector3(1, 0, 0);
					ballRigidbody.velocity = forward * 1.0f;
					ballRigidbody.angularVelocity = forward * 1.0f;
					ballRigidbody.AddForce(forward * 10.0f, ForceMode.VelocityChange);
					hasBall = false;
				}
			} else {
				// The ball keeps its starting offset from the player: its position is initBallPos
				// plus how far the player has moved from initPlayerPos.
				Vector3 subPos = gameObject.transform.position - initPlayerPos;
				ballObject.transform.position = subPos + initBallPos;
			}
		}
	}

}
