using System.Collections.Generic;
using System.Threading;
using Privotor.BL.Services;
using Privotor.Services;
using Xunit;

namespace Privotor.Tests
{
    // J20: sounds, loaded from the host program's resources (example/ stands in for it).
    public class SoundTests
    {
        [Fact]
        public void PlaysEachActionUntilDisposed()
        {
            var sound = new SoundService();
            sound.Init();
            foreach (SoundAction action in new[] { SoundAction.Chat, SoundAction.Message, SoundAction.Notification })
            {
                sound.Play(action);
                // Play returns at once and reads the stream in the background.
                Thread.Sleep(500);
            }
            sound.Dispose();
            Assert.Throws<KeyNotFoundException>(() => sound.Play(SoundAction.Chat));
        }
    }
}
