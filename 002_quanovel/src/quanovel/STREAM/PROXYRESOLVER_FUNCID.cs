/*
 * IDs 1000 to 1006 for proxy-resolver traffic. Connect and health check each pair a request with a
 * result one higher. Set-address, set-weight and disconnect have no result.
 * PROXYRESOLVER_FUNCID_MAX (1007) is one past the last ID.
 */
namespace quanovel.STREAM
{
    public enum PROXYRESOLVER_FUNCID
    {
        //! ResolverServerへの接続可否要求
        PROXYRESOLVER_FUNCID_QUERYCONNECTPROXYRESOLVER = 1000,

        //! ResolverServerへの接続可否要求の結果
        PROXYRESOLVER_FUNCID_QUERYCONNECTPROXYRESOLVERRESULT = 1001,

        //! ResolverServerへのヘルスチェック要求
        PROXYRESOLVER_FUNCID_QUERYHEALTHCHECKPROXYRESOLVER = 1002,

        //! ResolverServerへのヘルスチェック要求の結果
        PROXYRESOLVER_FUNCID_QUERYHEALTHCHECKPROXYRESOLVERRESULT = 1003,

        //! ResolverServerへのアドレス登録要求
        PROXYRESOLVER_FUNCID_PROXYRESOLVER_SETADDRESS = 1004,

        //! ResolverServerへの重みづけ更新要求
        PROXYRESOLVER_FUNCID_PROXYRESOLVER_SETWEIGHT = 1005,

        //! ResolverServerからの切断要求
        PROXYRESOLVER_FUNCID_QUERYDISCONNECTPROXYRESOLVER = 1006,

        // 最大値指定
        PROXYRESOLVER_FUNCID_MAX = 1007,
    };
}
