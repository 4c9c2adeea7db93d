/*
 * Shared enums for call, agent, chart-cache and help-page states, plus string-payload delegate
 * types for connect, connection, debug and status notifications.
 */
using System;

namespace VelsaDex
{
    public enum CallState
    {
        Unknown,
        Ringing,
        Connected
    }
    /// <summary>
    /// Values are implicit integers from 0 in declaration order, so inserting a member renumbers
    /// those after it.
    /// </summary>
    public enum AgentState
    {
        OnCall,
        Available,
        SignIn,
        Unavailable,
        SignOut,
        WrapUp,
        Unknown
    }

    public enum ChartCacheStatus
    {
        Created,
        HistoricalLoading,
        Normal
    }

    public enum HelpPage
    {
        Main,
        Config,
        EventView,
        Host,
        WallboardLayouts,
        ProductCodes
    }

    public delegate void ConnectEvent(string Data);
    public delegate void ConnectionEvent(string Data);
    public delegate void DebugEvent(string Data);
    public delegate void StatusEvent(string Type, string Data, string Raw);
}
