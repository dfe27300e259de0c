/*
 * Inheritance response: the user ID, access token and save data.
 */
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBMUserInheritance : BBMBase
    {
        public string user_id;
        public string access_token;
        public string savedata;
    }
}
