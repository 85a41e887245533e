namespace IxtaDex.Shared.WrapEntities
{
    /// <summary>
    /// Transaction recorded for a settings change: its type and its description. The one
    /// description given is kept as both the local and the Latin text.
    /// </summary>
    public class ReqViewTrxType
    {
        public ReqViewTrxType(string trxType, string trxDesc)
        {
            TrxType = trxType;
            TrxDescLocal = trxDesc;
            TrxDescLatin = trxDesc;
        }

        public string TrxType { get; set; }
        public string TrxDescLocal { get; set; }
        public string TrxDescLatin { get; set; }
    }
}
