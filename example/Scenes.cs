/*
 * Builds each scene in code: Register maps the names Title, TestProject and Ending to builder
 * methods, which LoadLevel runs after clearing the old scene. Each builder empties texts, creates
 * GameObjects and wires their controllers to named clips and materials, Texts and fade objects.
 * Fade links an EMTransition's end to a method of the controller made just before it, so that
 * method runs once the fade has counted its frames. Place gives playfield objects their box
 * position, size and collider.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the three scenes in place of the engine's scene files, and registers them in the
/// stand-in's scene table. Art and sound are placeholders that carry only a name.
/// </summary>
public static class Scenes {

	/// <summary>
	/// The Texts of the scene built last, for the status line.
	/// </summary>
	public static List<Text> texts = new List<Text>();

	public static void Register() {
		Application.scenes["Title"] = Title;
		Application.scenes["TestProject"] = TestProject;
		Application.scenes["Ending"] = Ending;
	}

	static AudioClip[] Clips(params string[] names) {
		AudioClip[] clips = new AudioClip[names.Length];
		for(int i = 0; i < names.Length; i++) {
			clips[i] = new AudioClip();
			clips[i].name = names[i];
		}
		return clips;
	}

	static Material NewMaterial(string name) {
		Material material = new Material();
		material.name = name;
		return material;
	}

	static Text[] Texts(params string[] names) {
		Text[] made = new Text[names.Length];
		for(int i = 0; i < names.Length; i++) {
			// Each Text sits on its own GameObject named as given, so GameObject.Find(name)
			// reaches it; the array comes back in argument order.
			made[i] = new GameObject(names[i]).AddComponent<Text>();
		}
		// Appends rather than replaces, which is why each builder clears texts first; TestProject
		// adds ten.
		texts.AddRange(made);
		return made;
	}

	static EMTransition Fade(string name, bool playOnStart, System.Action done) {
		EMTransition transition = new GameObject(name).AddComponent<EMTransition>();
		transition.playOnStart = playOnStart;
		transition.onTransitionComplete = done;
		return transition;
	}

	/// <summary>
	/// Places go at (x, 0, z) with scale (sx, 1, sz) and gives it a box collider, and a renderer
	/// where it is seen.
	/// </summary>
	static GameObject Place(GameObject go, float x, float z, float sx, float sz, bool seen) {
		go.transform.position = new Vector3(x, 0f, z);
		go.transform.localScale = new Vector3(sx, 1f, sz);
		go.AddComponent<Collider>();
		if(seen) {
			go.AddComponent<Renderer>().material = NewMaterial(go.name);
		}
		return go;
	}

	static void Title() {
		texts.Clear();
		new GameObject("Main Camera").AddComponent<CameraController>();
		new GameObject("stage5_talk").AddComponent<AudioSource>().clip = Clips("title_voice")[0];
		new GameObject("SEAudioSource").AddComponent<AudioSource>();
		CanvasController canvas = new GameObject("Canvas").AddComponent<CanvasController>();
		canvas.texts = Texts("Menu", "MenuShadow");
		canvas.seClip = Clips("select", "decide");
		// OpeningFade plays by itself at Start; Transition has playOnStart false and waits in
		// canvas.transition until something calls Play.
		Fade("OpeningFade", true, canvas.OnTransitionCompleteFirst);
		canvas.transition = Fade("Transition", false, canvas.OnTransitionComplete);
	}

	static void TestProject() {
		texts.Clear();
		new GameObject("Main Camera").AddComponent<BgCameraController>();
		new GameObject("SEAudioSource").AddComponent<AudioSource>();
		new GameObject("SoundAudioSource").AddComponent<AudioSource>();

		GameObject core = Place(new GameObject("Core"), 0f, 27f, 0.6f, 0.6f, true);
		// Overrides the scale Place set so that y is 0.6 too; the collider box reads only x and z,
		// so it is 0.6 by 0.6.
		core.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		core.tag = "Player";
		// As a trigger, the Core makes each touch raise OnTriggerEnter instead of a collision, and
		// nothing bounces off it.
		core.GetComponent<Collider>().isTrigger = true;
		CoreController controller = core.AddComponent<CoreController>();
		controller.texts = Texts("Score", "ScoreShadow", "Lives", "LivesShadow", "Continues", "ContinuesShadow",
			"Stage", "StageShadow", "ContinueMenu", "ContinueMenuShadow");
		controller.audioClip = Clips("bgm_stage1-9", "bgm_stage10-19", "bgm_stage20-30");
		controller.seClip = Clips("death", "select", "decide", "respawn");
		controller.coreMaterial = new Material[] { NewMaterial("core"), NewMaterial("core_see_through") };
		// A prefab never joins the scene; its ParticleSystem is copied into each Instantiate copy
		// with a new birth frame, so each copy stays alive for 60 frames from when it is made.
		controller.effectPrefab = GameObject.Prefab("Effect");
		controller.effectPrefab.AddComponent<ParticleSystem>();
		controller.transition = Fade("Transition", false, controller.OnTransitionComplete);

		GameObject ball = Place(new GameObject("Ball"), 0f, 25.5f, 1f, 1f, true);
		// Transform.position is a field, so y can be set in place; Place left it at 0.
		ball.transform.position.y = 0.5f;
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<BallController>().seClip = Clips("bar", "wall");
		Place(new GameObject("Bar"), 0f, 27f, 3f, 1f, true).AddComponent<PlayerController>();

		// Bullet and Block are prefabs: they are never found, started or moved, and their scale,
		// collider, trigger flag and components are what their copies start with.
		GameObject bullet = Place(GameObject.Prefab("Bullet"), 0f, 0f, 0.5f, 0.5f, true);
		bullet.AddComponent<BulletController>();
		bullet.AddComponent<Animator>();
		bullet.AddComponent<Rigidbody>();
		bullet.GetComponent<Collider>().isTrigger = true;
		GameObject block = Place(GameObject.Prefab("Block"), 0f, 0f, 3.2f, 1.6f, true);
		BlockController blockController = block.AddComponent<BlockController>();
		blockController.seClip = Clips("red_burst", "needle_burst", "shot", "ring", "break", "hit");
		blockController.bulletPrefab = bullet;
		BlockFactory factory = new GameObject("BlockFactory").AddComponent<BlockFactory>();
		factory.prefab = new GameObject[] { block };
		factory.materials = new Material[10];
		for(int i = 0; i < 10; i++) {
			factory.materials[i] = NewMaterial("block" + i);
		}

		// Walls have colliders but no Rigidbody or renderer, so they never move and no pair of
		// walls is tested; they bound x at ±13.5 and z at -0.5 and 30.
		Place(new GameObject("LeftWall"), 13.5f, 14f, 1f, 32f, false).tag = "Wall";
		Place(new GameObject("RightWall"), -13.5f, 14f, 1f, 32f, false).tag = "Wall";
		Place(new GameObject("TopWall"), 0f, -0.5f, 28f, 1f, false).tag = "Wall";
		Place(new GameObject("BackWall"), 0f, 30f, 28f, 1f, false).tag = "Wall";

		string[] banners = { "READY", "GO!!", "FINISH", "CONTINUE?" };
		for(int i = 0; i < banners.Length; i++) {
			ReadyController banner = new GameObject(banners[i]).AddComponent<ReadyController>();
			banner.ready = i;
			banner.seClip = Clips("banner");
			// Banners start off the field, at x 40, or x 50 for CONTINUE?, and ready holds each
			// banner's index.
			banner.transform.position = new Vector3(i == 3 ? 50f : 40f, 0f, 14f);
		}
	}

	static void Ending() {
		texts.Clear();
		new GameObject("SEAudioSource").AddComponent<AudioSource>();
		EndingController ending = new GameObject("Ending").AddComponent<EndingController>();
		ending.seClip = Clips("decide");
		Fade("OpeningFade", true, ending.OnTransitionCompleteFirst);
		ending.transition = Fade("Transition", false, ending.OnTransitionComplete);
	}
}
