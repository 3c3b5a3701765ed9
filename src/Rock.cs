/*
 * When a platform-layer collider enters, this moves that platform's parent to the next transform
 * in positions, cycling back to the start.
 */
using UnityEngine;

public class Rock : MonoBehaviour
{
    public Transform[] positions;

    int index;

    void Start()
    {
        index = 0;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.layer == Layers.platform)
        {
            Platform platform = coll.gameObject.GetComponent<Platform>();

            // With three positions, successive hits use indices 0, 1, 2, 0 and so on.
            if (platform != null)
                platform.platformParent.transform.position = positions[(index++) % positions.Length].position;
            else
                Debug.Log("NULLLLLL");
        }
    }
}
