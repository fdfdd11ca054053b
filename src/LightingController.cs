/// <summary>
/// The 3D room's lighting set for each screen.
/// </summary>
public static class LightingController
{
    public enum LightingSet
    {
        MainMenu,
        SelectCar
    }

    public static LightingSet Current { get; private set; }

    public static void SetSelectCar()
    {
        Current = LightingSet.SelectCar;
    }

    public static void SetMainMenu()
    {
        Current = LightingSet.MainMenu;
    }
}
