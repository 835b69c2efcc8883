/*
 * Lets the mouse wheel change the game's time scale in 0.1 steps between about 0.1 and 1, shows
 * the rounded value in a text component on the same object, and restores normal speed on quit.
 */
using System.Linq.Expressions;
using TMPro;
using UnityEngine;

public class AdjustTimeScale : MonoBehaviour
{
    private TextMeshProUGUI textMesh;
    private void Start()
    {
        textMesh = GetComponent<TextMeshProUGUI>();
    }

    private void Update()
    {
        if (Input.GetAxis("Mouse ScrollWheel") > 0) // forward
        {
            if (Time.timeScale < 1f)
            {
                Time.timeScale += 0.1f;
            }
            // Scales the physics step with the time scale so physics still runs about every 0.02 s
            // of real time; at scale 0.5 the step becomes 0.01.
            Time.fixedDeltaTime = 0.02f * Time.timeScale;
            if (textMesh != null)
            {
                textMesh.text = "Time Scale : " + System.Math.Round(Time.timeScale, 2).ToString();
            }
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0) // back
        {
            // Only steps down from about 0.2 or more (0.15 allows for float drift), so the floor is
            // about 0.1 and never zero.
            if (Time.timeScale >= 0.15f)
            {
                Time.timeScale -= 0.1f;
            }
            Time.fixedDeltaTime = 0.02f * Time.timeScale;
            if (textMesh != null)
            {
                textMesh.text = "Time Scale : " + System.Math.Round(Time.timeScale, 2).ToString();
            }
        }
    }

    void OnApplicationQuit()
    {
        // Puts back normal speed and the 0.02 s physics step on quit.
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
    }
}
