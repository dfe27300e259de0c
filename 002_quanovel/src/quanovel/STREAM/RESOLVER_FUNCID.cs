namespace quanovel.STREAM
{
    //! ResolverServerから返答処理、返答要求の際利用するID。
    public enum RESOLVER_FUNCID
    {
        //! ResolverServerへの接続可否要求
        RESOLVER_FUNCID_QUERYCONNECTRESOLVER = 0,

        //! ResolverServerへの接続可否要求の結果
        RESOLVER_FUNCID_QUERYCONNECTRESOLVERRESULT = 1,

        //! ResolverServerへのヘルスチェック要求
        RESOLVER_FUNCID_QUERYHEALTHCHECKRESOLVER = 2,

        //! ResolverServerへのヘルスチェック要求の結果
        RESOLVER_FUNCID_QUERYHEALTHCHECKRESOLVERRESULT = 3,

        //! ResolverServerへのプロキシサーバアドレス取得要求
        RESOLVER_FUNCID_RESOLVER_RESOLVEADDRESS = 4,

        //! ResolverServerへのプロキシサーバアドレス取得要求の結果
        RESOLVER_FUNCID_RESOLVER_RESOLVEADDRESSRESULT = 5,

        //! ResolverServerからの切断要求
        RESOLVER_FUNCID_QUERYDISCONNECTRESOLVER = 6,

        // 最大値指定
        RESOLVER_FUNCID_MAX = 7,
    };
}
