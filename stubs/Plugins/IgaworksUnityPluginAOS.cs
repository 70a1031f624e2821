// Stand-in for the IGAWorks LiveOps plugin: local push notifications, kept in a list of scheduled pushes (nothing is shown).
using System.Collections.Generic;

public class IgaworksUnityPluginAOS
{
    public class LiveOps
    {
        public class Push
        {
            public int EventId;
            public long DeliveryTime;   // seconds from scheduling, as the game passes it
            public string BodyText;
        }

        public static readonly List<Push> ScheduledPushes = new List<Push>();

        public static void setNormalClientPushEvent(long deliveryTime, string bodyText, int eventId, bool alwaysIsShown)
        {
            cancelClientPushEvent(eventId);
            ScheduledPushes.Add(new Push { EventId = eventId, DeliveryTime = deliveryTime, BodyText = bodyText });
        }

        public static void cancelClientPushEvent(int eventId) { ScheduledPushes.RemoveAll(p => p.EventId == eventId); }
    }
}
