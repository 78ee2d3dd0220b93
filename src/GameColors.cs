/*
 * Holds colour strings for chest states and converts an eight-digit hex string into a Unity Color.
 */
using UnityEngine;

class GameColors {

    public static string Chest_ReadyToOpen = "FD9E29FF";
    /// <summary>
    /// Chest_ReadyToBuy and Chest_InProgress hold the same string.
    /// </summary>
    public static string Chest_ReadyToBuy = "4758AF87";
    public static string Chest_InProgress = "4758AF87";

    public static string Chest_Pressed = "FFFFFFAA";

    /// <summary>
    /// Reads the string as red, green, blue and alpha hex pairs and scales each from 0–255 to 0–1,
    /// so a pair 80 becomes 128/255, about 0.50. Fewer than eight characters makes Substring throw,
    /// and a non-hex digit makes int.Parse throw.
    /// </summary>
    public static Color getColorFromHexStr(string str) {
		var arr = new string [] {str.Substring (0, 2), str.Substring (2, 2), str.Substring (4, 2), str.Substring (6, 2)};

		int r = int.Parse (arr [0], System.Globalization.NumberStyles.HexNumber);
		int g = int.Parse (arr [1], System.Globalization.NumberStyles.HexNumber);
		int b = int.Parse (arr [2], System.Globalization.NumberStyles.HexNumber);
		int a = int.Parse (arr [3], System.Globalization.NumberStyles.HexNumber);

		return new Color(r / 255.0f, g / 255.0f, b/ 255.0f, a / 255.0f);
	}
}
