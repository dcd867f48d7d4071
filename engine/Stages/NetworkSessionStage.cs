/*
 * Holds at most one XNA NetworkSession at a time and wraps the calls that create, find and join
 * sessions. Each CreateSession overload and JoinSession keep the current session until the new one
 * exists, then dispose the old one. On failure they return null, leave the current session in
 * place, and store the exception text in a per-operation error string that Info reports.
 * FindSessions keeps its result for JoinSession, which picks a session from it by index, so a
 * search must succeed before a join. Update pumps the live session each frame, and
 * EndNetworkSessions or Dispose closes it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;


namespace ObneVio.Stages
{
    public class NetworkSessionStage : Stage
    {

        #region Fields

        /// <summary>
        /// The one live session, or null. It is replaced only after a new session has been created
        /// or joined successfully.
        /// </summary>
        NetworkSession networkSession = null;
        /// <summary>
        /// Result of the last FindSessions call, kept so JoinSession can index into it. It is null
        /// before any search and after a failed one.
        /// </summary>
        AvailableNetworkSessionCollection availableSessions = null;

        /// <summary>
        /// Last error text for each kind of operation, reset to "None." after that operation's
        /// latest success. Only Info reads these strings, so a failure stays visible until the same
        /// operation next succeeds.
        /// </summary>
        string onCreateErrorMessage     = "None.";
        string onAvailableErrorMessage  = "None.";
        string onJoinErrorMessage       = "None.";

        #endregion


        #region Properties

        public override string Name
        { get { return "NetworkSessionStage"; } }


        public override bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }
 

        public NetworkSession NetworkSession
        {
            get
            {
                return networkSession;
            }
        }

        /// <summary>
        /// These three properties return null while there is no session, so callers need a null
        /// check before reading Count or iterating.
        /// </summary>
        public GamerCollection<NetworkGamer> AllGamers
        {
            get
            {
                if (networkSession == null) return null;
                else return networkSession.AllGamers;
            }
        }
        public GamerCollection<LocalNetworkGamer> LocalGamers
        {
            get
            {
                if (networkSession == null) return null;
                else return networkSession.LocalGamers;
            }
        }
        public GamerCollection<NetworkGamer> RemoteGamers
        {
            get
            {
                if (networkSession == null) return null;
                else return networkSession.RemoteGamers;
            }
        }


        #endregion


        #region Constructors and Destructors

        public NetworkSessionStage(Application.Application _application, bool _enabled) : base(_application)
        {
            enabled        = _enabled;
            networkSession = null;
        }

        public override void Initialize()
        {
        }

        public override void Dispose()
        {
            if (networkSession != null)
            {
                networkSession.Dispose();
                networkSession = null;
            }
        }


        #endregion


        #region Methods

        public override void LoadContent()
        {
            contentLoaded           = true;
            contentLoadedPercentual = 100.0f;
        }

        public override void UnloadContent()
        {
            contentLoaded           = false;
            contentLoadedPercentual = 0.0f;
        }

        public override void BeginRun()
        {
        }

        /// <summary>
        /// NetworkSession.Update has to be called regularly for the session to send and receive
        /// data and raise its events. With no session, this does nothing.
        /// </summary>
        public override void Update(float _time)
        {
            if (networkSession != null)
            {
                networkSession.Update();
            }
        }

        public override void EndRun()
        {
        }
 
        public override void BeginDraw()
        {
        }

        public override void Draw(float _time)
        {
        }

        public override void EndDraw()
        {
        }

        public override void OnActivated(object _sender, EventArgs _args)
        {
        }
        public override void OnDeactivated(object _sender, EventArgs _args)
        {
        }

        public override void ShowMissingRequirementMessage(Exception _exception)
        {
        }


        /// <summary>
        /// If Create throws, the assignment inside try never completes, so networkSession still
        /// refers to the old session and that session is not disposed.
        /// </summary>
        public NetworkSession CreateSession(NetworkSessionType _type, int _maxLocalGamers, int _maxGamers)
        {
            // one session at a time: the one before ends once the new one is had
            NetworkSession previous = networkSession;

            try
            {
                networkSession = NetworkSession.Create(_type, _maxLocalGamers, _maxGamers);
            }
            catch (Exception exception)
            {

                onCreateErrorMessage = exception.Message;

                return null;
            }

            if (previous != null) previous.Dispose();

            onCreateErrorMessage = "None.";

            return networkSession;
        }

        /// <summary>
        /// Rejects the request before calling XNA when the private slots would fill or exceed the
        /// total. For example, 8 private slots out of 8 gamers is refused, while 7 out of 8 passes.
        /// Otherwise it follows the same keep-then-dispose steps as the first overload.
        /// </summary>
        public NetworkSession CreateSession(NetworkSessionType _type, int _maxLocalGamers, int _maxGamers, int _privateGamerSlots, NetworkSessionProperties _sessionProperties)
        {
            if (_privateGamerSlots >= _maxGamers)
            {
                onCreateErrorMessage = "The _privateGamerSlots need to be < _maxGamers.";

                return null;
            }

            NetworkSession previous = networkSession;

            try
            {
                networkSession = NetworkSession.Create(_type, _maxLocalGamers, _maxGamers, _privateGamerSlots, _sessionProperties);
            }
            catch (Exception exception)
            {

                onCreateErrorMessage = exception.Message;

                return null;
            }

            if (previous != null) previous.Dispose();

            onCreateErrorMessage = "None.";

            return networkSession;
        }

        /// <summary>
        /// Same as the previous overload, but it names the signed-in local gamers to add instead of
        /// giving a maximum local count.
        /// </summary>
        public NetworkSession CreateSession(NetworkSessionType _type, System.Collections.Generic.IEnumerable<SignedInGamer> _localGamers, int _maxGamers, int _privateGamerSlots, NetworkSessionProperties _sessionProperties)
        {
            if (_privateGamerSlots >= _maxGamers)
            {
                onCreateErrorMessage = "The _privateGamerSlots need to be < _maxGamers.";

                return null;
            }

            NetworkSession previous = networkSession;

            try
            {
                networkSession = NetworkSession.Create(_type, _localGamers, _maxGamers, _privateGamerSlots, _sessionProperties);
            }
            catch (Exception exception)
            {

                onCreateErrorMessage = exception.Message;

                return null;
            }

            if (previous != null) previous.Dispose();

            onCreateErrorMessage = "None.";

            return networkSession;
        }

        /// <summary>
        /// Clears availableSessions first, so a failed search leaves it null and JoinSession will
        /// not join from an older list. Returns the collection on success and null on failure, with
        /// the error text stored in onAvailableErrorMessage.
        /// </summary>
        public AvailableNetworkSessionCollection FindSessions(NetworkSessionType _type, int _maxLocalGamers, NetworkSessionProperties _searchProperties)
        {
            availableSessions = null;

            try
            {
                availableSessions = NetworkSession.Find(_type, _maxLocalGamers, _searchProperties);
            }
            catch (Exception exception)
            {

                onAvailableErrorMessage = exception.Message;

                return availableSessions;
            }

            onAvailableErrorMessage = "None.";

            return availableSessions;
        }

        /// <summary>
        /// Variant that takes the signed-in local gamers who will join. Its clearing and error
        /// handling match the other FindSessions.
        /// </summary>
        public AvailableNetworkSessionCollection FindSessions(NetworkSessionType _type, System.Collections.Generic.IEnumerable<SignedInGamer> _localGamers, NetworkSessionProperties _searchProperties)
        {
            availableSessions = null;

            try
            {
                availableSessions = NetworkSession.Find(_type, _localGamers, _searchProperties);
            }
            catch (Exception exception)
            {

                onAvailableErrorMessage = exception.Message;

                return availableSessions;
            }

            onAvailableErrorMessage = "None.";

            return availableSessions;
        }

                
        /// <summary>
        /// Joins an entry from the list stored by the last FindSessions. Three checks run in order,
        /// each with its own message: no list, an empty list, then an index at or past Count (e.g.
        /// index 3 when three sessions were found). A successful join disposes the previous
        /// session; a failed one keeps it.
        /// </summary>
        public NetworkSession JoinSession(int _availableSessionsIndex)
        {
            if (availableSessions == null)
            {
                onJoinErrorMessage = "You will need to call AvailableSessions() first.";
                return null;
            }

            if (availableSessions.Count == 0)
            {
                onJoinErrorMessage = "availableSessions.Count = 0";
                return null;
            }

            if (_availableSessionsIndex >= availableSessions.Count)
            {
                onJoinErrorMessage = "_availableSessionsIndex is out of range.";
                return null;
            }


            NetworkSession previous = networkSession;

            try
            {
                networkSession = NetworkSession.Join(availableSessions[_availableSessionsIndex]);
            }

            catch (Exception exception)
            {

                onJoinErrorMessage = exception.Message;

                return null;
            }

            if (previous != null) previous.Dispose();

            onJoinErrorMessage = "None.";
            
            return networkSession;
        }

        /// <summary>
        /// Closes the session and clears the field. The stored search results and error messages
        /// are left as they are.
        /// </summary>
        public void EndNetworkSessions()
        {
            if (networkSession != null)
            {
                networkSession.Dispose();
                networkSession = null;
            }
        }


        /// <summary>
        /// When a session exists, lists its type, state, flags, traffic, simulated conditions and
        /// gamer counts; the three error strings are always listed. SimulatedLatency prints
        /// TimeSpan.Milliseconds, which is only the millisecond component, so 1.25 seconds shows as
        /// 250.
        /// </summary>
        public override System.Collections.Generic.List<string> Info()
        {
            info.Clear();

            info.Add(Name);

            if (networkSession != null)
            {

                // Each comparison is separate, and a type or state not named here adds no line.
                if (networkSession.SessionType == NetworkSessionType.Local) info.Add("Network Session Type = Local");
                if (networkSession.SessionType == NetworkSessionType.LocalWithLeaderboards) info.Add("Network Session Type = LocalWithLeaderboards");
                if (networkSession.SessionType == NetworkSessionType.PlayerMatch) info.Add("Network Session Type = PlayerMatch");
                if (networkSession.SessionType == NetworkSessionType.Ranked) info.Add("Network Session Type = Ranked");
                if (networkSession.SessionType == NetworkSessionType.SystemLink) info.Add("Network Session Type = SystemLink");


                if (networkSession.SessionState == NetworkSessionState.Lobby) info.Add("Network Session State = Lobby");
                if (networkSession.SessionState == NetworkSessionState.Playing) info.Add("Network Session State = Playing");
                if (networkSession.SessionState == NetworkSessionState.Ended) info.Add("Network Session State = Ended");


                info.Add("Allow Host Migration = "      + networkSession.AllowHostMigration.ToString());
                info.Add("Allow JoinIn Progress = "     + networkSession.AllowJoinInProgress.ToString());
                info.Add("Is Host = "                   + networkSession.IsHost.ToString());
                info.Add("Is Everyone Ready = "         + networkSession.IsEveryoneReady.ToString());
                info.Add("Bytes Per Second Received = " + networkSession.BytesPerSecondReceived.ToString());
                info.Add("Bytes Per Second Sent = "     + networkSession.BytesPerSecondSent.ToString());
                info.Add("Simulated Latency = "         + networkSession.SimulatedLatency.Milliseconds.ToString());
                info.Add("Simulated Packet Loss = "     + networkSession.SimulatedPacketLoss.ToString());
                info.Add("Max Gamers = "                + networkSession.MaxGamers.ToString());
                info.Add("Private Gamer Slots = "       + networkSession.PrivateGamerSlots.ToString());

                info.Add("All    Gamers = "             + networkSession.AllGamers.Count.ToString());
                info.Add("Local  Gamers = "             + networkSession.LocalGamers.Count.ToString());
                info.Add("Remote Gamers = "             + networkSession.RemoteGamers.Count.ToString());
            }
            else
            {
                info.Add("Network Session = null");
            }

            info.Add("Error message on Create Session: "    + onCreateErrorMessage);
            info.Add("Error message on Available Session: " + onAvailableErrorMessage);
            info.Add("Error message on Join Session: "      + onJoinErrorMessage);
           
            return info;
        }

        #endregion
    }
}
