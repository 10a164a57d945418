/*
 * Produces a name of the form base, space, number that no item in a collection already uses,
 * checking each item's Name property through reflection.
 */
using System.Collections.ObjectModel;

namespace ParatiePlus.Util
{
    internal class NamingUtil
    {
        /// <summary>
        /// Counts up from startingFrom, which is passed by ref so the caller keeps the number used;
        /// e.g. base "Wall", start 1, with "Wall 1" and "Wall 2" taken, returns "Wall 3" and leaves
        /// startingFrom at 3. After 100 tries the last candidate is returned even if it is taken.
        /// </summary>
        public static string GetNewName<T>(string basePartOfTheName, ref int startingFrom, ObservableCollection<T> list)
        {
            int maxIterations = 100;
            int countIterations = 0; // can't be infinite

            bool foundName = false;
            string name = string.Empty;
            while(countIterations < maxIterations && !foundName)
            {
                name = basePartOfTheName + " " + startingFrom;
                bool nameUsed = IsNameAlreadyUsed<T>(name, list);
                if (nameUsed)
                {
                    startingFrom = startingFrom + 1;
                }
                else
                {
                    foundName = true;
                }
                countIterations++;
            }

            return name;
        }

        private static bool IsNameAlreadyUsed<T>(string name, ObservableCollection<T> list)
        {
            bool value = false;
            foreach(T item in list)
            {
                var itemType = item.GetType();
                // Every item needs a public Name property; the comparison is exact and
                // case-sensitive.
                var propName = itemType.GetProperty("Name");

                var curname = propName.GetValue(item, null) as string;
                if (curname == name)
                {
                    value = true;
                    break;
                }
            }

            return value;
        }
    }
}
