/*
 * Per-critter presentation settings: a rarity, scene colours, background sprites, objects shown
 * only during play, and materials whose colour can be tinted and reset to a default.
 */
using UnityEngine;

public class CritterAttributes : MonoBehaviour
{
    public enum Rarity { common, uncommon, rare, legendary}

    public Rarity rarity;

    public GameObject[] enableDuringGameplay;

    public Color directionalLightColour;
    public Color ambientColour;
    public Color cloudTintColour;

    public Sprite[] backgroundSprites;

    public Material[] tintMaterials;

    public Color defaultTint = Color.white;

    public void Tint(Color newColor)
    {
        for (int i = 0; i < tintMaterials.Length; i++)
        {
            // Writing to these Material objects changes every renderer that uses them.
            tintMaterials[i].color = newColor;
        }
    }

    public void DefaultTint()
    {
        Tint(defaultTint);
    }

    public void EnableDuringGameplay(bool enable)
    {
        for (int i = 0; i < enableDuringGameplay.Length; i++)
        {
            enableDuringGameplay[i].SetActive(enable);
        }
    }
}
