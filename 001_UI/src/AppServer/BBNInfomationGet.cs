/*
 * Fetches the notice list by GET with no model, so no query string is sent; success gives a
 * BBMInfomationGet.
 */
using System;
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBNInfomationGet : BBNBase
    {
           
    	// GETでの通信
    	public void Get(Action<BBMInfomationGet> p_CompCallback, Action<long, string> p_ErrCallback)
    	{
            this.Get<BBMInfomationGet>(BBCommon.urlCommonInfomation , null , p_CompCallback, p_ErrCallback, false);

    	}
      
    }
}
