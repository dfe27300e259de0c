/// <summary>
/// Splits an eMapObject value with mask4category: GetCategory keeps only the masked bits, and
/// GetMyType keeps all the other bits.
/// </summary>
public static class eMapObjectUtil
{
    public static eMapObject GetCategory(this eMapObject self)
    {
        return self & eMapObject.mask4category;
    }

    public static eMapObject GetMyType(this eMapObject self)
    {
        return self & ~eMapObject.mask4category;
    }
}
