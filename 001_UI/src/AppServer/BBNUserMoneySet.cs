/*
 * PATCHes all three balances. Being ints, they are always present in the body, with zero sent as
 * 0.
 */
using System;
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBNUserMoneySet : BBNBase
    {
        public int gold_num;
        public int ruby_paid_num;
        public int ruby_free_num;
        
    	// PATCHでの通信
    	public void Patch(Action<BBMUserMoneySet> p_CompCallback , Action<long,string> p_ErrCallback)
    	{        
    		this.Patch<BBMUserMoneySet>(BBCommon.urlUserMoneySet , this , p_CompCallback , p_ErrCallback,false);
    	}
      
    }
}
