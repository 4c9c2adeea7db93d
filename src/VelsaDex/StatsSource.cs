/*
 * Abstract base for a statistics source: subclasses supply the current WallboardStats snapshot,
 * start, stop, restart or change a connection described by WallboardHostSettings, raise status,
 * debug and connection events, and handle call-control commands, statistic resets and data
 * clearing. Only Started is stored here.
 */
using System;


namespace VelsaDex
{
    public abstract class StatsSource : IDisposable
    {
        public bool Started = false;
        public abstract WallboardStats CurrentStats();
        public abstract void RestartSource();
        public abstract void ChangeSource(WallboardHostSettings Config);
        public abstract void Dispose();
        public abstract void Start();
        public abstract void Stop();

        public abstract event StatusEvent EventLog;
        public abstract event DebugEvent DebugLog;
        public abstract event ConnectionEvent AgentSubscriptionFailure;
        public abstract event ConnectionEvent Connected;
        public abstract event ConnectionEvent Disconnected;
        public abstract void TestDBWrite();
        public abstract WallboardHostSettings Config { get; set; }
        public abstract SettingsReader SettingsReader { get; set; }
        public abstract void CallControl(string Command);
        public abstract void ResetStatistics();
        public abstract void ClearAllData();
        public abstract string CountryCode { get; }

    }
}
