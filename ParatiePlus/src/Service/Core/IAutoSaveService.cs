/*
 * Declares start-or-stop and clock-stop operations for an auto-save service.
 */
namespace ParatiePlus.Service.Core;

public interface IAutoSaveService
{
    void StartOrStop();
    void ClockStop();
}
