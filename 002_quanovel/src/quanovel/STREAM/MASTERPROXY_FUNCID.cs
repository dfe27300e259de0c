namespace quanovel.STREAM
{
    /// <summary>
    /// MasterProxyから返答処理、返答要求の際利用するID。
    /// </summary>
    public enum MASTERPROXY_FUNCID
    {
        //! クライアント切断
        MASTERPROXY_FUNCID_CLIENT_DISCONNECTED = 5000,
    };
}
