/*
 * Plays WAV sounds either from a file under the sounds folder of the working directory or from a
 * resource stream, soundRepeat times in a row. PlaySync blocks until each playback ends, so
 * repeats run back to back, and a count below 1 plays nothing.
 */
using System.IO;
using System.Media;

namespace solvaRel.VoiceAssistant.Soji
{
    static class Player
    {
        public static void Play(string soundName, int soundRepeat = 1)
        {
            SoundPlayer player = new SoundPlayer();
            player.SoundLocation = "sounds/" + soundName + ".wav";
            for (int i = 1; i <= soundRepeat; i++)
            {
                player.PlaySync();
            }
        }

        public static void Play(UnmanagedMemoryStream sound, int soundRepeat = 1)
        {
            SoundPlayer player = new SoundPlayer();
            player.Stream = sound;
            for (int i = 1; i <= soundRepeat; i++)
            {
                player.PlaySync();
            }
        }
    }
}
