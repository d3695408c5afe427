/* Stand-in for the Pocket PC's coredll.dll: only the wave-out and font calls that
   waveInterface.cs and MainForm.cs make. There is no sound device here: a written buffer
   is marked done at once and, where COREDLL_WAVE_FILE names a file, its bytes are
   appended to that file, so that what the program played can be checked. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

/* The same layout as waveInterface.WAVEHDR. */
typedef struct wavehdr {
    unsigned char *lpData;
    uint32_t dwBufferLength;
    uint32_t dwBytesRecorded;
    uint32_t *dwUser;
    uint32_t dwFlags;
    uint32_t dwLoops;
    struct wavehdr *lpNext;
    uint32_t *reserved;
} WAVEHDR;

#define WHDR_DONE 1
#define WHDR_PREPARED 2
#define MMSYSERR_NOERROR 0
#define MMSYSERR_INVALHANDLE 5

static int deviceOpen;

uint32_t waveOutOpen (void **phwo, uint32_t uDeviceID, void *pwfx, uint32_t dwcb,
                      uint32_t dwInstance, uint32_t dwfOpen)
{
    deviceOpen++;
    *phwo = &deviceOpen;
    return MMSYSERR_NOERROR;
}

uint32_t waveOutClose (void *hwo)
{
    if (hwo != &deviceOpen)
        return MMSYSERR_INVALHANDLE;
    deviceOpen--;
    return MMSYSERR_NOERROR;
}

uint32_t waveOutReset (void *hwo)
{
    return hwo == &deviceOpen ? MMSYSERR_NOERROR : MMSYSERR_INVALHANDLE;
}

uint32_t waveOutPrepareHeader (void *hwo, WAVEHDR *wh, uint32_t cbwh)
{
    wh->dwFlags |= WHDR_PREPARED;
    return MMSYSERR_NOERROR;
}

uint32_t waveOutUnprepareHeader (void *hwo, WAVEHDR *wh, uint32_t cbwh)
{
    wh->dwFlags &= ~WHDR_PREPARED;
    return MMSYSERR_NOERROR;
}

uint32_t waveOutWrite (void *hwo, WAVEHDR *wh, uint32_t cbwh)
{
    const char *path = getenv ("COREDLL_WAVE_FILE");
    if (hwo != &deviceOpen)
        return MMSYSERR_INVALHANDLE;
    if (path != NULL && *path != '\0') {
        FILE *f = fopen (path, "ab");
        if (f != NULL) {
            fwrite (wh->lpData, 1, wh->dwBufferLength, f);
            fclose (f);
        }
    }
    wh->dwFlags |= WHDR_DONE;
    return MMSYSERR_NOERROR;
}

uint32_t waveOutSetVolume (void *hwo, uint32_t dwVolume)
{
    printf ("coredll: waveOutSetVolume left %u right %u\n",
            dwVolume & 0xFFFF, dwVolume >> 16);
    fflush (stdout);
    return MMSYSERR_NOERROR;
}

/* No font is installed here: the program falls back to a system font. */
int AddFontResource (const char *fontpath)
{
    return 0;
}

int RemoveFontResource (const char *fontpath)
{
    return 0;
}
