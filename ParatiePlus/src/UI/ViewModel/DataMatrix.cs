/*
 * Holds a table as named, formatted columns plus rows of object arrays; enumerating it walks a
 * copy of the rows taken when enumeration starts.
 */
using System.Collections;
using ParatiePlus.UI.ViewModel;
using System.Collections.Generic;

namespace ParatiePlus.UI.ViewModel
{
    public sealed class DataMatrix : IEnumerable
    {
        public List<MatrixColumn> Columns { get; set; }
        public List<object[]> Rows { get; set; }

        IEnumerator IEnumerable.GetEnumerator()
        {
            var array = Rows.ToArray(); 
            return new GenericEnumerator(array);
        }
    }
}
