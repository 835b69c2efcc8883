/*
 * Every timeToSpawn seconds clones the prefab at a random point within randomRange of this object
 * and activates it; the same radius is drawn as a yellow wire sphere in the scene view.
 */
using LanroBex.EditorTools;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public Transform prefab;
    public float randomRange = 0.5f;
    public float timeToSpawn = 4f;
    private float timer;

    public void Update()
    {
        timer += Time.deltaTime;

        if (timer >= timeToSpawn)
        {
            // Resetting to zero drops any overshoot, so each interval runs slightly long instead
            // of catching up.
            timer = 0f;

            Transform clone = Instantiate(prefab , transform.position + Random.insideUnitSphere * randomRange , transform.rotation);
            // Lets the prefab be kept as an inactive template.
            clone.gameObject.SetActive(true);
        }
    }
    public void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, randomRange);
    }
}
