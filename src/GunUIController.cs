using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The guns screen of the menu: one gun at a time with its name, its bullets, a turning preview
/// and a button per skin. An open skin is chosen for the next level; a locked one is bought for
/// coins.
/// </summary>
public class GunUIController : MonoBehaviour
{
    [System.Serializable]
    public class SkinSlot
    {
        public GameObject node;
        public GameObject lockedGO;
        public Text costText;
        public GameObject selectedGO;
        /// <summary>
        /// Marks a skin won in the star chest that the player has not looked at yet.
        /// </summary>
        public GameObject newGO;
    }

    [SerializeField]
    private StartCanvasController startCanvasController;
    [SerializeField]
    private Guns guns;
    [SerializeField]
    private Text gunNameText, gunBulletsText;
    [SerializeField]
    private SkinSlot[] skinSlots;

    [Header("Preview")]
    [SerializeField]
    private MeshFilter gunMF;
    [SerializeField]
    private Material gunPreviewMat;
    [SerializeField]
    private GunScrollScript gunScroll;

    private DataManager dm;
    private int curGunView;
    private int curSkinView;

    /// <summary>
    /// Shows gun index and marks its new skins as seen.
    /// </summary>
    public void SwitchGun(int index)
    {
        dm = DataManager.instance;
        curGunView = index;
        curSkinView = dm.curGun == index ? dm.curSkin : 0;

        GunSettings gun = guns.guns[index];
        gunNameText.text = gun.name.ToUpper();
        gunBulletsText.text = gun.bullets.ToString();

        List<string> notifs = new List<string>(dm.gunsSkinsNotifs);
        for (int i = 0; i < skinSlots.Length; i++)
        {
            skinSlots[i].node.SetActive(i < gun.skins.Length);
            skinSlots[i].newGO.SetActive(notifs.Contains(index + "-" + i));
        }
        UpdateSkins();
        gunScroll.TurnOff();

        // Notices are "gun-skin"; this gun's are seen now.
        notifs.RemoveAll(n => n.StartsWith(index + "-"));
        dm.gunsSkinsNotifs = notifs.ToArray();
        startCanvasController.UpdGunNotif();
    }

    /// <summary>
    /// Shows the gun on screen again, e.g. after the cloud progress changed the skins.
    /// </summary>
    public void UpdGuns()
    {
        SwitchGun(curGunView);
    }

    /// <summary>
    /// A skin button of the shown gun.
    /// </summary>
    public void SkinPressed(int skin)
    {
        dm = DataManager.instance;
        curSkinView = skin;
        string entry = SkinEntry(curGunView, skin);

        if (IsOpen(curGunView, skin))
        {
            dm.curGun = curGunView;
            dm.curSkin = skin;
        }
        else if (entry.StartsWith("coins"))
        {
            int price = SkinPrice(entry);
            if (dm.curCoins >= price)
            {
                dm.curCoins -= price;
                dm.SetGunSkin(curGunView, skin, 1);
                startCanvasController.SkinBought(price);
                dm.LogEventWithParams(LogKeys.GunBought, guns.guns[curGunView].name + "_" + skin);
            }
            else
            {
                startCanvasController.OpenCoins();
            }
        }
        UpdateSkins();
    }

    private void UpdateSkins()
    {
        GunSettings gun = guns.guns[curGunView];
        for (int i = 0; i < skinSlots.Length && i < gun.skins.Length; i++)
        {
            bool open = IsOpen(curGunView, i);
            string entry = SkinEntry(curGunView, i);
            skinSlots[i].lockedGO.SetActive(!open);
            skinSlots[i].costText.text = (!open && entry.StartsWith("coins")) ? SkinPrice(entry).ToString() : string.Empty;
            skinSlots[i].selectedGO.SetActive(open && dm.curGun == curGunView && dm.curSkin == i);
        }

        gunMF.mesh = gun.mesh;
        gunPreviewMat.mainTexture = gun.skins[curSkinView].skin;
        gunPreviewMat.SetTexture("_ToonMask", gun.materialMask);
    }

    /// <summary>
    /// A skin is open once bought or won; a "free" skin always is.
    /// </summary>
    private bool IsOpen(int gun, int skin)
    {
        return dm.GetGunSkin(gun, skin) == 1 || SkinEntry(gun, skin) == "free";
    }

    /// <summary>
    /// The skin's entry of "name_SKINS": "free", or "coins" and its price.
    /// </summary>
    private string SkinEntry(int gun, int skin)
    {
        string[] entries = RSettings.GetString(guns.guns[gun].name + "_SKINS").Split(',');
        return skin < entries.Length ? entries[skin] : string.Empty;
    }

    private int SkinPrice(string entry)
    {
        return int.Parse(entry.Substring("coins".Length));
    }
}
