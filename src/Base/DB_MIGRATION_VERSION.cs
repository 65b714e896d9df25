/*
 * Enum members take values from 0 upward in declaration order, so inserting one renumbers every
 * later member.
 */
namespace ObdeNix.ALPR.Repository.Base
{
    public enum DB_MIGRATION_VERSION
    {
        VERSION_01_08_11_2020,
        VERSION_02_18_11_2020,
        VERSION_03_22_11_2020,
        VERSION_04_25_12_2020,
        VERSION_06_09_03_2021,
        VERSION_07_19_08_2022
    }
}
