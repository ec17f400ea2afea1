/*
 * A MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class Simple : MonoBehaviour {
	void Start () {
	}
	
	void Update () {
	}
}
