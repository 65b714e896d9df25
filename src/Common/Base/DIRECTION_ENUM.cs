namespace ObdeNix.Common.Base
{
    /// <summary>
    /// Visit side filter. ALL comes first, so a new params object filters nothing.
    /// </summary>
    public enum DIRECTION_ENUM
    {
        ALL,
        IN,
        OUT
    }
}
