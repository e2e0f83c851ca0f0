/*
 * Plays one of four fixed WAV files from the application's audio folder to signal start-up,
 * shut-down and search results. Each request turns the enum value into a file name under that
 * folder. If the file is missing, nothing plays. Otherwise the file plays either in the background
 * or blocking the caller.
 */
using System.IO;
using System.Windows.Forms;
using System.Media;
using com.Quabenor.Desktop.Utilities.FileSystem;

namespace com.Quabenor.Desktop.Services
{
    public static class SystemSoundService
    {
        /// <summary>
        /// Delegates with sync false, so the call returns while the sound is still playing.
        /// </summary>
        public static void PlaySound(SystemSoundType systemSound)
        {
            PlaySound(systemSound, false);
        }

        public static void PlaySound(SystemSoundType systemSound, bool sync)
        {
            string audioFile = null;

            // A value with no matching case leaves audioFile null, and the method then does
            // nothing.
            switch (systemSound)
            {
                case SystemSoundType.Startup:                    
                    audioFile = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.Audio), "startup.wav");
                    break;
                case SystemSoundType.Shutdown:
                    audioFile = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.Audio), "shutdown.wav");
                    break;
                case SystemSoundType.SearchGood:
                    audioFile = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.Audio), "SearchGood.wav");
                    break;
                case SystemSoundType.SearchBad:
                    audioFile = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.Audio), "SearchBad.wav");
                    break;
            }

            if (audioFile != null && File.Exists(audioFile))
            {
                using (SoundPlayer soundPlayer = new SoundPlayer(audioFile))
                {
                    // PlaySync blocks the calling thread until the whole file has played; Play
                    // returns at once.
                    if (sync)
                        soundPlayer.PlaySync();
                    else
                        soundPlayer.Play();
                }
            }                
        }

        public enum SystemSoundType
        {
            Startup = 0,
            Shutdown = 1,
            SearchGood = 2,
            SearchBad = 3
        }
    }
}
