/*
 * User types stored as int with values 0, 1, 3 and 7; Colaborator takes 1 implicitly.
 */
namespace Privotor.Entities.Enums
{
    public enum UserType : int
    {
        Client,
        Colaborator,
        Supervisor = 3,
        Admin = 7
    }
}
