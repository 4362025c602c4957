/*
 * Error passed to service handlers, made of an EnumErrors category and a display message.
 */
using App.Enums;

namespace App.VO
{
    public class VOError
    {
        public EnumErrors type;
        public string msg;
    }
}
