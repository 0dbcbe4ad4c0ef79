/*
 * User account states, implicitly numbered 0 (NotConfirmed) to 3 (Deactivated).
 */
namespace Privotor.Entities.Enums
{
    public enum UserState
    {
        NotConfirmed = 0,
        Confirmed,
        Suspended,
        Deactivated
    }
}
