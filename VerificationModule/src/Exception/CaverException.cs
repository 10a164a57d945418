/*
 * Carries a CaverExceptionCodeEnum code and an optional wrapped exception; every constructor
 * chains to the two-argument one, which stores both, so an omitted code becomes
 * UNSPECIFIED_EXCEPTION and an omitted exception stays null.
 */
using System;

namespace VerificationModule.Exception {
        public class CaverException : System.Exception {

                private CaverExceptionCodeEnum code;
                private System.Exception originalException;

                public CaverException() : this(CaverExceptionCodeEnum.UNSPECIFIED_EXCEPTION, null) { }
                public CaverException(CaverExceptionCodeEnum code) : this(code, null) {
                        this.code = code;
                }
                public CaverException(System.Exception originalException) : this(CaverExceptionCodeEnum.UNSPECIFIED_EXCEPTION, originalException) { }

                /// <summary>
                /// No base constructor arguments are given, so the wrapped exception is held only
                /// in this field and is not passed on as InnerException.
                /// </summary>
                public CaverException(CaverExceptionCodeEnum code, System.Exception originalException) {
                        this.code = code;
                        this.originalException = originalException;
                }

                public CaverExceptionCodeEnum Code {
                        get { return code; }
                }

                public System.Exception OriginalException {
                        get { return originalException; }
                }


        }
}
