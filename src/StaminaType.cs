/// <summary>
/// The player's stamina kinds (the keys of the player's stamina data).
/// </summary>
public enum StaminaType
{
    Stamina,
    EventKey,
    PVCTicket
}
