/*
 * Reads gold and ruby balances by GET with no parameters; the user comes from the request headers.
 */
using System;
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBNUserMoneyGet : BBNBase{
           
    	// GETでの通信
    	public void Get(Action<BBMUserMoneyGet> p_CompCallback, Action<long, string> p_ErrCallback)
    	{
            this.Get<BBMUserMoneyGet>(BBCommon.urlUserMoneyGet , null , p_CompCallback, p_ErrCallback, false); 
    	}    
    }
}
