/*
 * Hands out labels A, B, … Z from one counter shared by all callers. When a label ends in Z, the
 * next label is one letter longer and all A's.
 */
using System;
using System.Collections.Generic;

namespace ParatiePlus.Util
{
    public class StringCounter
    {
        private static string currentIndex = "A";

        /// <summary>
        /// Returns the stored label and stores the next one, so the first call after a reset gives
        /// A and the second gives B.
        /// </summary>
        public static string GetNextIndex()
        {
            string toret = currentIndex;
            currentIndex = IncrementIndex();
            return toret;

        }
        /// <summary>
        /// The counter is static, so this restarts the sequence for every caller.
        /// </summary>
        public static void ResetIndex()
        {
            currentIndex = "A";
        }
        private static string IncrementIndex()
        {
            // Only the last letter ever changes: after Z comes AA, and after AZ comes AAA rather
            // than BA.
            if (currentIndex.EndsWith("Z"))
            {
                int indexLength = currentIndex.Length;
                currentIndex = string.Empty;
                for (int i = 0; i < indexLength + 1; i++)
                    currentIndex += "A";
            }
            else
            {
                char lastIndx = currentIndex[currentIndex.Length - 1];
                currentIndex = currentIndex.Remove(currentIndex.Length - 1) + IncrementChar(lastIndx);
            }

            return currentIndex;
        }

        private static char IncrementChar(char currentChar)
        {
            if (currentChar == 'Z')
                return 'A';
            return Convert.ToChar(currentChar + 1);

        }

    }
}
