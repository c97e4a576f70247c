// Phone stand-in: the phone's dialogs (what Acr.UserDialogs draws on a phone). Toasts become lines
// on the next screen; an alert, a confirm or a question (Ask) stays on top of the screen until it
// is answered with a typed line. Safe to call from any thread.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace PhoneStandIn;

public sealed class Dialog
{
    internal readonly TaskCompletionSource<string> Answer = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public string Kind { get; init; } // alert, confirm or ask
    public string Title { get; init; }
    public string Message { get; init; }
    public string OkText { get; init; }
    public string CancelText { get; init; }

    public override string ToString() => Kind switch
    {
        "alert" => $"!! alert: {Join(Title, Message)}   [ok] {OkText ?? "OK"}",
        "confirm" => $"!! confirm: {Join(Title, Message)}   [yes] {OkText ?? "OK"}   [no] {CancelText ?? "Cancel"}",
        _ => $"!! {Message}   (type the answer)",
    };

    private static string Join(string title, string message) =>
        string.IsNullOrEmpty(title) ? message : string.IsNullOrEmpty(message) ? title : title + " - " + message;
}

public sealed class PhoneDialogs : IUserDialogs
{
    private readonly List<Dialog> _pending = new();
    private readonly Action<string> _show;
    private readonly Action _touch;

    public PhoneDialogs(Action<string> show, Action touch)
    {
        _show = show;
        _touch = touch;
    }

    // The dialog on top, or null.
    public Dialog Current
    {
        get { lock (_pending) return _pending.Count > 0 ? _pending[0] : null; }
    }

    public void Toast(string message, TimeSpan? dismissTimer = null) => _show("[toast] " + message);

    public Task AlertAsync(string message, string title = null, string okText = null) =>
        Open(new Dialog { Kind = "alert", Title = title, Message = message, OkText = okText });

    public async Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null) =>
        await Open(new Dialog { Kind = "confirm", Title = title, Message = message, OkText = okText, CancelText = cancelText }) == "yes";

    public Task<string> Ask(string prompt) => Open(new Dialog { Kind = "ask", Message = prompt });

    private Task<string> Open(Dialog dialog)
    {
        lock (_pending)
            _pending.Add(dialog);
        _touch();
        return dialog.Answer.Task;
    }

    // Answers the dialog on top; false if there is none.
    public bool Answer(string answer)
    {
        Dialog dialog;
        lock (_pending)
        {
            if (_pending.Count == 0)
                return false;
            dialog = _pending[0];
            _pending.RemoveAt(0);
        }

        dialog.Answer.TrySetResult(answer);
        _touch();
        return true;
    }
}
