/* Stand-in for IssO2O.dll, the vendor's dongle licence library (Windows only, not to be had here).
   There is no dongle on this machine: every licence call refuses, and the helper reports it as its code does.
   Built by the 009 project (gcc) as libIssO2O.so; JalviNo.Dinner.WCT3.ClientService.dll.config maps it for Mono. */
#include <string.h>

static const char *refusal = "no dongle: the IssO2O stand-in refuses every licence";

static void copy(char *buffer, int size, const char *text)
{
    if (buffer && size > 0) {
        strncpy(buffer, text, size - 1);
        buffer[size - 1] = 0;
    }
}

int InitPos(const char *productId, const char *title, const char *server, const char *db,
            const char *uid, const char *pwd, int spid)
{
    return 1;
}

int GetLastMessage(const char *server, const char *db, char *buffer, int size)
{
    copy(buffer, size, refusal);
    return 0;
}

int GetDongleInfo(char *buffer, int size)
{
    copy(buffer, size, "");
    return 1;
}

int of_cyorderstr(int type, const char *orderno, const char *time, const char *productId, char *buffer, int size)
{
    copy(buffer, size, "");
    return 1;
}
