/*
 * Handles the ball's bounces and losses. It calls CoreController.Death when the ball leaves the
 * field or touches BackWall. A bar hit picks an angle from where the ball struck. Other contacts
 * keep the direction, push it off near-axis angles and reapply the shared speed. OnCollisionExit
 * restores the bar direction if physics altered it. The static speed is shared by every ball,
 * reset to 10 in Start, and raised by blocks through speedUp.
 */
using UnityEngine;

public class BallController : MonoBehaviour {

	private Vector3 PlayerHitVelocity;
	private int boundCount;

	public static float speed = 10f;

	AudioSource seSource;
	public AudioClip[] seClip;

	// Use this for initialization
	void Start () {
		speed = 10f;

		seSource = GameObject.Find("SEAudioSource").GetComponent<AudioSource>();
		
	}
	
	// Update is called once per frame
	void Update () {

		if (CoreController.isDeath) {
			return;
		}

		// 画面外の座標にきたらデスする
		float x = gameObject.transform.position.x;
		float z = gameObject.transform.position.z;
		// The field is -15..15 in x and -2..31 in z; leaving it counts as a death.
		if(x > 15f || x < -15f || z > 31f || z < -2f ) {
			if (CoreController.isDeath) {
				return;
			}
			GameObject coreObj = GameObject.Find("Core");
			CoreController controller = coreObj.GetComponent<CoreController>();
			controller.Death();
		}
		
	}

	// バーかブロックにあたったとき
	void OnCollisionEnter(Collision collision) {

		if (CoreController.isDeath) {
			return;
		}

		// バー
		if (collision.gameObject.name == "Bar") {
			// バーに当たった時は反射角度を調整する
			float playerX = collision.gameObject.transform.position.x;
			float ballX = gameObject.transform.position.x;
			float distance = playerX - ballX;
			float barWidth = gameObject.transform.localScale.x + collision.gameObject.transform.localScale.x;
			float playerWidth = barWidth / 2;

			float distanceRate = Mathf.Min (Mathf.Abs (distance), playerWidth);
			// rotHit runs 0..80 degrees with the offset from the bar centre. With half-width 1 and
			// distance 0.5, rotHit is 40 and becomes 130, giving direction (cos130, 0, -sin130) ≈
			// (-0.64, 0, -0.77). A centred hit gives 90, straight toward -z.
			float rotHit = distanceRate * 80f / playerWidth;

			if(distance > 0f) {
				rotHit = rotHit + 90f;
			}
			else {
				rotHit = 90f - rotHit;
			}

			Vector3 hitV = Quaternion.Euler(new Vector3(0f, rotHit, 0f)) * new Vector3(1f, 0f, 0f);
			PlayerHitVelocity = hitV;
			// 加速係数
			float speed = BallController.speed;
			GetComponent<Rigidbody>().velocity = (hitV * speed);
			boundCount = 0;
			seSource.PlayOneShot(seClip[0]);
		}
		// ステージ座標の外周
		else if (collision.gameObject.name == "BackWall") {
			GameObject coreObj = GameObject.Find("Core");
			CoreController controller = coreObj.GetComponent<CoreController>();
			controller.Death();
		}
		// その他
		else {
			if(collision.gameObject.tag == "Wall") {
				seSource.PlayOneShot(seClip[1]);
			}

			// ブロックが内部で横並びになってる場合なんか跳ねるので方向修正を掛ける
			Rigidbody rigidBody = GetComponent<Rigidbody>();
			Vector3 normalizedVelocity = rigidBody.velocity.normalized;
			float aim = Mathf.Atan2(normalizedVelocity.z, normalizedVelocity.x) * 180 / Mathf.PI;
			aim %= 360;
			if(aim < 0) {
				// A negative aim is brought into 0..360, e.g. -1 becomes 359, so the bands below
				// see it.
				aim = 360 + aim;
			}
			bool rotFlag = false;
			// Headings within 2 degrees of an axis are pushed 2 degrees off it, e.g. 0.5 becomes
			// 2.5 and 89 becomes 87.
			if(aim < 2 || (aim >= 90 && aim < 92) || (aim >= 180 && aim < 182) || (aim >= 270 && aim < 272)) {
				aim += 2;
				rotFlag = true;
			}
			else if(aim > 88 && aim < 90 || (aim > 178 && aim < 180) || (aim > 268 && aim < 270) || (aim > 358 && aim <= 360)) {
				aim -= 2;
				rotFlag = true;
			}
			// boundCount counts non-bar contacts since the last bar hit; past 100 a random 0..2
			// degree turn is added.
			if(boundCount > 100) {
				aim = aim + Random.Range(0f, 2f);
				rotFlag = true;
				boundCount = 0;
			}
			if(rotFlag) {
				// Rotating by -aim turns (1,0,0) into (cos aim, 0, sin aim), the convention atan2
				// used above.
				Vector3 hitV = Quaternion.Euler(new Vector3(0f, -aim, 0f)) * new Vector3(1f, 0f, 0f);
				rigidBody.velocity = (hitV * speed);
			}
			else {
				rigidBody.velocity = (normalizedVelocity * speed);
			}
			boundCount++;
		}
	}

	/*
	 * 反射に癖がつくので一部修正
	 * ブロック、バー含め跳ねた後は強制的に補正する
	 * */
	void OnCollisionExit(Collision collision) {

		if (collision.gameObject.name == "Bar") {
			// バーにあたった場合はPlayerHitVelocityを補正する
			Rigidbody rigidBody = GetComponent<Rigidbody>();
			// 向かう方向が違うなら修正
			if(rigidBody.velocity.normalized != PlayerHitVelocity.normalized) {
				// Any difference in direction, even a tiny one, replaces the velocity with the
				// stored bar direction at the current speed.
				rigidBody.velocity = (PlayerHitVelocity.normalized * speed);
			}
		}

	}

	void OnTriggerEnter(Collider collider) {
	}

	public static void speedUp(float up){
		speed += up;
		// Caps the shared speed at 40, e.g. 39.98 + 0.05 gives 40.
		if (speed > 40f) {
			speed = 40f;
		}
	}
}
