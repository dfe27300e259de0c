/*
 * Response model whose infomation array carries the notice entries.
 */
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBMInfomationGet : BBMBase
    {
        public BBCommon.Infomation[] infomation;
    }
}
