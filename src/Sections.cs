/*
 * Holds level-generation settings as a ScriptableObject asset, created from the Game/Sections menu
 * and filled in through the Inspector; the serializable classes below are its nested data rows.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game/Sections")]
public class Sections : ScriptableObject
{
    [Header("Settings")]
    public SectionSettings[] sectionSettings;
    public GameObject[] walls;
    public FrontSettings fronts;
    [Space(10)]
    public float cameraOffsetZ;

    public int fallGameOver;

    public float wallScale;

    public int maxHeight;
    public int minHeight;

    public int wallOffsetZ;
    public int sectionOffsetZ;

    [Space(20)]
    [Header("Sections")]
    public SectionsSettings[] AllSections;
}

[System.Serializable]
public class SectionSettings
{
    public string name;

    public int from;
    public int to;
    public int bulletRow;

    public int levelHeight;

    public int[] sectionsArray;
    public int[] percentsArray;
}

[System.Serializable]
public class FrontSettings
{
    public int percent;
    public GameObject[] prefabs;
}

[System.Serializable]
public class SectionsSettings
{
    public string name;
    public TextAsset[] sectionsType;
}
