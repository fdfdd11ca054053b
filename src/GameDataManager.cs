using UnityEngine;

/// <summary>
/// The game's data, one manager an area, reached statically. Lives in the boot scene and keeps
/// itself across scenes.
/// </summary>
public class GameDataManager : MonoBehaviour
{
    public static PlayerDataManager PlayerDataManager { get; private set; }

    public static StoreDataManager StoreDataManager { get; private set; }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        PlayerDataManager = new PlayerDataManager();
        StoreDataManager = new StoreDataManager();
    }
}
