/*
 * Moves the camera a fraction of the way toward the player each frame, keeping it ten units back.
 */
using UnityEngine;
using UnityEngine.UI;
public class CamFollow : MonoBehaviour
{

    public Transform player;
    private void Start()
    {
    }


    private void Update()
    {
        transform.position = Vector3.Lerp(transform.position, player.position + (Vector3.back * 10), Time.deltaTime * 3);
    }
}
