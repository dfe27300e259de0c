/*
 * Selects which rigid-body motion gets serialized: velocity, angular velocity, or both as All.
 */
namespace AlneTec
{
    public enum OnSerializeRigidBody
    {
        OnlyVelocity,
        OnlyAngularVelocity,
        All,
    }
}
