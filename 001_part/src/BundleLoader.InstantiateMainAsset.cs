using UnityEngine;

public partial class BundleLoader {

	public static T InstantiateMainAsset<T> (string name, bool unloadBundle) where T : Object {
		if (!isBundleAvailable(name)) {
			return null;
		}

		T clone = Instantiate(Instance._bundles[name].mainAsset) as T;

		if (unloadBundle) {
			Unload(name);
		}

		return clone;
	}

}
