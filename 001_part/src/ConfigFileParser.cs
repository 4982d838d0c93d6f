using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Simple parser for flat config files
/// should be in format
/// key1:value1
/// key2:value2
/// etc...
/// </summary>
public class ConfigFileParser {
	/// <summary>
	/// The dictionary of config file values
	/// </summary>
	private Dictionary<string, string> _config;

	public ConfigFileParser (string configFile) {

		TextAsset cfgAsset = Resources.Load("Config/" + configFile, typeof(TextAsset)) as TextAsset;
		// A missing file leaves _config null; the indexer then logs and returns null for every
		// key.
		if (cfgAsset == null) {
			Debug.LogWarning("Config file (" + configFile + " does not exist!");
			return;
		}

		_config = new Dictionary<string, string>();

		string data = cfgAsset.text;
		// Keys and values end up alternating in one array, so a value containing ':' shifts every
		// later pair.
		string[] lines = data.Split(new Char [] { ':', '\n',});

		for (int i = 0; i < lines.Length - 1; i = i + 2) {
			if (i > lines.Length)
			{
				break;
			}

			// A repeated key makes Add throw; a trailing unpaired item is dropped.
			_config.Add(lines[i], lines[i+1]);
		}

	}

	/// <summary>
	/// Indexer to simplify dictionary access
	/// </summary>
	/// <value>The property commonly used to set or return the value.</value>
	public string this[string key] {
		get {
			if (_config != null) {
				return _config[key];
			} else {
				Debug.LogError("Error setting up config parser");
				return null;
			}
		}
	}

}
