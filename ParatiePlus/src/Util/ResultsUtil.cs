/*
 * Converts coordinate/value results into XValuePair items, copying each pair's X and Value in the
 * same order; a null input gives an empty list rather than null.
 */
using System.Collections.Generic;
using ParatieAnalysis.Result;

namespace ParatiePlus.Util
{
    public static class ResultsUtil
    {
        public static List<XValuePair> ListConversion(List<CoordinateValuePair> resultList)
        {
            List<XValuePair> convertedList = new List<XValuePair>();
            if (resultList != null)
            {
                foreach (CoordinateValuePair pair in resultList)
                {
                    convertedList.Add(new XValuePair(pair.X, pair.Value));
                }
            }
            return convertedList;
        }
    }
}
