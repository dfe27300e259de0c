/*
 * Four view synchronization modes; Off is 0, so it is the default for any field of this type.
 */
namespace AlneTec {
    public enum ViewSynchronization {
        Off,
        ReliableDeltaCompressed,
        Unreliable,
        UnreliableOnChange
    }
}
