/*
 * Maps each SoundAction to an embedded wave resource in the Privotor.UI assembly, loads each
 * distinct resource stream once in Init and replays it through a single SoundPlayer. Init must run
 * before Play, and Dispose releases the streams and the player.
 */
using System.Collections.Generic;
using Privotor.Services;
using System.IO;
using System.Reflection;
using System.Media;

namespace Privotor.BL.Services
{
    public class SoundService : ISoundService
    {
        private Dictionary<string, Stream> streams;
        private Dictionary<SoundAction, string> files;

        private SoundPlayer player;

        public void Init()
        {
            player = new SoundPlayer();
            streams = new Dictionary<string, Stream>();
            files = new Dictionary<SoundAction, string>();
                
            // Chat and Message share one resource name, so only two streams are loaded.
            files.Add(SoundAction.Chat, "Privotor.UI.Resources.chat.wav");
            files.Add(SoundAction.Message, "Privotor.UI.Resources.chat.wav");
            files.Add(SoundAction.Notification, "Privotor.UI.Resources.notification.wav");

            Assembly assembly;
            Stream stream;

            foreach (string file in files.Values)
            {
                if (!streams.ContainsKey(file))
                {
                    assembly = Assembly.Load("Privotor.UI");
                    stream = assembly.GetManifestResourceStream(file);
                    // GetManifestResourceStream returns null for a name it cannot find, and that
                    // value is stored as is.
                    streams[file] = stream;
                }
            }
        }

        public void Dispose()
        {
            try
            {
                foreach (Stream s in streams.Values)
                {
                    s.Dispose();
                }
            }
            catch { }
            finally
            {
                // The finally empties both maps even if disposing a stream throws partway through.
                files.Clear();
                streams.Clear();
            }

            try
            {
                player.Dispose();
            }
            catch { }
        }

        public void Play(SoundAction action)
        {
            // An action not added in Init throws KeyNotFoundException. Rewinding to 0 lets a
            // stream that has already been played play again from the start, and because Chat and
            // Message share one stream, both replay the same sound.
            Stream stream = streams[files[action]];
            stream.Position = 0;
            player.Stream = stream;
            player.Play();
        }
    }
}
