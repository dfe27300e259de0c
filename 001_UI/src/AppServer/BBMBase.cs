/*
 * Base response model; result holds the API status, where 200 means success.
 */
using System;
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    // モデルのベースクラス
    [Serializable]
    public class BBMBase
    {
    	public int result;
    }
}
