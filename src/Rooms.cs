/*
 * Editor asset that recolors scene materials, fog and camera background from parallel color arrays
 * holding one entry per preset. Inspector buttons apply presets 0 to 4, which are remembered, and
 * the tutorial, finish and zero-patrons presets 5 to 7, which are not. ColorReturnPreset then goes
 * back to the last of presets 0 to 4 after a special one.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game/Rooms")]
public class Rooms : ScriptableObject 
{
    /// <summary>
    /// Defaults to 0, so ColorReturnPreset before any ordinary preset applies preset 0.
    /// </summary>
    private int prevSetupIndex;
    [Header("Settings")]
    public Color[] mainColor,  toonColor, shadowColor, fogColor, globalFogColor, globalCameraColor;
    [SerializeField] private Material[] materialsWithShadow, materialsWithoutShadow;
    public int sceneSetups=5;

    [EasyButtons.Button(EasyButtons.ButtonMode.AlwaysEnabled)]
    public void ColorPreset1()
    {
        ApplyColorPreset(0);
        prevSetupIndex = 0;
    }
    [EasyButtons.Button(EasyButtons.ButtonMode.AlwaysEnabled)]
    public void ColorPreset2()
    {
        ApplyColorPreset(1);
        prevSetupIndex = 1;
    }
    [EasyButtons.Button(EasyButtons.ButtonMode.AlwaysEnabled)]
    public void ColorPreset3()
    {
        ApplyColorPreset(2);
        prevSetupIndex = 2;
    }
    [EasyButtons.Button(EasyButtons.ButtonMode.AlwaysEnabled)]
    public void ColorPreset4()
    {
        ApplyColorPreset(3);
        prevSetupIndex = 3;
    }
    [EasyButtons.Button(EasyButtons.ButtonMode.AlwaysEnabled)]
    public void ColorPreset5()
    {
        ApplyColorPreset(4);
        prevSetupIndex = 4;
    }
    [EasyButtons.Button(EasyButtons.ButtonMode.AlwaysEnabled)]
    public void ColorTutorPreset()
    {
        ApplyColorPreset(5);
    }
    [EasyButtons.Button(EasyButtons.ButtonMode.AlwaysEnabled)]
    public void ColorFinishPreset()
    {
        ApplyColorPreset(6);
    }
    [EasyButtons.Button(EasyButtons.ButtonMode.AlwaysEnabled)]
    public void ColorZeroPatronsPreset()
    {
        ApplyColorPreset(7);
    }
    public void ColorReturnPreset()
    {
        ApplyColorPreset(prevSetupIndex);
    }

    /// <summary>
    /// Index must be valid in all six color arrays, or this throws partway through recoloring.
    /// </summary>
    private void ApplyColorPreset(int index)
    {
        // SetColor changes the material objects themselves, so every renderer sharing one of them
        // changes too.
        for (int i = 0; i < materialsWithShadow.Length; i++)
        {
            materialsWithShadow[i].SetColor("_Color", mainColor[index]);
            materialsWithShadow[i].SetColor("_ToonColor", toonColor[index]);
            materialsWithShadow[i].SetColor("_ShadowColor", shadowColor[index]);
            materialsWithShadow[i].SetColor("_ColorFog", fogColor[index]);
        }
        for (int i = 0; i < materialsWithoutShadow.Length; i++)
        {
            materialsWithoutShadow[i].SetColor("_Color", mainColor[index]);
            materialsWithoutShadow[i].SetColor("_ToonColor", toonColor[index]);
            // Materials without shadow always get white here instead of the preset's shadow color.
            materialsWithoutShadow[i].SetColor("_ShadowColor", Color.white);
            materialsWithoutShadow[i].SetColor("_ColorFog", fogColor[index]);
        }
        RenderSettings.fogColor = globalFogColor[index];
        // Camera.main needs a camera tagged MainCamera in the scene.
        Camera.main.backgroundColor = globalCameraColor[index];
    }
}
