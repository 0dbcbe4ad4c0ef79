/*
 * Declares playing one sound per SoundAction, with Init and Dispose around it.
 */
namespace Privotor.Services
{
    public enum SoundAction { Chat, Message, Notification }

    public interface ISoundService
    {
        void Init();
        void Dispose();
        void Play(SoundAction action);
    }
}
