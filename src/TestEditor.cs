/*
 * Minimal component with one string field under a separator heading.
 */
using LanroBex.EditorTools;
using UnityEngine;

public class TestEditor : MonoBehaviour
{
    [Separator("Général")]
    public string nom;
}
