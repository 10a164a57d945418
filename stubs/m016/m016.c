/* Stand-in for m016.dll (ParatiePlus's LicenseService): the program never runs in demo mode, whatever the setting, file or
   date. */
#include "StandIn.h"

EXPORT int DEMOMODE(void) { return 0; }
