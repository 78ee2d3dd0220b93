using UnityEngine;

/// <summary>
/// Asset holding every gun the game ships: its prefab, its flight tuning and its skins. The order
/// of guns is the gun index everywhere (DataManager curGun, gun skins, "name_GUN" settings).
/// </summary>
[CreateAssetMenu(menuName = "Game/Guns")]
public class Guns : ScriptableObject
{
    /// <summary>
    /// One value per gun, offset by one from the gun index: GameController maps curGun + 1 to it.
    /// </summary>
    public enum GunType
    {
        Undefined,
        g1,
        g2,
        g3,
        g4,
        g5,
        g6
    }

    public GunSettings[] guns;
}

[System.Serializable]
public class GunSettings
{
    /// <summary>
    /// Also the settings key: "name_GUN" and "name_SKINS".
    /// </summary>
    public string name;
    public Gun gun;

    [Header("Flight")]
    public int bullets;
    public float shootForce;
    /// <summary>
    /// x divides the sideways recoil, y is the part of the downward recoil that is taken away.
    /// </summary>
    public Vector2 shotVector = Vector2.one;
    /// <summary>
    /// Seconds between two shots while the finger is held.
    /// </summary>
    public float shootSpeed;
    public ImpactFeedback taptic;

    [Header("Look")]
    public Material gunMat;
    public GunSkin[] skins;
    public Texture shadow;
    public int globalIndex;
    public Mesh mesh;
    public Texture materialMask;
}

[System.Serializable]
public class GunSkin
{
    public int index;
    public Texture skin;
}
