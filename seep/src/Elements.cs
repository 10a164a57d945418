using System.Collections.Generic;

namespace seep
{
    public class Elements : List<element>
    {
        public Elements() { }
    }

    /// <summary>
    /// Mesh element: node indices (4 corners, then 4 midside nodes for quad8) and material id.
    /// </summary>
    public class element
    {
        public int[] inc;
        public int idmate;
        public element()
        {
            inc = new int[8];
            idmate = 0;
        }
    }
}
