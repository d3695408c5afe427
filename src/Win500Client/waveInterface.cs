/*
 * Plays 8 kHz mono audio, either 8-bit PCM or GSM 6.10, through the waveOut functions in
 * coredll.dll. All state is static and shared: the device handle, the fixed frame length and a
 * queue of blocks handed to the device. Open sets the format, opens the default device with no
 * callback, sets the volume and creates the queue, so it must run before AddSoundData, SetVolume,
 * Reset or Close. Each AddSoundData call copies one frame into a new block, writes it and queues
 * it. Later calls poll the done flag to free blocks that have finished playing, and Close frees
 * whatever remains.
 */
namespace Win500Client {

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// Wraps around Waveform Audio functions

sealed class waveInterface {
    // Structure defining the header used by Waveform Audio
    public struct WAVEHDR {
        /// <summary>
        /// Pointers to this struct go straight to the native waveOut calls, so field order and
        /// sizes must stay as they are; only lpData, dwBufferLength and dwFlags are filled in here.
        /// </summary>
        internal unsafe byte* lpData; // buffer
        internal uint dwBufferLength; // size
        internal uint dwBytesRecorded;
        internal unsafe uint* dwUser; // for client's use
        internal uint dwFlags;
        internal uint dwLoops;
        internal unsafe WAVEHDR* lpNext;
        internal unsafe uint* reserved;
        };

    const ushort WAVE_FORMAT_PCM = 1;
    const ushort WAVE_FORMAT_GSM610 = 49;
    /// <summary>
    /// Casting -1 gives 0xFFFFFFFF, which asks waveOutOpen for the default output device.
    /// </summary>
    const uint WAVE_MAPPER = unchecked ( (uint) -1 );
    const uint CALLBACK_NULL = 0;
    /// <summary>
    /// With CALLBACK_NULL the device sends no notification, so finished buffers are found by
    /// testing this bit in dwFlags.
    /// </summary>
    const uint WHDR_DONE = 1;

    public struct WAVEFORMATEX {
        internal ushort wFormatTag;
        internal ushort nChannels;
        internal uint   nSamplesPerSec;
        internal uint   nAvgBytesPerSec;
        internal ushort nBlockAlign;
        internal ushort wBitsPerSample;
        internal ushort cbSize;
        /// <summary>
        /// This field sits after cbSize; it is the extra data that cbSize = 2 declares for GSM
        /// 6.10.
        /// </summary>
        internal ushort wSamplesPerBlock;
        };

    [DllImport ("coredll.dll")]
    static extern unsafe uint waveOutOpen (IntPtr* phwo, uint uDeviceID, WAVEFORMATEX* pwfx,
                                    uint dwcb, uint dwInstance, uint dwfOpen);
    [DllImport ("coredll.dll")]
    static extern uint waveOutClose (IntPtr hwo);

    [DllImport ("coredll.dll")]
    static extern uint waveOutReset (IntPtr hwo);

    [DllImport ("coredll.dll")]
    static extern unsafe uint waveOutPrepareHeader (IntPtr hwo, WAVEHDR* wh, uint cbwh);

    [DllImport ("coredll.dll")]
    static extern unsafe uint waveOutUnprepareHeader (IntPtr hwo, WAVEHDR* wh, uint cbwh);

    [DllImport ("coredll.dll")]
    static extern unsafe uint waveOutWrite (IntPtr hwo, WAVEHDR* wh, uint cbwh);

    [DllImport ("coredll.dll")]
    static extern uint waveOutSetVolume (IntPtr hwo, uint dwVolume);

    // Module level variables

    static IntPtr hWaveOut;
    /// <summary>
    /// The number of bytes copied from each AddSoundData call, fixed when Open runs.
    /// </summary>
    static int soundDataLen;


    // Queue to contain playing buffers
    static Queue<IntPtr> bufferQueue;

    /// <summary>
    /// While true, AddSoundData still frees finished blocks but drops new data and returns 0;
    /// SetVolume clears it.
    /// </summary>
    public static bool Muted = false;

    // Waveform Audio interface

    // Opens Waveform Audio
    internal static unsafe int  Open (int soundFrameSize, int volume, bool compressed) {

        WAVEFORMATEX wfx = new WAVEFORMATEX ();

        if (compressed) {
            // set the GSM610 format
            wfx.wFormatTag = WAVE_FORMAT_GSM610;
            wfx.nChannels = 1;
            wfx.nSamplesPerSec = 8000;
            wfx.nBlockAlign = 65;
            wfx.wSamplesPerBlock = 320;
            // Each 65-byte block holds 320 samples, so 8000 / 320 * 65 = 25 * 65 = 1625 bytes per
            // second.
            wfx.nAvgBytesPerSec = wfx.nSamplesPerSec / wfx.wSamplesPerBlock * wfx.nBlockAlign;
            wfx.wBitsPerSample = 0;
            wfx.cbSize = 2;
            }
        else {
            // Set the WAVEFORMATEX values for 8-Bit 8-kHz Mono PCM audio
            wfx.wFormatTag = WAVE_FORMAT_PCM;
            wfx.nChannels = 1;
            wfx.nSamplesPerSec = 8000;
            wfx.wBitsPerSample = 8;
            // 8 bits * 1 channel / 8 gives 1 byte per sample, and so 8000 bytes per second.
            wfx.nBlockAlign = (ushort) (wfx.wBitsPerSample * wfx.nChannels / 8);
            wfx.nAvgBytesPerSec = wfx.nSamplesPerSec * wfx.nBlockAlign;
            wfx.cbSize = 0;
            }

        // A new queue is created on each Open; 5 is only the starting capacity, and the queue
        // grows as needed.
        bufferQueue = new Queue<IntPtr>(5);
        soundDataLen = soundFrameSize;

        int err;
        // hWaveOut is a static field, so its address must be pinned before it is passed to native
        // code for the handle to be written.
        fixed (IntPtr* pHWaveOut = &hWaveOut)
            err = (int)(waveOutOpen (pHWaveOut, WAVE_MAPPER, &wfx, 0, 0, CALLBACK_NULL));
        
        // Volume is cut to 0..31 and placed in the top five bits of each 16-bit channel word, e.g.
        // 31 gives 0xF800F800.
        volume &= 0x1F;
        if (err == 0)
            err = (int)(waveOutSetVolume (hWaveOut, (uint)(volume << 27 | volume << 11)));

        // 0 means success; any other value is the result code from waveOutOpen or
        // waveOutSetVolume.
        return err;

        }


    // Closes Waveform Audio:
    internal static void  Close () {
        // waveOutReset stops playback and returns all pending buffers to the program, so the
        // queued blocks can then be freed.
        waveOutReset (hWaveOut);
        waveOutClose (hWaveOut);

        // Wait till buffers are played and free them.
        System.Threading.Thread.Sleep (100);
        while(bufferQueue.Count != 0) {
            Marshal.FreeHGlobal(bufferQueue.Dequeue());
            }
        }


    // Resets Waveform Audio
    internal static int  Reset () {
        waveOutReset (hWaveOut);
        System.Threading.Thread.Sleep(20);
        // Returns 1 whatever the device reports.
        return 1;
        }

    internal static void SetVolume (int Volume) {
        Muted = false;
        // Uses the same bit layout as Open but without the 0x1F mask, so Volume must already be
        // 0..31.
        waveOutSetVolume (hWaveOut, (uint)(Volume << 27 | Volume << 11));
        }

    // Adds sound data to the sound device
    internal static unsafe int AddSoundData (byte* soundData) {

        // free previously played buffers
        byte* lpData;
        WAVEHDR* waveHdr;
        while (bufferQueue.Count != 0) {
            lpData = (byte*) (bufferQueue.Peek());
            waveHdr = (WAVEHDR*) (lpData); 
            // Blocks are queued in the order they were written, so the loop stops at the first one
            // still playing and frees only those ahead of it.
            if ((waveHdr->dwFlags & WHDR_DONE) == 0) break;
            bufferQueue.Dequeue();
            waveOutUnprepareHeader(hWaveOut, waveHdr, (uint) (sizeof (WAVEHDR)));
            Marshal.FreeHGlobal((IntPtr) (lpData));
            }

        if (Muted)
            return 0;

        // Allocate WAVE Header
        IntPtr hWaveHdr = Marshal.AllocHGlobal(sizeof (WAVEHDR) + soundDataLen);
        lpData = (byte*) (hWaveHdr);

        // Configure the WaveHdr struct
        waveHdr = (WAVEHDR*) (lpData);

        // Memory allocated by AllocHGlobal is not initialized
        int i = 0;
        // Zeroing the header clears lpNext, dwUser and reserved before the header is prepared.
        while (i < sizeof (WAVEHDR)) {
            lpData [i] = 0;
            i++;
            }

        waveHdr->dwBufferLength = (uint)(soundDataLen);
        waveHdr->dwFlags = 0;
        waveHdr->lpData = lpData + sizeof (WAVEHDR);
        i = 0;
        // soundData must provide at least soundDataLen bytes.
        while (i < soundDataLen) {
            waveHdr->lpData[i] = soundData[i];
            i++;
            }

        bool soundDataPlayed = false;
        // Prepare and write the data to the default Wave Out device.
        if (waveOutPrepareHeader(hWaveOut, waveHdr, (uint) sizeof (WAVEHDR)) == 0) {
            if (waveOutWrite(hWaveOut, waveHdr, (uint) sizeof (WAVEHDR)) == 0) {
                // Add the sound data so that it can be released when done
                bufferQueue.Enqueue(hWaveHdr);
                soundDataPlayed = true;
                }
            else 
                waveOutUnprepareHeader (hWaveOut, waveHdr, (uint) sizeof (WAVEHDR));
            }

        // On a failed prepare or write the block was never queued, so it is freed here and the
        // call returns -1.
        if (! soundDataPlayed) {
            Marshal.FreeHGlobal(hWaveHdr);
            return -1;
            }

        return 0;
        }    	
    }
}
