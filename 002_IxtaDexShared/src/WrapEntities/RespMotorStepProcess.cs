/*
 * An empty response for a motor step; it has no fields.
 */
namespace IxtaDex.Shared.WrapEntities
{
    public class RespMotorStepProcess
    {
    }
}
