/*
 * Reads the ad-unlock date by GET with no model; the user is identified only by the headers Exec
 * adds.
 */
using System;
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBNUserAdUnlockGet : BBNBase
    {
           
    	// GETでの通信
    	public void Get(Action<BBMUserAdUnlockGet> p_CompCallback, Action<long, string> p_ErrCallback)
    	{
            this.Get<BBMUserAdUnlockGet>(BBCommon.urlUserAdUnlockGet , null , p_CompCallback, p_ErrCallback, false);

    	}
      
    }
}
