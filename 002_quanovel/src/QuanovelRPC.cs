using PelnoTia;

/// <summary>
/// Custom QUANOVEL Attribute to mark remote-callable "RPC" methods. (* QUANOVEL extended version of PUN Attribute)
/// </summary>
public class QuanovelRPC : System.Attribute
{

}
