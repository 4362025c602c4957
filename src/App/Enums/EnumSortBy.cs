/*
 * Lists the two sort orders, by name or by date.
 */
namespace App.Enums
{
    public enum EnumSortBy {
        NAME,
        DATE
    }
}
