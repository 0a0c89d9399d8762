/// <summary>
/// Effect category passed to App.Sound.Fx.Play, either UI or Battle.
/// </summary>
public enum eSFXType
{
    UI,
    Battle
}
