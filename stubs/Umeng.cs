// Stand-in for the Umeng analytics plugin: prints each event and level call.
using System;
using System.Collections.Generic;

namespace Umeng
{
    public class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Console.WriteLine("analytics: start " + channelId);
        }

        public static void Event(string eventId)
        {
            Console.WriteLine("analytics: " + eventId);
        }

        public static void Event(string eventId, Dictionary<string, string> attributes, int value)
        {
            // The attributes are dropped here; only the event id and value are printed, where
            // Umeng records all three.
            Console.WriteLine("analytics: " + eventId + " " + value);
        }
    }

    public class GA : Analytics
    {
        public static int userLevel { get; private set; }

        public static void SetUserLevel(int level)
        {
            userLevel = level;
            Console.WriteLine("analytics: user level " + level);
        }

        public static void ProfileSignIn(string userId)
        {
            Console.WriteLine("analytics: sign in " + userId);
        }

        public static void StartLevel(string level)
        {
            Console.WriteLine("analytics: start level " + level);
        }

        public static void FinishLevel(string level)
        {
            Console.WriteLine("analytics: finish level " + level);
        }

        public static void FailLevel(string level)
        {
            Console.WriteLine("analytics: fail level " + level);
        }
    }
}
