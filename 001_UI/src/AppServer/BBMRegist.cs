/*
 * Registration response: the access token, user ID and a preregistration bonus value.
 */
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBMRegist : BBMBase
    {
    	public string	access_token;
    	public string   user_id;
    	public string	preregist_bonus;
    }
}
