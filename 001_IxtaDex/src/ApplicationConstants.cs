namespace IxtaDex
{
    public static class ApplicationConstants
    {
        public const int Success = 1;
        public const string Ok = "OK";
    }
}
