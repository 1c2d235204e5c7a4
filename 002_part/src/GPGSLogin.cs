/*
 * Keeps gameplay counters in PlayerPrefs and mirrors them to Google Play Games leaderboards and
 * achievements. Each counter property's setter saves the value and then reports it at once, and
 * every report path quietly returns while the local user is not signed in. Start calls Init, which
 * activates the platform and signs in. On the first successful sign-in on a device (LaunchGame
 * still 0), stored leaderboard scores and achievement state are loaded back, and they raise the
 * local counters through the same setters, which report again. One-shot achievements are flagged
 * per id once the service confirms them, while incremental ones keep a running total per id and
 * send only deltas.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.SavedGame;
using Survival.Building;
using System.Linq;
public class GPGSLogin : MonoBehaviour
{
    /// <summary>
    /// Gates the debug logging in the report callbacks and the two report helpers; while false they
    /// log nothing.
    /// </summary>
    private static bool isLoging;
    /// <summary>
    /// Cached delegate handed to Social.localUser.Authenticate on each Login call.
    /// </summary>
    private static Action<bool> OnAuthenticated = AuthenticateCallBack;
    /// <summary>
    /// Each leaderboard report has its own field, but all six point to UpdateLeaderboardCallBack,
    /// so they behave the same.
    /// </summary>
    private static Action<bool> OnUpdateDeads = UpdateLeaderboardCallBack;
    private static Action<bool> OnUpdateKills = UpdateLeaderboardCallBack;
    private static Action<bool> OnUpdateBuilds = UpdateLeaderboardCallBack;
    private static Action<bool> OnUpdateCraftItem = UpdateLeaderboardCallBack;
    private static Action<bool> OnUpdateTime = UpdateLeaderboardCallBack;
    private static Action<bool> OnUpdateDay = UpdateLeaderboardCallBack;
    /// <summary>
    /// These run when a leaderboard load finishes. They raise the local counter to the player's
    /// score from the service, through the setter, which also reports the value again. A load with
    /// no own score, or a lower one than the local counter, changes nothing.
    /// </summary>
    private static Action<LeaderboardScoreData> OnDeads = (data) => { if (data.PlayerScore != null && data.PlayerScore.value > Deads) { Deads = (int)data.PlayerScore.value; } };
    private static Action<LeaderboardScoreData> OnKills = (data) => { if (data.PlayerScore != null && data.PlayerScore.value > Kills) { Kills = (int)data.PlayerScore.value; } };
    private static Action<LeaderboardScoreData> OnBuilds = (data) => { if (data.PlayerScore != null && data.PlayerScore.value > Builds) { Builds = (int)data.PlayerScore.value; } };
    private static Action<LeaderboardScoreData> OnCraftItem = (data) => { if (data.PlayerScore != null && data.PlayerScore.value > CraftItem) { CraftItem = (int)data.PlayerScore.value; } };
    private static Action<LeaderboardScoreData> OnTimeM = (data) => { if (data.PlayerScore != null && data.PlayerScore.value > TimeM) { TimeM = (int)data.PlayerScore.value; } };
    private static Action<LeaderboardScoreData> OnDay = (data) => { if (data.PlayerScore != null && data.PlayerScore.value > Day) { Day = (int)data.PlayerScore.value; } };
    /// <summary>
    /// Rewards for the four crystal egg tiers, passed to IncrementAchievement. Each runs only
    /// inside that tier's confirmed callback whose steps equal its maxStep.
    /// </summary>
    private static Action Collect5LayingEggsRewardAction = Collect5LayingEggsReward;
    private static Action Collect15LayingEggsRewardAction = Collect15LayingEggsReward;
    private static Action Collect30LayingEggsRewardAction = Collect30LayingEggsReward;
    private static Action Collect50LayingEggsRewardAction = Collect50LayingEggsReward;
    /// <summary>
    /// Restores local counters from the service's achievement state. Each counter is only ever
    /// raised, never lowered. For incremental achievements the percentage is turned back into a
    /// count: 60% of a 5-step target gives 3, and that count is kept as already sent, so the service
    /// is not given it again. Each assignment goes through a property setter, which saves the value
    /// and reports it to the service again.
    /// </summary>
    private static Action<IAchievement[]> OnLoadAchivments = (data) =>
    {
        int result;
        foreach (IAchievement achieve in data)
        {
            // Reset per entry so a value from the previous achievement never carries over.
            result = 0;
            switch (achieve.id)
            {
                case "CgkI3Lj26q8UEAIQBw":
                    // Completed one-shot achievements map back to the counter thresholds used by
                    // UpdateAchivmentLaunchGame: 1 for the first, 2 for the second. Ids not listed
                    // fall through the switch untouched.
                    if (achieve.completed && LaunchGame < 1) { LaunchGame = 1; }
                    break;
                case "CgkI3Lj26q8UEAIQCA":
                    if (achieve.completed && LaunchGame < 2) { LaunchGame = 2; }
                    break;
                case "CgkI3Lj26q8UEAIQCQ":
                    if (achieve.completed && TameAnimals < 1) { TameAnimals = 1; }
                    break;
                case "CgkI3Lj26q8UEAIQCg":
                    // The cast truncates: 99% of 15 is 14.85, which becomes 14, so a partly done
                    // target never rounds up.
                    result = (int)(achieve.percentCompleted / 100.0 * 5);
                    // Stored before the counter is raised, because the setter leads to
                    // IncrementAchievement reading this same key. With both equal, addStep is 0
                    // and nothing is sent for this id.
                    PlayerPrefs.SetFloat("IncrementAchievement_" + achieve.id, result);
                    if (TameAnimals < result) { TameAnimals = result; }
                    break;
                case "CgkI3Lj26q8UEAIQCw":
                    result = (int)(achieve.percentCompleted / 100.0 * 15);
                    PlayerPrefs.SetFloat("IncrementAchievement_" + achieve.id, result);
                    if (TameAnimalsId < result) { TameAnimalsId = result; }
                    break;
                case "CgkI3Lj26q8UEAIQDA":
                    if (achieve.completed && BuyItem < 1) { BuyItem = 1; }
                    break;
            }
        }
    };

    /// <summary>
    /// Read from Social.localUser on every access, with nothing cached, so it tracks sign-in
    /// changes immediately.
    /// </summary>
    public static bool authenticated
    {
        get
        {
            return Social.localUser.authenticated;
        }
    }
    /// <summary>
    /// The getter returns 0 for a missing key. Every assignment saves and reports, even when the
    /// value is unchanged, and Deads++ is a get followed by a set.
    /// </summary>
    public static int Deads
    {
        get { return PlayerPrefs.GetInt("GPGSDeads", 0); }
        set
        {
            PlayerPrefs.SetInt("GPGSDeads", value);
            PlayerPrefs.Save();
            UpdateDeads();
        }
    }
    /// <summary>
    /// Besides the leaderboard, the setter drives the two kill-count achievements from the same
    /// stored value.
    /// </summary>
    public static int Kills
    {
        get { return PlayerPrefs.GetInt("GPGSKills", 0); }
        set
        {
            PlayerPrefs.SetInt("GPGSKills", value);
            PlayerPrefs.Save();
            UpdateKills();
            UpdateAchivmentKills();
        }
    }
    public static int Builds
    {
        get { return PlayerPrefs.GetInt("GPGSBuilds", 0); }
        set
        {
            PlayerPrefs.SetInt("GPGSBuilds", value);
            PlayerPrefs.Save();
            UpdateBuilds();
        }
    }
    public static int CraftItem
    {
        get { return PlayerPrefs.GetInt("GPGSCraftItem", 0); }
        set
        {
            PlayerPrefs.SetInt("GPGSCraftItem", value);
            PlayerPrefs.Save();
            UpdateCraftItem();
        }
    }
    /// <summary>
    /// Stored as a long through PlayerPrefsX because PlayerPrefs itself only holds int, float and
    /// string. It is flushed with the same PlayerPrefs.Save call.
    /// </summary>
    public static long TimeM
    {
        get { return PlayerPrefsX.GetLong("GPGSTimeM", 0); }
        set
        {
            PlayerPrefsX.SetLong("GPGSTimeM", value);
            PlayerPrefs.Save();
            UpdateTime();
        }
    }
    /// <summary>
    /// The setter reports the leaderboard and then the three day-based achievement tiers.
    /// </summary>
    public static int Day
    {
        get { return PlayerPrefs.GetInt("GPGSDay", 0); }
        set
        {
            PlayerPrefs.SetInt("GPGSDay", value);
            PlayerPrefs.Save();
            UpdateDay();
            UpdateAchivmentDay();
        }
    }
    /// <summary>
    /// Raised by one on each successful sign-in. It also gates the first-run restore in
    /// AuthenticateCallBack.
    /// </summary>
    public static int LaunchGame
    {
        get { return PlayerPrefs.GetInt("GPGSLaunchGame", 0); }
        set
        {
            PlayerPrefs.SetInt("GPGSLaunchGame", value);
            PlayerPrefs.Save();
            UpdateAchivmentLaunchGame();
        }
    }
    public static int TameAnimals
    {
        get { return PlayerPrefs.GetInt("GPGSTameAnimals", 0); }
        set
        {
            PlayerPrefs.SetInt("GPGSTameAnimals", value);
            PlayerPrefs.Save();
            UpdateAchivmentTameAnimals();
        }
    }
    /// <summary>
    /// Counts distinct tamed ids and is raised by NewTameAnimals only for an id not seen before.
    /// </summary>
    public static int TameAnimalsId
    {
        get { return PlayerPrefs.GetInt("GPGSTameAnimalsId", 0); }
        set
        {
            PlayerPrefs.SetInt("GPGSTameAnimalsId", value);
            PlayerPrefs.Save();
            UpdateAchivmentTameAnimalsId();
        }
    }
    public static int BuyItem
    {
        get { return PlayerPrefs.GetInt("GPGSBuyItem", 0); }
        set
        {
            PlayerPrefs.SetInt("GPGSBuyItem", value);
            PlayerPrefs.Save();
            UpdateAchivmentBuyItem();
        }
    }
    /// <summary>
    /// Has no leaderboard; the setter only feeds the shooter achievement.
    /// </summary>
    public static int ShootCount
    {
        get { return PlayerPrefs.GetInt("GPGSShootCount", 0); }
        set
        {
            PlayerPrefs.SetInt("GPGSShootCount", value);
            PlayerPrefs.Save();
            UpdateAchivmentShootCount();
        }
    }

    /// <summary>
    /// On Amazon builds Init is never called from here, so no Play Games setup or sign-in starts.
    /// </summary>
    void Start()
    {
        if (BuildSettings.Market == TargetMarket.AMAZON)
        {
            return;
        }
        Init();
    }

    /// <summary>
    /// Instance wrappers so the static UI methods can be bound to a component method.
    /// </summary>
    public void BtnShowLeaderboardUI()
    {
        ShowLeaderboardUI();
    }

    public void BtnShowAchivmentUI()
    {
        ShowAchivmentUI();
    }

    /// <summary>
    /// InitializeInstance must run before Activate, which makes Play Games the Social.Active
    /// implementation. After that, the Social.* calls in this class go to Play Games. Saved games
    /// are enabled in the configuration.
    /// </summary>
    public static void Init()
    {
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();
        PlayGamesPlatform.InitializeInstance(config);
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();

        Login();
    }

    /// <summary>
    /// MyAppodeal.SetShow(true) is called before each sign-in attempt, just as before each UI
    /// display.
    /// </summary>
    public static void Login()
    {
        MyDebug.Log("GPGS Login");
        MyAppodeal.SetShow(true);
        Social.localUser.Authenticate(OnAuthenticated);
    }
    /// <summary>
    /// A LaunchGame of 0 means no sign-in was recorded on this device, so progress is restored from
    /// the service first. The loads are asynchronous and answer later. LaunchGame++ then goes
    /// through the setter: on a fresh install it becomes 1 and reports the first launch
    /// achievement, and by the time the achievement load answers, its LaunchGame &lt; 1 check
    /// already fails. SystemEvents.GPGSLogin fires for success and for failure.
    /// </summary>
    static void AuthenticateCallBack(bool authenticated)
    {
        if (authenticated)
        {
            if (LaunchGame == 0)
            {
                LoadLeaderboards();
                LoadAchivments();
            }
            LaunchGame++;
        }
        SystemEvents.GPGSLogin(authenticated);
    }
    /// <summary>
    /// When not signed in, this starts a sign-in and returns without showing anything, so the
    /// caller must ask again after signing in.
    /// </summary>
    public static void ShowLeaderboardUI()
    {
        MyDebug.Log("GPGS ShowLeaderboardUI");
        if (!authenticated)
        {
            Login();
            return;
        }
        WorldEvents.EventStartLoading();
        MyAppodeal.SetShow(true);
        Social.ShowLeaderboardUI();
    }

    /// <summary>
    /// Reports the absolute stored value, not a delta. Exceptions from the report are swallowed, so
    /// a setter that reaches here does not throw because of reporting.
    /// </summary>
    static void UpdateDeads()
    {
        if (!authenticated)
        {
            return;
        }
        try
        {
            long score = Deads;
            string leaderboardId = "CgkI3Lj26q8UEAIQAg";
            Social.ReportScore(score, leaderboardId, OnUpdateDeads);
        }
        catch
        {

        }
    }

    /// <summary>
    /// Same pattern as UpdateDeads for the kills board.
    /// </summary>
    static void UpdateKills()
    {
        if (!authenticated)
        {
            return;
        }
        try
        {
            long score = Kills;
            string leaderboardId = "CgkI3Lj26q8UEAIQAw";
            Social.ReportScore(score, leaderboardId, OnUpdateKills);
        }
        catch
        {

        }
    }

    /// <summary>
    /// Same pattern for the builds board.
    /// </summary>
    static void UpdateBuilds()
    {
        if (!authenticated)
        {
            return;
        }
        try
        {
            long score = Builds;
            string leaderboardId = "CgkI3Lj26q8UEAIQBA";
            Social.ReportScore(score, leaderboardId, OnUpdateBuilds);
        }
        catch { }
    }

    /// <summary>
    /// Same pattern for the crafted items board.
    /// </summary>
    static void UpdateCraftItem()
    {
        if (!authenticated)
        {
            return;
        }
        try
        {
            long score = CraftItem;
            string leaderboardId = "CgkI3Lj26q8UEAIQBg";
            Social.ReportScore(score, leaderboardId, OnUpdateCraftItem);
        }
        catch { }
    }

    /// <summary>
    /// Same pattern for the time board. TimeM is already a long, so no widening happens.
    /// </summary>
    static void UpdateTime()
    {
        if (!authenticated)
        {
            return;
        }
        try
        {
            long score = TimeM;
            string leaderboardId = "CgkI3Lj26q8UEAIQBQ";
            Social.ReportScore(score, leaderboardId, OnUpdateTime);
        }
        catch { }
    }

    /// <summary>
    /// Same pattern for the days board.
    /// </summary>
    static void UpdateDay()
    {
        if (!authenticated)
        {
            return;
        }
        try
        {
            long score = Day;
            string leaderboardId = "CgkI3Lj26q8UEAIQAQ";
            Social.ReportScore(score, leaderboardId, OnUpdateDay);
        }
        catch { }
    }
    /// <summary>
    /// Only logs the result; a failed score report is not retried here. The next setter call
    /// reports the whole value again.
    /// </summary>
    static void UpdateLeaderboardCallBack(bool result)
    {
        if (isLoging)
        {
            MyDebug.Log("Leaderboard ReportScore is " + result);
        }
    }

    /// <summary>
    /// Starts six independent asynchronous loads, and their callbacks may arrive in any order. Each
    /// callback may set its counter, and that setter reports the counter back to the same board.
    /// </summary>
    static void LoadLeaderboards()
    {
        LoadDeads();
        LoadKills();
        LoadBuilds();
        LoadCraftItem();
        LoadTimeM();
        LoadDay();
    }

    /// <summary>
    /// Player-centred with one row, public and all-time. The handler only reads PlayerScore, so the
    /// row list itself is not used.
    /// </summary>
    static void LoadDeads()
    {
        PlayGamesPlatform.Instance
               .LoadScores(
                 "CgkI3Lj26q8UEAIQAg",
                      LeaderboardStart.PlayerCentered,
                       1,
                       LeaderboardCollection.Public,
                       LeaderboardTimeSpan.AllTime,
                       OnDeads);
    }

    /// <summary>
    /// Same load for the kills board, answered by OnKills.
    /// </summary>
    static void LoadKills()
    {
        PlayGamesPlatform.Instance
               .LoadScores(
                 "CgkI3Lj26q8UEAIQAw",
                 LeaderboardStart.PlayerCentered,
                 1,
                 LeaderboardCollection.Public,
                 LeaderboardTimeSpan.AllTime,
                 OnKills);
    }

    /// <summary>
    /// Same load for the builds board, answered by OnBuilds.
    /// </summary>
    static void LoadBuilds()
    {
        PlayGamesPlatform.Instance
               .LoadScores(
                 "CgkI3Lj26q8UEAIQBA",
                 LeaderboardStart.PlayerCentered,
                 1,
                 LeaderboardCollection.Public,
                 LeaderboardTimeSpan.AllTime,
                 OnBuilds);
    }

    /// <summary>
    /// Same load for the crafted items board, answered by OnCraftItem.
    /// </summary>
    static void LoadCraftItem()
    {
        PlayGamesPlatform.Instance
               .LoadScores(
                 "CgkI3Lj26q8UEAIQBg",
                 LeaderboardStart.PlayerCentered,
                 1,
                 LeaderboardCollection.Public,
                 LeaderboardTimeSpan.AllTime,
                 OnCraftItem);
    }

    /// <summary>
    /// Same load for the time board, answered by OnTimeM.
    /// </summary>
    static void LoadTimeM()
    {
        PlayGamesPlatform.Instance
               .LoadScores(
                 "CgkI3Lj26q8UEAIQBQ",
                 LeaderboardStart.PlayerCentered,
                 1,
                 LeaderboardCollection.Public,
                 LeaderboardTimeSpan.AllTime,
                 OnTimeM);
    }

    /// <summary>
    /// Same load for the days board, answered by OnDay.
    /// </summary>
    static void LoadDay()
    {
        PlayGamesPlatform.Instance
               .LoadScores(
                 "CgkI3Lj26q8UEAIQAQ",
                 LeaderboardStart.PlayerCentered,
                 1,
                 LeaderboardCollection.Public,
                 LeaderboardTimeSpan.AllTime,
                 OnDay);
    }


    /// <summary>
    /// Mirrors ShowLeaderboardUI: an unsigned user gets a sign-in attempt and no UI.
    /// </summary>
    public static void ShowAchivmentUI()
    {
        MyDebug.Log("GPGS ShowAchivmentUI");
        if (!authenticated)
        {
            Login();
            return;
        }
        WorldEvents.EventStartLoading();
        MyAppodeal.SetShow(true);
        Social.ShowAchievementsUI();
    }

    /// <summary>
    /// The thresholds are cumulative, so at 2 both achievements are reported. ReportProgress skips
    /// any already confirmed, so repeated calls send nothing new.
    /// </summary>
    static void UpdateAchivmentLaunchGame()
    {
        if (LaunchGame >= 1)
        {
            ReportProgress("CgkI3Lj26q8UEAIQBw", "achievement_pioneer");
        }
        if (LaunchGame >= 2)
        {
            ReportProgress("CgkI3Lj26q8UEAIQCA", "achievement_welcome_back");
        }
    }

    /// <summary>
    /// One purchase is enough; higher counts report the same achievement, which ReportProgress
    /// deduplicates.
    /// </summary>
    static void UpdateAchivmentBuyItem()
    {
        if (BuyItem >= 1)
        {
            ReportProgress("CgkI3Lj26q8UEAIQDA", "achievement_vip_player");
        }
    }

    /// <summary>
    /// Every call raises TameAnimals, and the distinct id list grows only for unseen ids. Taming
    /// ids 7, 7, 9 gives TameAnimals 3, list [7, 9] and TameAnimalsId 2. The list is saved before
    /// TameAnimalsId is raised.
    /// </summary>
    public static void NewTameAnimals(int id)
    {
        TameAnimals += 1;

        int[] arrayList = PlayerPrefsX.GetIntArray("TameAnimalsID", 0, 0);
        List<int> list = new List<int>(arrayList);
        if (list.Count == 0 || list.FindIndex((r) => { return r == id; }) == -1)
        {
            list.Add(id);
            PlayerPrefsX.SetIntArray("TameAnimalsID", list.ToArray());
            PlayerPrefs.Save();
            TameAnimalsId += 1;
        }
    }

    /// <summary>
    /// The first tame reports the one-shot achievement. The same count also feeds the 5-step
    /// incremental achievement, which clamps anything above 5.
    /// </summary>
    static void UpdateAchivmentTameAnimals()
    {
        if (TameAnimals >= 1)
        {
            ReportProgress("CgkI3Lj26q8UEAIQCQ", "achievement_for_taming");
        }

        IncrementAchievement(
            "CgkI3Lj26q8UEAIQCg"
            , TameAnimals,
            (int)(5 / 1)
            , "achievement_collector");
    }

    /// <summary>
    /// The 100-step target clamps higher counts, so shots past 100 send nothing.
    /// </summary>
    static void UpdateAchivmentShootCount()
    {
        IncrementAchievement(
            "CgkI3Lj26q8UEAIQHw"
            , ShootCount,
            (int)(100 / 1)
            , "achievement_shooter");
    }

    /// <summary>
    /// The target of 15 matches the 15 used when OnLoadAchivments turns this achievement's
    /// percentage back into a count.
    /// </summary>
    static void UpdateAchivmentTameAnimalsId()
    {
        IncrementAchievement(
            "CgkI3Lj26q8UEAIQCw"
            , TameAnimalsId,
            (int)(15 / 1)
            , "achievement_dinosaurs_like_me");
    }

    /// <summary>
    /// Both tiers read the same Kills value but keep separate stored totals. At 30 kills the first
    /// is clamped to 25 and the second records 30 of 50.
    /// </summary>
    static void UpdateAchivmentKills()
    {
        IncrementAchievement(
            "CgkI3Lj26q8UEAIQDQ"
            , Kills,
            (int)(25 / 1)
            , "achievement_young_hunter");

        IncrementAchievement(
            "CgkI3Lj26q8UEAIQDg"
            , Kills,
            (int)(50 / 1)
            , "achievement_cutthroat");
    }

    /// <summary>
    /// Three tiers at 5, 50 and 80 days; each clamps Day to its own target and tracks its own
    /// total.
    /// </summary>
    static void UpdateAchivmentDay()
    {
        IncrementAchievement(
            "CgkI3Lj26q8UEAIQFQ"
            , Day,
            (int)(5 / 1)
            , "achievement_the_beginning_of_the_path");

        IncrementAchievement(
            "CgkI3Lj26q8UEAIQFg"
            , Day,
            (int)(50 / 1)
            , "achievement_fighter");

        IncrementAchievement(
        "CgkI3Lj26q8UEAIQFw"
        , Day,
        (int)(80 / 1)
        , "achievement_survivor_80_level");
    }

    /// <summary>
    /// Only type 9 is handled, and other types are logged and ignored. count must be a running
    /// total, since each tier sends the growth over its stored value. With count 20 the tiers
    /// record 5, 15, 20 and 20, and only the first two can reach their cap and grant a reward.
    /// </summary>
    public static void UpdateAchivmentResourcesTypeCount(int type, int count)
    {
        Debug.Log("UpdateAchivmentResourcesTypeCount " + type + " " + count);
        switch (type)
        {
            case 9:
                IncrementAchievement(
                  "CgkI3Lj26q8UEAIQIQ"
                  , count,
                  5
                  , "achievement_crystal_collector"
                  , Collect5LayingEggsRewardAction);

                IncrementAchievement(
                  "CgkI3Lj26q8UEAIQIg"
                  , count,
                  15
                  , "achievement_crystal_collector__level_2"
                  , Collect15LayingEggsRewardAction);

                IncrementAchievement(
                  "CgkI3Lj26q8UEAIQIw"
                  , count,
                  30
                  , "achievement_crystal_collector__level_3"
                  , Collect30LayingEggsRewardAction);

                IncrementAchievement(
                  "CgkI3Lj26q8UEAIQJA"
                  , count,
                  50
                  , "achievement_crystal_collector__level_4"
                  , Collect50LayingEggsRewardAction);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Granted once the service confirms the step that completes the 5 tier.
    /// </summary>
    static void Collect5LayingEggsReward()
    {
		Balance.Add(Currency.CRYSTAL_EGG, 2);
    }

    /// <summary>
    /// Reward for confirming completion of the 15 tier.
    /// </summary>
    static void Collect15LayingEggsReward()
    {
		Balance.Add(Currency.CRYSTAL_EGG, 3);
    }

    /// <summary>
    /// Reward for confirming completion of the 30 tier.
    /// </summary>
    static void Collect30LayingEggsReward()
    {
		Balance.Add(Currency.CRYSTAL_EGG, 5);
    }
    
    /// <summary>
    /// Reward for confirming completion of the 50 tier.
    /// </summary>
    static void Collect50LayingEggsReward()
    { 
        Balance.Add(Currency.CRYSTAL_EGG, 10);
    }

    /// <summary>
    /// Three kill types map to their own achievements and any other type is ignored. As elsewhere,
    /// count is treated as a total, not a delta.
    /// </summary>
    public static void UpdateAchivmentKillsTypeCount(int type, int count)
    {
        switch (type)
        {
            case 1010:
                IncrementAchievement(
                    "CgkI3Lj26q8UEAIQEA"
                    , count,
                    10
                    , "achievement_i_need_your_fur");
                break;
            case 1009:
                IncrementAchievement(
                "CgkI3Lj26q8UEAIQFA"
                , count,
                10
                , "achievement_rage_has_won");
                break;
            case 1006:
                IncrementAchievement(
                "CgkI3Lj26q8UEAIQGQ"
                , count,
                2
                , "achievement_lock_stock_and_two_pterodactyls");
                break;
        }
    }

    /// <summary>
    /// Each fire item counts at most 1, so reaching 3 needs all three kinds. {Torch: 5, Firecamp:
    /// 1} gives 1 + 1 = 2 of 3. Leaf and Berries count at most 30 each toward 60, and Berries alone
    /// counts toward 80.
    /// </summary>
    public static void UpdateAchivmentCreateItem(Dictionary<string, int> CreateDict)
    {
        if (CreateDict.ContainsKey("Torch") || CreateDict.ContainsKey("Firecamp") || CreateDict.ContainsKey("WallInteriorTorch"))
        {
            int countFire = 0;
            countFire += GetCountCreateItem(CreateDict, "Torch", 1);
            countFire += GetCountCreateItem(CreateDict, "Firecamp", 1);
            countFire += GetCountCreateItem(CreateDict, "WallInteriorTorch", 1);

            IncrementAchievement(
                "CgkI3Lj26q8UEAIQEg"
                , countFire,
                3
                , "achievement_restrain_inner_fire");
        }

        if (CreateDict.ContainsKey("Leaf") || CreateDict.ContainsKey("Berries"))
        {
            int countLeaf = 0;
            countLeaf += GetCountCreateItem(CreateDict, "Leaf", 30);
            countLeaf += GetCountCreateItem(CreateDict, "Berries", 30);

            IncrementAchievement(
                "CgkI3Lj26q8UEAIQGw"
                , countLeaf,
                60
                , "achievement_collector");
        }

        if (CreateDict.ContainsKey("Berries"))
        {
            int countBerries = GetCountCreateItem(CreateDict, "Berries", 80);

            IncrementAchievement(
                "CgkI3Lj26q8UEAIQGg"
                , countBerries,
                80
                , "achievement_master_of_potionmaking");
        }
    }

    /// <summary>
    /// One-shot; after the first confirmed report, later calls do no network work.
    /// </summary>
    public static void UpdateAchivmentGetDamage()
    {
        ReportProgress("CgkI3Lj26q8UEAIQEQ", "achievement_skin_of_stone");
    }

    /// <summary>
    /// Checks the blocks GetBuildBlock returns for pos and 200. Each of the four groups needs its
    /// base id, at least one of three alternatives and a fourth id, all present together. Every
    /// group follows the same pattern and differs only in the id range.
    /// </summary>
    public static void UpdateAchivmentBuilder(Vector3 pos)
    {
        List<BuildBlock> blocks = SceneIsland.instance.spawnBuildingController.GetBuildBlock(pos, 200);

        if (
            FindBlockIds(blocks, 2000100) &&
            (
            FindBlockIds(blocks, 2000105) ||
            FindBlockIds(blocks, 2000106) ||
            FindBlockIds(blocks, 2000107)) &&
            FindBlockIds(blocks, 2000108))
        {
            ReportProgress("CgkI3Lj26q8UEAIQIA", "achievement_forester");
        }

        if (
            FindBlockIds(blocks, 2000200) &&
            (
            FindBlockIds(blocks, 2000205) ||
            FindBlockIds(blocks, 2000206) ||
            FindBlockIds(blocks, 2000207)) &&
            FindBlockIds(blocks, 2000208))
        {
            ReportProgress("CgkI3Lj26q8UEAIQHA", "achievement_mason");
        }

        if (
          FindBlockIds(blocks, 2000400) &&
          (
          FindBlockIds(blocks, 2000405) ||
          FindBlockIds(blocks, 2000406) ||
          FindBlockIds(blocks, 2000407)) &&
          FindBlockIds(blocks, 2000408))
        {
            ReportProgress("CgkI3Lj26q8UEAIQHQ", "achievement_architect");
        }

        if (
          FindBlockIds(blocks, 2000600) &&
          (
          FindBlockIds(blocks, 2000605) ||
          FindBlockIds(blocks, 2000606) ||
          FindBlockIds(blocks, 2000607)) &&
          FindBlockIds(blocks, 2000608))
        {
            ReportProgress("CgkI3Lj26q8UEAIQHg", "achievement_im_not_a_coward_but_im_scared_of_dinosaurs");
        }
    }

    /// <summary>
    /// One-shot achievement, deduplicated by ReportProgress.
    /// </summary>
    public static void UpdateAchivmentKillsThisBow()
    {
        ReportProgress("CgkI3Lj26q8UEAIQDw", "achievement_deadly_handsome");
    }

    /// <summary>
    /// One-shot achievement, deduplicated by ReportProgress.
    /// </summary>
    public static void UpdateAchivmentSetSavePoint()
    {
        ReportProgress("CgkI3Lj26q8UEAIQEw", "achievement_i_will_bring_peace_for_you");
    }

    /// <summary>
    /// Reports 100% at most until the service confirms, and a flag per id then stops further sends.
    /// The flag is set only on success, so a failed report is retried on the next call. Calls made
    /// before the first confirmation arrives can each send.
    /// </summary>
    static void ReportProgress(string achievementId, string achievementName)
    {
        if (isLoging)
        {
            MyDebug.Log("ReportProgress " + achievementName + " " + achievementId);
        }
        if (!authenticated)
        {
            return;
        }
        try
        {
            string key = "ReportProgress_" + achievementId;
            bool get = PlayerPrefsX.GetBool(key,false);
            if (!get)
            {
                Social.ReportProgress(achievementId, 100, (bool result) =>
                {
                    if (isLoging)
                    {
                        MyDebug.Log("Achivment ReportScore is " + result);
                    }
                    if (result)
                    {
                        PlayerPrefsX.SetBool(key, true);
                        PlayerPrefs.Save();
                    }

                });
            }
        }
        catch { }
    }

    /// <summary>
    /// Reports only the growth since the last report for this id that has not failed. The running
    /// total is kept on the device under "IncrementAchievement_" + id, so the service gets a delta
    /// and not an absolute value. For example, with 3 stored, steps 7 and maxStep 5, steps is
    /// clamped to 5, so 2 steps are sent and 5 is stored.
    /// </summary>
    static void IncrementAchievement(string achievementId, float steps, float maxStep, string achievementName, Action RewardAction = null)
    {
        // Logs before the sign-in check, so skipped calls still appear in the log.
        if (isLoging)
        {
            MyDebug.Log("IncrementAchievement " + achievementName + " " + achievementId + " " + steps + " " + maxStep);
        }
        // Returns before anything is stored, so after signing in a later call sends the full
        // growth.
        if (!authenticated)
        {
            return;
        }
        // Clamping keeps the stored total at or below the target and makes steps == maxStep the
        // sign that the target is reached.
        if (steps > maxStep)
        {
            steps = maxStep;
        }
        string key = "IncrementAchievement_" + achievementId;
        float step = PlayerPrefs.GetFloat(key, 0);
        // The cast truncates the float difference: stored 2 and steps 2.9 give 0, so nothing is
        // sent.
        int addStep = (int)(steps - step);
        if (addStep <= 0)
        {
            return;
        }
        // The new total is kept before the service answers, so a call made meanwhile sends only
        // its own growth.
        PlayerPrefs.SetFloat(key, steps);

        PlayGamesPlatform.Instance.IncrementAchievement(achievementId, addStep, (bool result) =>
        {
            if (isLoging)
            {
                MyDebug.Log("Achivment IncrementAchievement is " + result);
            }
            // The reward depends on the service confirming. A failed call takes its delta back off
            // the stored total, so it is sent again next time.
            if (result)
            {
                // A later call at the cap returns at the addStep check. The reward therefore runs
                // only in the confirmed callback of the call that took the total to the cap.
                if (steps == maxStep)
                {
                    if (RewardAction != null)
                    {
                        RewardAction.Invoke();
                    }
                }
            }
            else
            {
                // Subtracts from the current stored value instead of restoring the old one, so
                // growth saved by calls made meanwhile is kept.
                PlayerPrefs.SetFloat(key, PlayerPrefs.GetFloat(key, 0) - addStep);
            }
            PlayerPrefs.Save();
        });
    }




    /// <summary>
    /// Returns 0 for a missing name, otherwise the count capped at max: Torch 5 with max 1 gives 1.
    /// </summary>
    static int GetCountCreateItem(Dictionary<string, int> CreateDict, string name, int max)
    {
        if (CreateDict.ContainsKey(name))
        {
            return Mathf.Min(CreateDict[name], max);
        }
        return 0;
    }
    /// <summary>
    /// Single-id form of the check below.
    /// </summary>
    static bool FindBlockIds(List<BuildBlock> blocks, int id)
    {
        return FindBlockIds(blocks, new int[] { id });
    }
    /// <summary>
    /// True only if every id appears at least once in blocks, and an empty id array gives true.
    /// Each id costs a linear search.
    /// </summary>
    static bool FindBlockIds(List<BuildBlock> blocks, int[] ids)
    {
        foreach (var id in ids)
        {
            if (blocks.Find((block) => { return block.typeId == id; }) == null)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Asynchronous; the result reaches OnLoadAchivments, which may raise counters and so trigger
    /// further reports.
    /// </summary>
    static void LoadAchivments()
    {
        Social.LoadAchievements(OnLoadAchivments);
    }

}
