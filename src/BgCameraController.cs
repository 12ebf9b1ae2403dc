using UnityEngine;

public class BgCameraController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Degrees per frame around world Y, so spin speed follows frame rate.
	/// </summary>
	float rot = 0.03f;

	// Update is called once per frame
	void Update () {
		this.gameObject.transform.Rotate (0f, rot, 0f, Space.World);
	}
}
