// Stand-in for the remote server that Win500Client connects to: the real one drives a radio
// scanner, which is not here. It serves one client at a time on this machine, on the TCP port
// given on its command line, in the client's wire format: status, LCD and an audio tone out,
// key presses in. The last key code that it gets is shown on the LCD's last line.
// Usage: mono ScannerServer.exe PORT [LINE1 [LINE2 [LINE3 [LINE4]]]]
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

static class ScannerServer
{
    const int AudioBlock = 4000;              // 8-bit 8 kHz PCM, half a second
    static readonly Stopwatch clock = Stopwatch.StartNew ();
    static char[] lcd = new char[64];
    static double phase;

    static void Main (string[] args)
    {
        int port = int.Parse (args[0]);
        for (int line = 0; line < 4; line++)
            SetLine (line, line + 1 < args.Length ? args[line + 1] : "");
        TcpListener listener = new TcpListener (IPAddress.Loopback, port);
        listener.Start ();
        Console.WriteLine ("ScannerServer: listening on port {0}", port);
        while (true)
        {
            using (Socket client = listener.AcceptSocket ())
            {
                Console.WriteLine ("ScannerServer: client connected");
                try
                {
                    Serve (client);
                }
                catch (SocketException)
                {
                }
                Console.WriteLine ("ScannerServer: client gone");
            }
        }
    }

    static void SetLine (int line, string text)
    {
        text = text.PadRight (16).Substring (0, 16);
        text.CopyTo (0, lcd, line * 16, 16);
    }

    // A command byte, the packet's whole length, a timestamp, the body and the sum of all before.
    static byte[] Packet (char cmd, byte[] body)
    {
        int length = 7 + body.Length + 2;
        uint time = (uint) clock.ElapsedMilliseconds;
        byte[] p = new byte[length];
        p[0] = (byte) cmd;
        p[1] = (byte) length;
        p[2] = (byte) (length >> 8);
        for (int i = 0; i < 4; i++)
            p[3 + i] = (byte) (time >> (8 * i));
        Buffer.BlockCopy (body, 0, p, 7, body.Length);
        ushort sum = 0;
        for (int i = 0; i < length - 2; i++)
            sum += p[i];
        p[length - 2] = (byte) sum;
        p[length - 1] = (byte) (sum >> 8);
        return p;
    }

    static void Serve (Socket client)
    {
        const byte Icons1 = 0, Icons2 = 0x40;   // backlight on
        char[] shown = null;
        byte[] inBuf = new byte[256];
        int inCount = 0;
        long nextTick = 0, nextAudio = 0;

        while (true)
        {
            long now = clock.ElapsedMilliseconds;
            if (now >= nextTick)
            {
                nextTick = now + 100;
                byte[] status = new byte[16];
                status[9] = 200;                 // LED colour in bytes 8..10: green
                client.Send (Packet ('S', status));
                if (shown == null)
                {
                    byte[] body = new byte[66];
                    for (int i = 0; i < 64; i++)
                        body[i] = (byte) lcd[i];
                    body[64] = Icons1;
                    body[65] = Icons2;
                    client.Send (Packet ('L', body));
                    shown = (char[]) lcd.Clone ();
                }
                else
                {
                    byte[] body = new byte[10 + 64];
                    int n = 10;
                    for (int i = 0; i < 64; i++)
                        if (lcd[i] != shown[i])
                        {
                            body[i / 8] |= (byte) (1 << (i % 8));
                            body[n++] = (byte) lcd[i];
                            shown[i] = lcd[i];
                        }
                    if (n > 10)
                    {
                        body[8] = Icons1;
                        body[9] = Icons2;
                        Array.Resize (ref body, n);
                        client.Send (Packet ('d', body));
                    }
                }
            }
            if (now >= nextAudio)
            {
                nextAudio = now + 500;
                client.Send (Packet ('a', AudioBody ()));
            }
            if (client.Poll (10000, SelectMode.SelectRead))
            {
                int n = client.Receive (inBuf, inCount, inBuf.Length - inCount, SocketFlags.None);
                if (n == 0)
                    return;
                inCount += n;
                inCount = ReadKeys (inBuf, inCount);
            }
        }
    }

    // A header of the size of the client's WAVEHDR (four pointers and four 32-bit fields),
    // with the block's length at its bytes 4..7, then the block: a 1 kHz tone.
    static byte[] AudioBody ()
    {
        int hdrSize = 4 * IntPtr.Size + 16;
        byte[] body = new byte[hdrSize + AudioBlock];
        for (int i = 0; i < 4; i++)
            body[4 + i] = (byte) (AudioBlock >> (8 * i));
        for (int i = 0; i < AudioBlock; i++)
        {
            body[hdrSize + i] = (byte) (128 + 60 * Math.Sin (phase));
            phase += 2 * Math.PI * 1000 / 8000;
        }
        return body;
    }

    // Takes the 'k' packets from the front of buf, skipping bytes that start no good one;
    // returns the count of bytes left.
    static int ReadKeys (byte[] buf, int count)
    {
        while (count > 0)
        {
            int skip = 1;
            if (buf[0] == 'k' && count < 10)
                break;
            if (buf[0] == 'k' && buf[1] == 10 && buf[2] == 0)
            {
                ushort sum = 0;
                for (int i = 0; i < 8; i++)
                    sum += buf[i];
                if (buf[8] == (byte) sum && buf[9] == (byte) (sum >> 8))
                {
                    Console.WriteLine ("ScannerServer: key {0}", buf[7]);
                    SetLine (3, "KEY " + buf[7]);
                    skip = 10;
                }
            }
            Buffer.BlockCopy (buf, skip, buf, 0, count - skip);
            count -= skip;
        }
        return count;
    }
}
