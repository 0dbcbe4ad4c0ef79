/*
 * Message states are bit flags: combined states OR single bits, so ForumViewedAndDeleted = 8 | 1 |
 * 2 = 11.
 */
namespace Privotor.Entities.Enums
{
    public enum MessageState
    {
        None = 0,
        ReceptorView = 1,
        ReceptorDelete = 2,
        SenderDelete = 4,
        RViewedAndDeleted = 1 | 2,
        ForumMessage = 8,
        ForumViewed = 8 | 1,
        ForumViewedAndDeleted = 8 | 1 | 2
    }
}
