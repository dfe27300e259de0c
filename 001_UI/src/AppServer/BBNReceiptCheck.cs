/*
 * Request model for receipt checking. Post serializes the public receipt field to JSON and POSTs
 * it; the reply is a BBMReceiptCheck.
 */
using System;
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBNReceiptCheck : BBNBase
    {
        public string receipt;
        
    	// POSTでの通信
    	public void Post(Action<BBMReceiptCheck> p_CompCallback , Action<long,string> p_ErrCallback)
    	{
    		this.Post<BBMReceiptCheck>(BBCommon.urlUserReceiptChack , this , p_CompCallback, p_ErrCallback,false);

    	}
      
    }
}
