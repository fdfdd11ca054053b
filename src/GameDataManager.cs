/*
 * Builds the game's data managers once, in Awake, and publishes each through a static property;
 * until that Awake runs every property is null. Most managers are plain objects, while the parts
 * manager is a component on this same object, reused if one is already attached and added
 * otherwise. Each table is read as text from Resources/Data and handed to a constructor or to
 * Initialize.
 */
using UnityEngine;

/// <summary>
/// The game's data, one manager an area, reached statically. Lives in the boot scene and keeps
/// itself across scenes. The game tables ship in Resources/Data.
/// </summary>
public class GameDataManager : MonoBehaviour
{
    public static PlayerDataManager PlayerDataManager { get; private set; }
    public static PartsDataManager PartsDataManager { get; private set; }

    public static StoreDataManager StoreDataManager { get; private set; }

    public static SocialManager SocialManager { get; private set; }
    public static PvpDataManager PvpDataManager { get; private set; }
    public static SystemSettingManager SystemSettingManager { get; private set; }
    public static StageDataManager StageDataManager { get; private set; }

    private void Awake()
    {
        // Keeping this object across scene loads also keeps the parts manager component attached
        // to it alive.
        DontDestroyOnLoad(gameObject);
        PlayerDataManager = new PlayerDataManager();
        StoreDataManager = new StoreDataManager();
        SocialManager = new SocialManager();
        PvpDataManager = new PvpDataManager();
        SystemSettingManager = new SystemSettingManager(Table("FunctionUnlock"));
        StageDataManager = new StageDataManager(Table("StageInfo"), Table("Dialogs"));
        PartsDataManager = GetComponent<PartsDataManager>();
        if (PartsDataManager == null)
        {
            PartsDataManager = gameObject.AddComponent<PartsDataManager>();
        }
        PartsDataManager.Initialize(Table("Parts"), Table("Race"), Table("Mod"), Table("Ability"));
    }

    private static string Table(string _name)
    {
        return Resources.Load<TextAsset>("Data/" + _name).text;
    }
}
