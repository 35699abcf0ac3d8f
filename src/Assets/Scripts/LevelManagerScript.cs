using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

// This script is what spawns the courses for character (set in the levelChoicesProfiles)
// Its also responsible for moving the level across once on the bounds only, assuming the character is moving forward. Backwards doesnt yet work.
// This is also where generatedDecorations are spawned.
// ------------------ SETUP NOTES ------------ #
// For how this class works, and how levels operate in cycled mode, please read the Level Creation And Cycling Manual in google docs.

public class LevelManagerScript : MonoBehaviour
{

    GameObject CharacterManager;
    CharacterManagerScript CharacterManagerScript;
    GameObject MainCamera;
    CameraController CameraControllerScript;
    GameObject Levels;
    GameObject LevelsOriginal;
    public int previousLevel; // the last level the player was on before this.
    public int levelsPassed;
    int numLevels;
    public Material chosenCoreLevelMat; // set by get colour at start
    public Material alternateCoreLevelMat;
    public Material alternateMat2;
    Transform LevelInQuestionTransform;
    public GameObject LevelInQuestion;
    Transform LevelInQuestionCoreLevel;
    Transform Decorations;
    Transform chosenDecorationTransform;
    float totalLevelOffset; // the sum of the leftmost and rightmost editor level point measured from the (0,0,0)
    public float currentOffset;
    Transform nextLevelTransform;
    GameObject CharacterRoot;
    GameObject CurrentPlayer;
    GameObject coreLevelPieceGameObject;
    Renderer coreLevelPieceRenderer;
    GameObject DebugManager;
    DebugScript DebugScript;
    GameObject GameEventManagerObject;
    GameEventManager GameEventManager;
    CharacterInformationScript CharacterInformationScript;
    bool repositioningLevelBehindPlayerAfterRespawn;

    public int currentLevel = 1; // level variables / courses
    public int nextLevel = 2;
    public float nextLevelMarkerXPosition = 50f;

    public float lastCheckpointOffset;
    public string lastCheckpointLevel = "level1"; // which level the player last respawned on. example, level1, level2
    public float[] LevelOriginalXPositions;


    levelPosition currentLevelPosition;
    levelPosition nextLevelPosition;
    levelPosition prevLevelPosition;

    LevelChoice[] levelChoices;
    LevelChoice[] totalsCalculationLevelChoices;
    public levelChoicesProfile[] levelChoicesProfiles;
    public generatedDecorationsProfile[] generatedDecorationsProfiles;
    int currentLevelGlobalIndex = 2;
    float nextFullCourseLoopPoint;

    levelPosition[] levelPositionsArray;
    public enum currentRunChange { Increment, Decrement, None }
    currentRunChange currentRunChangeForThisLevel;

    bool levelsFullyLoaded;
    float runningXOffset;
    public enum levelMovementDirection { Left, Right }
    float rightmostXPoint;
    float leftmostXPoint;

    GameObject currentInstantiatedLevel;
    Transform currentOriginalLevel;
    GameObject currentOriginalCoreLevel;
    GameObject currentClonedCoreLevel;

    GameObject currentInstantiatedLevelComponentHolderObject;
    Transform currentInstantiatedLevelComponentHolderTransform;
    GameObject currentOriginalLevelComponent;
    Transform currentOriginalLevelComponentHolderTransform;
    GameObject currentOriginalLevelComponentHolderGameObject;
    GameObject currentClonedLevelComponent;
    Transform currentChosenLevelComponent;
    GameObject currentLevelResource;
    bool checkpointsHiddenAsLevelLooped;

    // Use this for initialization
    void Start()
    {
        GetGameReferences();
        // Subscribed so references are refreshed whenever the event manager raises the event.
        GameEventManager.GetGameReferences += GetGameReferences;

        if (DebugScript.outputLevelUsageTotals && Application.isEditor)
        {
            // One more than the number of original levels, so a level number indexes directly.
            // Slot 0 stays 0.
            int[] levelTotals = new int[LevelsOriginal.transform.childCount + 1];

            foreach (levelChoicesProfile lcp in levelChoicesProfiles)
            {
                // here we calculate the number of instances of all levels across all characters.
                totalsCalculationLevelChoices = lcp.LevelChoices;

                for (int a = 0; a < totalsCalculationLevelChoices.Length; a++)
                {
                    LevelChoice tempLevelChoice = totalsCalculationLevelChoices[a];
                    // Unset (0) and out-of-range level numbers are skipped rather than counted.
                    if (tempLevelChoice.level != 0 && tempLevelChoice.level < levelTotals.Length)
                    {
                        levelTotals[tempLevelChoice.level]++;
                    }
                }
            }

            Debug.Log("Outputting level totals!");
            for (int b = 0; b < levelTotals.Length; b++)
            {
                Debug.Log("level " + b + " has " + levelTotals[b] + " occurrences.");
            }
        }

        if (DebugScript.levelCycling == false)
        {
            Debug.Log("Level cycling is off, so not loading the core materials etc.");
        }
        else
        {
            // for level cycling

            StartCoroutine(loadLevelsOverTime());



        }



    }


    private void GetGameReferences() // this triggers off the event knowledge manager triggering "GetGameReferences".
    {
        // Unity's overloaded comparison makes a destroyed instance equal null. If the event fires
        // after this object is destroyed, the handler does nothing instead of touching it.
        if (this != null)
        {
            GameEventManagerObject = GameObject.Find("GameEventManager");
            GameEventManager = GameEventManagerObject.GetComponent<GameEventManager>();
            DebugManager = GameObject.Find("DebugManager");
            DebugScript = DebugManager.GetComponent<DebugScript>();
            CharacterManager = GameObject.Find("CharacterManager");
            CharacterManagerScript = CharacterManager.GetComponent<CharacterManagerScript>();
            CurrentPlayer = GameObject.FindWithTag("CurrentPlayer");
            CharacterRoot = GameObject.FindGameObjectWithTag("CharacterRoot");
            CharacterInformationScript = CurrentPlayer.GetComponent<CharacterInformationScript>();
            Levels = GameObject.Find("Levels");
            LevelsOriginal = GameObject.Find("LevelsOriginal");
            MainCamera = GameObject.FindGameObjectWithTag("MainCamera");
            CameraControllerScript = MainCamera.GetComponent<CameraController>();
        }
    }


    void OnEnable() // this exists to pick up the changed CoreLevel material request when ready (used by tutorial)
    {
        GetGameReferences();

    }


    // for level cycling
    private void Update()
    {
        if (levelsFullyLoaded)
        {

            if (DebugScript.showDebugMarkers == true)
            {
                GameObject nextLevelMarkerXPositionCube = GameObject.Find("nextLevelMarkerXPositionCube");
                nextLevelMarkerXPositionCube.transform.position = new Vector3(nextLevelMarkerXPosition, nextLevelMarkerXPositionCube.transform.position.y, nextLevelMarkerXPositionCube.transform.position.z);
            }

            if (DebugScript.levelCycling == true)
            {
                if (repositioningLevelBehindPlayerAfterRespawn == true)
                {
                    // Cleared first so the search runs in only one frame per respawn request.
                    repositioningLevelBehindPlayerAfterRespawn = false;
                    // Expects "levelN": "level12" becomes 12. Any other format makes
                    // Convert.ToInt32 throw here.
                    string lastCheckpointLevelNoLevelText = lastCheckpointLevel.Replace("level", string.Empty);
                    int lastCheckPointLevelInt = Convert.ToInt32(lastCheckpointLevelNoLevelText);
                    bool correctCourseLevelEnabled = false;
                    int safetyCounter = 0;

                    // Steps left one level at a time until the checkpoint level is current and
                    // lies left of the player. The counter caps this at 200 steps. If the
                    // condition is never met, the marker keeps its previous value.
                    while (correctCourseLevelEnabled == false && safetyCounter < 200)
                    {
                        safetyCounter++;
                        loadLevelToLeft();
                        currentLevelPosition = levelPositionsArray[currentLevelGlobalIndex];
                        if (currentLevelGlobalIndex == lastCheckPointLevelInt)// so if the lastCheckpointLevel is this level, and it's to the left
                        {
                            // if its the last checkpoint level
                            if (currentLevelPosition.levelTransform.position.x < CharacterRoot.transform.position.x)
                            {
                                correctCourseLevelEnabled = true;
                                nextLevelMarkerXPosition = currentLevelPosition.levelTransform.position.x + 50f;
                            }
                        }
                    }
                }
                else
                { // usual position repositioning as we loop between levels
                    if (CharacterRoot != null)
                    {
                        if (CharacterRoot.transform.position.x >= nextLevelMarkerXPosition)
                        {
                            loadLevelToRight();
                            currentLevelPosition = levelPositionsArray[currentLevelGlobalIndex];
                            nextLevelPosition = levelPositionsArray[currentLevelPosition.nextLevel];
                            // After each step the marker moves to 50 units past the new current
                            // level's x.
                            nextLevelMarkerXPosition = currentLevelPosition.levelTransform.position.x + 50f;

                            if (CharacterRoot != null)
                            { // this section really just tracks the full course loops to add to scoring, and camera multipliers
                                // This is only checked when a marker is crossed. The first full
                                // loop is at totalLevelOffset, then at every further course
                                // length: with 300, at 300, 600, 900.
                                if (CharacterRoot.transform.position.x >= nextFullCourseLoopPoint)
                                {
                                    nextFullCourseLoopPoint += totalLevelOffset;
                                    CameraControllerScript.loopedAroundSpedUpCameraMultiplier++;

                                    if (checkpointsHiddenAsLevelLooped == false)
                                    {
                                        // The flag limits this to the first loop.
                                        // FindGameObjectsWithTag sees only active signs, so signs
                                        // in currently disabled levels are not reached.
                                        checkpointsHiddenAsLevelLooped = true;
                                        GameObject[] allCheckpointSignsOnScene = GameObject.FindGameObjectsWithTag("CheckpointSign");
                                        foreach (GameObject tempCheckpointGO in allCheckpointSignsOnScene)
                                        {
                                            tempCheckpointGO.SetActive(false);
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }


    /// this coroutine loads levels so it doesnt just happen all at one frame, which is good because it was causing lag spikes.
    /// waitForEndOfFrame is needed so we properly wait for the re-parenting etc. operations of the previous frame to complete first.
    /// otherwise it doesnt work for some strange reason.
    /// 
    IEnumerator loadLevelsOverTime()
    {

        Debug.Log("loading levels over time.");

        // A fresh Levels parent is created here, so loaded levels go under this object rather than
        // any "Levels" found earlier.
        Levels = new GameObject("Levels");
        int m = 1;

        runningXOffset = 0f;
        rightmostXPoint = 0f;
        leftmostXPoint = 0f;

        // The loaded material is instantiated so the colour change stays on this copy and never
        // alters the asset in Resources.
        chosenCoreLevelMat = (Material)Instantiate(Resources.Load("CoreLevelMaterials/" + CharacterInformationScript.coreLevelMat, typeof(Material)));
        chosenCoreLevelMat.color = CharacterInformationScript.coreLevelColor;

        // Cloned from the core material so only the colour differs.
        alternateCoreLevelMat = (Material)Instantiate(chosenCoreLevelMat);
        alternateCoreLevelMat.color = CharacterInformationScript.coreLevelAlternateColor;

        Debug.Log("Loading Levels based on level choices. ");

        bool found = false;
        foreach (levelChoicesProfile tempLCP in levelChoicesProfiles)
        {
            // getting the right level choices profile for this character.
            if (tempLCP.name == CharacterInformationScript.levelChoicesProfileName)
            {
                levelChoices = tempLCP.LevelChoices;
                found = true;
            }
        }

        // Names must match exactly. If several profiles match, the last one wins.
        if (found == false)
        {
            Debug.LogError("TR no CharacterInformationScript.levelChoicesProfileName set for this character so cannot load levels.");
            yield break;
        }

        if (levelChoices.Length < 4)
        {
            Debug.LogError("TR not enough levels chosen for this levelChoiceProfile for level cycling to work properly. Add more levels to this level choice profile in the LevelManager, even if they are just empty. ");
            // this is because this code depends on the size of the level arrays being 4>=, and throws up all sorts of errors if they are not.
        }

        yield return new WaitForEndOfFrame();

        LevelChoice tempLevelChoice = null;

        // the below is the function that loads each level. Note that levels are indexed from 1 (not 0) essentially, even though this is an array.

        for (int i = 0; i < levelChoices.Length; i++)
        {

            if (ropeGameConstants.debugOn == true)
            {
                Debug.Log("started load of level " + i + " time: " + Time.realtimeSinceStartup);
            }
            tempLevelChoice = levelChoices[i];
            // temporary level choice gets the level choice we need to apply for this character

            if (ropeGameConstants.debugOn == true)
            {
                Debug.Log("got level choice " + i + " time: " + Time.realtimeSinceStartup);
            }

            // This only logs, and loading then goes on with level number 0.
            if (tempLevelChoice.level == 0)
            { // this just makes sure we don't get any confused when accessing all the GO information below. They're all based off the culture choices working properly.
                Debug.LogError("level number not set in level choices profile, level: " + i);
            }

            // EDITOR ONLY! here we instantiate the level prefab from the editor objects (levels original)
            if (DebugScript.levelCycling == false && LevelsOriginal != null)
            {

                currentOriginalLevel = LevelsOriginal.transform.Find("level" + tempLevelChoice.level.ToString());

                if (currentOriginalLevel == null)
                {
                    Debug.LogError("Could not find original level specified in character information script level choice  " + m.ToString());
                }

                currentInstantiatedLevel = Instantiate(currentOriginalLevel.gameObject);


            }
            else
            {
                if (ropeGameConstants.debugOn == true)
                {
                    Debug.Log("loading level from resources. level choice: " + tempLevelChoice.level);
                }
                currentLevelResource = Resources.Load("LevelPrefabs/level" + tempLevelChoice.level.ToString()) as GameObject;
                if (currentLevelResource != null)
                {
                    currentInstantiatedLevel = Instantiate(currentLevelResource);
                }
                else
                {
                    Debug.LogError("TR no level prefab LevelPrefabs/level" + tempLevelChoice.level + " in resources, so leaving it out of the levels.");
                    continue;
                }



            }

            if (ropeGameConstants.debugOn == true)
            {
                Debug.Log("level instantiated: " + Time.realtimeSinceStartup);
            }
            // Names follow load order, not the level number in the choice. Choice level 7 loaded
            // third is named level3, and every lookup by "level" + number later uses this name.
            currentInstantiatedLevel.name = "level" + m.ToString();
            // Placed at the origin before measuring, so the bounds below are relative to the
            // level's own pivot.
            currentInstantiatedLevel.transform.position = Vector3.zero;

            currentInstantiatedLevel.transform.parent = Levels.transform; // moving the original level prefab under the 'Levels' parent gameoOobject.
            currentClonedCoreLevel = currentInstantiatedLevel.transform.Find("corelevel").gameObject; // also finding the 'corelevel' object within the instantiated object (which we need to set the mat and so forth)

            // IN EDITOR ONLY
            if (LevelsOriginal != null)
            {
                currentInstantiatedLevel.AddComponent<referenceScript>(); // add the reference to original script to the object only in editor so it knows which original is linked to this level
                // The original is found by the choice's level number, unlike the load-order name
                // given above.
                currentInstantiatedLevel.GetComponent<referenceScript>().referredObject = LevelsOriginal.transform.Find("level" + tempLevelChoice.level.ToString()).gameObject; // put the original into the referenceScript for this instantiated level so we can see what its original was, in the editor.
            }

            if (ropeGameConstants.debugOn == true)
            {
                Debug.Log("level moved to position: " + Time.realtimeSinceStartup);
            }


            // Every child is switched off first, so only corelevel and the holders chosen below
            // end up active.
            foreach (Transform tempT in currentInstantiatedLevel.transform) // just set the child level object components to inactive so that we can 
            {
                tempT.gameObject.SetActive(false);
            }
            // however set the corelevel object to active (hence we do the setactive inactive in separate commands)
            currentInstantiatedLevel.transform.Find("corelevel").gameObject.SetActive(true);
            recursivelySetCourseMaterial(currentClonedCoreLevel.transform); // sets the mat for each object on this instantiated level


            if (ropeGameConstants.debugOn == true)
            {
                Debug.Log("set level material: " + Time.realtimeSinceStartup);
            }

            // at this point we find the point at which to position the level in the x axis.
            Bounds b = new Bounds(currentClonedCoreLevel.transform.position, Vector3.zero); //intialise to gameobject position



            var renderers = currentClonedCoreLevel.GetComponentsInChildren<Renderer>();
            foreach (Renderer r in renderers)
            {
                b.Encapsulate(r.bounds); //then just do a sum of the bounds approach
            }
            // Because the level sits at the origin, max.x is its extent right of its pivot. The
            // bounds start from the corelevel position, so a corelevel without renderers still
            // yields that point. Only active renderers are counted, which is why this runs after
            // corelevel is re-enabled.
            rightmostXPoint = b.max.x;


            //set the level instantiated position:
            if (m == 1)
            { // this is to make m sure the 'first level' occurs at x = 0.
                currentInstantiatedLevel.transform.position = Vector3.zero;
                runningXOffset = rightmostXPoint;
            }
            else
            {
                // Each level starts where the earlier ones end, at the running sum of their
                // rightmost bounds. With max.x values of 40, 60 and 50, levels sit at 0, 40 and
                // 100, and the running offset ends at 150.
                currentInstantiatedLevel.transform.position = new Vector3(runningXOffset, currentInstantiatedLevel.transform.position.y, currentInstantiatedLevel.transform.position.z);
                runningXOffset += rightmostXPoint;
            }

            currentClonedCoreLevel.transform.localPosition = Vector3.zero; // this being set to local position zero is important because the original corelevel positioning in the prefab may be offset for tutorial reasons and we want the level to definitely start from the position it was instantied at, not this corelevel offset.

            if (ropeGameConstants.debugOn == true)
            {
                Debug.Log("found bounds: " + Time.realtimeSinceStartup);
            }


            // The two arrays are parallel. Entry k of levelComponents names the holder child, and
            // entry k of levelComponentStrings names the one child kept active in it. Keep them
            // the same length and order.
            string[] levelComponents = new string[7] { "obstacles", "enemies", "collectibles", "powerupsmysteryitems", "checkpoints", "decorations", "generatedDecorations" }; // this matches the name in the levelChoices profile.
            string[] levelComponentStrings = new string[7] { tempLevelChoice.obstaclesString, tempLevelChoice.enemiesString, tempLevelChoice.collectiblesString, tempLevelChoice.powerUpsMysteryItemsString, tempLevelChoice.checkpointsString, tempLevelChoice.decorationString, tempLevelChoice.generatedDecorationsString }; // these are the strings inside levelChoices which have the names of objects

            int levelProcessingLoopCounter = 0; // this can just iterate the index of the currently processed child object from levelChoices profiles
            foreach (string levelComponent in levelComponents)
            {

                Debug.Log(levelComponent + " : " + Time.realtimeSinceStartup);


                currentInstantiatedLevelComponentHolderTransform = currentInstantiatedLevel.transform.Find(levelComponents[levelProcessingLoopCounter]);

                if (levelComponentStrings[levelProcessingLoopCounter] != string.Empty && currentInstantiatedLevelComponentHolderTransform == null)
                {
                    Debug.LogError("TR Are you sure the level component is named correctly? i.e. its called generatedDecorations not 'generatedDecorations 1' for cycled level " + tempLevelChoice.level);
                    Debug.Log(levelComponentStrings[levelProcessingLoopCounter] + ": " + levelComponents[levelProcessingLoopCounter]);
                }

                // An empty choice string leaves the holder inactive from the loop above, which
                // hides that whole component for this level.
                if (levelComponentStrings[levelProcessingLoopCounter] != string.Empty && currentInstantiatedLevelComponentHolderTransform != null)
                {

                    currentInstantiatedLevelComponentHolderTransform.gameObject.SetActive(true); // so the levelComponenent holder is enabled, like "decorations", and if empty not then read...

                    foreach (Transform tempT in currentInstantiatedLevelComponentHolderTransform)
                    {
                        tempT.gameObject.SetActive(false); // we set all the decorations to false
                    }
                    currentChosenLevelComponent = currentInstantiatedLevelComponentHolderTransform.Find(levelComponentStrings[levelProcessingLoopCounter]);
                    if (currentChosenLevelComponent == null)
                    {
                        Debug.LogError("TR Could not find chosen level component " + levelComponent + ":  " + levelComponentStrings[levelProcessingLoopCounter] + " for level " + tempLevelChoice.level
                        + ". Have you misspelled something or put the decorations from one level in another's level choice profile, for example?");
                    }
                    else
                    {
                        currentChosenLevelComponent.gameObject.SetActive(true); // so then we enable the actuall chosen decoration.
                    }

                }

                levelProcessingLoopCounter++;
            }

            if (LevelsOriginal != null)
            {
                // if its not built, then in the editor the level gets moved from levelsOriginal such that it doesnt exist any more. this is because we work off the 'Levels' parent thereafter.
                if (m == 1)
                { // we just keep hold of the original level 1 object so we can modify the corelevel positions to optimise positions etc.
                    Transform originalLevel1 = LevelsOriginal.transform.Find("level1");
                    originalLevel1.gameObject.SetActive(false);
                }
            }

            // m only advances for levels that were actually instantiated, because a missing prefab
            // hits continue above. Children therefore stay named level1..levelN without gaps even
            // when i skips.
            m++;

            if (ropeGameConstants.debugOn == true)
            {
                Debug.Log("level " + i + "complete : " + Time.realtimeSinceStartup);
            }
            yield return new WaitForEndOfFrame(); // so instead of all levels being loaded in one frame, now they are loaded one at a time - saves the game occasional huge pauses.

        }

        if (ropeGameConstants.debugOn == true)
        {
            Debug.Log("Level load completed successfully. Starting on generated decorations at :" + Time.realtimeSinceStartup);
        }

        // at this point the level instantiation must be completed.


        // disables the original levels, because later the place to look for levels is changed to the levelC 
        if (LevelsOriginal != null)
        {
            LevelsOriginal.SetActive(false);
        }

        ///         Generated Decorations
        ///         ****** ****** ***** ***** ///
        ///         THESE ARE RIBBONS, FLATS, FOREGROUND PLANTS ****/
        ///

        // Starting on generatedDecorations here        
        if (ropeGameConstants.debugOn == true)
        {
            Debug.Log("generating any generated level decorations for all levels");
        }
        generatedDecorationsProfile characterGDP = null;

        bool foundGDP = false;
        foreach (generatedDecorationsProfile tempGDP in generatedDecorationsProfiles)
        {
            // iterating over the list of the profiles we've setup to work out which one to set 'active'
            if (tempGDP.name == CharacterInformationScript.generatedDecorationsProfileName)
            {
                characterGDP = tempGDP;
                foundGDP = true;

                Debug.Log("GDP found! : " + tempGDP.name);
            }
        }


        if (DebugScript.lowGraphicsMode == false)
        {


            /// GDP, or generated Decorations Profile is what sets the objects for the 'Generated Decorations' in the prefabs
            /// Set one of these up per character. The prefabs to load are found in the resources/GeneratedDecorationsPlaceholders/x Prefabs folder
            if (foundGDP == false)
            {
                Debug.Log("TR no generatedDecorationsProfile set for this character. this may be ok if youre not putting in generated decorations.");
            }
            else if (characterGDP != null)
            {
                // Parallel to GDPGameObjectStrings. Entry k here is both the tag searched for and
                // the folder prefix, and entry k there is the prefab name. Keep order and length
                // in step.
                string[] GDPStrings = new string[] { "shortTreeTypePlaceholder", "shortFlowerTypePlaceholder", "shortFlatOccasionalItemTypePlaceholder","shortFlatOccasionalAlternateItemPlaceholder" ,"shortForegroundPlantTypePlaceholder", "largePlaceholder","shortTreeAlternateTypePlaceholder" };
                string[] GDPGameObjectStrings = new string[] { characterGDP.shortTreeTypePlaceholderString, characterGDP.shortFlowerTypePlaceholderString, characterGDP.shortFlatOccasionalItemTypePlaceholderString,characterGDP.shortFlatOccasionalAlternateItemPlaceholderString, characterGDP.shortForegroundPlantTypePlaceholderString, characterGDP.largePlaceholderString, characterGDP.shortTreeAlternateTypePlaceholderString };

                int GDPIndex = 0; // this is the counter to iterate over the GDP parent game objects, like ShortTreeTypePlaceholder or largePlaceholder without using a foreach.

                GameObject InstantiatedReplacementGameObject = null;
                GameObject instantiatedUnitTestGameObject = null;
                GameObject currentGDPResource = null;
                string resourceString = string.Empty;

                foreach (string tempGDPString in GDPStrings)
                {

                    // FindGameObjectsWithTag returns only active objects, so placeholders inside
                    // unchosen components are skipped. This pass runs before levels beyond 3 are
                    // deactivated below, which is what lets it reach every level.
                    GameObject[] GDPPlaceholderGameObjectsWithTags = GameObject.FindGameObjectsWithTag(GDPStrings[GDPIndex]); // this finds all the short tree, large or whatever placeholders we're going to replace with generated decorations.

                    foreach (GameObject currentGDPPlaceholder in GDPPlaceholderGameObjectsWithTags)
                    {
                        // Each tagged placeholder must have at least one child. Its first child is
                        // hidden even when no replacement gets loaded.
                        currentGDPPlaceholder.transform.GetChild(0).gameObject.SetActive(false);

                        // Strings of zero or one character count as no replacement.
                        if (GDPGameObjectStrings[GDPIndex].Length > 1)
                        { // if we put an actual object there
                            // The tag doubles as the folder name, e.g.
                            // GeneratedDecorationsPlaceholders/shortTreeTypePlaceholderPrefabs/
                            // followed by the chosen name.
                            resourceString = "GeneratedDecorationsPlaceholders/" + tempGDPString + "Prefabs/" + GDPGameObjectStrings[GDPIndex];
                            currentGDPResource = Resources.Load(resourceString) as GameObject;

                            if (currentGDPResource != null)
                            {

                                InstantiatedReplacementGameObject = Instantiate(currentGDPResource);
                                Debug.Log("GDP " + tempGDPString + " instantiated: " + InstantiatedReplacementGameObject.name);
                                Quaternion originalRotation = InstantiatedReplacementGameObject.transform.rotation; // this needs to be preserved when it is re-parented for reasons I fail to understand, since it seems to retain the world rotation. Otherwise all things get rotated weirdly.



                                InstantiatedReplacementGameObject.transform.parent = currentGDPPlaceholder.transform; // we need to parent the actual GDP that is instantiated to the placeholder so that the positioning of the GDP is both within the level and matched to where the placeholder was
                                InstantiatedReplacementGameObject.transform.localPosition = Vector3.zero;
                                // The prefab's own rotation is re-applied as a local rotation, so
                                // it ends up relative to the placeholder. The zeroed local
                                // position puts it exactly on the placeholder.
                                InstantiatedReplacementGameObject.transform.localRotation = originalRotation;
                            }
                        }
                    }

                    // Yields once per placeholder type to spread the work over frames.
                    yield return null;
                    // this is all the unit test for checking if the intermittent blacktexture issue is resolved. to test if any issue regarding instantiating 
                    // testing to make sure theres any issues with GDPs or indeed the prefabs from resources that are used.
                    // .. it turned out the lines that made 'originalRotation' were causing an across the scene black texture issue.
                    if (ropeGameConstants.runUnitTestForIntermittentBlackTextureProblem == true) 
                    {
                        if (InstantiatedReplacementGameObject != null)
                        {
                            instantiatedUnitTestGameObject = Instantiate(InstantiatedReplacementGameObject);
                            // Test copies are spaced 2 units apart per type, so type 3 lands at x
                            // = 6.
                            instantiatedUnitTestGameObject.transform.position = new Vector3((GDPIndex+GDPIndex), 3f, 0f);
                        }
                    }

                    GDPIndex++;
                }

            }


        }

        /// this here allows for any objects which need to 'match' the core level in colour... like portals, powerupgranny etc
        if (ropeGameConstants.debugOn == true)
        {
            Debug.Log("started colouring in any obstacles that need to be the core level colour: " + Time.realtimeSinceStartup);
        }
        // Like the placeholder search, this only finds active objects, so it relies on running
        // before the later level deactivation.
        GameObject[] ColorWithCoreLevelColorObjects = GameObject.FindGameObjectsWithTag("ColorWithCoreLevelColor"); // this needs to colour in the right colors for the appropriate objects which need to be corellevel color.
        if (ColorWithCoreLevelColorObjects != null)
        {

            foreach (GameObject ColorableObject in ColorWithCoreLevelColorObjects)
            {
                Renderer colorableObjectRenderer = ColorableObject.GetComponent<Renderer>();
                if (colorableObjectRenderer != null)
                {
                    colorableObjectRenderer.material = chosenCoreLevelMat;
                }
            }
        }

        if (ropeGameConstants.debugOn == true)
        {
            Debug.Log("finished colouring in any obstacles that need to be the core level colour: " + Time.realtimeSinceStartup);
            Debug.Log("started colouring all objects with alternate colour: " + Time.realtimeSinceStartup);
        }


        ///
        /// the below code is mainly key color2 enabling
        /// normal alternate color is also set-able for the objects above tagged 'corelevelalternatelycolored'

        GameObject[] ColorWithCoreLevelAlternateColor2Objects = GameObject.FindGameObjectsWithTag("ColorWithAlternateColor2"); // this needs to colour in the right colors for the appropriate objects which need to be corellevel color.
        if (ColorWithCoreLevelAlternateColor2Objects != null)
        {
            // Cloned from the core material so it keeps its shader and texture and differs only in
            // colour.
            alternateMat2 = (Material)Instantiate(chosenCoreLevelMat);
            alternateMat2.color = CharacterInformationScript.AlternateColor2;
            foreach (GameObject ColorableObject in ColorWithCoreLevelAlternateColor2Objects)
            {
                Renderer colorableObjectRenderer = ColorableObject.GetComponent<Renderer>();
                if (colorableObjectRenderer != null)
                {
                    colorableObjectRenderer.material = alternateMat2;
                }
            }
        }
        if (ropeGameConstants.debugOn == true)
        {
            Debug.Log("finished colouring all objects with alternate colour: " + Time.realtimeSinceStartup);
        }


        yield return new WaitForEndOfFrame();

        // work out the position in which to spawn levels initially.


        numLevels = Levels.transform.childCount;
        // Sized numLevels + 1 so a level number indexes directly, matching levelPositionsArray.
        LevelOriginalXPositions = new float[numLevels + 1];
        int currentLevelIndx = 1; // just start on the level 1
        InitialiseLevelPositions(Levels.transform);

        foreach (Transform T in Levels.transform)
        {


            if (T.name == "level1")
            {
                // Only levels 1 to 3 start active. Right with None copies the previous level's
                // run, which is 0 for all of them here, so they stay at their load-time x.
                LoadCourseLevel(1, levelMovementDirection.Right, currentRunChange.None);
            }
            else if (T.name == "level2")
            {
                LoadCourseLevel(2, levelMovementDirection.Right, currentRunChange.None);
            }
            else if (T.name == "level3")
            {
                LoadCourseLevel(3, levelMovementDirection.Right, currentRunChange.None);
            }
            else if (DebugScript.showAllLevelsAtStart == false)
            {
                T.gameObject.SetActive(false);
            }

            currentLevelIndx++;
        }

        // Level 2 is current, with levels 1 and 3 loaded on each side. The first marker crossing
        // makes 3 current and loads 4.
        currentLevelGlobalIndex = 2;
        // The marker sits 50 units past level 1's start, and reaching it triggers the first step
        // to the right.
        nextLevelMarkerXPosition = levelPositionsArray[1].levelTransform.position.x + 50f;

        // This here should log errors if we put checkpoints in the prefab in the last level or the second last level because theyre not programmed to be there
        Transform checkpoints = null;
        // Indexes the last, second-last and first levels, so this needs at least two levels. An
        // active checkpoints holder means a checkpoint was chosen for that level.
        checkpoints = levelPositionsArray[numLevels].levelTransform.Find("checkpoints");
        if (checkpoints != null && checkpoints.gameObject.activeSelf)
        {
            Debug.LogError("You have put a checkpoint in the final level or the second to final level, or the first level.This could mess up checkpoints.");
            Debug.LogError("level number:" + numLevels);
        }
        checkpoints = levelPositionsArray[numLevels - 1].levelTransform.Find("checkpoints");
        if (checkpoints != null && checkpoints.gameObject.activeSelf)
        {
            Debug.LogError("You have put a checkpoint in the final level or the second to final level, or the first level. This could mess up checkpoints.");
            Debug.LogError("level number:" + (numLevels-1));
        }
        checkpoints = levelPositionsArray[1].levelTransform.Find("checkpoints");
        if (checkpoints != null && checkpoints.gameObject.activeSelf)
        {
            Debug.LogError("You have put a checkpoint in the final level or the second to final level, or the first level. This could mess up checkpoints.");
            Debug.LogError("level number:" + 1);
        }


        // now that the levels are loaded and all enabled, we configure where the point counter should start & end:
        Transform firstLevel = Levels.transform.Find("level1");
        Transform lastLevel = Levels.transform.Find("level" + numLevels.ToString());

        leftmostXPoint = 0f;
        rightmostXPoint = 0f;
        GameObject EndCourseMarker = GameObject.FindWithTag("EndCourseMarker");
        GameObject StartCourseMarker = GameObject.FindWithTag("StartCourseMarker");

        Bounds BoundsTester = new Bounds(firstLevel.position, Vector3.zero);
        var firstLevelRenderers = firstLevel.GetComponentsInChildren<Renderer>();

        foreach (Renderer r in firstLevelRenderers)
        {
            BoundsTester.Encapsulate(r.bounds); //then just do a sum of the bounds approach
        }

        // Level 1 starts at x 0, so the absolute min.x is how far it reaches left of the origin.
        // Adding the last level's max.x gives one course length: with min.x -10 and max.x 290,
        // totalLevelOffset is 300.
        leftmostXPoint = Mathf.Abs(BoundsTester.min.x);
        // set the bubble marker for the starting point.
        StartCourseMarker.transform.position = new Vector3(BoundsTester.min.x, StartCourseMarker.transform.position.y, StartCourseMarker.transform.position.z);
        // Parented to the level so the marker travels with it when the level is repositioned.
        StartCourseMarker.transform.parent = firstLevel.transform;

        BoundsTester = new Bounds(lastLevel.position, Vector3.zero);
        var lastLevelRenderers = lastLevel.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in lastLevelRenderers)
        {
            BoundsTester.Encapsulate(r.bounds); //then just do a sum of the bounds approach
        }
        rightmostXPoint = BoundsTester.max.x;
        EndCourseMarker.transform.position = new Vector3(rightmostXPoint, EndCourseMarker.transform.position.y, EndCourseMarker.transform.position.z);
        EndCourseMarker.transform.parent = lastLevel.transform;

        // This one length both shifts levels per run in LoadCourseLevel and spaces the full-loop
        // points.
        totalLevelOffset = leftmostXPoint + rightmostXPoint;
        nextFullCourseLoopPoint = totalLevelOffset;
        levelsFullyLoaded = true;



        yield return null;



        if (ropeGameConstants.runUnitTestForIntermittentBlackTextureProblem)
        {

            /// SO what this does, is spawn loads of objects next to each other, and once they're all done, restarts the game as a debug restarter.


            GameObject PersistentGameObject = GameObject.FindGameObjectWithTag("PersistentGameObject");
            // debug test - adds one of each character to the scene as another check.
            persistedPlayerDataController ppdc = PersistentGameObject.GetComponent<persistedPlayerDataController>();
            runtimeVariables persistentGOruntimeVars = PersistentGameObject.GetComponent<runtimeVariables>();


            List<string> outfitListForThisCharacter = new List<string>();
            ropeGameConstants.playableCharacterToOutfitList.TryGetValue(ppdc.persistedPlayerData.currentlySelectedCharacterHardName, out outfitListForThisCharacter);
    


            float spaceBetweencotObjects = 3f;
            Vector3 currentSpawnVector = Vector3.zero;

            foreach (string outfitName in outfitListForThisCharacter)
            {
                if (outfitName != null)
                {

                    GameObject spawnedObject = Instantiate((GameObject)Resources.Load("RiggedCharacterPrefabs/Outfits/" + outfitName));
                    spawnedObject.transform.position = currentSpawnVector;
                    spawnedObject.name = spawnedObject.name.Replace("(Clone)", string.Empty);
                    currentSpawnVector = new Vector3(currentSpawnVector.x + spaceBetweencotObjects, currentSpawnVector.y, currentSpawnVector.z);

                    Debug.Log("spawning outfit " + spawnedObject.name+" at position "+currentSpawnVector);
                    // Waits about one frame between outfits.
                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }

            yield return new WaitForSeconds(5f);

            Debug.Log("restarting as result of Unit Test.");
            persistentGOruntimeVars.currentGameEndedRunManually = true;
            GameEventManager.triggerGameExitOrRestart();
            // Integer Range excludes the maximum, so this is 0 or 1 with even odds of either
            // scene.
            if (UnityEngine.Random.Range(0,2) == 1)
            {
                SceneManager.LoadSceneAsync("loading");
            }
            else
            {
                SceneManager.LoadSceneAsync("scoring");
            }
            // just restart the game for demo purposes. What a pain making a unit teast for character positions at ultra high speed, with conversations scrolling, everything.
        }
    }



    void LoadCourseLevel(int levelToEnable, levelMovementDirection movementDirection, currentRunChange currentRunChangeForThisLevel)
    {
        try
        {
            levelPositionsArray[levelToEnable].levelTransform.gameObject.SetActive(true);

            if (movementDirection == levelMovementDirection.Left && currentRunChangeForThisLevel == currentRunChange.Decrement)
            {
                // The run is copied from the neighbour on the side we came from. Adjacent levels
                // therefore share a run, except across the wrap between the last level and level
                // 1, where Increment or Decrement shifts it by one.
                levelPositionsArray[levelToEnable].currentRun = (levelPositionsArray[(levelPositionsArray[levelToEnable].nextLevel)].currentRun) - 1;
            }
            else if (movementDirection == levelMovementDirection.Right && currentRunChangeForThisLevel == currentRunChange.Increment)
            {
                levelPositionsArray[levelToEnable].currentRun = (levelPositionsArray[(levelPositionsArray[levelToEnable].prevLevel)].currentRun) + 1;
            }
            else if (movementDirection == levelMovementDirection.Left)
            {

                levelPositionsArray[levelToEnable].currentRun = (levelPositionsArray[(levelPositionsArray[levelToEnable].nextLevel)].currentRun);
            }
            else
            {
                levelPositionsArray[levelToEnable].currentRun = (levelPositionsArray[(levelPositionsArray[levelToEnable].prevLevel)].currentRun);
            }


            // A level's x is its load-time x shifted by whole course lengths. With
            // initialPosition.x 120, totalLevelOffset 300 and currentRun 2, the level sits at 720.
            // A run of -1 puts it at -180.
            levelPositionsArray[levelToEnable].levelTransform.position = new Vector3(levelPositionsArray[levelToEnable].initialPosition.x + ((levelPositionsArray[levelToEnable].currentRun) * totalLevelOffset), levelPositionsArray[levelToEnable].levelTransform.position.y, levelPositionsArray[levelToEnable].levelTransform.position.z);
        }
        catch (Exception e)
        {
            Debug.Log("ERROR: failure in enableCourseLevel with levelToenable: " + levelToEnable + e.ToString() + " and material " + chosenCoreLevelMat);

        }

    }

    void DisableCourseLevel(int levelToDisable)
    {
        // THIS EXISTS SO THAT WE CAN CYCLE BACK FROM THE FIRST LEVEL AND STILL HAVE THEM BALANCED. WE BASICALLY NEVER DISABLE THE FIRST
        Debug.LogError("This should not be used, as there is both levelsOriginal and the generated Levels object in the scene - the below code would use both.");
        try
        {
            GameObject disable = GameObject.Find("level" + levelToDisable);
            disable.SetActive(false);
        }
        catch (Exception e)
        {
            Debug.Log("ERROR: failure in DisableCourseLevel with levelToDisable: " + levelToDisable + e.ToString());

        }

    }



    /// <summary>
    /// INPUT TRANSFORM IS THE CORELEVEL OBJECT
    /// THIS FUNCTION RECURSIVELY CHANGES THE TEXTURE OF CORELEVEL OBJECTS
    /// </summary>
    void recursivelySetCourseMaterial(Transform InputTransform)
    {

        if (InputTransform.childCount > 0)
        {
            foreach (Transform CorelevelComponentT in InputTransform)
            {
                coreLevelPieceGameObject = CorelevelComponentT.gameObject;

                // A child on coreLevelDontOverrideTexture is skipped together with its whole
                // subtree. The input transform itself is never recoloured, only its descendants.
                if (coreLevelPieceGameObject.layer !=  LayerMask.NameToLayer("coreLevelDontOverrideTexture"))
                {
                    coreLevelPieceRenderer = coreLevelPieceGameObject.GetComponent<Renderer>();
                    if (coreLevelPieceRenderer != null)
                    {
                        if (coreLevelPieceGameObject.layer == LayerMask.NameToLayer("coreLevelAlternatelyColored"))
                        {
                            coreLevelPieceRenderer.material = alternateCoreLevelMat;
                            recursivelySetCourseMaterial(CorelevelComponentT); // obviously we need to look through children too.
                        }
                        else
                        {
                            coreLevelPieceRenderer.material = chosenCoreLevelMat;
                            recursivelySetCourseMaterial(CorelevelComponentT); // obviously we need to look through children too.
                        }

                    }
                    else
                    {
                        recursivelySetCourseMaterial(CorelevelComponentT); // a grouping object without a renderer: its children still need the material
                    }
                }
            }
        }
    }


    public void repositionLevelBehindPlayer()
    {
        // The move happens on a later Update, and only once levels are fully loaded and cycling is
        // on.
        repositioningLevelBehindPlayerAfterRespawn = true;
    }

    public void setLastCheckpointValues(string levelName)
    {

        lastCheckpointOffset = 0f;
        // levelName must be "level" followed by a number, because Update parses it after a
        // respawn.
        lastCheckpointLevel = levelName;

    }


    public void InitialiseLevelPositions(Transform Levels)
    {

        numLevels = Levels.transform.childCount;
        levelPositionsArray = new levelPosition[numLevels + 1];

        int i = 1;
        foreach (Transform T in Levels.transform)
        {
            currentLevelPosition = new levelPosition();
            currentLevelPosition.levelTransform = T;
            currentLevelPosition.initialPosition = T.position;
            currentLevelPosition.currentRun = 0;

            levelPositionsArray[i] = currentLevelPosition;


            i++;
        }
        for (int j = 1; j <= numLevels; j++)
        {
            // Writing through temp reaches the stored entry only if levelPosition is a class. As a
            // struct, these links would be set on a copy and lost.
            levelPosition temp = levelPositionsArray[j];
            temp.nextLevel = j + 1;
            temp.prevLevel = j - 1;
        }
        // The array is a ring indexed 1..numLevels with slot 0 left empty. Level 1's previous is
        // the last level and the last level's next is level 1, so stepping past either end wraps.
        // With 5 levels, 5.next is 1 and 1.prev is 5.
        levelPositionsArray[1].prevLevel = numLevels;
        levelPositionsArray[numLevels].nextLevel = 1;



    }


    void loadLevelToLeft()
    {

        currentLevelPosition = levelPositionsArray[currentLevelGlobalIndex];
        nextLevelPosition = levelPositionsArray[currentLevelPosition.nextLevel];
        prevLevelPosition = levelPositionsArray[currentLevelPosition.prevLevel];

        currentRunChangeForThisLevel = currentRunChange.None;


        // Mirror of loadLevelToRight: it loads the level two behind the new current one. When that
        // is the last level the course is wrapping backwards, so that level takes level 1's run
        // minus one.
        if (prevLevelPosition.prevLevel == numLevels)
        {
            currentRunChangeForThisLevel = currentRunChange.Decrement;
        }

        currentLevelGlobalIndex = currentLevelPosition.prevLevel;
        LoadCourseLevel(prevLevelPosition.prevLevel, levelMovementDirection.Left, currentRunChangeForThisLevel);
    }

    void loadLevelToRight()
    {
        currentLevelPosition = levelPositionsArray[currentLevelGlobalIndex];
        nextLevelPosition = levelPositionsArray[currentLevelPosition.nextLevel];
        prevLevelPosition = levelPositionsArray[currentLevelPosition.prevLevel];

        currentLevelGlobalIndex = currentLevelPosition.nextLevel;


        currentRunChangeForThisLevel = currentRunChange.None;

        // This loads the level two ahead of the new current one. When that level is 1 the course
        // is wrapping, so level 1 takes the last level's run plus one and lands a full course
        // length further right. With 5 levels and current 4, current becomes 5 and level 1 is
        // loaded.
        if (nextLevelPosition.nextLevel == 1)
        {
            currentRunChangeForThisLevel = currentRunChange.Increment;
        }
        LoadCourseLevel(nextLevelPosition.nextLevel, levelMovementDirection.Right, currentRunChangeForThisLevel);
    }

    public Vector3 getCurrentLevelTransformPosition()
    {
        Vector3 nearestLevelPosition = MainCamera.transform.position;
        float PossibleXPositionDifference = 0f;
        // Starting value larger than any expected distance, so the first level left of the camera
        // always wins.
        float minDiff = 9999999f;


        if (Levels.transform.childCount > 0)
        {
            foreach (Transform T in Levels.transform)
            {

                Debug.Log("level=" + T.name + " x:" + T.transform.position.x.ToString());

                // Only levels strictly left of the camera count. If there are none, the camera
                // position itself is returned.
                if (T.transform.position.x < MainCamera.transform.position.x)
                {
                    PossibleXPositionDifference = MainCamera.transform.position.x - T.transform.position.x;
                    if (PossibleXPositionDifference < minDiff)
                    {
                        minDiff = PossibleXPositionDifference;
                        nearestLevelPosition = T.transform.position;
                    }
                }

            }
        }
        return nearestLevelPosition;
    }





    public float getTotalLevelOffset() // left and from (0,0,0) + right from (0,0,0), sum.
    {
        return totalLevelOffset;
    }


    public float getNextFullCourseLoopPoint() // left and from (0,0,0) + right from (0,0,0), sum.
    {
        return nextFullCourseLoopPoint;
    }

    public bool getLevelsFullyLoadedStatus()
    {
        return levelsFullyLoaded;
    }



}
