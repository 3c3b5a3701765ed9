/*
 * Defines a MonoBehaviour whose Start and Update hooks contain no code.
 */
using UnityEngine;

public class DeathZone : MonoBehaviour {

	void Start () {
		
	}
	
	
	void Update () {
		
	}
}
