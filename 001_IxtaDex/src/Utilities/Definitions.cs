/*
 * Names the number zero as a constant, read as Definitions.Number.Zero.
 */
namespace IxtaDex.Utilities
{
    public static class Definitions
    {
        public static class Number
        {
            public const int Zero = 0;
        }
    }
}
