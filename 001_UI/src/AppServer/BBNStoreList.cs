/*
 * It passes itself as the GET model, but has no public fields, so the query string is empty.
 */
using System;
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBNStoreList : BBNBase
    {
           
    	// GETでの通信
    	public void Get(Action<BBMStoreList> p_CompCallback, Action<long, string> p_ErrCallback)
    	{
            this.Get<BBMStoreList>(BBCommon.urlStoreListGet , this , p_CompCallback, p_ErrCallback, false);

    	}
      
    }
}
