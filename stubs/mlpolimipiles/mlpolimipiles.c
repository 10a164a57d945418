/* Stand-in for mlpolimipiles.dll (QuaveVia): the pile-mechanism solver's runtime, which the stand-in of
   polimipiles.dll does not need; its release does nothing. Declared, never called. */
#include "StandIn.h"

EXPORT void mlpolimipiles_terminate(void) {}
