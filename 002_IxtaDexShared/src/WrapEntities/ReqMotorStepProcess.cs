/*
 * Request wrapper carrying one motor policy for a processing step.
 */
using IxtaDex.Shared.Entities;

namespace IxtaDex.Shared.WrapEntities
{
    public class ReqMotorStepProcess
    {
        public MobtPolicy Policy { get; set; }
    }
}
