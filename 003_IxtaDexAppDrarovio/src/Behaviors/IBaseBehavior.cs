namespace IxtaDex.App.Drarovio.Behaviors
{
    /// <summary>
    /// Marks the app's own validation behaviors.
    /// </summary>
    public interface IBaseBehavior
    {
    }
}
