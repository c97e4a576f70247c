// Phone stand-in: the phone's main (UI) thread. A single-threaded work queue installed as the
// SynchronizationContext of the thread that runs the screen; "settle" pumps it until the app's
// work (async void commands, posted work, HTTP calls) has finished or waits for a dialog answer.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace PhoneStandIn;

public sealed class MainThread : SynchronizationContext
{
    private readonly Queue<(SendOrPostCallback Callback, object State, bool Quiet)> _queue = new();
    private readonly AutoResetEvent _signal = new(false);
    private readonly Stopwatch _clock = Stopwatch.StartNew();
    private long _lastActivity;
    private int _operations;
    private int _busy;

    public Thread Thread { get; private set; }

    // Called with a line to show when posted work throws.
    public Action<string> OnError { get; set; } = Console.WriteLine;

    // True while the app waits for a dialog answer: that counts as settled.
    public Func<bool> WaitingForAnswer { get; set; } = () => false;

    public static TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(150);
    public static TimeSpan Cap { get; set; } = TimeSpan.FromSeconds(20);

    public bool IsMainThread => Thread.CurrentThread == Thread;

    // Makes the calling thread the main thread.
    public void Install()
    {
        Thread = Thread.CurrentThread;
        SetSynchronizationContext(this);
    }

    public override void Post(SendOrPostCallback d, object state) => Enqueue(d, state, false);

    // Posts work that does not count as the app being busy (animation ticks).
    public void PostQuiet(Action action) => Enqueue(_ => action(), null, true);

    public override void Send(SendOrPostCallback d, object state)
    {
        if (IsMainThread) { d(state); return; }
        using var done = new ManualResetEventSlim();
        Post(_ => { try { d(state); } finally { done.Set(); } }, null);
        done.Wait();
    }

    public override SynchronizationContext CreateCopy() => this;

    public override void OperationStarted()
    {
        Interlocked.Increment(ref _operations);
        Touch();
    }

    public override void OperationCompleted()
    {
        Interlocked.Decrement(ref _operations);
        Touch();
    }

    // Counts work of the phone's own (web page loads) that settle must wait for.
    public void BusyStarted() { Interlocked.Increment(ref _busy); Touch(); }

    public void BusyEnded() { Interlocked.Decrement(ref _busy); Touch(); }

    private void Enqueue(SendOrPostCallback d, object state, bool quiet)
    {
        lock (_queue)
            _queue.Enqueue((d, state, quiet));
        if (!quiet)
            Touch();
        _signal.Set();
    }

    public void Touch()
    {
        Interlocked.Exchange(ref _lastActivity, _clock.ElapsedMilliseconds);
        _signal.Set();
    }

    // Runs what is queued now; exceptions become lines on the screen.
    public void RunPending()
    {
        while (true)
        {
            (SendOrPostCallback Callback, object State, bool Quiet) item;
            lock (_queue)
            {
                if (_queue.Count == 0)
                    return;
                item = _queue.Dequeue();
            }

            try { item.Callback(item.State); }
            catch (Exception e) { OnError("[error] " + Describe(e)); }
        }
    }

    public static string Describe(Exception e)
    {
        while (e is AggregateException { InnerException: not null } || e is System.Reflection.TargetInvocationException { InnerException: not null })
            e = e.InnerException;
        var frame = e.StackTrace?.Split('\n')[0].Trim();
        return e.GetType().Name + ": " + e.Message + (frame != null && e is not ArgumentException ? "  (" + frame + ")" : "");
    }

    private bool IsSettled()
    {
        lock (_queue)
            if (_queue.Count > 0)
                return false;
        if (Volatile.Read(ref _busy) > 0 || HttpWatch.InFlight > 0 || ThreadPool.PendingWorkItemCount > 0)
            return false;
        if (Volatile.Read(ref _operations) > 0 && !WaitingForAnswer())
            return false;
        return _clock.ElapsedMilliseconds - Interlocked.Read(ref _lastActivity) >= Quiet.TotalMilliseconds;
    }

    // Pumps the queue until the app is settled; false when the cap was reached.
    public bool Settle()
    {
        var start = _clock.ElapsedMilliseconds;
        Touch();
        while (true)
        {
            RunPending();
            if (IsSettled())
                return true;
            if (_clock.ElapsedMilliseconds - start > Cap.TotalMilliseconds)
                return false;
            _signal.WaitOne(10);
        }
    }
}

/// <summary>Counts HTTP requests in flight (the framework's own diagnostics events), so that
/// settle also waits for fire-and-forget work that calls a server.</summary>
internal sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
{
    private static int _inFlight;
    private static IDisposable _subscription;

    public static int InFlight => Volatile.Read(ref _inFlight);

    public static void Start() => _subscription ??= DiagnosticListener.AllListeners.Subscribe(new HttpWatch());

    public void OnNext(DiagnosticListener listener)
    {
        if (listener.Name == "HttpHandlerDiagnosticListener")
            listener.Subscribe(this, (Predicate<string>)(_ => true));
    }

    public void OnNext(KeyValuePair<string, object> e)
    {
        if (e.Key == "System.Net.Http.HttpRequestOut.Start")
            Interlocked.Increment(ref _inFlight);
        else if (e.Key == "System.Net.Http.HttpRequestOut.Stop" && Interlocked.Decrement(ref _inFlight) < 0)
            Interlocked.Exchange(ref _inFlight, 0);
    }

    public void OnCompleted() { }
    public void OnError(Exception error) { }
}
