using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ParatiePlus.Util
{
    /// <summary>
    /// Logging helpers: the name of the class that calls, for naming its logger.
    /// </summary>
    public static class LogUtils
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCurrentClassName()
        {
            return new StackFrame(1, false).GetMethod().DeclaringType.FullName;
        }
    }
}
