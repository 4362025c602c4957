/*
 * Lists the screens in order; ScreenManager uses each value's integer as an index into its screens
 * array.
 */
namespace App.Enums
{
    public enum EnumScreens {
        LOGIN,
        EVENT,
        SET,
        IMAGES
    }
}
