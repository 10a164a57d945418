/*
 * Holds a list of string rows; the second constructor starts it with one row.
 */
using System.Collections.Generic;

namespace ParatiePlus.UI.ViewModel
{
    public class JournalResult : List<List<string>>
    {
        public JournalResult() { }

        public JournalResult(List<string> data)
        {
            Add(data);
        }
    }
}
