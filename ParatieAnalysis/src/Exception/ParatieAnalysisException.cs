/*
 * Carries a ParatieExceptionCodeEnum code and an optional wrapped exception out of the analysis
 * code. Every constructor funnels into the two-argument one, which fills in UNSPECIFIED_EXCEPTION
 * when no code is given and null when no cause is given. The cause is kept in its own field and is
 * not passed to the base class, so the base Message and InnerException keep their defaults.
 */
using System;

namespace ParatieAnalysis.Exception
{
    public class ParatieAnalysisException : System.Exception
    {
        private ParatieExceptionCodeEnum code;
        private System.Exception originalException;
        public ParatieAnalysisException() : this(ParatieExceptionCodeEnum.UNSPECIFIED_EXCEPTION, null) { }

        public ParatieAnalysisException(ParatieExceptionCodeEnum code) : this(code, null)
        {
            this.code = code;
        }

        public ParatieAnalysisException(System.Exception originalException) : this(ParatieExceptionCodeEnum.UNSPECIFIED_EXCEPTION, originalException) { }

        /// <summary>
        /// Both values are stored as given, and neither is checked for null or for a default code.
        /// </summary>
        public ParatieAnalysisException(ParatieExceptionCodeEnum code, System.Exception originalException)
        {
            this.code = code;
            this.originalException = originalException;
        }

        public ParatieExceptionCodeEnum Code { get => code; }
        public System.Exception OriginalException { get => originalException; }
    }
}
