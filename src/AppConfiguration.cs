using UnityEngine;
using System.Collections.Generic;

public class AppConfiguration : MonoBehaviour {
    [System.Serializable]
    public class AppInfo {
        public string bundleId;
        public string munerisKey;
    }


    public List<AppInfo> appInfoList;
    public string currentBundleId;

    static AppConfiguration _Instance = null;

    /// <summary>
    /// Lazily creates an instance on first access.
    /// </summary>
    public static AppConfiguration sharedInstance() {
        if(_Instance != null)
            return _Instance;
        else 
            _Instance = createDemo();

        return _Instance;
    }

    public static AppConfiguration createDemo() {
        // Constructing a MonoBehaviour with new leaves it unattached to any GameObject, so Unity
        // features such as inspector-set lists are unavailable on it.
        AppConfiguration instance = new AppConfiguration();
        return instance;
    }

    public AppInfo getCurrentInfo() {
        return null;
    }
}
