/*
 * Posts user_id and savedata to the inheritanceget path; the reply carries a password and its
 * limit date.
 */
using System;
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBNUserInheritanceGenerate : BBNBase
    {
        public string user_id;
        public string savedata;

    	// POSTでの通信
    	public void Post(Action<BBMUserInheritanceGenerate> p_CompCallback , Action<long,string> p_ErrCallback)
    	{
    		this.Post<BBMUserInheritanceGenerate>(BBCommon.urlUserInheritanceGet , this , p_CompCallback, p_ErrCallback,false);
    	}
    }
}
