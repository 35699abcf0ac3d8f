/*
 * Builds the game's static lookup tables once and lets other code query them. The tables hold the
 * playable character names with their star score thresholds and outfit lists, the trophy names, a
 * flag record for every character, outfit and trophy hard name, the achievement list and the score
 * screen column list. Awake fills all of them on the first call, behind the static initialised
 * flag. It then calls DoFinalTests, which tallies the character flags into totalCountCharInfos and
 * derives the total possible stars. The query methods read the shared dictionary and column list,
 * so they only work after some instance's Awake has run; before that those statics are null and
 * the calls throw.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static achievement;
using static scoreScreenColumn;

/// <summary>
/// A MonoBehaviour so that Unity calls Awake when the component is in a loaded scene. Nearly all of
/// its state is static, so the first instance's Awake fills data that every other caller, and every
/// other instance, then sees.
/// </summary>
public class ropeGameConstants : MonoBehaviour
{
    /// <summary>
    /// Debug switches read by other code. When debugOn is false, Awake checks three values and logs
    /// an error for each that is off its production value: this one being true,
    /// autoLoadScoringScreenMainPanelDebug being false, or
    /// runUnitTestForIntermittentBlackTextureProblem being true.
    /// </summary>
    public static bool loadAsFastAsPossibleDebug = false;
    public static bool autoLoadScoringScreenMainPanelDebug = true;
    public static bool runUnitTestForIntermittentBlackTextureProblem = false;
    /// <summary>
    /// Holds a character hard name. "diver" is one of the keys Awake registers in
    /// playableCharacterHardNames and in the flag dictionary, so any replacement should be another
    /// registered hard name.
    /// </summary>
    public static string unitTestForIntermittentBlackTextureProblemCharacterString = "diver";
    public static bool detectiveUnitTest = false;
    public static bool debugOn = false;  //check other debug flags too!!! maybe cast a debugtomic spell
    public static bool showDebugButtons = false;
    public static bool debugQuickFreeGiftTimes = false;
    public static bool simulateIOSAskToBuy = false;
    public static bool recordingForTrailer = false; // if set to true shows images in the background that roll at the start of the game (random on / off)

    public static bool disablePauseScreenAsTakingScreenshotsForAppStore = false;

    public static float totalTimeToWaitOnLoadingScreen = 3f;
    /// <summary>
    /// float.MaxValue is the largest finite float, so a comparison against any real score finds
    /// this value larger.
    /// </summary>
    public static float extremelyLargeNumber = float.MaxValue; // a score no run reaches

    /// <summary>
    /// An instance field, unlike the static tables, so Unity serializes it and shows it in the
    /// Inspector. It only carries a note, and no method in this class reads it.
    /// </summary>
    public string ReminderTR = "Do not alter playable character to outfit lists in the editor it will not have any effect. Must be altered by modifying the ropeGameConstants script itself. Dictionaries cannot be shown in Editor anyway, Unity does not support that.";

    /// <summary>
    /// Left null until the first Awake. Reading this or the next three fields before then throws a
    /// NullReferenceException.
    /// </summary>
    public static List<string> playableCharacterHardNames = null;
    /// <summary>
    /// Characters, outfits and trophies all share this one key space. Every entry goes in through
    /// Dictionary.Add, which throws ArgumentException on a repeated key, so each hard name must be
    /// unique across all three groups.
    /// </summary>
    public static Dictionary<string, cotObjectInformation> cotObjectToCOTObjectInformation = null; // control object type
    /// <summary>
    /// Each value is the same List instance held in the matching static outfit field below, so a
    /// change made through either reference is seen through both.
    /// </summary>
    public static Dictionary<string, List<string>> playableCharacterToOutfitList = null;
    /// <summary>
    /// Keyed by character hard name and filled with indexer assignment. A repeated key would
    /// silently overwrite the earlier entry rather than throw.
    /// </summary>
    public static Dictionary<string, starScores> playableCharacterToStarScoresDict = null;

    /// <summary>
    /// The per-character outfit lists are created at class load but filled only by the first Awake.
    /// Nothing here clears them, so the initialised guard is what stops a repeat Awake from
    /// appending duplicate outfit names.
    /// </summary>
    public static List<string> orangutanOutfits = new List<string>();
    public static List<string> toucanOutfits = new List<string>();
    public static List<string> astronautOutfits = new List<string>();
    public static List<string> penguinOutfits = new List<string>();
    public static List<string> mysteryOutfits = new List<string>();
    public static List<string> robotOutfits = new List<string>();
    public static List<string> toothpasteOutfits = new List<string>();
    public static List<string> octopusManOutfits = new List<string>();
    public static List<string> tigerOutfits = new List<string>();
    public static List<string> vaporwaveOutfits = new List<string>();
    public static List<string> eightiesOutfits = new List<string>();
    public static List<string> sweetOutfits = new List<string>();
    public static List<string> diverOutfits = new List<string>();
    public static List<string> moneyCatOutfits = new List<string>();
    public static List<string> cowOutfits = new List<string>();
    public static List<string> eightBallOutfits = new List<string>();
    public static List<string> hikerOutfits = new List<string>();
    public static List<string> blandOutfits = new List<string>();
    public static List<string> keaOutfits = new List<string>();
    public static List<string> eagleOutfits = new List<string>();
    public static List<string> bushmanOutfits = new List<string>();
    public static List<string> testChar2Outfits = new List<string>(); // just to make sure i havent made a BAD trophy type

    /// <summary>
    /// Created and filled in Awake in a fixed order: three trophies with all-false flags first,
    /// then ten with the first flag argument set.
    /// </summary>
    public static List<string> trophyHardNames = null;

    /// <summary>
    /// Null until Awake, which adds every achievement in declaration order. List preserves that
    /// order for anyone who iterates it.
    /// </summary>
    public static List<achievement> achievements = null;

    /// <summary>
    /// Null until Awake. Each scoreScreenColumnType is added once, which is what makes
    /// getScoreScreenColumn's first-match lookup unambiguous.
    /// </summary>
    public static List<scoreScreenColumn> scoreScreenColumns = null;

    public static int prizeMachinePrice = 1000;  //price for a single go on the prize machine - it wouldnt be amount you have to watch adverts to get the points ideally, rather it would be the backup option in case they dont want to watch adverts (and obviously still do it without buying the game) % point is that they can only have one go per time period so will have to have this option sometimes 

    /// <summary>
    /// Reward and pricing tuning values. This class only declares them and no method here reads
    /// them, so their effect depends on the code that uses them.
    /// </summary>
    public static int maxToRewardFromFreeGift = 2060;
    public static int bigFreeGiftPayoutLikelihood = 6; // x in 10
    public static int bigFreeGiftPayoutCutoff = 1300;  //anything above this means the reward given out is sub par, but not so sub as to mean the lower half of the 50% probability
    public static int coinsToRewardPerStar = 140;
    public static int coinsToRewardPerStandardAdWatch = 160;
    public static int coinsToRewardForHighScore = 20; // for high score

    public static int secondGiftRewardedForAdBaseAmount = 130;
    public static int secondGiftRewardedForAdUpperBoundAmount = 320; // how much more is possible on top of base for watching an ad for double the amount

    public static int bigSecondGiftPayoutLikelihood = 6; // x in 10 change logical operator in Code for what this means, lower numbers means more likely

    public static int buyCharacterFromScoreScreenColumnPercentageDiscount = 50;
    public static int buyCharacterFromScoreScreenCoinReward = 3000; // need to get some uses over and done with quickly for analysis in new games

    /// <summary>
    /// Three ascending boundaries, 5, 7 and 11. No method in this class reads them.
    /// </summary>
    public static int firstNumberOfCharsUnlockedBoundary = 5;
    public static int secondNumberOfCharsUnlockedBoundary = 7;
    public static int thirdNumberOfCharsUnlockedBoundary = 11;

    public static int buyPiggyBankCharacterFromCharScreenCoinReward = 2000; // need some uses over and done with quickly for analysis on new games

    /// <summary>
    /// A static guard shared by every instance and every scene load. Once it is true, later Awake
    /// calls skip all setup, and nothing in this class resets it.
    /// </summary>
    public static bool initialised = false;

    /// <summary>
    /// Awake replaces this with a fresh instance, and DoFinalTests then adds to its counters.
    /// </summary>
    public static countCharInfos totalCountCharInfos;

    /// <summary>
    /// Written only by DoFinalTests, as three times the number of earnable characters plus the
    /// number of hidden ones.
    /// </summary>
    public static int totalPossibleStarsExcludingHiddenAndBuyOnlyCharsStars;
    public static int totalEarnableChars = 0;
    public static int totalSecretChars = 0;
    public static int totalHiddenChars = 0;
    public static int totalBuyOnlyChars = 0;

    public static string shareMessage = "Swing Skills - "; // can change frequently eg could be " macros: " or something - need a #SwingSkills uniquely the main tag left alone for now however
    public static string shareMessageURL = "https://rope-game.example "; // if youre not sharing to tik tok need a www., then instead edit via editor i think
    public static string shareMessageHashTag = "#SwingSkills"; // this should literally never change, it provides a link to do look ups with the social media apps.

    /// <summary>
    /// Unity calls Awake once per component instance. The static guard makes only the first of
    /// those calls build the tables, so any extra instances, or scenes loaded later, reuse what
    /// that first call built.
    /// </summary>
    public void Awake()
    {
        if (!initialised)  // annoying workaround that might be because awake is called more than once? weird
        {
            // The flag is set before any table is built. If a later Add throws partway through,
            // the flag stays true, no later Awake retries, and the tables stay partly filled.
            initialised = true;
            Debug.Log("initialising rope game constants");

            // These containers are created here rather than where they are declared. The outfit
            // lists, by contrast, exist from class load and are only filled below.
            playableCharacterHardNames = new List<string>();

            playableCharacterToOutfitList = new Dictionary<string, List<string>>();

            playableCharacterToStarScoresDict = new Dictionary<string, starScores>();

            cotObjectToCOTObjectInformation = new Dictionary<string, cotObjectInformation>();

            totalCountCharInfos = new countCharInfos();
            
            // The achievement list is recreated here. The score screen column list is created
            // further down, after the achievements.
            achievements = new List<achievement>();

            // This check only logs. It never changes the flags, so startup carries on with
            // whatever values they hold.
            if (!debugOn)
            {
                if (autoLoadScoringScreenMainPanelDebug == false) { Debug.LogError("debug value in rope game constants set to non-production value! Don't worry if not deploying to production."); }
                if (loadAsFastAsPossibleDebug == true) { Debug.LogError("debug value in rope game constants set to non-production value! Don't worry if not deploying to production."); }
                if (runUnitTestForIntermittentBlackTextureProblem == true) { Debug.LogError("debug value in rope game constants set to non-production value! Don't worry if not deploying to production."); }
            }

            //starScores(float score1Star, float score2Star, float score3Star)

            playableCharacterHardNames.Add("cow");
            // Characters are registered in this order, which becomes the order of
            // playableCharacterHardNames and of the loop in DoFinalTests. Each character gets a
            // hard name, a flag record and a starScores. cow and moneyCat are the only characters
            // whose third flag argument is true.
            cotObjectToCOTObjectInformation.Add("cow", new cotObjectInformation(false, false, true));
            // These thresholds rise (2000, 2600, 7000), but for many characters, such as moneyCat
            // (260, 180, 118), they fall. The constructor takes them as given, so which direction
            // counts as better is left to starScores and its callers.
            starScores cowStarScores = new starScores(2000, 2600, 7000);
            // Indexer assignment, not Add, so registering the same character twice would replace
            // its thresholds without an exception.
            playableCharacterToStarScoresDict["cow"] = cowStarScores;


            playableCharacterHardNames.Add("moneyCat");
            cotObjectToCOTObjectInformation.Add("moneyCat", new cotObjectInformation(false, false, true));
            starScores moneyCatStarScores = new starScores(260, 180, 118);
            playableCharacterToStarScoresDict["moneyCat"] = moneyCatStarScores;


            playableCharacterHardNames.Add("orangutan");
            cotObjectToCOTObjectInformation.Add("orangutan", new cotObjectInformation(false, false, false));
            starScores orangutanStarScores = new starScores(540, 100, 50);
            playableCharacterToStarScoresDict["orangutan"] = orangutanStarScores;


            playableCharacterHardNames.Add("toucan");
            cotObjectToCOTObjectInformation.Add("toucan", new cotObjectInformation(false, false, false));
            starScores toucanStarScores = new starScores(160, 50, 42);
            playableCharacterToStarScoresDict["toucan"] = toucanStarScores;


            playableCharacterHardNames.Add("robot");
            cotObjectToCOTObjectInformation.Add("robot", new cotObjectInformation(false, false, false));
            starScores robotStarsScores = new starScores(1400, 2800, 3700);
            playableCharacterToStarScoresDict["robot"] = robotStarsScores;


            playableCharacterHardNames.Add("astronaut");
            cotObjectToCOTObjectInformation.Add("astronaut", new cotObjectInformation(false, false, false));
            starScores astronautStarScores = new starScores(200, 170, 120);
            playableCharacterToStarScoresDict["astronaut"] = astronautStarScores;


            playableCharacterHardNames.Add("toothpaste");
            cotObjectToCOTObjectInformation.Add("toothpaste", new cotObjectInformation(false, false, false));
            starScores toothpasteStarScores = new starScores(85, 65, 63);
            playableCharacterToStarScoresDict["toothpaste"] = toothpasteStarScores;


            playableCharacterHardNames.Add("bland");
            // bland and mystery are the only characters whose first flag argument is true. Both
            // are also named as the game object of an achievement below.
            cotObjectToCOTObjectInformation.Add("bland", new cotObjectInformation(true, false, false));
            starScores blandTestCharStarScores = new starScores(120, 90, 79);
            playableCharacterToStarScoresDict["bland"] = blandTestCharStarScores;


            playableCharacterHardNames.Add("penguin");
            cotObjectToCOTObjectInformation.Add("penguin", new cotObjectInformation(false, false, false));
            starScores penguinStarScores = new starScores(2700, 3700, 6900);
            playableCharacterToStarScoresDict["penguin"] = penguinStarScores;


            playableCharacterHardNames.Add("tiger");
            cotObjectToCOTObjectInformation.Add("tiger", new cotObjectInformation(false, false, false));
            starScores tigerStarScores = new starScores(13, 8, 7);
            playableCharacterToStarScoresDict["tiger"] = tigerStarScores;


            playableCharacterHardNames.Add("sweet");
            cotObjectToCOTObjectInformation.Add("sweet", new cotObjectInformation(false, false, false));
            starScores sweetStarScores = new starScores(11, 10, 9);
            playableCharacterToStarScoresDict["sweet"] = sweetStarScores;


            playableCharacterHardNames.Add("diver");
            cotObjectToCOTObjectInformation.Add("diver", new cotObjectInformation(false, false, false));
            starScores diverStarScores = new starScores(210, 180, 160);
            playableCharacterToStarScoresDict["diver"] = diverStarScores;


            playableCharacterHardNames.Add("eightBall");
            cotObjectToCOTObjectInformation.Add("eightBall", new cotObjectInformation(false, false, false));
            starScores eightBallStarScores = new starScores(16, 14, 11);
            playableCharacterToStarScoresDict["eightBall"] = eightBallStarScores;


            playableCharacterHardNames.Add("eagle");
            cotObjectToCOTObjectInformation.Add("eagle", new cotObjectInformation(false, false, false));
            starScores eagleStarScores = new starScores(120, 88, 72);
            playableCharacterToStarScoresDict["eagle"] = eagleStarScores;


            playableCharacterHardNames.Add("kea");
            // kea, bushman and vaporwave are the only characters whose second flag argument is
            // true. Each of them is named as the game object of an achievement below.
            cotObjectToCOTObjectInformation.Add("kea", new cotObjectInformation(false, true, false));
            starScores keaStarScores = new starScores(2800, 3000, 4200);
            playableCharacterToStarScoresDict["kea"] = keaStarScores;


            playableCharacterHardNames.Add("hiker");
            cotObjectToCOTObjectInformation.Add("hiker", new cotObjectInformation(false, false, false));
            starScores hikerStarScores = new starScores(150, 110, 85);
            playableCharacterToStarScoresDict["hiker"] = hikerStarScores;


            playableCharacterHardNames.Add("bushman");
            cotObjectToCOTObjectInformation.Add("bushman", new cotObjectInformation(false, true, false));
            starScores bushmanStarScores = new starScores(2000, 3000, 4800);
            playableCharacterToStarScoresDict["bushman"] = bushmanStarScores;


            playableCharacterHardNames.Add("vaporwave");
            cotObjectToCOTObjectInformation.Add("vaporwave", new cotObjectInformation(false, true, false));
            starScores vaporwave = new starScores(12, 9, 8);
            playableCharacterToStarScoresDict["vaporwave"] = vaporwave;


            playableCharacterHardNames.Add("eighties");
            cotObjectToCOTObjectInformation.Add("eighties", new cotObjectInformation(false, false, false));
            starScores eightiesStarScores = new starScores(50, 45, 42);
            playableCharacterToStarScoresDict["eighties"] = eightiesStarScores;


            playableCharacterHardNames.Add("mystery");
            cotObjectToCOTObjectInformation.Add("mystery", new cotObjectInformation(true, false, false));
            starScores mysteryStarScores = new starScores(250, 240, 222);
            playableCharacterToStarScoresDict["mystery"] = mysteryStarScores;


            // Each outfit is appended to its character's list and also registered in the shared
            // flag dictionary. Every list starts with a name ending in Default, so index 0 of each
            // list is that outfit.
            orangutanOutfits.Add("orangutanDefault");
            cotObjectToCOTObjectInformation.Add("orangutanDefault", new cotObjectInformation(false, false, false));

            orangutanOutfits.Add("orangutanBusinessSuit");
            cotObjectToCOTObjectInformation.Add("orangutanBusinessSuit", new cotObjectInformation(false, false, false));

            orangutanOutfits.Add("orangutanRainbowHat");
            cotObjectToCOTObjectInformation.Add("orangutanRainbowHat", new cotObjectInformation(false, false, false));

            orangutanOutfits.Add("orangutanMarioSuit");
            // The only outfit whose second flag argument is true.
            cotObjectToCOTObjectInformation.Add("orangutanMarioSuit", new cotObjectInformation(false, true, false));

            orangutanOutfits.Add("orangutanFrogSuit");
            cotObjectToCOTObjectInformation.Add("orangutanFrogSuit", new cotObjectInformation(false, false, false));

            // The list is stored in the dictionary after it has been filled. Since it is the same
            // instance, the order of these two steps would not change the result.
            playableCharacterToOutfitList["orangutan"] = orangutanOutfits;



            astronautOutfits.Add("astronautDefault");
            cotObjectToCOTObjectInformation.Add("astronautDefault", new cotObjectInformation(false, false, false));

            playableCharacterToOutfitList["astronaut"] = astronautOutfits;



            toucanOutfits.Add("toucanDefault");
            cotObjectToCOTObjectInformation.Add("toucanDefault", new cotObjectInformation(false, false, false));

            toucanOutfits.Add("toucanTopHat");
            cotObjectToCOTObjectInformation.Add("toucanTopHat", new cotObjectInformation(false, false, false));

            playableCharacterToOutfitList["toucan"] = toucanOutfits;


            penguinOutfits.Add("penguinDefault");
            cotObjectToCOTObjectInformation.Add("penguinDefault", new cotObjectInformation(false, false, false));

            penguinOutfits.Add("penguinBirthdayHat");
            cotObjectToCOTObjectInformation.Add("penguinBirthdayHat", new cotObjectInformation(false, false, false));

            penguinOutfits.Add("penguinGlasses");
            cotObjectToCOTObjectInformation.Add("penguinGlasses", new cotObjectInformation(false, false, false));

            penguinOutfits.Add("penguinKillerWhale");
            // penguinKillerWhale, robotFruity and robotWoz are the only outfits whose third flag
            // argument is true.
            cotObjectToCOTObjectInformation.Add("penguinKillerWhale", new cotObjectInformation(false, false, true));

            playableCharacterToOutfitList["penguin"] = penguinOutfits;



            mysteryOutfits.Add("mysteryDefault");
            cotObjectToCOTObjectInformation.Add("mysteryDefault", new cotObjectInformation(false, false, false));

            playableCharacterToOutfitList["mystery"] = mysteryOutfits;



            robotOutfits.Add("robotDefault");
            cotObjectToCOTObjectInformation.Add("robotDefault", new cotObjectInformation(false, false, false));

            robotOutfits.Add("robotPX");
            cotObjectToCOTObjectInformation.Add("robotPX", new cotObjectInformation(false, false, false));

            robotOutfits.Add("robotGarden");
            cotObjectToCOTObjectInformation.Add("robotGarden", new cotObjectInformation(false, false, false));

            robotOutfits.Add("robotFruity");
            cotObjectToCOTObjectInformation.Add("robotFruity", new cotObjectInformation(false, false, true));

            robotOutfits.Add("robotWoz");
            cotObjectToCOTObjectInformation.Add("robotWoz", new cotObjectInformation(false, false, true));

            playableCharacterToOutfitList["robot"] = robotOutfits;



            toothpasteOutfits.Add("toothpasteDefault");
            cotObjectToCOTObjectInformation.Add("toothpasteDefault", new cotObjectInformation(false, false, false));

            toothpasteOutfits.Add("toothpasteGrillz");
            cotObjectToCOTObjectInformation.Add("toothpasteGrillz", new cotObjectInformation(false, false, false));

            toothpasteOutfits.Add("toothpasteRed");
            cotObjectToCOTObjectInformation.Add("toothpasteRed", new cotObjectInformation(false, false, false));

            toothpasteOutfits.Add("toothpasteBlue");
            cotObjectToCOTObjectInformation.Add("toothpasteBlue", new cotObjectInformation(false, false, false));

            playableCharacterToOutfitList["toothpaste"] = toothpasteOutfits;



            octopusManOutfits.Add("octopusManDefault");
            cotObjectToCOTObjectInformation.Add("octopusManDefault", new cotObjectInformation(false, false, false));

            // octopusMan gets an outfit list and outfit flags, but no entry in
            // playableCharacterHardNames, the star score dictionary or its own character flags.
            // Loops over playableCharacterHardNames, including DoFinalTests, therefore skip it.
            playableCharacterToOutfitList["octopusMan"] = octopusManOutfits;



            tigerOutfits.Add("tigerDefault");
            cotObjectToCOTObjectInformation.Add("tigerDefault", new cotObjectInformation(false, false, false));

            playableCharacterToOutfitList["tiger"] = tigerOutfits;



            vaporwaveOutfits.Add("vaporwaveDefault");
            cotObjectToCOTObjectInformation.Add("vaporwaveDefault", new cotObjectInformation(false, false, false));

            vaporwaveOutfits.Add("vaporwaveStatue");
            cotObjectToCOTObjectInformation.Add("vaporwaveStatue", new cotObjectInformation(false, false, false));

            playableCharacterToOutfitList["vaporwave"] = vaporwaveOutfits;



            eightiesOutfits.Add("eightiesDefault");
            cotObjectToCOTObjectInformation.Add("eightiesDefault", new cotObjectInformation(false, false, false));

            eightiesOutfits.Add("eightiesBrown");
            cotObjectToCOTObjectInformation.Add("eightiesBrown", new cotObjectInformation(false, false, false));

            eightiesOutfits.Add("eightiesLightBrown");
            cotObjectToCOTObjectInformation.Add("eightiesLightBrown", new cotObjectInformation(false, false, false));

            eightiesOutfits.Add("eightiesPink");
            cotObjectToCOTObjectInformation.Add("eightiesPink", new cotObjectInformation(false, false, false));

            playableCharacterToOutfitList["eighties"] = eightiesOutfits;



            sweetOutfits.Add("sweetDefault");
            cotObjectToCOTObjectInformation.Add("sweetDefault", new cotObjectInformation(false, false, false));

            playableCharacterToOutfitList["sweet"] = sweetOutfits;



            diverOutfits.Add("diverDefault");
            cotObjectToCOTObjectInformation.Add("diverDefault", new cotObjectInformation(false, false, false));

            playableCharacterToOutfitList["diver"] = diverOutfits;



            moneyCatOutfits.Add("moneyCatDefault");
            cotObjectToCOTObjectInformation.Add("moneyCatDefault", new cotObjectInformation(false, false, false));

            playableCharacterToOutfitList["moneyCat"] = moneyCatOutfits;



            cowOutfits.Add("cowDefault");
            cotObjectToCOTObjectInformation.Add("cowDefault", new cotObjectInformation(false, false, false));

            playableCharacterToOutfitList["cow"] = cowOutfits;



            eightBallOutfits.Add("eightBallDefault");
            cotObjectToCOTObjectInformation.Add("eightBallDefault", new cotObjectInformation(false, false, false));

            playableCharacterToOutfitList["eightBall"] = eightBallOutfits;



            keaOutfits.Add("keaDefault");
            cotObjectToCOTObjectInformation.Add("keaDefault", new cotObjectInformation(false, false, false));

            playableCharacterToOutfitList["kea"] = keaOutfits;

            hikerOutfits.Add("hikerDefault");
            cotObjectToCOTObjectInformation.Add("hikerDefault", new cotObjectInformation(false, false, false));

            playableCharacterToOutfitList["hiker"] = hikerOutfits;



            blandOutfits.Add("blandDefault");
            cotObjectToCOTObjectInformation.Add("blandDefault", new cotObjectInformation(false, false, false));

            blandOutfits.Add("blandBlander");
            cotObjectToCOTObjectInformation.Add("blandBlander", new cotObjectInformation(false, false, false));

            blandOutfits.Add("blandEvenBlander");
            cotObjectToCOTObjectInformation.Add("blandEvenBlander", new cotObjectInformation(false, false, false));

            blandOutfits.Add("blandBlandest");
            cotObjectToCOTObjectInformation.Add("blandBlandest", new cotObjectInformation(false, false, false));

            playableCharacterToOutfitList["bland"] = blandOutfits;



            eagleOutfits.Add("eagleDefault");
            cotObjectToCOTObjectInformation.Add("eagleDefault", new cotObjectInformation(false, false, false));

            playableCharacterToOutfitList["eagle"] = eagleOutfits;

            bushmanOutfits.Add("bushmanDefault");
            cotObjectToCOTObjectInformation.Add("bushmanDefault", new cotObjectInformation(false, false, false));

            playableCharacterToOutfitList["bushman"] = bushmanOutfits;



            // Trophy names share the flag dictionary with characters and outfits. None of them may
            // match a character or outfit hard name, or the Add below throws.
            trophyHardNames = new List<string>();

            trophyHardNames.Add("saturn");
            cotObjectToCOTObjectInformation.Add("saturn", new cotObjectInformation(false, false, false));

            trophyHardNames.Add("floppyDisk");
            cotObjectToCOTObjectInformation.Add("floppyDisk", new cotObjectInformation(false, false, false));

            trophyHardNames.Add("goldenBanana");
            cotObjectToCOTObjectInformation.Add("goldenBanana", new cotObjectInformation(false, false, false));

            // keaFeather, boomerang and printer are each passed in the string array of an
            // achievement below, so renaming one here means changing that array too.
            trophyHardNames.Add("keaFeather");
            cotObjectToCOTObjectInformation.Add("keaFeather", new cotObjectInformation(true, false, false));

            trophyHardNames.Add("boomerang");
            cotObjectToCOTObjectInformation.Add("boomerang", new cotObjectInformation(true, false, false));

            trophyHardNames.Add("raspberrypi");
            cotObjectToCOTObjectInformation.Add("raspberrypi", new cotObjectInformation(true, false, false));

            trophyHardNames.Add("printer");
            cotObjectToCOTObjectInformation.Add("printer", new cotObjectInformation(true, false, false));

            trophyHardNames.Add("camperVanBig");
            cotObjectToCOTObjectInformation.Add("camperVanBig", new cotObjectInformation(true, false, false));

            trophyHardNames.Add("blackKnightSatellite");
            cotObjectToCOTObjectInformation.Add("blackKnightSatellite", new cotObjectInformation(true, false, false));

            // These four mystery trophy names are listed together in the UnlockMysteryCube
            // achievement. The strings there must stay identical to these.
            trophyHardNames.Add("bottomLeftMystery");
            cotObjectToCOTObjectInformation.Add("bottomLeftMystery", new cotObjectInformation(true, false, false));

            trophyHardNames.Add("bottomRightMystery");
            cotObjectToCOTObjectInformation.Add("bottomRightMystery", new cotObjectInformation(true, false, false));

            trophyHardNames.Add("topRightMystery");
            cotObjectToCOTObjectInformation.Add("topRightMystery", new cotObjectInformation(true, false, false));

            trophyHardNames.Add("topLeftMystery");
            cotObjectToCOTObjectInformation.Add("topLeftMystery", new cotObjectInformation(true, false, false));

            // (string inputName, float inputTriggerValue, achievementType inputType, achievementSubType inputSubType, achievementMetric inputMetric, string inputForCharacter, bool inputTriggerOnlyOnceOnlyByTopStarScore, string[] inputTriggerableAches, string inputTrophyName, string inputOutfitName, string inputGameObject)
            achievement blandCharUnlockMoreThan9Stars = new achievement("getMoreThan9StarsOverallForBlandCharUnlock", 9, achievementType.overall, achievementSubType.greater_than_trigger_value, achievementMetric.starScore, string.Empty, true, new string[0], string.Empty, string.Empty, "bland");
            // An overall starScore achievement with trigger 9, an empty character and no trophy or
            // outfit. Its only target is the bland character, passed as the game object argument.
            achievements.Add(blandCharUnlockMoreThan9Stars);

            achievement overallStarScoreMoreThan29 = new achievement("getMoreThan29StarsOverall", 29, achievementType.overall, achievementSubType.greater_than_trigger_value, achievementMetric.starScore, string.Empty, true, new string[0], string.Empty, string.Empty, string.Empty);
            // The overall star score achievements use triggers 9, 29, 39 and 49. Under
            // greater_than_trigger_value, with whole star counts, this one's 29 makes 30 stars the
            // first qualifying total.
            achievements.Add(overallStarScoreMoreThan29);

            achievement overallStarScoreMoreThan49 = new achievement("getMoreThan49StarsOverall", 49, achievementType.overall, achievementSubType.greater_than_trigger_value, achievementMetric.starScore, string.Empty, true, new string[0], string.Empty, string.Empty, string.Empty);
            achievements.Add(overallStarScoreMoreThan49);

            // The perIndividualGame starScore achievements each pass a character hard name. This
            // one and the next both use astronaut, with triggers 0 and 2, and each awards a
            // different trophy.
            achievement getStarScoreBeyondOneWithAstro = new achievement("getMoreThan1StarWithAstronaut", 0, achievementType.perIndividualGame, achievementSubType.greater_than_trigger_value, achievementMetric.starScore, "astronaut", false, new string[0], "saturn", string.Empty, string.Empty);
            achievements.Add(getStarScoreBeyondOneWithAstro);

            achievement unlockBlackKnightSatellite = new achievement("astronautUnlockBlackKnightSatellite", 2, achievementType.perIndividualGame, achievementSubType.greater_than_trigger_value, achievementMetric.starScore, "astronaut", false, new string[0], "blackKnightSatellite", string.Empty, string.Empty);
            achievements.Add(unlockBlackKnightSatellite);

            // The trophy string must match a registered trophy hard name, here camperVanBig.
            achievement unlockCamperVanBig = new achievement("camperVanBigKeaUnlockAchievement", 2, achievementType.perIndividualGame, achievementSubType.greater_than_trigger_value, achievementMetric.starScore, "kea", false, new string[0], "camperVanBig", string.Empty, string.Empty);
            achievements.Add(unlockCamperVanBig);

            achievement unlockRaspberryPi = new achievement("robot3StarsUnlockRaspberryPiAchievement", 2, achievementType.perIndividualGame, achievementSubType.greater_than_trigger_value, achievementMetric.starScore, "robot", false, new string[0], "raspberrypi", string.Empty, string.Empty);
            // A trigger of 2 pairs with greater_than_trigger_value, so with whole star counts 3
            // stars is the first value that satisfies it, as the achievement name also states.
            achievements.Add(unlockRaspberryPi);

            achievement unlockVapourWaveOutFitForSmashingEightiesGame = new achievement("get3StarsWithEightiesToGetVaporwave", 2, achievementType.perIndividualGame, achievementSubType.greater_than_trigger_value, achievementMetric.starScore, "eighties", false, new string[0], string.Empty, string.Empty, "vaporwave");
            // No trophy and no outfit. The last argument names the vaporwave character as the game
            // object this achievement targets.
            achievements.Add(unlockVapourWaveOutFitForSmashingEightiesGame);

            // The ropeThrows achievements all use trigger 0 and an empty character, and each
            // passes a non-empty string array of trophy hard names in the triggerable position.
            // This one names keaFeather and targets kea.
            achievement eagleUnlockKeaAchievement = new achievement("eagleKeyFeatherUnlockKeaAchievement", 0, achievementType.perIndividualGame, achievementSubType.greater_than_trigger_value, achievementMetric.ropeThrows, string.Empty, false, new string[] { "keaFeather" }, string.Empty, string.Empty, "kea");
            achievements.Add(eagleUnlockKeaAchievement);

            achievement HikerUnlockBushmanAchievement = new achievement("hikerBoomerangUnlockBushmanAchievement", 0, achievementType.perIndividualGame, achievementSubType.greater_than_trigger_value, achievementMetric.ropeThrows, string.Empty, false, new string[] { "boomerang" }, string.Empty, string.Empty, "bushman");
            achievements.Add(HikerUnlockBushmanAchievement);


            // A trigger of 1 under greater_than_trigger_value makes 2 stars the first whole value
            // that satisfies it. The award is topLeftMystery, one of the four names
            // UnlockMysteryCube lists.
            achievement toucanHas2StarsAchievement = new achievement("toucan2StarsUnlocksTopLeftMysteryAchievement", 1, achievementType.perIndividualGame, achievementSubType.greater_than_trigger_value, achievementMetric.starScore, "toucan", false, new string[0], "topLeftMystery", string.Empty, string.Empty);
            achievements.Add(toucanHas2StarsAchievement);

            achievement highStarsAchievement = new achievement("highStarsUnlocksTopRightMysteryAchievement", 39, achievementType.overall, achievementSubType.greater_than_trigger_value, achievementMetric.starScore, string.Empty, false, new string[0], "topRightMystery", string.Empty, string.Empty);
            // 39 sits between the 29 and 49 of the other overall star achievements. The award is
            // topRightMystery, which also feeds UnlockMysteryCube.
            achievements.Add(highStarsAchievement);

            achievement unlockMysteryCubeAchievement = new achievement("UnlockMysteryCube", 0, achievementType.perIndividualGame, achievementSubType.greater_than_trigger_value, achievementMetric.ropeThrows, string.Empty, true, new string[] { "bottomLeftMystery", "bottomRightMystery", "topRightMystery", "topLeftMystery" }, string.Empty, string.Empty, "mystery");
            // The array lists all four mystery trophies registered above, and the last argument
            // names the mystery character.
            achievements.Add(unlockMysteryCubeAchievement);

            achievement Unlock10Trophies = new achievement("Unlock10Trophies", 9, achievementType.overall, achievementSubType.greater_than_trigger_value, achievementMetric.trophiesUnlocked, string.Empty, true, new string[0], string.Empty, string.Empty, string.Empty);
            // Uses the trophiesUnlocked metric rather than starScore. Thirteen trophy names are
            // registered above, so the trigger of 9 is below that total.
            achievements.Add(Unlock10Trophies);

            achievement unlockPrinter = new achievement("printerUnlocked", 0, achievementType.perIndividualGame, achievementSubType.greater_than_trigger_value, achievementMetric.ropeThrows, string.Empty, true, new string[] { "printer" }, string.Empty, string.Empty, string.Empty);
            // Names the printer trophy in its array, and its trophy, outfit and game object
            // arguments are all empty.
            achievements.Add(unlockPrinter);

            ///// now lets make the score columns


            scoreScreenColumns = new List<scoreScreenColumn>();

            // Arguments follow the order in the comment further down. This column has
            // removePerIteration 100, randomiseVisibility true and timePerIteration 0.5, with no
            // ad reward and zero base probability.
            scoreScreenColumn firstColumn = new scoreScreenColumn("freeGift", scoreScreenColumnType.freeGift, false, true, false, 100, true, 0, 0, string.Empty, 0, 0.5f, 0);
            scoreScreenColumns.Add(firstColumn);

            // A three-second iteration time, against 0.5 for the first column, with visibility not
            // randomised.
            scoreScreenColumn secondColumn = new scoreScreenColumn("freeGiftTimeRemaining", scoreScreenColumnType.freeGiftTimeRemaining, false, true, false, 50, false, 0, 0, string.Empty, 0, 3, 0);
            scoreScreenColumns.Add(secondColumn);

            //eg string inputName, scoreScreenColumnType inputScoreScreenColumnType, bool inputBuyCharacterAfterTrialColumn, bool inputBuyButtonColumn, bool inputRateLikeShareColumn, float inputRemovePerIteration, bool inputRandomiseVisibility, int inputAdRewardValue,
            //  int inputBaseProbability, string inputRewardMesasge, int inputIONActiveIndex, float inputTimePerIteration, int inputIdleWaitTimeBetweenDrills

            scoreScreenColumn thirdColumn = new scoreScreenColumn("prizeMachine", scoreScreenColumnType.prizeMachine, false, false, false, 99, false, 0, 0, string.Empty, 0, 0.5f, 0);
            // A removePerIteration of 99 is the only value here that differs from the watchAnAd
            // column's 100 in the arguments that follow.
            scoreScreenColumns.Add(thirdColumn);

            scoreScreenColumn fourthColumn = new scoreScreenColumn("watchAnAd", scoreScreenColumnType.watchAnAd, false, false, false, 100, false, 0, 0, string.Empty, 0, 0.5f, 0);
            scoreScreenColumns.Add(fourthColumn);

            scoreScreenColumn fifthColumn = new scoreScreenColumn("buyCharacterAfterTrial", scoreScreenColumnType.buyCharacterAfterTrial, true, true, false, 100f, true, 0, 10, string.Empty, 0, 0f, 0);
            // One of three columns with the buy-character-after-trial flag set. Its
            // timePerIteration of 0f is the only value written as a float literal.
            scoreScreenColumns.Add(fifthColumn);

            scoreScreenColumn sixthColumn = new scoreScreenColumn("buyCharacter", scoreScreenColumnType.buyCharacter, false, true, false, 15, false, 6000, 10, string.Empty, 0, 7, 180);
            // The largest adRewardValue of all the columns, 6000, together with a base probability
            // of 10, an iteration time of 7 and an idle wait of 180 between drills.
            scoreScreenColumns.Add(sixthColumn);

            scoreScreenColumn seventhColumn = new scoreScreenColumn("likeUs", scoreScreenColumnType.likeUs, false, false, true, 10, true, 300, 6, string.Empty, 1, 5, 0);
            // likeUs, rateUs and Share are the three columns with the rate/like/share flag set.
            // These two give ad reward values of 300 and 400.
            scoreScreenColumns.Add(seventhColumn);

            scoreScreenColumn eighthColumn = new scoreScreenColumn("rateUs", scoreScreenColumnType.rateUs, false, false, true, 10, true, 400, 6, string.Empty, 1, 6, 0);
            scoreScreenColumns.Add(eighthColumn);

            scoreScreenColumn ninthColumn = new scoreScreenColumn("piggyBank", scoreScreenColumnType.piggyBank, false, false, false, 20, false, 0, 10, string.Empty, 4, 3 + 3, 0);
            // The 3 + 3 is folded to the int constant 6 at compile time and converted to the float
            // parameter.
            scoreScreenColumns.Add(ninthColumn);

            scoreScreenColumn tenthColumn = new scoreScreenColumn("salamiSelectionCharacters", scoreScreenColumnType.salamiSelectionCharacters, true, false, false, 10, true, 0, 11, string.Empty, 7, 8, 360);
            // The only columns with a nonzero idle wait are this one, at 360, and buyCharacter, at
            // 180.
            scoreScreenColumns.Add(tenthColumn);

            scoreScreenColumn eleventhColumn = new scoreScreenColumn("salamiSelectionOutfits", scoreScreenColumnType.salamiSelectionOutfits, true, false, false, 10, true, 0, 9, string.Empty, 9, 9, 0);
            scoreScreenColumns.Add(eleventhColumn);

            scoreScreenColumn twelvthColumn = new scoreScreenColumn("secretCharacterTease", scoreScreenColumnType.secretCharacterTease, false, false, false, 25, false, 0, 4, string.Empty, 3, 0, 0);
            // A timePerIteration of 0, with ION active index 3, the same index the Share column
            // uses.
            scoreScreenColumns.Add(twelvthColumn);

            scoreScreenColumn thirteenthColumn = new scoreScreenColumn("Share", scoreScreenColumnType.Share, false, false, true, 80, false, 0, 5, string.Empty, 3, 5, 0);
            scoreScreenColumns.Add(thirteenthColumn);

            // Called last, because it reads playableCharacterHardNames and the flag dictionary,
            // both complete by now, and adds into the countCharInfos created above.
            DoFinalTests();
        }
    }

    /// <summary>
    /// Tallies each playable character's flags into totalCountCharInfos, then derives the total
    /// possible stars. It adds to the existing counts rather than setting them, so it relies on
    /// Awake having just created a fresh countCharInfos; a second call would double every count.
    /// </summary>
    public void DoFinalTests()
    {
        // One variable is reused across iterations. TryGetValue sets it to null on a miss, so a
        // record from an earlier character never carries over.
        cotObjectInformation currentCotObjectInformation;
        foreach (string theHardName in playableCharacterHardNames)
        {
           cotObjectToCOTObjectInformation.TryGetValue(theHardName, out currentCotObjectInformation);
            if (currentCotObjectInformation != null)
            {
                // These three checks are independent, so a character with several flags set counts
                // toward each matching total.
                if (currentCotObjectInformation.buyOnly == true)
                {
                    totalCountCharInfos.totalBuyOnly = totalCountCharInfos.totalBuyOnly + 1;
                }

                if (currentCotObjectInformation.secret == true)
                {
                    totalCountCharInfos.totalSecret = totalCountCharInfos.totalSecret + 1;
                }

                if (currentCotObjectInformation.hidden == true)
                {
                    totalCountCharInfos.totalHidden = totalCountCharInfos.totalHidden + 1;
                }

                // A character counts as earnable only when all three flags are false. For example,
                // a character whose only set flag is secret adds 1 to totalSecret and nothing
                // here.
                if ( (currentCotObjectInformation.hidden == false) && (currentCotObjectInformation.buyOnly == false) && (currentCotObjectInformation.secret == false))
                {
                    totalCountCharInfos.totalEarnableFromPrizeMachine = totalCountCharInfos.totalEarnableFromPrizeMachine + 1;
                }
            }
            else
            {
                // A character without a flag entry is logged and then counts toward no total,
                // which lowers the star total computed below.
                Debug.LogError("no cotObjectToCOTObjectInformation entry for playable character" + theHardName);
            }
        }

        // For example, 15 earnable and 2 hidden characters give (15 + 2) * 3 = 51. Characters
        // flagged only secret or only buyOnly add nothing.
        totalPossibleStarsExcludingHiddenAndBuyOnlyCharsStars = (totalCountCharInfos.totalEarnableFromPrizeMachine + totalCountCharInfos.totalHidden) * 3;
    }

    /// <summary>
    /// List.Find returns the first column whose columnType matches, or null if none does. Awake
    /// adds each type once, so the result is that single column. Calling this before Awake throws,
    /// because the list is still null.
    /// </summary>
    public scoreScreenColumn getScoreScreenColumn(scoreScreenColumnType inputScoreScreenColumnType)
    {
        scoreScreenColumn tempScoreScreenColumn = scoreScreenColumns.Find(r => r.columnType == inputScoreScreenColumnType);

        if (tempScoreScreenColumn != null)
        {
            return tempScoreScreenColumn;
        }

        return null;
    }


    /// <summary>
    /// An unknown hard name returns false, just like a known object without the hidden flag. A null
    /// name makes TryGetValue throw ArgumentNullException, and a dictionary that is still null
    /// before Awake throws as well.
    /// </summary>
    public bool isThisGameObjectDeclaredAsHidden(string inputHardName)
    {
        cotObjectInformation thisGameObjectInformation;
        cotObjectToCOTObjectInformation.TryGetValue(inputHardName, out thisGameObjectInformation);

        if (thisGameObjectInformation != null)
        {
            return thisGameObjectInformation.hidden;
        }

        return false;
    }

    /// <summary>
    /// Same lookup as the hidden check, reading the secret flag instead. A name that is not
    /// registered gives false.
    /// </summary>
    public bool isThisGameObjectDeclaredAsSecret(string inputHardName)
    {
        cotObjectInformation thisGameObjectInformation;
        cotObjectToCOTObjectInformation.TryGetValue(inputHardName, out thisGameObjectInformation);
        if (thisGameObjectInformation != null)
        {
            return thisGameObjectInformation.secret;
        }

        return false;
    }

    /// <summary>
    /// Same lookup pattern, reading the buyOnly flag. Unknown names return false rather than
    /// throwing.
    /// </summary>
    public bool isThisGameObjectDeclaredAsBuyOnly(string inputHardName)
    {
        cotObjectInformation thisGameObjectInformation;
        cotObjectToCOTObjectInformation.TryGetValue(inputHardName, out thisGameObjectInformation);

        if (thisGameObjectInformation != null)
        {
            return thisGameObjectInformation.buyOnly;
        }

        return false;
    }
}
