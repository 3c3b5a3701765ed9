/*
 * Hides every entry in components on Start, then activates exactly one, picked at random.
 */
using UnityEngine;

public class LandComponents : MonoBehaviour {

	public GameObject[] components;

	void Start()
	{
		foreach(GameObject cmp in components)
		{
			cmp.SetActive(false);
		}
		components[Random.Range(0, components.Length)].SetActive(true);
	}
}
