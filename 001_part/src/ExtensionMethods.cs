/*
 * Parses RRGGBB or RRGGBBAA hex strings, with or without a leading '#', into a Color. Alpha
 * defaults to ff. Any other length logs an error and returns white.
 */
using UnityEngine;

public static class ExtensionMethods {

	public static Color hexToColor (this string hex) {
		bool err = false;

		if (hex.Length == 6) {
			hex += "ff";
		} else if (hex.Length == 7) {
			if (hex[0] == '#') {
				hex = hex.Substring(1) + "ff";
			} else {
				err = true;
			}
		} else if (hex.Length == 8) {
		} else if (hex.Length == 9) {
			if (hex[0] == '#') {
				hex = hex.Substring(1);
			} else {
				err = true;
			}
		} else {
			err = true;
		}

		if (err == false) {
			int r = int.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
			int g = int.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
			int b = int.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
			int a = int.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
			// For example, "#ff8000" becomes "ff8000ff", giving r=255, g=128, b=0, a=255 and a
			// colour of roughly (1, 0.502, 0, 1).
			return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
		} else {
			Debug.LogError("Invalid hex string");
			return Color.white;
		}
	}

}
