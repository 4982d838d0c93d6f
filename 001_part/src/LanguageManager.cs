using UnityEngine;

public class LanguageManager {

	public enum Lang {
		English,    // 0
		French      // 1
	}

	public static Lang appLanguage;

	private ConfigFileParser cfp;

	private LanguageManager () {
		
		cfp = new ConfigFileParser("language");

		string lang = cfp["language"];

		if (lang == "english") {
			appLanguage = Lang.English;
		} else if (lang == "french") {
			appLanguage = Lang.English;
		} 

	}
}
