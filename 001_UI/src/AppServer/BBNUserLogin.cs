/*
 * Login request sent by PATCH. A null preregist_id is left out, so the body can be an empty
 * object.
 */
using System;
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBNUserLogin : BBNBase
    {
        public string preregist_id;

        // PATCHでの通信
        public void Patch(Action<BBMUserLogin> p_CompCallback , Action<long,string> p_ErrCallback)
    	{        
    		this.Patch<BBMUserLogin>(BBCommon.urlUserLogin , this , p_CompCallback , p_ErrCallback,false);
    	}
      
    }
}
