/*
 * Fetches the user's data by GET with no parameters; identity comes from the user-ID and token
 * headers.
 */
using System;
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBNUserGet : BBNBase {
           
    	// GETでの通信
    	public void Get(Action<BBMUserGet> p_CompCallback, Action<long, string> p_ErrCallback)
    	{
            this.Get<BBMUserGet>(BBCommon.urlUserGet , null , p_CompCallback, p_ErrCallback, false);    
    	}    
    }
}
