/// <summary>
/// Scenes the app can be in; the title page sets Title while loading.
/// </summary>
public enum eScene
{
    Initialize,
    Title,
    Lobby,
    Battle,
    Ending
}
