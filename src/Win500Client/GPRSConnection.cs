/*
 * Connects the handheld to the network that a URL needs, using the Connection Manager in
 * cellcore.dll. Setup maps the URL to a destination network GUID and then waits for a
 * user-interactive connection to that network. Each handle it gets goes into one static list that
 * every Setup call adds to, until ReleaseAll releases them all and empties the list.
 */
namespace Win500Client {

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// Brings up the handheld's data connection through the Connection Manager

sealed class GPRSConnection {
    // Structure describing the connection asked of the Connection Manager
    struct CONNMGR_CONNECTIONINFO {
        /// <summary>
        /// Fields keep the native order, since a C# struct is laid out sequentially; cbSize must
        /// hold the marshalled size before the call.
        /// </summary>
        internal uint cbSize;
        internal uint dwParams;
        internal uint dwFlags;
        internal uint dwPriority;
        internal int bExclusive;
        internal int bDisabled;
        internal Guid guidDestNet;
        internal IntPtr hWnd;
        internal uint uMsg;
        internal IntPtr lParam;
        internal uint ulMaxCost;
        internal uint ulMinRcvBw;
        internal uint ulMaxConnLatency;
        };

    /// <summary>
    /// Tells the Connection Manager that only guidDestNet is filled in; hWnd and the other fields
    /// stay zero.
    /// </summary>
    const uint CONNMGR_PARAM_GUIDDESTNET = 1;
    const uint CONNMGR_PRIORITY_USERINTERACTIVE = 0x08000;
    const uint CONNMGR_STATUS_CONNECTED = 0x10;
    /// <summary>
    /// In milliseconds: Setup waits at most 30 seconds for the connection.
    /// </summary>
    const uint CONNECT_TIMEOUT = 30000;

    /// <summary>
    /// CharSet.Unicode marshals the URL as a UTF-16 string.
    /// </summary>
    [DllImport ("cellcore.dll", CharSet = CharSet.Unicode)]
    static extern int ConnMgrMapURL (string pwszURL, ref Guid pguid, ref uint pdwIndex);

    [DllImport ("cellcore.dll")]
    static extern int ConnMgrEstablishConnectionSync (ref CONNMGR_CONNECTIONINFO pConnInfo,
                                    out IntPtr phConnection, uint dwTimeout, out uint pdwStatus);

    [DllImport ("cellcore.dll")]
    static extern int ConnMgrReleaseConnection (IntPtr hConnection, int lCache);

    // Handles of the connections made, given back by ReleaseAll
    static List<IntPtr> connections = new List<IntPtr> ();

    // Connects the destination network of url; throws when it can't be connected
    public static void Setup (string url) {
        CONNMGR_CONNECTIONINFO ci = new CONNMGR_CONNECTIONINFO ();
        uint index = 0;

        // The GUID is written straight into ci.guidDestNet; a nonzero result counts as failure.
        if (ConnMgrMapURL (url, ref ci.guidDestNet, ref index) != 0)
            throw new Exception ("ConnMgrMapURL");

        ci.cbSize = (uint) Marshal.SizeOf (typeof (CONNMGR_CONNECTIONINFO));
        ci.dwParams = CONNMGR_PARAM_GUIDDESTNET;
        ci.dwPriority = CONNMGR_PRIORITY_USERINTERACTIVE;

        IntPtr hConnection;
        uint status;
        if (ConnMgrEstablishConnectionSync (ref ci, out hConnection, CONNECT_TIMEOUT, out status) != 0)
            throw new Exception ("ConnMgrEstablishConnectionSync");
        // The handle is kept before the status check, so ReleaseAll still releases a handle whose
        // connection did not come up.
        connections.Add (hConnection);
        if (status != CONNMGR_STATUS_CONNECTED)
            throw new Exception ("ConnMgrEstablishConnectionSync");
        }

    // Gives back every connection made by Setup
    public static void ReleaseAll () {
        foreach (IntPtr hConnection in connections)
            ConnMgrReleaseConnection (hConnection, 0);
        // Emptying the list stops a second ReleaseAll from releasing the same handles again.
        connections.Clear ();
        }
    }
}
