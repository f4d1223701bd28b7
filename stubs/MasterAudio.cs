// Stand-in for the audio plugin DarkTonic.MasterAudio: plays nothing, prints each sound the "sound" bus would play.
using System;
using System.Collections.Generic;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        static readonly HashSet<string> silentBuses = new HashSet<string>();

        public static bool playlistMuted { get; private set; }

        public static void PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, bool isChaining = false, bool isSingleSoundGroupPlay = false)
        {
            // Only the bus named "sound" can silence a sound here, whatever the sound type;
            // MasterAudio mutes by each sound group's own bus.
            if (!silentBuses.Contains("sound"))
            {
                Console.WriteLine("sound: " + sType);
            }
        }

        public static void MuteBus(string busName)
        {
            silentBuses.Add(busName);
        }

        public static void UnmuteBus(string busName, bool stopPlaying)
        {
            silentBuses.Remove(busName);
        }

        public static void StopBus(string busName)
        {
            silentBuses.Add(busName);
        }

        public static void MutePlaylist()
        {
            playlistMuted = true;
        }

        public static void UnmutePlaylist()
        {
            playlistMuted = false;
        }
    }
}
