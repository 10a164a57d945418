/*
 * Prepares a list of sheet pile kind strings: "Z", "U", then "other".
 */
using System.Collections.Generic;

namespace ParatiePlus.Util
{
    public class SheetPileKindSource:List<string>
    {
        public SheetPileKindSource() : base ()
        {
            Add("Z");
            Add("U");
            Add("other");            
        }
    }
}
