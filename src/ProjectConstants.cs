/// <summary>
/// Texts and analytics event names shared by the screens and managers.
/// </summary>
public static class ProjectConstants
{
    public static class ExperienceScreenValues
    {
        public const string TopBarTextScanning = "Point your camera at a marker";
        public const string TopBarTextExperience = "Move around to explore";
    }

    public static class AnalyticsEvents
    {
        public const string CytropacSession = "Cytropac Session";
        public const string CytropacModuleSession = "Cytropac Module Session";
        public const string CytropacModuleStarted = "Cytropac Module Started";
        public const string InstructModule = "Instruct";
        public const string InteractModule = "Interact";
        public const string VisualizeModule = "Visualize";
        public const string LocateMarkerScreenOpened = "Locate Marker Screen Opened";
        public const string AboutScreenOpened = "About Screen Opened";
    }
}
