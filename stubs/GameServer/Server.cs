// Stand-in for the game's HTTP server: answers every path the game calls (gaps/data-and-server.md section 5) on 127.0.0.1, from its own state
// (kept in a file, see State.cs).
//
// API (namespace GameServer, class Server):
//   string Start(int port = 0)   reads the state file (GAME_SERVER_DATA, else PERSISTENT_DATA_PATH, else ./serverdata),
//                                listens on http://127.0.0.1:<port>/ (0 = a free port) and returns that base URL.
//   void Stop()                  stops listening (also Dispose()).
//   string BaseUrl               the base URL while running.
//   bool DataVersionGate         /check/checkVersion answers -3 with LAST_UPDATE = today (default false: 1).
//   bool ForcedUpdate            /check/gameVersion answers -2 (default false: 1).
//   string MinGameVersion        /check/gameVersion answers -2 to an older version (default "1.0.0", the game's CURRENT_GAME_VERSION).
//   TimeSpan ClockOffset         added to the real UTC clock for every date and time the server gives.
//   AddCoupon(couponNumber, couponType, rewardType, rewardDesc, rewardValue)   a coupon /coupon/check knows.
//   AddMail(userId, title, message, item, desc, count)                         a mail /mail/load lists for that user.
//   AddRestoreReward(userId, couponNumber, couponType, rewardType, rewardDesc, rewardValue)
//                                a reward CheckTargetMail.php hands that user once.
//   SetHeroEvent(heroKey, startDate, endDate)   the event hero /check/heroEvent answers (by default, and after a null key: a new SS hero every week).
//   AddGameEvent(eventKey, endDate)             an event /check/gameEvent lists (none by default).
//   RemoveGameEvent(eventKey)                   the event ends: /check/gameEvent no longer lists it.
//   IReadOnlyList<string> Requests              every request so far, "METHOD /path field=value&...".
// All hosts the game names arrive here (the engine's WWW rewrites them); the host part is ignored.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
    public sealed partial class Server : IDisposable
    {
        HttpListener mListener;
        readonly object mLock = new object();
        readonly List<string> mRequests = new List<string>();

        public string BaseUrl { get; private set; }
        public bool DataVersionGate { get; set; }
        public bool ForcedUpdate { get; set; }
        public string MinGameVersion { get; set; } = "1.0.0";
        public TimeSpan ClockOffset { get; set; }

        public IReadOnlyList<string> Requests { get { lock (mLock) return mRequests.ToArray(); } }

        public string Start(int port = 0)
        {
            LoadState();
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                HttpListener listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try { listener.Start(); }
                catch (HttpListenerException) when (port == 0 && attempt < 5) { listener.Close(); continue; }
                mListener = listener;
                BaseUrl = "http://127.0.0.1:" + p;
                Task.Run(() => Loop(listener));
                return BaseUrl;
            }
        }

        public void Stop()
        {
            HttpListener listener = mListener;
            mListener = null;
            if (listener != null && listener.IsListening) listener.Close();
        }

        public void Dispose() { Stop(); }

        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        async Task Loop(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync().ConfigureAwait(false); }
                catch (Exception) { return; }   // stopped
                try { Answer(context); }
                catch (Exception e) { Console.Out.WriteLine("[GameServer] " + context.Request.Url.AbsolutePath + ": " + e.Message); }
                finally { context.Response.Close(); }
            }
        }

        // One request: its form fields (POST) and query values, looked up by name ("" when absent).
        sealed class Request
        {
            public NameValueCollection Form, Query;
            public string this[string name] { get { return Form[name] ?? Query[name] ?? ""; } }
            public bool Has(string name) { return Form[name] != null || Query[name] != null; }
        }

        void Answer(HttpListenerContext context)
        {
            HttpListenerRequest http = context.Request;
            string body = "";
            if (http.HasEntityBody)
                using (StreamReader reader = new StreamReader(http.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            Request request = new Request { Form = HttpUtility.ParseQueryString(body), Query = HttpUtility.ParseQueryString(http.Url.Query) };
            string path = http.Url.AbsolutePath;

            object reply;
            lock (mLock)
            {
                mRequests.Add(http.HttpMethod + " " + path + " " + (body != "" ? body : http.Url.Query.TrimStart('?')));
                reply = Handle(path, request);
                SaveState();
            }

            HttpListenerResponse response = context.Response;
            if (reply == null) { response.StatusCode = 404; return; }
            string text = reply as string ?? JsonSerializer.Serialize(reply, reply.GetType());
            response.ContentType = reply is string ? "text/xml; charset=utf-8" : "application/json; charset=utf-8";
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        // ---- what tests may set ----

        public void AddCoupon(string couponNumber, string couponType, string rewardType, string rewardDesc, string rewardValue)
        {
            lock (mLock) { mCoupons[couponNumber] = new Coupon { Number = couponNumber, Type = couponType, RewardType = rewardType, Desc = rewardDesc, Value = rewardValue }; SaveState(); }
        }

        public void AddMail(string userId, string title, string message, string item, string desc, string count)
        {
            lock (mLock) { UserOf(userId).Mail.Add(new Mail { No = mNextMailNo++, Title = title, Message = message, Item = item, Desc = desc, Count = count }); SaveState(); }
        }

        public void AddRestoreReward(string userId, string couponNumber, string couponType, string rewardType, string rewardDesc, string rewardValue)
        {
            lock (mLock) { UserOf(userId).Restores.Enqueue(new Coupon { Number = couponNumber, Type = couponType, RewardType = rewardType, Desc = rewardDesc, Value = rewardValue }); SaveState(); }
        }

        public void SetHeroEvent(string heroKey, string startDate, string endDate)
        {
            lock (mLock) { mHeroEvent = heroKey == null ? null : new[] { heroKey, startDate, endDate }; SaveState(); }
        }

        public void AddGameEvent(string eventKey, string endDate)
        {
            lock (mLock) { mGameEvents.Add(new[] { eventKey, endDate }); SaveState(); }
        }

        public void RemoveGameEvent(string eventKey)
        {
            lock (mLock) { mGameEvents.RemoveAll(e => e[0] == eventKey); SaveState(); }
        }
    }
}
