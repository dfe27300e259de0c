/*
 * Inheritance request: POSTs user_id, uuid and password. Null strings are left out of the JSON
 * body.
 */
using System;
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBNUserInheritance : BBNBase
    {
        public string user_id; 
        public string uuid;
        public string password;

    	// POSTでの通信
    	public void Post(Action<BBMUserInheritance> p_CompCallback , Action<long,string> p_ErrCallback)
    	{
    		this.Post<BBMUserInheritance>(BBCommon.urlUserInheritance , this , p_CompCallback, p_ErrCallback,false);
    	}
    }
}
