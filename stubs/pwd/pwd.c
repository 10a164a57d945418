/* Stand-in for pwd.dll, the licence key and solver password of the program (ParatiePlus's LicenseService; GETPW for ParatieAnalysis,
   ParatiePlus, VerificationModule and seep). The key is not here, so it always refuses: every module check ends in a refusal text that
   LicenseService reads as "not licensed", there is no network key and no VSP module, and the solver password is
   empty. No argument, setting, file or date changes that. The setters keep what they are given; nothing reads it. */
#include <stdio.h>
#include <string.h>
#include "StandIn.h"

static char parentPath[260], applicationName[64], versionName[16], language[16];
static int release, dialogRelease, module;

static void keep(char *to, size_t size, const char *from)
{
    strncpy(to, from, size - 1);
    to[size - 1] = 0;
}

EXPORT void SHOWDIALOGPW(int rel) { dialogRelease = rel; }
EXPORT void SETPARENTPATH(char *path) { keep(parentPath, sizeof parentPath, path); }
EXPORT void SETAPPLICATIONNAME(char *name) { keep(applicationName, sizeof applicationName, name); }
EXPORT void SETVERSIONNAME(char *name) { keep(versionName, sizeof versionName, name); }
EXPORT void SETLANGUAGE(char *lang) { keep(language, sizeof language, lang); }
EXPORT void SETRELEASE(int rel) { release = rel; }

/* Checks out a module: no key, so the check fails and GETERROR tells it. */
EXPORT void CHECKPARATIEPLUS(int prog) { module = prog; }

/* The status of the last check, into the caller's 80-character buffer: the refusal (not "21...", not "Demo Mode",
   not "12..." nor "Feature <n> unavailable", which LicenseService reads otherwise; 22 characters or more). */
EXPORT void GETERROR(char *error) { snprintf(error, 81, "No licence key: module %d is not licensed", module); }

/* Releases a module: none was checked out. */
EXPORT void ENDPARATIEPLUSMOD(int prog) { (void)prog; }

EXPORT int VSPMODULE(void) { return 0; }
EXPORT int NETKEY(void) { return 0; }

/* The solver password, into a buffer of 16 characters: none without a key. */
EXPORT void GETPW(char *password) { password[0] = 0; }
