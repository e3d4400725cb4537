namespace Scrpts.Game_Level
{
    /// <summary>
    /// What a saved cell holds.
    /// </summary>
    public enum ObjectType
    {
        None,
        Laser,
        Mirror,
        Star,
    }
}
