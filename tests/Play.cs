using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the scenes that example/ builds through the stand-in's frame step.
/// </summary>
public static class Play {

	public static void Run(int frames, params string[] keys) {
		Input.held = new HashSet<string>(keys);
		for(int i = 0; i < frames; i++) {
			Application.RunFrame();
		}
	}

	public static void Load(string scene) {
		Scenes.Register();
		AudioSource.played.Clear();
		Application.quitRequested = false;
		Application.LoadLevel(scene);
	}

	/// <summary>
	/// A new game at the stage, run through the ready sequence and the launch.
	/// </summary>
	public static void Stage(int stage, bool launch = true) {
		CoreController.selectStage = stage;
		CoreController.initGame();
		Load("TestProject");
		if(launch) {
			Run(171);
			Run(1, "Space");
		}
	}

	public static GameObject Ball { get { return GameObject.Find("Ball"); } }

	public static Vector3 Position(string name) {
		return GameObject.Find(name).transform.position;
	}

	public static T Field<T>(object target, string name) {
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	/// <summary>
	/// The blocks of the scene, found by name one at a time.
	/// </summary>
	public static List<GameObject> Blocks() {
		List<GameObject> blocks = new List<GameObject>();
		for(GameObject block; (block = GameObject.Find("Block(Clone)")) != null; block.name = "listed") {
			blocks.Add(block);
		}
		foreach(GameObject block in blocks) {
			block.name = "Block(Clone)";
		}
		return blocks;
	}

	/// <summary>
	/// The block at a column and row of the stage file.
	/// </summary>
	public static GameObject Block(int column, int row) {
		foreach(GameObject block in Blocks()) {
			Vector3 p = block.transform.position;
			if(Mathf.Abs(p.x - (BlockFactory.START_POS_X - BlockFactory.BLOCK_W * column)) < 0.01f
				&& Mathf.Abs(p.z - (BlockFactory.START_POS_Z + BlockFactory.BLOCK_H * row)) < 0.01f) {
				return block;
			}
		}
		return null;
	}

	/// <summary>
	/// Puts the free ball at (x, 0.5, z) with the velocity given.
	/// </summary>
	public static void Throw(float x, float z, Vector3 velocity) {
		Ball.transform.position = new Vector3(x, 0.5f, z);
		Ball.GetComponent<Rigidbody>().velocity = velocity;
	}

	/// <summary>
	/// Sends the ball straight up into a block from just below it, and lets it part.
	/// </summary>
	public static void Shoot(GameObject block) {
		Vector3 p = block.transform.position;
		Throw(p.x, p.z + 1.4f, new Vector3(0f, 0f, -10f));
		Run(5);
	}
}
