/*
 * Sets the static appLanguage from the "language" config key when the type is first used. Values
 * other than english or french leave it at English, the enum default.
 */
using UnityEngine;

public class LanguageManager {

	public enum Lang {
		English,    // 0
		French      // 1
	}

	public static Lang appLanguage;

	private ConfigFileParser cfp;

	// Reads the configured language before appLanguage is first used.
	static LanguageManager () {
		new LanguageManager();
	}

	private LanguageManager () {
		
		cfp = new ConfigFileParser("language");

		string lang = cfp["language"];

		if (lang == "english") {
			appLanguage = Lang.English;
		} else if (lang == "french") {
			appLanguage = Lang.French;
		} 

	}
}
