/*
 * Spins the object slowly around the world Y axis with the frame rate capped at 60. On the 40th
 * frame it starts the stage5_talk audio once.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
	private int counter = 0;
	private float rot = 0.03f;
	// Use this for initialization
	void Start () {
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 60;
	}
	// Update is called once per frame
	void Update () {
		this.gameObject.transform.Rotate (0, rot, 0, Space.World);
		counter++;
		if(counter == 40){
			GameObject tmpTalkObj = GameObject.Find ("stage5_talk");
			AudioSource tmpTalkSource = tmpTalkObj.GetComponent<AudioSource> ();
			tmpTalkSource.Play ();
		}

	}
}
