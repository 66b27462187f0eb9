/*
 * Asset holding the list of level definitions, loaded lazily from a Resources path and cached in a
 * static field; LevelManager.Awake registers its levels. When the asset is not found, an error is
 * logged, Instance returns null and the next access tries to load it again.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Level Definitions")]
public class LevelDefinitions : ScriptableObject {

    public static readonly string ASSET_LOCATION = "DashProject Levels";

    private static LevelDefinitions _singleton;
    public static LevelDefinitions Instance {
        get {
            if (_singleton == null) {
                _singleton = Resources.Load<LevelDefinitions>(ASSET_LOCATION);

                if (_singleton == null) {
                    Debug.LogError($"<b>Level Definitions not found</b> at: %Resources%/{ASSET_LOCATION}");
                }
            }

            return _singleton;
        }
    }


    public List<Level> levels = new List<Level>();

}
