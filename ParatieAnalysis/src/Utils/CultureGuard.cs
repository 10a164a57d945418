/*
 * Temporarily replaces the number format of the current thread's culture and of the process-wide
 * default thread cultures. The constructor saves all four current values before changing anything,
 * and Dispose restores exactly those saved values. Use it in a using block. Nested guards must be
 * disposed in reverse order, or an outer culture is restored too early.
 */
using System.Globalization;
using System.Threading;

namespace ParatieAnalysis.Utils;

public sealed class CultureGuard : IDisposable
{
    private readonly CultureInfo _culture;
    private readonly CultureInfo _uiCulture;
    private readonly CultureInfo _defaultCulture;
    private readonly CultureInfo _defaultUiCulture;
    
    /// <summary>
    /// changes the thread culture. If culture info is null, changes nothing
    /// </summary>
    /// <param name="cultureInfo"></param>
    public CultureGuard(CultureInfo cultureInfo = null)
    {
        _culture = Thread.CurrentThread.CurrentCulture;
        _uiCulture = Thread.CurrentThread.CurrentUICulture;

        _defaultCulture = CultureInfo.DefaultThreadCurrentCulture;
        _defaultUiCulture = CultureInfo.DefaultThreadCurrentUICulture;

        if (cultureInfo != null)
        {
            // The clone keeps the current culture's identity, dates and text rules, and takes only
            // NumberFormat from the argument. The UI culture is set to this same clone, not to the
            // argument's UI culture.
            var newCulture = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
            newCulture.NumberFormat = cultureInfo.NumberFormat;
            Thread.CurrentThread.CurrentCulture = newCulture;
            Thread.CurrentThread.CurrentUICulture = newCulture;
            // The defaults apply to threads that have not set their own culture, so new threads
            // started inside the guard use the changed format too.
            CultureInfo.DefaultThreadCurrentCulture = newCulture;
            CultureInfo.DefaultThreadCurrentUICulture = newCulture;
        }
    }

    public void Dispose()
    {
        Thread.CurrentThread.CurrentCulture = _culture;
        Thread.CurrentThread.CurrentUICulture = _uiCulture;

        CultureInfo.DefaultThreadCurrentCulture = _defaultCulture;
        CultureInfo.DefaultThreadCurrentUICulture = _defaultUiCulture;
    }
}
