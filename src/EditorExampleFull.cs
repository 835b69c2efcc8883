/*
 * Sample component that exercises inspector attributes: separators, a dropdown, fields shown only
 * when a named bool is set, a foldout group, two tabs in one tab group, an icon, an info box and a
 * button-bound logging method.
 */
using LanroBex.EditorTools;
using UnityEngine;

public class EditorExampleFull : MonoBehaviour
{
    [Separator("Général")]
    public string nom;
    [Dropdown("")]
    public string selectedPresetName;

    /// <summary>
    /// The string has to match a bool field name exactly, here afficherOptionsAvancees, declared
    /// further down.
    /// </summary>
    [ShowIf("afficherOptionsAvancees")]
    public int niveauDetail;

    [FoldoutGroup("Effets Visuels")]
    public bool activerFX;

    [FoldoutGroup("Effets Visuels")]
    [ShowIf("activerFX")]
    public float intensiteFX;

    [FoldoutGroup("Effets Visuels")]
    [ShowIf("activerFX")]
    [SpriteIcon("Logo", 20)]
    public Color couleurFX;

    [TabGroup("Réglages", "Audio")]
    public float volumeMusique;
    [TabGroup("Réglages", "Audio")]
    public float volumeEffets;

    [TabGroup("Réglages", "Gameplay")]
    public float vitesseJeu;
    [TabGroup("Réglages", "Gameplay")]
    public bool modeHardcore;

    [ButtonAttribute("Afficher un message")]
    private void DireBonjour()
    {
        Debug.Log("Salut Alex !");
    }

    [InfoBox("Ce champ contrôle si les options avancées s'affichent.")]
    public bool afficherOptionsAvancees = true;

    public bool autoGenerateMaterial = true;

    [Separator("Actions")]
    public bool dummy = true;
}
