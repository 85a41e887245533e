namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// One coded text kept on the device, in the local language and in Latin script.
    /// </summary>
    public class MobListCode
    {
        public string ListCode { set; get; }
        public string DescLocal { set; get; }
        public string DescLatin { set; get; }
    }
}
