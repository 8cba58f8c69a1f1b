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
        // A MonoBehaviour lives on a GameObject; one made with new is unattached and compares
        // equal to null.
        AppConfiguration instance = new GameObject("AppConfiguration").AddComponent<AppConfiguration>();
        return instance;
    }

    public AppInfo getCurrentInfo() {
        return null;
    }
}
