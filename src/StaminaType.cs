/// <summary>
/// The player's stamina kinds, as the game server names them (the shop's stamina icons are in this order).
/// </summary>
public enum StaminaType
{
    Stamina,
    EventKey,
    PVCTicket
}
