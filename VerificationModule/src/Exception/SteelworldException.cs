/*
 * Carries a SteelworldExceptionCodeEnum code and an optional wrapped exception; each constructor
 * chains to the two-argument one, which stores both, so a missing code falls back to
 * UNSPECIFIED_EXCEPTION and a missing exception to null.
 */
using System;

namespace VerificationModule.Exception {
        public class SteelworldException : System.Exception {

                private SteelworldExceptionCodeEnum code;
                private System.Exception originalException;

                public SteelworldException() : this(SteelworldExceptionCodeEnum.UNSPECIFIED_EXCEPTION, null) { }
                public SteelworldException(SteelworldExceptionCodeEnum code) : this(code, null) {
                        this.code = code;
                }
                public SteelworldException(System.Exception originalException) : this(SteelworldExceptionCodeEnum.UNSPECIFIED_EXCEPTION, originalException) { }

                /// <summary>
                /// The base exception is built with no arguments, so its Message and InnerException
                /// keep their defaults and the wrapped exception is reachable only through
                /// OriginalException.
                /// </summary>
                public SteelworldException(SteelworldExceptionCodeEnum code, System.Exception originalException) {
                        this.code = code;
                        this.originalException = originalException;
                }

                public SteelworldExceptionCodeEnum Code {
                        get { return code; }
                }

                public System.Exception OriginalException {
                        get { return originalException; }
                }


        }
}
