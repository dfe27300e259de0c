/*
 * It has no public fields, so both Post and Patch send an empty JSON object to the registration
 * path; they differ only in HTTP method.
 */
using System;
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBNRegistPatch : BBNBase
    {
        
    	// POSTでの通信
    	public void Post(Action<BBMRegist> p_CompCallback , Action<long,string> p_ErrCallback)
    	{        
    		this.Post<BBMRegist>(BBCommon.urlRegist , this , p_CompCallback , p_ErrCallback,false);
    	}

    	// PATCHでの通信
    	public void Patch(Action<BBMRegist> p_CompCallback , Action<long,string> p_ErrCallback)
    	{        
    		this.Patch<BBMRegist>(BBCommon.urlRegist , this , p_CompCallback , p_ErrCallback,false);
    	}
      
    }
}
