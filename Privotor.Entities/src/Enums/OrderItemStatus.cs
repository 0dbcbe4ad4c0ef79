/*
 * Names the statuses an order item can have.
 */
namespace Privotor.Entities.Enums
{
    public enum OrderItemStatus
    {
        Unassigned = 0,
        /// <summary>
        /// Takes 1 implicitly and Working takes 2, so values 3 and 4 are skipped.
        /// </summary>
        Unstarted,
        Working,
        Finished = 5,
        Validated = 6,
        Invalidated = 7
    }
}
