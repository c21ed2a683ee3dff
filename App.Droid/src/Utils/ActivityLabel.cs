namespace App.Droid.Utils
{
    /// <summary>
    /// Labels of the activities that name theirs here; each is the activity's class name, as the
    /// other activities write it in place.
    /// </summary>
    public static class ActivityLabel
    {
        public const string AboutActivity = "AboutActivity";

        public const string AgreementActivity = "AgreementActivity";

        public const string LanguageActivity = "LanguageActivity";

        public const string TargetActivity = "TargetActivity";
    }
}
