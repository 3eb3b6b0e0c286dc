using System;
using System.Threading.Tasks;
using Prism.Mvvm;

namespace LorviVio.Models;

/// <summary>
/// Lets one run of a command's handler happen at a time; IsTapLocked is bound by TapLockButton to
/// show the busy state while the handler runs.
/// </summary>
public class TapLock : BindableBase
{
    private bool _isTapLocked;

    public bool IsTapLocked
    {
        get => _isTapLocked;
        set => SetProperty(ref _isTapLocked, value);
    }

    /// <summary>
    /// Returns at once while locked; otherwise locks, awaits the action and unlocks even when it
    /// throws.
    /// </summary>
    public async Task RunAsync(Func<Task> action)
    {
        if (IsTapLocked)
        {
            return;
        }

        IsTapLocked = true;
        try
        {
            await action();
        }
        finally
        {
            IsTapLocked = false;
        }
    }
}
