/*
 * Moves a pooled bullet in a straight line on the x-z plane. It returns itself to ObjectPool on
 * hitting the player or a wall, or after 1000 frames. Callers set color and direction with
 * SetColor and MoveNormal and then call Init, which reads both.
 */
using UnityEngine;

public class BulletController : MonoBehaviour {

	public const int RED = 4;
	public const int BLUE = 2;
	public const int ORANG = 3;
	public const int PARPLE = 1;

	public const int NIRDLE = 5;

	public const int VEC_PAPLE = 6;
	public const int VEC_ORANGE = 7;

	private int color = PARPLE;
	private bool first = true;

	int counter = 0;
	private Quaternion initQuaternion;
	private float d;
	private float s;

	// Use this for initialization
	void Start () {

	}

	public void Init() {
		// QuaternionとAnimatorの状態を初期化
		if(first) {
			// The rotation is captured on first use only, so reused bullets rotate from the same
			// base.
			initQuaternion = this.gameObject.transform.rotation;
			first = false;
		}
		Animator animator = gameObject.GetComponent<Animator> ();
		animator.SetInteger ("state", color);
		animator.Play(animator.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 0f);

		// Stays hidden until the second Update, when counter is 1.
		gameObject.GetComponent<Renderer> ().enabled = false;
		gameObject.transform.rotation = initQuaternion;
		gameObject.transform.Rotate (new Vector3 (0, 0, 180 + d));
		counter = 0;
	}

	// Update is called once per frame
	void Update () {

		if(counter == 1) {
			gameObject.GetComponent<Renderer> ().enabled = true;
		}

		// Moves s units per frame along angle d, regardless of frame time.
		float x = Mathf.Cos (3.14159265359f / 180 * d) * s;
		float z = Mathf.Sin (3.14159265359f / 180 * d) * s;
		Vector3 vec = gameObject.transform.position;
		gameObject.transform.position = new Vector3 (vec.x + x, vec.y, vec.z + z);

		counter++;
		if (counter > 1000) {
			ObjectPool.instance.Release (gameObject);
		}
	}

	void OnTriggerEnter(Collider collider) {
		// プレイヤーに当たったらデス
		if(collider.tag == "Player") {
			// An ongoing death or invincibility lets the bullet pass through.
			if(CoreController.isDeath || CoreController.isMuteki) {
				return;
			}
			GameObject coreObj = GameObject.Find("Core");
			CoreController controller = coreObj.GetComponent<CoreController>();
			controller.Death();
			ObjectPool.instance.Release(gameObject);
		}
		// 当たり判定回避用範囲外
		else if(collider.tag == "Wall") {
			ObjectPool.instance.Release(gameObject);
		}
	}

	public void SetColor(int color) {
		this.color = color;
	}

	/**
	 * 初速度を下に向ける
	 */
	public void MoveNormal(float d, float s){
		// 何故か反時計回りになってるので修正
		this.d = 360 - d + 180;
		// d is stored as 540 - d, which mirrors x: 90 moves toward +z, 0 toward -x.
		this.s = s;
	}

	public static Vector3 getInitPos(Vector3 pos, int bulletColor) {
		// 今はBulletColorによってyをまとめて変更する
		return getInitPos(pos.x, pos.y, pos.z, bulletColor);
	}

	/// <summary>
	/// Raises y by 0.55 and keeps x and z.
	/// </summary>
	public static Vector3 getInitPos(float x, float y, float z, int bulletColor) {
		// yは次の時に0にするためのバグ回避だよ
		return new Vector3(x, y + 0.55f, z);
	}
}
