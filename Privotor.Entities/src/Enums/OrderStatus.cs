/*
 * Order statuses, numbered implicitly from Openned = 0 up to Payed = 6.
 */
namespace Privotor.Entities.Enums
{
    public enum OrderStatus
    {
        Openned = 0,
        Closed,
        Accepted,
        Archived,
        Waiting,
        Rejected,
        Payed
    }
}
