/*
 * Response model carrying only the current ad-unlock date string.
 */
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBMUserAdUnlockGet : BBMBase
    {
        public string adunlock_date;
    }
}
