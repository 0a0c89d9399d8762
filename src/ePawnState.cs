/// <summary>
/// Pawn states: battle states come first, followed by four Lobby_ states.
/// </summary>
public enum ePawnState
{
    Spawn,
    Idle,
    Move,
    Launch,
    Roll,
    Wakeup,
    Death,
    StageClose,
    Lobby_Create,
    Lobby_Stroll,
    Lobby_Picked,
    Lobby_Sacrif
}
