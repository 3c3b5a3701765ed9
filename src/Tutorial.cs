/*
 * Freezes the player whenever a player-layer collider enters this trigger.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D info)
    {
        if(info.gameObject.layer == Layers.player)
        {
            Player.instance.FreezePlayer();
        }
    }
}
