/*
 * Holds only a user identifier.
 */
namespace IxtaDex.Shared.WrapEntities
{
    public class TestUser
    {
        public string UserId { get; set; }
    }
}
