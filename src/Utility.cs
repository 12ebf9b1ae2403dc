/*
 * Holds only empty Start and Update methods and does not derive from MonoBehaviour.
 */
using UnityEngine;

public class Utility {
	void Start () {
	
	}
	
	void Update () {
	}
}
