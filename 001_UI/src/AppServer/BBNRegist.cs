/*
 * Registration request. Post fills offset_time from the device time zone, then POSTs uuid,
 * offset_time and preregist_id as JSON. Null strings are dropped from the body.
 */
using System;
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    [Serializable]
    public class BBNRegist : BBNBase
    {
        public string uuid;
        public int offset_time;
        public string preregist_id;
        
    	// POSTでの通信
    	public void Post(Action<BBMRegist> p_CompCallback , Action<long,string> p_ErrCallback)
    	{
            TimeZone zone = TimeZone.CurrentTimeZone;
            TimeSpan difference = zone.GetUtcOffset(System.DateTime.Now);
            // Only the whole-hour part is kept: +09:00 gives 9, +05:30 gives 5, and -03:30 gives
            // -3.
            this.offset_time = difference.Hours;

    		this.Post<BBMRegist>(BBCommon.urlRegist , this , p_CompCallback, p_ErrCallback,false);
    	}
      
    	/// <summary>
    	/// Returns the JSON unchanged; null fields were already left out by the serializer
    	/// settings.
    	/// </summary>
    	public override string JsonRemoveOptional(string p_JsonString)
    	{
    		string rString = p_JsonString;
    		return rString;
    	}

    }
}
