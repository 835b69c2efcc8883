/*
 * Shows sample fields decorated with attributes from the editor tools namespace: a 0 to 100 range
 * slider, an energy progress bar out of 100, a color preview and a toggle-bound logging method.
 */
using LanroBex.EditorTools;
using UnityEngine;

public class EditorExampleExtended : MonoBehaviour
{
    [Separator("Min Max Slider")]
    [MinMaxSlider(0f, 100f)]
    public Vector2 plageValeurs;

    [Toggle("Activer FX")]
    private void ActiverEffets(bool actif)
    {
        Debug.Log("Effets FX actifs : " + actif);
    }

    [Separator("Progression")]
    [ProgressBar("Énergie", 100f)]
    public float energie = 50f;

    [Separator("Prévisualisation")]
    [ColorPreview(30f)]
    public Color couleurObjet = Color.cyan;

    [Separator("Action dynamique")]
    public bool activerToggle = true;
}
