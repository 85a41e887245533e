namespace IxtaDex.Helpers
{
    /// <summary>
    /// Hex colours used when the App resources lack the matching key.
    /// </summary>
    public static class Colors
    {
        public const string BtnEnableColor = "#FF9507";
        public const string BtnTextColorEnableColor = "#FFFFFF";
    }
}
