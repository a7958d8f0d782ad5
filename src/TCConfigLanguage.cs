/// <summary>
/// Shared timing settings for the AI scripts.
/// </summary>
public class TCConfigLanguage
{
    /// <summary>
    /// Seconds a boss line stays on screen; the same 8 s that the other AI lines pass to OnTalk.
    /// </summary>
    public static float AIAttackTime = 8f;
}
