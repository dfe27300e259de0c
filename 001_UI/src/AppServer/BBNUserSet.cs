/*
 * PATCHes the save data string; when savedata is null, an empty JSON object is sent.
 */
using System;
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBNUserSet : BBNBase{
    	public string savedata;
        
    	// PATCHでの通信
    	public void Patch(Action<BBMUserSet> p_CompCallback , Action<long,string> p_ErrCallback)
    	{        
    		this.Patch<BBMUserSet>(BBCommon.urlUserSet , this , p_CompCallback , p_ErrCallback,false);
    	}
      
    }
}
