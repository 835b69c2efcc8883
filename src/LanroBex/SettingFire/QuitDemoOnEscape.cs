/*
 * Quits the application on the frame Escape is first pressed.
 */
using UnityEngine;

namespace LanroBex.SettingFire
{
    public class QuitDemoOnEscape : MonoBehaviour
    {
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Unity ignores this call while playing inside the editor.
                Application.Quit();
            }
        }
    }
}
