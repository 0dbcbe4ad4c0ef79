/*
 * Names each notification kind with a hand-set value from 0 to 13, so a new kind needs an unused
 * number to stay distinct.
 */
namespace Privotor.Entities.Enums
{
    public enum NotificationType
    {
        Message = 0,
        Other = 1,
        Automatic = 2,
        Referenced = 3,
        Reprocess = 4,
        PayAlert = 5,
        Workflow = 6,
        OrderAssignedToSupervisor = 7,
        Feedback = 8,
        NewUser = 9,
        RejectPPS = 10,
        OrderSentToClient = 11,
        OrderCreated = 12,
        PayRejected = 13
    }
}
