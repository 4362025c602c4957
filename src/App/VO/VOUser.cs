/*
 * Plain pair of username and password strings, with no serialization attributes.
 */
namespace App.VO
{
    public class VOUser
    {
        public string username;
        public string password;
    }
}
