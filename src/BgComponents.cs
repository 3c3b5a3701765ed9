/*
 * Hides every entry in components on Start, then shows one picked at random. The int form of
 * Random.Range excludes Length, so the index stays valid.
 */
using UnityEngine;

public class BgComponents : MonoBehaviour {

	public GameObject[] components;
	private int n;
	// Use this for initialization
	void Start () {
		for(int i=0;i<components.Length;i++)
		{
			components[i].SetActive(false);
		}
		EnableRandomComponent();
	}
	void EnableRandomComponent()
	{
		n=Random.Range(0,components.Length);
		components[n].SetActive(true);
	}

}
