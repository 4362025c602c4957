/*
 * Holds the names of the start and home scenes as string constants.
 */
namespace App.Enums
{
    public struct EnumScenes
    {
        public const string START = "StartScene";
        public const string HOME = "HomeScene";
    }
}
