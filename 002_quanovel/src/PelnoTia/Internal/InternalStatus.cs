/*
 * Eleven internal status codes, Status0 to Status10, each valued at its own suffix.
 */
namespace PelnoTia.Internal
{
    internal enum InternalStatus : int
    {
        Status0 = 0,
        Status1 = 1,
        Status2 = 2,
        Status3 = 3,
        Status4 = 4,
        Status5 = 5,
        Status6 = 6,
        Status7 = 7,
        Status8 = 8,
        Status9 = 9,
        Status10 = 10,
    }
}
