/*
 * Keeps this object at the target's position, copying it every frame.
 */
using UnityEngine;

public class LookAtTargetUI : MonoBehaviour {

	public Transform target;

	void Start () {
		transform.position = target.position;
	}

	void Update () {
		transform.position = target.position;
	}
}
