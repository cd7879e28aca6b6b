/*
 * Immutable pair of a user ID and password, stored by the client for its login session.
 */
namespace FenbeTec
{
    public class LoginInfo
    {
        public LoginInfo(string ID, string pwd)
        {
            userID = ID;
            password = pwd;
        }

        public readonly string userID;
        public readonly string password;
    }
}
