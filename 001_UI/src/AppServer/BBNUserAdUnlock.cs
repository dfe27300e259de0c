/*
 * Ad-unlock request. use_ruby_num is an int, so it is always sent, even when zero.
 */
using System;
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBNUserAdUnlock : BBNBase
    {
        public int use_ruby_num;

        // PATCHでの通信
        public void Patch(Action<BBMUserAdUnlock> p_CompCallback , Action<long,string> p_ErrCallback)
    	{        
    		this.Patch<BBMUserAdUnlock>(BBCommon.urlUserAdUnlock , this , p_CompCallback , p_ErrCallback,false);
    	}
      
    }
}
