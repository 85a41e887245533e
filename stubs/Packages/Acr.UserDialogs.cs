// Stand-in for the NuGet package Acr.UserDialogs (loading indicators, toasts, alerts, confirms, action sheets),
// with the members 001 and 003 call. Each dialog, toast or indicator prints one line to the console, as a phone
// would show it; the answer to a confirm or action sheet is the one the host sets in UserDialogs.NextAnswer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black,
        Clear,
        None
    }

    public enum ToastPosition
    {
        Bottom
    }

    public interface IProgressDialog : IDisposable
    {
        string Title { get; set; }
        MaskType MaskType { get; set; }
        bool AutoHide { get; set; }
        void Show();
        void Hide();
        void Dismiss();
        void Cancel();
    }

    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
        public ToastPosition Position { get; set; } = ToastPosition.Bottom;
        public System.Drawing.Color? BackgroundColor { get; set; }
        public System.Drawing.Color? MessageTextColor { get; set; }
        public TimeSpan Duration { get; set; } = TimeSpan.FromMilliseconds(2500);

        public ToastConfig SetDuration(int millis)
        {
            Duration = TimeSpan.FromMilliseconds(millis);
            return this;
        }

        public ToastConfig SetBackgroundColor(System.Drawing.Color color)
        {
            BackgroundColor = color;
            return this;
        }
    }

    public class ActionSheetConfig
    {
        public string Title { get; private set; }
        public List<KeyValuePair<string, Action>> Options { get; } = new List<KeyValuePair<string, Action>>();
        public KeyValuePair<string, Action>? Cancel { get; private set; }

        public ActionSheetConfig SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public ActionSheetConfig Add(string text, Action action = null)
        {
            Options.Add(new KeyValuePair<string, Action>(text, action));
            return this;
        }

        public ActionSheetConfig SetCancel(string text = "Cancel", Action action = null)
        {
            Cancel = new KeyValuePair<string, Action>(text, action);
            return this;
        }
    }

    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        /// <summary>
        /// The answer to the next confirm or action sheet, taken once: "yes" (or null, the default) accepts or picks
        /// the first choice, "no" cancels; for an action sheet a button's text (or its 1-based number) picks that button.
        /// </summary>
        public static string NextAnswer
        {
            get => nextAnswer;
            set => nextAnswer = value;
        }

        static string nextAnswer;

        const string DefaultTitle = "Loading";
        IProgressDialog loading;

        static void Print(string kind, string title, string message)
        {
            var line = string.IsNullOrEmpty(title) ? message : title + ": " + message;
            Console.WriteLine(kind + " " + (line ?? "").Replace("\r", " ").Replace("\n", " "));
        }

        static string TakeAnswer()
        {
            return Interlocked.Exchange(ref nextAnswer, null);
        }

        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            // cancelText is ignored and nothing is drawn; onCancel runs only when Cancel() is
            // called on the returned dialog.
            var dialog = new ProgressDialog(title ?? DefaultTitle, onCancel) { MaskType = maskType ?? MaskType.Black };
            if (show)
                dialog.Show();
            return dialog;
        }

        public IProgressDialog Progress(string title = null)
        {
            return Loading(title);
        }

        public IProgressDialog CreateProgressDialog()
        {
            return new ProgressDialog(DefaultTitle, null);
        }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            loading?.Hide();
            loading = Loading(title, null, null, true, maskType);
        }

        public void HideLoading()
        {
            loading?.Hide();
            loading = null;
        }

        public IDisposable Toast(string message)
        {
            return Toast(new ToastConfig(message));
        }

        public IDisposable Toast(ToastConfig config)
        {
            // Only the message is printed. Position, colors and Duration are ignored, and the
            // returned handle's Dispose does nothing.
            Print("TOAST", null, config.Message);
            return new Disposable();
        }

        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            Print("ALERT", title, message);
            return new Disposable();
        }

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            // Completes at once instead of waiting for the user to dismiss the alert as the
            // package's dialog does; the cancel token is ignored.
            Alert(message, title, okText);
            return Task.CompletedTask;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            // The answer comes from NextAnswer, not from a user, and the returned task is already
            // complete. An unset answer accepts, and the cancel token is ignored.
            var answer = TakeAnswer();
            bool ok = answer == null || answer.Equals("yes", StringComparison.OrdinalIgnoreCase)
                || (okText != null && answer.Equals(okText, StringComparison.OrdinalIgnoreCase));
            Print("CONFIRM", title, message + " [" + (okText ?? "Ok") + "/" + (cancelText ?? "Cancel") + "] -> " + (ok ? "yes" : "no"));
            return Task.FromResult(ok);
        }

        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            var config = new ActionSheetConfig().SetTitle(title);
            if (destructive != null)
                config.Add(destructive);
            foreach (var button in buttons ?? new string[0])
                config.Add(button);
            if (cancel != null)
                config.SetCancel(cancel);
            return ActionSheetAsync(config);
        }

        public Task<string> ActionSheetAsync(ActionSheetConfig config)
        {
            var answer = TakeAnswer();
            KeyValuePair<string, Action>? chosen;
            if (answer == null || answer.Equals("yes", StringComparison.OrdinalIgnoreCase))
                chosen = config.Options.Count > 0 ? config.Options[0] : config.Cancel;
            else if (answer.Equals("no", StringComparison.OrdinalIgnoreCase))
                chosen = config.Cancel;
            else if (int.TryParse(answer, out int number) && number >= 1 && number <= config.Options.Count)
                chosen = config.Options[number - 1];
            else
                chosen = config.Options.Concat(config.Cancel.HasValue ? new[] { config.Cancel.Value } : new KeyValuePair<string, Action>[0])
                    .Where(o => string.Equals(o.Key, answer, StringComparison.OrdinalIgnoreCase))
                    .Select(o => (KeyValuePair<string, Action>?)o).FirstOrDefault();
            var all = config.Options.Select(o => o.Key).ToList();
            if (config.Cancel.HasValue)
                all.Add(config.Cancel.Value.Key);
            Print("ACTIONSHEET", config.Title, string.Join(" | ", all) + " -> " + (chosen?.Key ?? "(none)"));
            chosen?.Value?.Invoke();
            return Task.FromResult(chosen?.Key);
        }

        class Disposable : IDisposable
        {
            public void Dispose()
            {
            }
        }

        class ProgressDialog : IProgressDialog
        {
            readonly Action onCancel;

            public ProgressDialog(string title, Action onCancel)
            {
                Title = title;
                this.onCancel = onCancel;
            }

            public string Title { get; set; }
            public MaskType MaskType { get; set; }
            public bool AutoHide { get; set; } = true;
            public bool IsShowing { get; private set; }

            public void Show()
            {
                if (IsShowing)
                    return;
                IsShowing = true;
                Print("LOADING", null, Title);
            }

            /// <summary>
            /// Hiding prints nothing, so the LOADING line is the only trace that a loading dialog
            /// appeared.
            /// </summary>
            public void Hide()
            {
                IsShowing = false;
            }

            public void Dismiss()
            {
                Hide();
            }

            public void Cancel()
            {
                Hide();
                onCancel?.Invoke();
            }

            public void Dispose()
            {
                Hide();
            }
        }
    }
}
