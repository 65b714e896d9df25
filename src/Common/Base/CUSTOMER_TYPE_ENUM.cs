namespace ObdeNix.Common.Base
{
    /// <summary>
    /// Stored in the CustomerType columns as an int.
    /// </summary>
    public enum CUSTOMER_TYPE_ENUM
    {
        GUEST,
        MEMBER,
        VIP
    }
}
