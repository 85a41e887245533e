// The back-end stand-in's outbox: what a real back end would send by SMS or e-mail is kept here and printed.
namespace Backend;

public sealed record Message(string Kind, string To, string Subject, string Text);

public sealed class Outbox
{
    readonly List<Message> _sent = new();

    public IReadOnlyList<Message> Sent { get { lock (_sent) return _sent.ToArray(); } }

    /// Prints `SMS to 55551234: text`.
    public void Sms(string to, string text) => Add(new Message("SMS", to, null, text));

    /// Prints `EMAIL to a@b.example: subject: text`.
    public void Email(string to, string subject, string text) => Add(new Message("EMAIL", to, subject, text));

    void Add(Message m)
    {
        lock (_sent) _sent.Add(m);
        Console.WriteLine(m.Subject == null ? $"{m.Kind} to {m.To}: {m.Text}" : $"{m.Kind} to {m.To}: {m.Subject}: {m.Text}");
    }
}
