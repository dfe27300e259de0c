/*
 * Ad-unlock response: the new unlock date and both ruby balances.
 */
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBMUserAdUnlock : BBMBase
    {
        public string adunlock_date;
        public int ruby_paid_num;
        public int ruby_free_num;
    }
}
