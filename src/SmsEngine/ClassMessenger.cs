namespace SmsEngine
{
    /// <summary>
    /// Texts that UserEstelam's threads leave for the user: the provider's notices and the balance.
    /// </summary>
    public static class ClassMessenger
    {
        public static string MessageForUSerFromIXNETORTitle;
        public static string MessageForUSerFromIXNETOR;
        public static string stringlabelbaghimandehesab;
    }
}
