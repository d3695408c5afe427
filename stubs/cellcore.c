/* Stand-in for the Pocket PC's cellcore.dll: only the Connection Manager calls that
   GPRSConnection.cs makes. This machine's own network is always up, so every URL maps to
   one destination network and each connection made to it is connected at once. */
#include <stdint.h>
#include <stdio.h>

#define S_OK 0
#define E_INVALIDARG 0x80070057u
#define E_OUTOFMEMORY 0x8007000Eu
#define CONNMGR_STATUS_CONNECTED 0x10

static int handles[64];

uint32_t ConnMgrMapURL (const uint16_t *pwszURL, unsigned char *pguid, uint32_t *pdwIndex)
{
    int i;
    if (pwszURL == NULL || *pwszURL == 0)
        return E_INVALIDARG;
    for (i = 0; i < 16; i++)
        pguid[i] = 0;
    return S_OK;
}

uint32_t ConnMgrEstablishConnectionSync (void *pConnInfo, void **phConnection,
                                         uint32_t dwTimeout, uint32_t *pdwStatus)
{
    int i;
    for (i = 0; i < 64 && handles[i] != 0; i++)
        ;
    if (i == 64)
        return E_OUTOFMEMORY;
    handles[i] = 1;
    *phConnection = &handles[i];
    *pdwStatus = CONNMGR_STATUS_CONNECTED;
    return S_OK;
}

uint32_t ConnMgrReleaseConnection (void *hConnection, int32_t lCache)
{
    int *h = hConnection;
    if (h < handles || h >= handles + 64 || *h == 0)
        return E_INVALIDARG;
    *h = 0;
    printf ("cellcore: connection %d released\n", (int) (h - handles));
    fflush (stdout);
    return S_OK;
}
