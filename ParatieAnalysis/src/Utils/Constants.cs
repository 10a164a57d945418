/*
 * Shared static strings for building output text: a single-space parameter separator, four-space
 * indentation, the platform newline, a marker phrase, and numeric keyword codes that select which
 * result sets are asked for.
 */
using System;

namespace ParatieAnalysis.Utils
{
    public static class Constants
    {
        /// <summary>
        /// These are static, writable fields rather than const, so any code can change them for the
        /// whole process.
        /// </summary>
        public static string ParameterSeparator = " ";
        public static string IndentationString = "    ";
        public static string NewLine = Environment.NewLine;
        public static string AllStepsIncluded = "ALL STEPS INCLUDED";
        //Dati che possono essere richiesti
        public static string KeywordMinMaxDisplacements = "0";
        public static string KeywordDisplacements = "1";
        public static string KeywordReactions = "2";
        public static string KeywordTrusResults = "11";
        public static string KeywordBeamResults = "12";
        public static string KeywordElplResults = "13";
        public static string KeywordSoilResults = "15";
        public static string KeywordWireResults = "16";
        public static string KeywordCelaResults = "17";
        public static string KeywordSlabResults = "18";
        public static string KeywordCwallResults = "19";
        public static string KeywordCslipResults = "20";
        public static string KeywordIterationResults = "21";
        public static string KeywordThrustSummary = "501";
    }
}
