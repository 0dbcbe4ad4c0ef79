using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Privotor.BL.Services;
using Privotor.Services;
using Xunit;

namespace Privotor.Tests
{
    // Sounds, loaded from the host program's resources (example/ stands in for it).
    public class SoundTests
    {
        /// <summary>
        /// A copy of a sound that counts the bytes the player reads from it.
        /// </summary>
        private class CountingStream : MemoryStream
        {
            public long BytesRead;

            public CountingStream(Stream source)
            {
                source.CopyTo(this);
                Position = 0;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                int n = base.Read(buffer, offset, count);
                BytesRead += n;
                return n;
            }
        }

        [Fact]
        public void PlaysEachActionUntilDisposed()
        {
            var sound = new SoundService();
            sound.Init();
            var streams = (Dictionary<string, Stream>)typeof(SoundService).GetField("streams", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sound);
            var chat = new CountingStream(streams["Privotor.UI.Resources.chat.wav"]);
            streams["Privotor.UI.Resources.chat.wav"] = chat;
            foreach (SoundAction action in new[] { SoundAction.Chat, SoundAction.Message, SoundAction.Notification })
            {
                sound.Play(action);
                // Play returns at once and reads the stream in the background.
                Thread.Sleep(500);
            }
            // Played again after another sound, the chat sound is read whole once more.
            long before = chat.BytesRead;
            sound.Play(SoundAction.Chat);
            Thread.Sleep(500);
            Assert.Equal(chat.Length, chat.BytesRead - before);
            sound.Dispose();
            Assert.Throws<KeyNotFoundException>(() => sound.Play(SoundAction.Chat));
        }
    }
}
