/*
 * Response to the user PATCH, echoing the save data string.
 */
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBMUserSet : BBMBase{
    	public string savedata;
    }
}
