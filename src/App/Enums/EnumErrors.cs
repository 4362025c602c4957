/*
 * Declares error kinds as enum values; its only value is NETWORK.
 */
namespace App.Enums
{
    public enum EnumErrors {
        NETWORK
    }
}
