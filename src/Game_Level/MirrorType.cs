namespace Scrpts.Game_Level
{
    /// <summary>
    /// Picks the mirror prefab on load; a mirror's direction comes from its saved rotation.
    /// </summary>
    public enum MirrorType
    {
        Default,
    }
}
