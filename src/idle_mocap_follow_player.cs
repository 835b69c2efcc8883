/*
 * Each frame puts this object at a fixed height and a fixed x offset from the player, copying the
 * player's z.
 */
using UnityEngine;

public class idle_mocap_follow_player : MonoBehaviour
{
    public GameObject Player;
    public float cameraHeight = 10.0f;
    public float cameraDistance = 5.0f;


    void Update()
    {
        Vector3 targetLocation = Player.transform.position;

        Debug.Log(targetLocation.x);

        targetLocation.y = cameraHeight;
        targetLocation.x = cameraDistance + targetLocation.x;

        transform.position = targetLocation;
    }
}
