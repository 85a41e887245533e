namespace IxtaDex.Other
{
    /// <summary>
    /// Holds the app's local store.
    /// </summary>
    public static class CrossWorker
    {
        public static IxtaDexContext IxtaDexEntity { get; private set; }

        /// <summary>
        /// Opens the local store afresh from what was last saved; changes not saved with
        /// SaveChanges before this call are dropped.
        /// </summary>
        public static void InitialiseEntity()
        {
            IxtaDexEntity = new IxtaDexContext();
        }
    }
}
