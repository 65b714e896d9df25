/*
 * Two record kinds; by declaration order EVENT is 0 and MOTION is 1.
 */
namespace ObdeNix.ALPR.Repository.Base
{
    public enum RECORD_TYPE_ENUM
    {
        EVENT,
        MOTION
    }
}
