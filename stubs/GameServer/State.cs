// Stand-in for the game server's database: the server's state (users, coupons, scores, rooms, events, and the gates
// DataVersionGate, ForcedUpdate and MinGameVersion, which an operator may set in the file) kept in
// gameserver.json under a folder from the GAME_SERVER_DATA setting (else PERSISTENT_DATA_PATH, else ./serverdata),
// read when the server starts and written after every change, so a returning player is known across runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
    public sealed partial class Server
    {
        sealed class State
        {
            public Dictionary<string, User> Users;
            public Dictionary<string, Coupon> Coupons;
            public Dictionary<string, Score> Scores;
            public Dictionary<string, string[]> PvpRooms;
            public List<string[]> GameEvents;
            public string[] HeroEvent;
            public int NextMailNo, NextPvpKey;
            public bool DataVersionGate, ForcedUpdate;
            public string MinGameVersion;
        }

        static readonly JsonSerializerOptions sStateJson = new JsonSerializerOptions { IncludeFields = true, PreferredObjectCreationHandling = System.Text.Json.Serialization.JsonObjectCreationHandling.Populate };
        string mStateFile;

        /// <summary>The file the state is kept in (set when the server starts).</summary>
        public string StateFile { get { return mStateFile; } }

        void LoadState()
        {
            string folder = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
            if (string.IsNullOrEmpty(folder)) folder = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
            if (string.IsNullOrEmpty(folder)) folder = "serverdata";
            folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(folder);
            mStateFile = Path.Combine(folder, "gameserver.json");
            if (!File.Exists(mStateFile)) return;
            State s = JsonSerializer.Deserialize<State>(File.ReadAllText(mStateFile), sStateJson);
            lock (mLock)
            {
                foreach (KeyValuePair<string, User> p in s.Users ?? new Dictionary<string, User>()) mUsers[p.Key] = p.Value;
                foreach (KeyValuePair<string, Coupon> p in s.Coupons ?? new Dictionary<string, Coupon>()) mCoupons[p.Key] = p.Value;
                foreach (KeyValuePair<string, Score> p in s.Scores ?? new Dictionary<string, Score>()) mScores[p.Key] = p.Value;
                foreach (KeyValuePair<string, string[]> p in s.PvpRooms ?? new Dictionary<string, string[]>()) mPvpRooms[p.Key] = p.Value;
                mGameEvents.AddRange(s.GameEvents ?? new List<string[]>());
                mHeroEvent = s.HeroEvent;
                mNextMailNo = Math.Max(mNextMailNo, s.NextMailNo);
                mNextPvpKey = Math.Max(mNextPvpKey, s.NextPvpKey);
                DataVersionGate = s.DataVersionGate;
                ForcedUpdate = s.ForcedUpdate;
                if (s.MinGameVersion != null) MinGameVersion = s.MinGameVersion;
            }
        }

        // Called under mLock after a change.
        void SaveState()
        {
            if (mStateFile == null) return;
            State s = new State { Users = mUsers, Coupons = mCoupons, Scores = mScores, PvpRooms = mPvpRooms, GameEvents = mGameEvents, HeroEvent = mHeroEvent, NextMailNo = mNextMailNo, NextPvpKey = mNextPvpKey,
                DataVersionGate = DataVersionGate, ForcedUpdate = ForcedUpdate, MinGameVersion = MinGameVersion };
            File.WriteAllText(mStateFile + ".tmp", JsonSerializer.Serialize(s, sStateJson));
            File.Move(mStateFile + ".tmp", mStateFile, true);
        }
    }
}
