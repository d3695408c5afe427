/*
 * Runs MainForm against a loopback TcpListener that acts as the server, so each test controls both
 * ends of the connection. The constructor starts the listener and the form and points the form's
 * ServerPort at the listener. Connect clicks the menu item and accepts the form's socket. After
 * that, tests send framed packets built by Packet and read key packets back. Dispose disconnects
 * first when the form is still started.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Win500Client;
using Xunit;

// Connect, remote LCD and LED, audio and keys, with a listener here in the server's place.
public class ConnectionTests : IDisposable
{
    /// <summary>
    /// Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
    /// </summary>
    readonly TcpListener listener = new TcpListener (IPAddress.Loopback, 0);
    readonly MainForm form;
    Socket server;

    public ConnectionTests ()
    {
        listener.Start ();
        form = Ui.Start ();
        // Set writes the form's private ServerPort field by reflection, before any connect.
        Ui.Set (form, "ServerPort", ((IPEndPoint) listener.LocalEndpoint).Port);
    }

    public void Dispose ()
    {
        // The same menu item toggles between Connect and Disconnect, so clicking it here closes a
        // live connection before the form is disposed.
        if (Ui.Get<bool> (form, "Started"))
            Ui.Click (form, "menuItem_Connect");
        form.Dispose ();
        if (server != null)
            server.Close ();
        listener.Stop ();
    }

    void Connect ()
    {
        Ui.Click (form, "menuItem_Connect");
        // Blocks until the form's connect reaches the listener; the 5-second timeout makes a
        // missing key packet fail the test instead of hanging it.
        server = listener.AcceptSocket ();
        server.ReceiveTimeout = 5000;
    }

    /// <summary>
    /// Frame: command byte, 16-bit total length, 32-bit time, body, then the 16-bit sum of every
    /// byte before it. BitConverter writes in the machine's byte order. For example, 'c' with no
    /// body is 9 bytes long, with 9 and 0 in bytes 1 and 2.
    /// </summary>
    static byte[] Packet (char cmd, uint time, params byte[] body)
    {
        int length = 7 + body.Length + 2;
        byte[] p = new byte[length];
        p[0] = (byte) cmd;
        p[1] = (byte) length;
        p[2] = (byte) (length >> 8);
        BitConverter.GetBytes (time).CopyTo (p, 3);
        body.CopyTo (p, 7);
        ushort sum = 0;
        for (int i = 0; i < length - 2; i++)
            sum += p[i];
        BitConverter.GetBytes (sum).CopyTo (p, length - 2);
        return p;
    }

    /// <summary>
    /// Tests use byte 0 as a marker to see that a packet was handled; byte 8 is the LED's red.
    /// </summary>
    static byte[] Status (byte first, byte red)
    {
        byte[] status = new byte[16];
        status[0] = first;
        status[8] = red;
        return status;
    }

    [Fact]
    public void ConnectShowsTheRemoteLcdAndLed ()
    {
        Connect ();
        Assert.Equal ("Disconnect", Ui.Get<MenuItem> (form, "menuItem_Connect").Text);
        Assert.False (Ui.Get<MenuItem> (form, "menuItem_Exit").Enabled);

        // 64 characters, four lines of 16, then the two icon bytes 5 and 0x40.
        byte[] lcd = Encoding.ASCII.GetBytes ("LINE ONE        LINE TWO        LINE THREE      LINE FOUR       \u0005\u0040");
        server.Send (Packet ('L', 1000, lcd));
        // The condition is never true, so this only pumps messages for 200 ms.
        Ui.WaitFor (() => false, 200);
        // A 'd' that arrives in two parts, its mask not all here, and a 'c' with no payload.
        byte[] good = Packet ('d', 1200, 0, 0, 2, 0, 0, 0, 0, 0, 6, 0x40, (byte) 'Y');
        // Only the 7-byte header and 3 of the 8 mask bytes go first, so the client has to hold the
        // partial packet. The mask sets bit 1 of byte 2, which is LCD position 17, the 'I' of
        // "LINE TWO", and that becomes 'Y'.
        server.Send (good, 10, SocketFlags.None);
        Ui.WaitFor (() => false, 200);
        server.Send (good, 10, good.Length - 10, SocketFlags.None);
        byte[] bad = Packet ('d', 1100, 1, 0, 0, 0, 0, 0, 0, 0, 5, 0x40, (byte) 'X');
        // The broken checksum must make the client drop this packet; otherwise 'X' would replace
        // the first 'L'.
        bad[bad.Length - 1] ^= 1;
        server.Send (bad);
        server.Send (Packet ('c', 1250));
        server.Send (Packet ('S', 1300, Status (0, 200)));
        // Packets on one stream are handled in order, so once Status[0] reads 1 every earlier
        // packet has been handled.
        server.Send (Packet ('S', 1600, Status (1, 200)));

        // The array is fetched before the wait, so the assertion relies on the form updating this
        // same array in place.
        char[] text = Ui.Get<char[]> (form, "LCDText");
        Assert.True (Ui.WaitFor (() => Ui.Get<byte[]> (form, "Status")[0] == 1));
        Assert.Equal ("LINE ONE        LYNE TWO        LINE THREE      LINE FOUR       ", new string (text));
        Assert.Equal (6, Ui.Get<byte> (form, "LCDIcons1"));
        Assert.Equal (0x40, Ui.Get<byte> (form, "LCDIcons2"));
        // Status bytes 8..10 give the LED: red 200 shows as (200 - 40) * 128 / 216 + 128.
        Bitmap led = Ui.Get<Bitmap> (form, "myBitmap_LED");
        // Worked value: (200 - 40) * 128 = 20480, and 20480 / 216 = 94 in integer division, so 94
        // + 128 gives 222.
        Assert.True (Ui.WaitFor (() => led.GetPixel (0, 0).ToArgb () == Color.FromArgb (222, 0, 0).ToArgb ()));
    }

    [Fact]
    public void KeySendsItsCode ()
    {
        Connect ();
        Ui.Click (form, "button_F1");
        byte[] b = new byte[10];
        // Receive may return fewer bytes than asked for, so the loop runs until all 10 have
        // arrived.
        for (int n = 0; n < 10; )
            n += server.Receive (b, n, 10 - n, SocketFlags.None);
        Assert.Equal (new byte[] { (byte) 'k', 10, 0 }, new[] { b[0], b[1], b[2] });
        Assert.Equal (31, b[7]);
        int sum = 0;
        for (int i = 0; i < 8; i++)
            sum += b[i];
        // The checksum is the sum of bytes 0..7, stored low byte first.
        Assert.Equal (sum, b[8] | b[9] << 8);
    }

    [Fact]
    public void AudioReachesTheSoundDeviceUntilMuted ()
    {
        string file = Path.GetTempFileName ();
        // The test reads back from this file what reached the sound device.
        Environment.SetEnvironmentVariable ("COREDLL_WAVE_FILE", file);
        try
        {
            Connect ();
            // The header size comes from the client's own WAVEHDR type, so it matches that type's
            // marshalled layout on this platform.
            int hdr = Marshal.SizeOf (typeof (MainForm).Assembly.GetType ("Win500Client.waveInterface+WAVEHDR"));
            Func<byte, byte[]> block = fill => {
                byte[] body = new byte[hdr + 4000];
                BitConverter.GetBytes (4000).CopyTo (body, 4);
                for (int i = hdr; i < body.Length; i++)
                    body[i] = fill;
                return body;
            };
            // Three 4000-byte blocks, filled with 1, 2 and 3, at times 1000, 1250 and 1500.
            for (byte k = 1; k <= 3; k++)
                server.Send (Packet ('a', 1000 + 250u * (k - 1u), block (k)));
            Assert.True (Ui.WaitFor (() => new FileInfo (file).Length == 12000));
            byte[] played = File.ReadAllBytes (file);
            // Each byte must come from its own block: byte 5000 gives 5000 / 4000 + 1 = 2.
            for (int i = 0; i < played.Length; i++)
                Assert.Equal (i / 4000 + 1, played[i]);

            // Two clicks on Keys bring up the page that shows MUTE.
            Ui.Click (form, "menuItem_Keys");
            Ui.Click (form, "menuItem_Keys");
            Ui.Click (form, "button_MUTE");
            server.Send (Packet ('a', 1750, block (4)));
            server.Send (Packet ('a', 2000, block (5)));
            // Status 7 marks that both muted blocks have been handled; the extra 300 ms then gives
            // playback time to show up if it was going to.
            server.Send (Packet ('S', 2300, Status (7, 0)));
            Assert.True (Ui.WaitFor (() => Ui.Get<byte[]> (form, "Status")[0] == 7));
            Ui.WaitFor (() => false, 300);
            Assert.Equal (12000, new FileInfo (file).Length);
        }
        finally
        {
            // Undoes mute when the test got as far as setting it.
            if (Muted ())
                Ui.Click (form, "button_MUTE");
            // Clearing the variable keeps later tests from writing to the file.
            Environment.SetEnvironmentVariable ("COREDLL_WAVE_FILE", null);
            File.Delete (file);
        }
    }

    bool Muted ()
    {
        // The mute state is read from the button colour, which turns red when muted.
        return Ui.Get<Button> (form, "button_MUTE").BackColor == Color.Red;
    }

    [Fact]
    public void ConnectFailureAndDisconnectLeaveTheMenuAtConnect ()
    {
        // Takes a port that was free and then stops listening on it, so connecting to it is
        // refused.
        TcpListener closed = new TcpListener (IPAddress.Loopback, 0);
        closed.Start ();
        int port = ((IPEndPoint) closed.LocalEndpoint).Port;
        closed.Stop ();
        Ui.Set (form, "ServerPort", port);
        string message = null;
        // The failure message box is the modal form; its text is captured as it is closed.
        Ui.Modal (() => Ui.Click (form, "menuItem_Connect"), box => message = Ui.CloseMessageBox (box));
        Assert.Equal ("Unable to connect to server localhost:" + port, message);
        Assert.Equal ("Connect", Ui.Get<MenuItem> (form, "menuItem_Connect").Text);

        Ui.Set (form, "ServerPort", ((IPEndPoint) listener.LocalEndpoint).Port);
        Connect ();
        Ui.Click (form, "menuItem_Connect");
        Assert.Equal ("Connect", Ui.Get<MenuItem> (form, "menuItem_Connect").Text);
        Assert.True (Ui.Get<MenuItem> (form, "menuItem_Exit").Enabled);
        // A zero-byte receive shows that the form closed its socket on Disconnect.
        Assert.Equal (0, server.Receive (new byte[1]));

        Connect ();
        // Closing the server end must be noticed by the form, which then puts the menu back to
        // Connect on its own.
        server.Close ();
        Assert.True (Ui.WaitFor (() => Ui.Get<MenuItem> (form, "menuItem_Connect").Text == "Connect"));
        Assert.True (Ui.Get<MenuItem> (form, "menuItem_Exit").Enabled);
    }
}
