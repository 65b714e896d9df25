namespace ObdeNix.Common.Base
{
    /// <summary>
    /// Recognition result filter. ALL comes first, so a new params object filters nothing.
    /// </summary>
    public enum DETECTED_RESULT_ENUM
    {
        ALL,
        DETECTED_OK,
        NOT_DETECTED,
        GOOD
    }
}
