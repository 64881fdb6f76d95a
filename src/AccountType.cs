/*
 * Defines three account tiers, numbered from zero as Free, Basic, Pro.
 */
namespace QuaneFen
{
    public enum AccountType
    {
        Free,
        Basic,
        Pro
    }
}
