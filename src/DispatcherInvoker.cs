using System;

/// <summary>
/// Used to instantiate the interface IDispatcher
/// </summary>
public sealed class DispatcherInvoker : SoldeNiaTools.Interfaces.IDispatcher
{
    /// <summary>
    /// Invoke a given lambda operator returning a generic type
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="input"></param>
    public T Invoke<T>(Func<T> input)
    {
        // A null delegate returns the default of T without touching the dispatcher.
        if (input is null) return default;
        var _access = System.Windows.Application.Current?.Dispatcher?.CheckAccess();
        // Runs inline when already on the UI thread, avoiding a blocking call back onto the same
        // thread.
        if (_access == true) return input();
        if (System.Windows.Application.Current is not null)
            return System.Windows.Application.Current.Dispatcher.Invoke(input);

        // Reached only when there is no current Application, so there is no dispatcher to run on.
        throw new System.NullReferenceException(FrameGuard.kl(-249783147));
    }

    public void Invoke(Action input)
    { 
        // A null action is ignored.
        if (input is null) return;
        var _access = System.Windows.Application.Current?.Dispatcher?.CheckAccess();
        // With no Application or dispatcher the action is silently dropped, unlike the generic
        // overload, which throws.
        if (_access == true) input(); else 
        System.Windows.Application.Current?.Dispatcher?.Invoke(input);
    }
}
