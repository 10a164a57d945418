/*
 * Visits every element of an array of any rank. ForEach hands the array and an index vector to the
 * action, and ArrayTraverse advances that vector like an odometer, with dimension 0 changing
 * fastest.
 */
namespace System.ArrayExtensions
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// Esegue l'azione per ogni posizione dell'array, qualunque sia il numero di dimensioni
        /// </summary>
        public static void ForEach(this Array array, Action<Array, int[]> action)
        {
            // Without this check the do-while would call the action once with an all-zero index on
            // an array that has no elements.
            if (array.LongLength == 0)
            {
                return;
            }

            ArrayTraverse walker = new ArrayTraverse(array);
            do
            {
                // The same Position array is passed on every call and is changed by Step after the
                // action returns, so a caller that keeps it must copy it.
                action(array, walker.Position);
            }
            while (walker.Step());
        }
    }

    internal class ArrayTraverse
    {
        public int[] Position;
        private int[] maxLengths;

        public ArrayTraverse(Array array)
        {
            maxLengths = new int[array.Rank];
            for (int dimension = 0; dimension < array.Rank; dimension++)
            {
                maxLengths[dimension] = array.GetLength(dimension) - 1;
            }
            Position = new int[array.Rank];
        }

        /// <summary>
        /// For a 2x3 array the order is [0,0],[1,0],[0,1],[1,1],[0,2],[1,2], after which Step
        /// returns false.
        /// </summary>
        public bool Step()
        {
            for (int dimension = 0; dimension < Position.Length; dimension++)
            {
                if (Position[dimension] < maxLengths[dimension])
                {
                    Position[dimension]++;
                    for (int lower = 0; lower < dimension; lower++)
                    {
                        Position[lower] = 0;
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
