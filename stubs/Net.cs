// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net (Xbox LIVE and System Link sessions): MonoGame has no such
// namespace and no package serves it. Matchmaking is Xbox LIVE's and is not rebuilt: sessions live in this process
// only. Create checks its ranges and hosts a Lobby session, Find lists this process's open sessions of a type,
// Join adds a local gamer to one, and Dispose ends a session and unlists it. Nothing is sent over a network.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType { Local = 0, SystemLink, PlayerMatch, Ranked, LocalWithLeaderboards }

    public enum NetworkSessionState { Lobby = 0, Playing, Ended }

    /// <summary>
    /// Properties a session is created or searched with; the stand-in does not match on them.
    /// </summary>
    public class NetworkSessionProperties { }

    public class NetworkGamer : Gamer
    {
        internal NetworkSession Session;

        public bool IsReady { get; set; }

        internal NetworkGamer(string _displayName, NetworkSession _session) : base(_displayName)
        {
            Session = _session;
        }
    }

    public class LocalNetworkGamer : NetworkGamer
    {
        internal LocalNetworkGamer(string _displayName, NetworkSession _session) : base(_displayName, _session) { }
    }

    public class AvailableNetworkSession
    {
        internal NetworkSession Host;

        internal AvailableNetworkSession(NetworkSession _host) { Host = _host; }
    }

    public class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> _sessions) : base(_sessions) { }
    }

    public class NetworkSession : IDisposable
    {
        #region Fields

        private static readonly List<NetworkSession> openSessions = new List<NetworkSession>();

        // the host keeps the gamers of every session that joined it
        private NetworkSession host;
        private List<NetworkGamer> gamers;

        #endregion

        #region Properties

        public NetworkSessionType SessionType { get; private set; }
        public NetworkSessionState SessionState { get; private set; }
        public bool AllowHostMigration { get; set; }
        public bool AllowJoinInProgress { get; set; }
        public bool IsHost { get { return host == this; } }
        public int MaxGamers { get; private set; }
        public int PrivateGamerSlots { get; private set; }
        /// <summary>
        /// Both traffic counters are fixed at 0 here, unlike XNA, which reports the session's
        /// actual traffic.
        /// </summary>
        public int BytesPerSecondReceived { get { return 0; } }
        public int BytesPerSecondSent { get { return 0; } }
        /// <summary>
        /// Simulated latency and packet loss are only stored and affect nothing, whereas XNA
        /// applies them to the session's traffic.
        /// </summary>
        public TimeSpan SimulatedLatency { get; set; }
        public float SimulatedPacketLoss { get; set; }

        public bool IsEveryoneReady
        {
            get { return host.gamers.TrueForAll(gamer => gamer.IsReady); }
        }

        public GamerCollection<NetworkGamer> AllGamers
        {
            get { return new GamerCollection<NetworkGamer>(host.gamers.ToArray()); }
        }

        public GamerCollection<LocalNetworkGamer> LocalGamers
        {
            get
            {
                List<LocalNetworkGamer> local = new List<LocalNetworkGamer>();
                foreach (NetworkGamer gamer in host.gamers)
                {
                    if (gamer.Session == this) local.Add((LocalNetworkGamer)gamer);
                }
                return new GamerCollection<LocalNetworkGamer>(local);
            }
        }

        public GamerCollection<NetworkGamer> RemoteGamers
        {
            get { return new GamerCollection<NetworkGamer>(host.gamers.FindAll(gamer => gamer.Session != this)); }
        }

        #endregion

        private NetworkSession(NetworkSessionType _type, int _maxGamers, int _privateGamerSlots)
        {
            SessionType = _type;
            SessionState = NetworkSessionState.Lobby;
            MaxGamers = _maxGamers;
            PrivateGamerSlots = _privateGamerSlots;
            host = this;
            gamers = new List<NetworkGamer>(_maxGamers);
        }

        #region Create, Find and Join

        public static NetworkSession Create(NetworkSessionType _sessionType, int _maxLocalGamers, int _maxGamers)
        {
            return Create(_sessionType, _maxLocalGamers, _maxGamers, 0, null);
        }

        public static NetworkSession Create(NetworkSessionType _sessionType, int _maxLocalGamers, int _maxGamers, int _privateGamerSlots, NetworkSessionProperties _sessionProperties)
        {
            CheckLocalGamers(_maxLocalGamers);
            NetworkSession session = Host(_sessionType, _maxGamers, _privateGamerSlots);
            // This adds one gamer named "Player 1" whatever _maxLocalGamers is, unlike XNA, which
            // adds the signed-in local profiles.
            session.gamers.Add(new LocalNetworkGamer("Player 1", session));
            return session;
        }

        public static NetworkSession Create(NetworkSessionType _sessionType, IEnumerable<SignedInGamer> _localGamers, int _maxGamers, int _privateGamerSlots, NetworkSessionProperties _sessionProperties)
        {
            if (_localGamers == null) throw new ArgumentNullException("localGamers");
            List<SignedInGamer> local = new List<SignedInGamer>(_localGamers);
            CheckLocalGamers(local.Count);

            NetworkSession session = Host(_sessionType, _maxGamers, _privateGamerSlots);
            foreach (SignedInGamer gamer in local)
            {
                session.gamers.Add(new LocalNetworkGamer(gamer.DisplayName, session));
            }
            return session;
        }

        public static AvailableNetworkSessionCollection Find(NetworkSessionType _sessionType, int _maxLocalGamers, NetworkSessionProperties _searchProperties)
        {
            CheckLocalGamers(_maxLocalGamers);
            List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
            foreach (NetworkSession session in openSessions)
            {
                if (session.SessionType == _sessionType) found.Add(new AvailableNetworkSession(session));
            }
            return new AvailableNetworkSessionCollection(found);
        }

        public static AvailableNetworkSessionCollection Find(NetworkSessionType _sessionType, IEnumerable<SignedInGamer> _localGamers, NetworkSessionProperties _searchProperties)
        {
            if (_localGamers == null) throw new ArgumentNullException("localGamers");
            return Find(_sessionType, new List<SignedInGamer>(_localGamers).Count, _searchProperties);
        }

        /// <summary>
        /// Joins an open session with one local gamer; the joined session is not the host.
        /// </summary>
        public static NetworkSession Join(AvailableNetworkSession _availableSession)
        {
            if (_availableSession == null) throw new ArgumentNullException("availableSession");

            NetworkSession hostSession = _availableSession.Host;
            if (!openSessions.Contains(hostSession)) throw new InvalidOperationException("The session is no longer available.");
            if (hostSession.gamers.Count >= hostSession.MaxGamers) throw new InvalidOperationException("The session is full.");

            NetworkSession session = new NetworkSession(hostSession.SessionType, hostSession.MaxGamers, hostSession.PrivateGamerSlots);
            session.host = hostSession;
            hostSession.gamers.Add(new LocalNetworkGamer("Player " + (hostSession.gamers.Count + 1), session));
            return session;
        }

        private static NetworkSession Host(NetworkSessionType _sessionType, int _maxGamers, int _privateGamerSlots)
        {
            if (_maxGamers < 2 || _maxGamers > 31) throw new ArgumentOutOfRangeException("maxGamers");
            if (_privateGamerSlots < 0 || _privateGamerSlots > _maxGamers) throw new ArgumentOutOfRangeException("privateGamerSlots");

            NetworkSession session = new NetworkSession(_sessionType, _maxGamers, _privateGamerSlots);
            openSessions.Add(session);
            return session;
        }

        private static void CheckLocalGamers(int _maxLocalGamers)
        {
            if (_maxLocalGamers < 1 || _maxLocalGamers > 4) throw new ArgumentOutOfRangeException("maxLocalGamers");
        }

        #endregion

        /// <summary>
        /// Does nothing in this stub; XNA's Update sends and receives the session's data and raises
        /// its gamer and state events.
        /// </summary>
        public void Update() { }

        /// <summary>
        /// Ends the session: a host is unlisted, a joined session takes its gamers out of the host.
        /// </summary>
        public void Dispose()
        {
            if (IsHost) openSessions.Remove(this);
            else host.gamers.RemoveAll(gamer => gamer.Session == this);
            SessionState = NetworkSessionState.Ended;
        }
    }
}
