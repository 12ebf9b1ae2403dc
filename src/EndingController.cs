/*
 * Runs the ending sequence. After OnTransitionCompleteFirst sets firstEffectEnd, any confirm
 * button starts the second transition and plays a sound. OnTransitionComplete then resets game
 * state through CoreController.initGame and loads the Title scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndingController : MonoBehaviour {

	public EMTransition transition;
	bool firstEffectEnd = false;
	bool secondEffectStart = false;
	public AudioClip[] seClip;
	AudioSource seSource;

	// Use this for initialization
	void Start () {
		seSource = GameObject.Find("SEAudioSource").GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		// secondEffectStart latches, so holding a button starts the transition and sound only
		// once.
		if(firstEffectEnd && !secondEffectStart) {
			if(Input.GetKey(KeyCode.Space) || Input.GetButton("Fire1")
			   || Input.GetKey(KeyCode.Z) || Input.GetButton("Fire2")) {
				secondEffectStart = true;
				transition.Play();
				seSource.PlayOneShot(seClip[0]);
			}
		}
	}

	public void OnTransitionComplete() {
		CoreController.initGame();
		Application.LoadLevel("Title");
	}

	public void OnTransitionCompleteFirst() {
		firstEffectEnd = true;
	}
}
