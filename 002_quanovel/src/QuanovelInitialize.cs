/// <summary>
/// Custom QUANOVEL Attribute to mark initializers. (* QUANOVEL extended version of PUN Attribute)
/// </summary>
public class QuanovelInitialize : System.Attribute
{

}
