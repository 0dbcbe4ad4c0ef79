/*
 * Reprocess states, numbered implicitly 0 to 3 from Created to Resolved.
 */
namespace Privotor.Entities.Enums
{
    public enum ReprocessState
    {
        Created = 0,
        Received,
        Answered,
        Resolved
    }
}
