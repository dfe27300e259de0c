/*
 * POSTs gold_num and ruby_num. Ints are never null, so both are always sent, even when zero.
 */
using System;
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBNUserMoneyGold : BBNBase
    {
        public int gold_num;
        public int ruby_num;

    	// POSTでの通信
    	public void Post(Action<BBMUserMoneyGold> p_CompCallback, Action<long, string> p_ErrCallback)
    	{
            this.Post<BBMUserMoneyGold>(BBCommon.urlUserMoneyGold , this , p_CompCallback, p_ErrCallback, false);

    	}
    }
}
