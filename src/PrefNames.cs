/// <summary>
/// Central PlayerPrefs key names shared by the scripts, so writers and readers use the same
/// strings. TempLBAMode carries the exam mode chosen by the mode buttons to the instructions
/// screen; PruefungAtis, PruefungNotam and PruefungPersGesp switch exam parts on or off;
/// PruefungenData holds the saved exams as JSON for the options list; PersGespAskCommonQuestions
/// decides whether common questions are asked. Some entries are const, others plain static fields,
/// and LBAModeDefault is an int rather than a key.
/// </summary>
public static class PrefNames
{
    public static string PlaySounds = "PlaySounds";
    public const string PersGespShowEnglishText = "PersGespShowEnglishText";
    public const string PersGespShowGermanText = "PersGespShowGermanText";
    public const string PersGespAskCommonQuestions = "PersGespAskCommonQuestions";
    public const string LBAMode = "LBAMode";
    public const string TempLBAMode = "TempLBAMode";
    public static string Email = "Email";
    public static string LicenceKey = "LicenceKey";
    public static string LicenceHash = "LicenceHash";
    public static string Fachbegriffe1 = "Fachbegriffe1_";
    public static string Fachbegriffe2 = "Fachbegriffe2_";
    public static int LBAModeDefault = 1;
    public static string ManualActivationKey = "ManualActivationKey";
    public static string ManualActivationHash = "ManualActivationHash";
    public const string PruefungAtis = "PruefungAtis";
    public const string PruefungNotam = "PruefungNotam";
    public const string PruefungPersGesp = "PruefungPersGesp";
    public const string TweenWindows = "TweenWindows";
    public const string PruefungenData = "PruefungenData";

    /// <summary>
    /// Prefixes to which an exercise's nr is appended for its done mark.
    /// </summary>
    public const string PersGesp = "pictures_";
    public const string Notam = "notam_";
    public const string Atis = "atis_";            
    public const string MultipleChoice = "mc_";
}
