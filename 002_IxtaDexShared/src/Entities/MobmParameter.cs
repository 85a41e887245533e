/*
 * Carries one parameter row as settable properties with no logic, so each L2 field sits beside its
 * primary field and nothing fills or checks one from another.
 */
namespace IxtaDex.Shared.Entities
{
    public class MobmParameter
    {
        public string ParaType { get; set; }
        public string ParaCode { set; get; }
        public string ParaValue { set; get; }
        public string ParaValueL2 { set; get; }
        public string ParaDesc { set; get; }
        public string ParaDescL2 { set; get; }
        public string ParaNotes { set; get; }
        public string ParaNotesL2 { set; get; }
        /// <summary>
        /// ParaModYn is a plain string, and no value is enforced here.
        /// </summary>
        public string ParaModYn { set; get; }
        /// <summary>
        /// Code and value as the policy parameter service names them.
        /// </summary>
        public string PParaCode { set; get; }
        public string PParaVal { set; get; }
    }
}
