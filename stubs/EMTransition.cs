// Replacement for the EMTransition screen-transition component, an outside asset that can't be
// had here: Play() runs a fade of a set number of frames, then calls what the scene wired to it.
using UnityEngine;

public class EMTransition : MonoBehaviour {

	/// <summary>
	/// Length of the fade in frames.
	/// </summary>
	public int frames = 30;
	/// <summary>
	/// Plays as the scene starts: the opening fade.
	/// </summary>
	public bool playOnStart;
	/// <summary>
	/// What the scene wired to the end of the fade.
	/// </summary>
	public System.Action onTransitionComplete;

	bool playing;
	int counter;

	void Start () {
		if(playOnStart) {
			Play();
		}
	}

	void Update () {
		if(playing) {
			counter++;
			if(counter >= frames) {
				playing = false;
				onTransitionComplete();
			}
		}
	}

	/// <summary>
	/// Starts the fade unless one is running.
	/// </summary>
	public void Play () {
		if(!playing) {
			playing = true;
			counter = 0;
		}
	}
}
