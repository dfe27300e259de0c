/*
 * Response to the gold POST: the resulting gold and ruby balances.
 */
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBMUserMoneyGold : BBMBase
    {
        public int gold_num;
        public int ruby_paid_num;
        public int ruby_free_num;
    }
}
