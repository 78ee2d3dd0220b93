using System.Collections.Generic;

/// <summary>
/// Game settings by key. The values ship with the code; there is no remote source.
///
/// Guns, in the order of the Guns asset (guns.guns[i].name):
///   gun1  4 skins   gun2  4 skins   gun3  4 skins
///   gun4  4 skins   gun5  4 skins   gun6  4 skins
/// "name_GUN" is "force,bullets,speed" (force and bullets whole numbers, speed in seconds between
/// shots); "name_SKINS" has one entry per skin: "free", "coins" and the price, or "locked" (not
/// sold, not in the star chest).
/// </summary>
public static class RSettings
{
    public const int GunsCount = 6;

    private static readonly Dictionary<string, string> values = new Dictionary<string, string>
    {
        { "ReviveCost", "50" },
        { "PlaysToGold", "3" },
        { "NotifLevel1", "5" },
        { "NotifLevel2", "15" },
        // One amount per coin shop button; InAppManager sells them as the four coin packs.
        { "CoinsShopAmmount", "500,1200,3000,7000" },
        // The star chest gives these in turn: 2 is a gun skin, anything else coins.
        { "StarChestRaw", "1,2,1,2,2" },
        { "StarGiftAmmount", "100,150,200,250" },
        { "FreeGiftAmmount", "50,75,100,150" },

        { "gun1_GUN", "14,8,0.25" },
        { "gun1_SKINS", "free,coins200,coins400,coins600" },
        { "gun2_GUN", "15,7,0.3" },
        { "gun2_SKINS", "coins300,coins500,coins700,coins900" },
        { "gun3_GUN", "13,10,0.2" },
        { "gun3_SKINS", "coins400,coins600,coins800,coins1000" },
        { "gun4_GUN", "16,6,0.35" },
        { "gun4_SKINS", "coins500,coins700,coins900,coins1200" },
        { "gun5_GUN", "12,12,0.15" },
        { "gun5_SKINS", "coins600,coins800,coins1000,coins1500" },
        { "gun6_GUN", "18,5,0.4" },
        { "gun6_SKINS", "locked,locked,locked,locked" }
    };

    /// <summary>
    /// The value as text, or an empty string for an unknown key.
    /// </summary>
    public static string GetString(string key)
    {
        string val;
        return values.TryGetValue(key, out val) ? val : string.Empty;
    }

    /// <summary>
    /// The value as a whole number, or 0 for an unknown key.
    /// </summary>
    public static int GetInt(string key)
    {
        int val;
        return int.TryParse(GetString(key), out val) ? val : 0;
    }

    /// <summary>
    /// A comma separated value as whole numbers; an unknown key gives an empty array.
    /// </summary>
    public static int[] GetIntArray(string key)
    {
        string val = GetString(key);
        if (val.Length == 0)
        {
            return new int[0];
        }
        string[] parts = val.Split(',');
        int[] result = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            result[i] = int.Parse(parts[i]);
        }
        return result;
    }
}
