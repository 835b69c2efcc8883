using LanroBex.EditorTools;
using TMPro;
using UnityEngine;

public class CameraLook : MonoBehaviour
{
    Transform target;
    void Start()
    {
        // Throws if no object is tagged Player, since FindWithTag returns null.
        target = GameObject.FindWithTag("Player").transform;
    }

    void Update()
    {
        Vector3 relativePos = target.position - transform.position; // obtenir la position cible relative à la positionde la caméra

        // Keeping only the height gap makes the aim point the player's x and z at the camera's
        // own height, so it turns without pitching.
        relativePos.x = relativePos.z = 0f;

        transform.LookAt(target.position - relativePos); // orienter la caméra vers la position spécifiée tout en gardant l'alignement
    }
}
