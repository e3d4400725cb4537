namespace Scrpts.Game_Level
{
    /// <summary>
    /// The laser colour a star reacts to; all reacts to any.
    /// </summary>
    public enum StarType
    {
        all,
        red,
        yellow,
        blue,
        white,
        turqoise,
        pink,
        light_green,
    }
}
