// Stand-in for the rewarded video ad service (Unity Ads): no ad is ever ready here, unless a test's own call says so.
using System;
using System.Collections.Generic;

namespace Ads
{
    public static class AdService
    {
        static bool sReady;

        /// <summary>For tests only: whether an ad is ready to show.</summary>
        public static void SetReadyForTest(bool ready) { sReady = ready; }

        public static bool IsReady() { return sReady; }

        /// <summary>Plays an ad when one is ready and answers whether it was watched to its end.</summary>
        public static void Show(Action<bool> onFinished)
        {
            bool watched = sReady;
            if (watched) ShownCount++;
            onFinished(watched);
        }

        public static int ShownCount { get; private set; }
    }
}
