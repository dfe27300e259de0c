/*
 * User data response: ruby and gold balances, save data and ad-unlock date.
 */
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBMUserGet : BBMBase
    {
        public int ruby_paid_num;
        public int ruby_free_num;
        public int gold_num;
        public string savedata;
        public string adunlock_date;
    }
}
