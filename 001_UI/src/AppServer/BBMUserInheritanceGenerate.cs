/*
 * Response to the inheritance request: a password and its limit date.
 */
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBMUserInheritanceGenerate : BBMBase
    {
        public string password;
        public string limit_date;
    }
}
