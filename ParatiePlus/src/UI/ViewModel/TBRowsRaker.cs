/*
 * Lists the stage rows that Init fills for the raker dialog.
 */
using System.Collections.Generic;

namespace ParatiePlus.UI.ViewModel
{
    public class TBRowsRaker : List<TBRowRaker>
    {
        public TBRowsRaker() : base() { }
    }
}
