namespace RALVONO.Mobile.Models.DbModels
{
    /// <summary>
    /// Declaration order sets the underlying numbers, so inserting or reordering members changes
    /// the meaning of any stored or compared PageType value.
    /// </summary>
    public enum PageType
    {
        GridPage,
        EventOverView,
        EventInfo,
        Session,
        Speaker,
        Organization,
        Photo,
        Video,
        ActivityFeed,
        Survey,
        LivePoll,
        Attendee,
        Map,
        Pdf,
        FAQ,
        Pages,
        Home,
        Search,
        MyEvents,
        MyProfile,
        SignOut,
        EventHome,
        Settings
    }

    /// <summary>
    /// Time and Reps are numbered 0 and 1 by position, so their order must stay fixed once values
    /// are stored.
    /// </summary>
    public enum ScoreTypeEnum
    {
        Time,
        Reps,
    }

    /// <summary>
    /// AdminOnly, AppJudge and SelfScore are numbered 0, 1 and 2 by position, so reordering them
    /// changes stored values; JudgeAdmin and Closed follow as 3 and 4.
    /// </summary>
    public enum ScoringRules
    {
        AdminOnly,
        AppJudge,
        SelfScore,
        JudgeAdmin,
        Closed,
    }

    public enum SocialNetwork
    {
        Instagram,
        Facebook,
        TikTok,
    }
}
