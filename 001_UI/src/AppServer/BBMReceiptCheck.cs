/*
 * Response model with only the inherited result field; 200 means success.
 */
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBMReceiptCheck : BBMBase
    {
        //サーバー問題なしの場合レスポンスが200
    }
}
