/*
 * Exposes a duration for view models that track elapsed time.
 */
namespace ViewModels.MainWindow
{
    using System;

    public interface ITemporalViewModel
    {
        TimeSpan Duration { get; }
    }
}
