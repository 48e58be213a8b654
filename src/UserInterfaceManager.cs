using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

/// <summary>
/// A singleton developed to keep track of all of the different behaviours we need,
/// and make it easier to call them from anywhere.
/// 
/// One of the big things this script was developed for is triggering coroutines and running UI stuff.
/// Unity complains if you try to run coroutines from non-Monobehaviour classes,
/// so having this singleton help manage it allows for us to call those coroutines,
/// even from classes that technically don't have access to the commonly understood "StartCoroutine (xyz);"
/// </summary>
public class UserInterfaceManager : Singleton<UserInterfaceManager>
{
    #region StuffOnlyInThisScript

    enum AutoSkipType
    {
        CombatOnly,
        Always,
        Never
    }

    public enum ChatBubbleType {
        Combat,
        Story,
        AlwaysWait,
        NeverWait
    }

    AutoSkipType AutoSkipParam; //Read from player prefs, determines when to wait and when to skip chat.

    CombatScapeVisuals MapRulesCSV;

    /// <summary>
    /// These coroutines store the lines of dialogue regarding the three specific people who can talk.
    /// Why Specific coroutines for each of them?
    ///     Because of how often or rapidly people embed chat lines within eachother, 
    ///         Players could be rapidly and unpredictably triggering bark lines over one another
    ///     Contrary,
    ///         There are cases where we don't *want* the game to stop everything to talk
    ///             it shouldn't stop to wait for players to skip dialogue they decide to read in, say a story map.
    /// Therefore we need each side to manage one another individually
    ///     So that the line they are currently saying is always stopped if another line wants to talk
    /// </summary>
    Coroutine SayCOH; // For the chatbubble
    Coroutine SayCOE; // For the chatbubble
    Coroutine SayCOA; // For the chatbubble

    #endregion StuffOnlyInThisScript

    #region ChatVariables

    /// <summary>
    /// A boggling array of variables that are used in the chatting process
    /// </summary>
    [HideInInspector]
    public GameObject canvas;
    [HideInInspector]
    public EventSystem eventSystem;
    [HideInInspector]
    public Animator HeroPortraitANM; // first chat side, via the chat bubble
    [HideInInspector]
    public Animator EnemyPortraitANM; // second chat side, via the chat bubble
    [HideInInspector]
    public Animator AllyPortraitANM; // but wait there's a third chat side, via the chat bubble   
    [HideInInspector]
    public Animator HeroSpeechBubbleANM; // first chat side, via the chat bubble
    [HideInInspector]
    public Animator EnemySpeechBubbleANM; // second chat side, via the chat bubble
    [HideInInspector]
    public Animator AllySpeechBubbleANM; // but wait there's a third chat side, via the chat bubble
    [HideInInspector]
    public Text HeroSpeechBubbleTXT; // first chat text, displayed via the chat bubble
    [HideInInspector]
    public Text EnemySpeechBubbleTXT; // second chat text, displayed via the chat bubble
    [HideInInspector]
    public Text AllySpeechBubbleTXT; // but wait there's a third chat text, displayed via the chat bubble
    [HideInInspector]
    public RectTransform HeroSpeechBubbleRect; // first chat size, via the chat bubble
    [HideInInspector]
    public RectTransform EnemySpeechBubbleRect; //second chat size, via the chat bubble
    [HideInInspector]
    public RectTransform AllySpeechBubbleRect; // but wait there's a third chat size, via the chat bubble
    [HideInInspector]
    public AudioSource HeroVoiceAS;
    [HideInInspector]
    public AudioSource EnemyVoiceAS;
    [HideInInspector]
    public AudioSource AllyVoiceAS; // but wait there's a third chat "side" 
    [HideInInspector]
    public Image HeroSpeechBubbleIMG; // first chat color, via the chat bubble
    [HideInInspector]
    public Image EnemySpeechBubbleIMG; // second chat color, via the chat bubble
    [HideInInspector]
    public Image AllySpeechBubbleIMG; // but wait there's a third chat color, via the chat bubble

    #endregion ChatVariables


    #region LandWindowVariables


     GameObject LandWindow; // Just so we can SetActive to true/false it when it's up/down the screen.
     Animator LandWindowANM; // The animator on it, which flips it right side up and back again.

     TerrainType CurrentlyShownTerrain; // Used to detect if the land is the same as the last one we were just on.

    /// <summary>
    /// All of the individual elements which need to be swapped out on the window for different terrain
    /// </summary>
     Image TerrainBackground;
     Text TerrainName;
     Text TerrainDescription;
     Text TerrainDamageValue;

    #endregion

    public bool fastForward;


    protected UserInterfaceManager() { }


    #region SayFunctions

    /// <summary>
    /// This functions similar to Say(blah), but as its missing the IEnumerator phrase to it, it doesn't halt the game
    /// Used in places where the game doesn't want to be waiting for the text to finish
    /// 
    /// In general:
    ///     For places where the game should be waiting on it's users, such as in combat, "Say x" works fine.
    ///         because the game is waiting on people to submit answers before proceeding anyway
    ///     But for places where we don't want the game to wait or pause, such as in a visual novel cutscene, this is better suited
    ///         It just replaces whatever that side is currently saying with the new text
    /// </summary>
    public void RemoteLetterByLetter(Unit TalkingUnit, string StringToSay, float OptionalDelay, bool Ally = false)
    {
        // Team 0 speaks through the hero or ally bubble, depending on Ally. Every other team
        // speaks through the enemy bubble.
        if (TalkingUnit.team == Unit.Team.Player)
        {
            if (!Ally)
            {
                if (SayCOH != null)
                {
                    StopCoroutine(SayCOH);

                    HeroPortraitANM.SetBool("IsChatting", false);
                    HeroSpeechBubbleANM.SetBool("Instant", true);
                    HeroSpeechBubbleANM.SetBool("ShowBubble", false);
                }
                // The Story type means this line waits for a click unless the auto-skip setting is
                // Always.
                SayCOH = StartCoroutine(LetterByLetter(TalkingUnit, StringToSay, OptionalDelay, Ally, ChatBubbleType.Story));
            }
            else
            {
                if (SayCOA != null)
                {

                    StopCoroutine(SayCOA);

                    AllyPortraitANM.SetBool("IsChatting", false);
                    AllySpeechBubbleANM.SetBool("Instant", true);
                    AllySpeechBubbleANM.SetBool("ShowBubble", false);
                }
                SayCOA = StartCoroutine(LetterByLetter(TalkingUnit, StringToSay, OptionalDelay, Ally, ChatBubbleType.Story));
            }
        }
        else
        {
            if (SayCOE != null)
            {

                StopCoroutine(SayCOE);


                EnemyPortraitANM.SetBool("IsChatting", false);
                EnemySpeechBubbleANM.SetBool("Instant", true);
                EnemySpeechBubbleANM.SetBool("ShowBubble", false);
            }
            SayCOE = StartCoroutine(LetterByLetter(TalkingUnit, StringToSay, OptionalDelay, Ally, ChatBubbleType.Story));
            
        }
    }

    #endregion SayFunctions


    void Awake()
    {
        bool VolumeControlExists = false;
        bool InterfaceSceneExists = false;


        //All this loop stuff prevents the scene from loading if the scene is ALREADY loaded
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene scene = SceneManager.GetSceneAt(i);

            if (scene.name == "VolumeControl")
            {
                VolumeControlExists = true;
            }
            if (scene.name == "Interface")
            {
                InterfaceSceneExists = true;
            }
        }

        // Both scenes load additively and only when no scene with that name is already loaded, so
        // a second load never duplicates the interface.
        if (VolumeControlExists == false)
        {
            SceneManager.LoadScene("VolumeControl", LoadSceneMode.Additive);
        }

        if (InterfaceSceneExists == false)
        {
            SceneManager.LoadScene("Interface", LoadSceneMode.Additive);
        }
    }

    /// <summary>
    /// Upon loading, it has to find the references the UIManager uses to speak, delegate coroutines, the works.
    /// </summary>
    void Start()
    {
        // Every reference is found by object name or tag. Renaming any of these objects in the
        // scenes makes Find return null and the GetComponent calls throw.
        canvas = GameObject.FindGameObjectWithTag("Interface");
        eventSystem = FindObjectOfType<EventSystem>();

        GameObject FoundObject;
        FoundObject = GameObject.Find("HeroPortraitBackground");
        HeroPortraitANM = FoundObject.GetComponent<Animator>();
        HeroVoiceAS = FoundObject.GetComponent<AudioSource>();
        FoundObject = GameObject.Find("EnemyPortraitBackground");
        EnemyPortraitANM = FoundObject.GetComponent<Animator>();
        EnemyVoiceAS = FoundObject.GetComponent<AudioSource>();
        FoundObject = GameObject.Find("AllyPortraitBackground");
        AllyPortraitANM = FoundObject.GetComponent<Animator>();
        AllyVoiceAS = FoundObject.GetComponent<AudioSource>();

        HeroSpeechBubbleANM = GameObject.Find("HeroSpeechBubbleController").GetComponent<Animator>();
        EnemySpeechBubbleANM = GameObject.Find("EnemySpeechBubbleController").GetComponent<Animator>();
        AllySpeechBubbleANM = GameObject.Find("AllySpeechBubbleController").GetComponent<Animator>();

        HeroSpeechBubbleTXT = GameObject.Find("HeroSpeechText").GetComponent<Text>();
        EnemySpeechBubbleTXT = GameObject.Find("EnemySpeechText").GetComponent<Text>();
        AllySpeechBubbleTXT = GameObject.Find("AllySpeechText").GetComponent<Text>();

        FoundObject = GameObject.Find("HeroSpeechBubble");
        HeroSpeechBubbleRect = FoundObject.GetComponent<RectTransform>();
        HeroSpeechBubbleIMG = FoundObject.GetComponent<Image>();
        FoundObject = GameObject.Find("EnemySpeechBubble");
        EnemySpeechBubbleRect = FoundObject.GetComponent<RectTransform>();
        EnemySpeechBubbleIMG = FoundObject.GetComponent<Image>();
        FoundObject = GameObject.Find("AllySpeechBubble");
        AllySpeechBubbleRect = FoundObject.GetComponent<RectTransform>();
        AllySpeechBubbleIMG = FoundObject.GetComponent<Image>();

        MapRulesCSV = GameObject.Find("MapRules").GetComponent<CombatScapeVisuals>();

        LandWindow = GameObject.Find("LandWindow");
        LandWindowANM = LandWindow.GetComponent<Animator>();
        TerrainBackground = GameObject.Find("TerrainBackground").GetComponent<Image>();
        TerrainName = GameObject.Find("TerrainName").GetComponent<Text>();
        TerrainDescription = GameObject.Find("TerrainDescription").GetComponent<Text>();
        TerrainDamageValue = GameObject.Find("TerrainDamageValue").GetComponent<Text>();

        // The stored int is cast straight to AutoSkipType, so reordering the enum members changes
        // what saved settings mean. With no saved key the value is 0, which is CombatOnly.
        AutoSkipParam = (AutoSkipType)PlayerPrefs.GetInt("LastAutoSkipPicked");
    }


    #region SayFunctions

    public void SayNoWait(Unit TalkingUnit, BarkActionType TypeOfBark, string ActionTypeDetails ="", float SelfHPPercentage = -1f, float TargetHPPercentage = -1f, float OptionalDelay = 0, bool Ally=false)
    {

        StartCoroutine(Say(TalkingUnit, TypeOfBark, ActionTypeDetails , SelfHPPercentage , TargetHPPercentage , OptionalDelay , Ally , ChatBubbleType.NeverWait));
    }

    /// <summary>
    /// Used to determine who says what
    /// </summary>
    public IEnumerator Say (Unit TalkingUnit, BarkActionType TypeOfBark, string ActionTypeDetails= "", float SelfHPPercentage = -1f, float TargetHPPercentage = -1f, float OptionalDelay = 0, bool Ally=false,  ChatBubbleType CBT = ChatBubbleType.Combat)
    {
        string ThingToSay = BarksManager.Instance.GetBark(TalkingUnit, TypeOfBark, ActionTypeDetails, SelfHPPercentage, TargetHPPercentage);


        if (TalkingUnit.team == Unit.Team.Player)
        {
            if (!Ally)
            {
                if (SayCOH != null)
                {

                    StopCoroutine(SayCOH);

                    HeroPortraitANM.SetBool("IsChatting", false);
                    HeroSpeechBubbleANM.SetBool("Instant", true);
                    HeroSpeechBubbleANM.SetBool("ShowBubble", false);
                }
                // Only the latest coroutine for each side is stored, so any earlier line from that
                // side is stopped and its bubble hidden at once before the new one starts.
                yield return SayCOH = StartCoroutine(LetterByLetter(TalkingUnit, ThingToSay, OptionalDelay, Ally, CBT));
            }
            else
            {
                if (SayCOA != null)
                {
                    StopCoroutine(SayCOA);

                    AllyPortraitANM.SetBool("IsChatting", false);
                    AllySpeechBubbleANM.SetBool("Instant", true);
                    AllySpeechBubbleANM.SetBool("ShowBubble", false);
                }
                yield return SayCOA = StartCoroutine(LetterByLetter(TalkingUnit, ThingToSay, OptionalDelay, Ally, CBT));
            }
        }
        else
        {
            if (SayCOE != null)
            {

                StopCoroutine(SayCOE);

                EnemyPortraitANM.SetBool("IsChatting", false);
                EnemySpeechBubbleANM.SetBool("Instant", true);
                EnemySpeechBubbleANM.SetBool("ShowBubble", false);
            }
            yield return SayCOE = StartCoroutine(LetterByLetter(TalkingUnit, ThingToSay, OptionalDelay, Ally, CBT));
            
        }



    }

    bool HerochatBubbleActive, AllychatBubbleActive, EnemychatBubbleActive;
    public bool ChatBubbleOnScreen()
    {
        bool doesOne = false;

        if (HerochatBubbleActive || AllychatBubbleActive || EnemychatBubbleActive)
        {
            doesOne = true;
        }

        return doesOne;
    }


    bool InstantClose = false;

    /// <summary>
    /// Text crawler printing letter by letter until finished
    /// </summary>
    /// <param name="CBTForWait"> Used to determine if the chat bubble will always wait for a click, never wait for a click, or go accordingly with settings</param>
    public IEnumerator LetterByLetter(Unit TalkingUnit, string StringToSay, float OptionalDelay, bool Ally = false, ChatBubbleType CBTForWait = ChatBubbleType.NeverWait)
    {
        // InstantClose and fastForward are shared by all three sides, so starting any new line
        // clears a close request that another side's wait has not yet seen.
        InstantClose = false;
        Animator ConfirmArrowANM = null;

        fastForward = false;

        if (TalkingUnit.team == Unit.Team.Player && !Ally)
        {
            HerochatBubbleActive = true;
        }
        else if (TalkingUnit.team == Unit.Team.Player && Ally)
        {
            AllychatBubbleActive = true;
        }
        else
        {
            EnemychatBubbleActive = true;
        }


        Animator PortraitANM = null;
        Animator BubbleANM = null;
        Text BubbleTXT = null;
        RectTransform MyRect = null;


        if (OptionalDelay > 0)
        {
            yield return new WaitForSeconds(OptionalDelay);
        }

        //Detect who says it
        if (TalkingUnit.team == Unit.Team.Player)
        {
            if (!Ally)
            {
                PortraitANM = HeroPortraitANM;
                BubbleANM = HeroSpeechBubbleANM;
                BubbleTXT = HeroSpeechBubbleTXT;
                MyRect = HeroSpeechBubbleRect;
                HeroSpeechBubbleIMG.color = TalkingUnit._myVoice.SpeechBubbleColor; //Changes COLOR from unit

                HeroVoiceAS.clip = TalkingUnit._myVoice.VoiceClip;



            }
            else
            {
                PortraitANM = AllyPortraitANM;
                BubbleANM = AllySpeechBubbleANM;
                BubbleTXT = AllySpeechBubbleTXT;
                MyRect = AllySpeechBubbleRect;
                AllySpeechBubbleIMG.color = TalkingUnit._myVoice.SpeechBubbleColor;

                AllyVoiceAS.clip = TalkingUnit._myVoice.VoiceClip;
            }
        }
        else
        {
            PortraitANM = EnemyPortraitANM;
            BubbleANM = EnemySpeechBubbleANM;
            BubbleTXT = EnemySpeechBubbleTXT;
            MyRect = EnemySpeechBubbleRect;
            EnemySpeechBubbleIMG.color = TalkingUnit._myVoice.SpeechBubbleColor;

            EnemyVoiceAS.clip = TalkingUnit._myVoice.VoiceClip;
        }

        ConfirmArrowANM = BubbleTXT.GetComponentInChildren<Animator>();

        //Start the letter per letter
        string MyText = string.Empty;

        yield return new WaitForSeconds(0.05f);
        BubbleANM.SetBool("Instant", false);


        // The full string is set first only so preferredWidth can be measured, then the text is
        // cleared again before the bubble shows.
        BubbleTXT.text = StringToSay;
        yield return new WaitForSeconds(0.01f); //VERY NECESSARY

        //The following block forces the box to resize according to the string length
        int numlines = StringToSay.Split('\n').Length;
        // The bubble is at least 1024 by 512. A three-line string gets height max(512, 3 * 105 +
        // 400) = 715, and its width is the text's preferred width plus 242.
        MyRect.sizeDelta = new Vector2(Mathf.Max(1024f, BubbleTXT.preferredWidth + 242f), Mathf.Max(512, numlines * 105 + 400));
        BubbleTXT.text = MyText;
        BubbleANM.SetBool("ShowBubble", true);

        yield return new WaitForSeconds(0.3f);


        PortraitANM.SetBool("IsChatting", true);

        //Play from some random point to simulate variety of jaws
        PortraitANM.Play("Portrait_Chat", 0, Random.Range(0f, 1f));




        for (int i = 0; i < StringToSay.Length; i++)
        {
            //This is done to preserve formatting and keep in the effort to show words as opposed to letters
            if (StringToSay.Substring(i, 1) != " ")
            {


                // Substring(0, i) shows everything before the current letter, so the last letter
                // only appears through the final assignment after the loop.
                MyText = StringToSay.Substring(0, i);
                BubbleTXT.text = MyText;
                // At a forward factor of 1 every visible letter pauses. At a factor of 4 only
                // about one letter in four pauses, and each pause is also shortened by the same
                // factor.
                if (Random.Range(0f, 1f) < 1 / TimeManipulationManager.ForwardOnlyFactor)
                {
                    yield return StartCoroutine(WaitForSeconds(0.08f));
                }
            }

            // Another call or InstantCloseAllChat hiding the bubble ends the crawl early by
            // pushing i past the end, so the full text is still set below.
            if (BubbleANM.GetBool("ShowBubble") == false)
            {
                i = StringToSay.Length;
            }
        }

        //In case it doesn't print the last string
        MyText = StringToSay;
        BubbleTXT.text = MyText;

        //Turn off the Voice man
        PortraitANM.SetBool("IsChatting", false);


        if (BubbleANM.GetBool("ShowBubble") == true)
        {
           // A bubble waits for a click when it always waits, when it is combat and the setting is
           // Never, or when it is story and the setting is anything but Always. Otherwise it
           // closes itself after about 1.2 seconds or on hide.
           if (CBTForWait == ChatBubbleType.AlwaysWait || (CBTForWait == ChatBubbleType.Combat && AutoSkipParam == AutoSkipType.Never) || (CBTForWait == ChatBubbleType.Story && AutoSkipParam != AutoSkipType.Always))
            {
                yield return StartCoroutine(WaitUntilClick(ConfirmArrowANM));
            }
            else
            {
                yield return StartCoroutine(WaitForSecondsOrClick(1.2f, BubbleANM, CBTForWait));
            }

            BubbleANM.SetBool("ShowBubble", false);
        }




        if (TalkingUnit.team == Unit.Team.Player && !Ally)
        {
            HerochatBubbleActive = false;
        }
        else if (TalkingUnit.team == Unit.Team.Player && Ally)
        {
            AllychatBubbleActive = false;
        }
        else
        {
            EnemychatBubbleActive = false;
        }


    }


    /// <summary>
    /// waits for the given duration, scaled by the time manipulation factor
    /// </summary>
    IEnumerator WaitForSeconds(float WaitDuration)
    {
        float TimeAtStart = Time.time;
        bool Over = false;

        while (!Over)
        {
            // The duration shrinks as the forward factor grows, for example 0.08 / 2 = 0.04
            // seconds. The check runs once per frame, so a wait always lasts at least one frame.
            Over = Time.time > TimeAtStart + (WaitDuration / TimeManipulationManager.ForwardOnlyFactor);
            yield return null;
        }
    }

    /// <summary>
    /// waits for the given duration, but stops early if the bubble gets hidden
    /// </summary>
    IEnumerator WaitForSecondsOrClick (float WaitDuration, Animator BubbleANM, ChatBubbleType CBTForWait = ChatBubbleType.Combat)
    {
        float TimeAtStart = Time.time;
        bool Over = false;

        while (!Over)
        {
            if (CBTForWait == ChatBubbleType.NeverWait)
            {
                // A NeverWait line waits in unscaled seconds, so fast-forward does not shorten it.
                // Every other type is divided by the forward factor.
                Over = Time.time > TimeAtStart + (WaitDuration);
            }
            else
            {
                Over = Time.time > TimeAtStart + (WaitDuration / TimeManipulationManager.ForwardOnlyFactor);
            }


            if (BubbleANM.GetBool("ShowBubble") == false)
            {
                Over = true;
            }
            yield return null;
        }
    }


    /// <summary>
    /// IEnumerator that waits until the player confirms or cancels, or the chat is closed
    /// </summary>
    IEnumerator WaitUntilClick(Animator ConfirmArrow = null)
    {
        bool Clicked = false;

        if (ConfirmArrow)
        {
            ConfirmArrow.SetBool("Visible", true);
        }

        // A Cancel button that is already held skips the wait at once, without waiting for a
        // press.
        if (Input.GetButton("Cancel"))
        {
            Clicked = true;
        }

        while (!Clicked && !InstantClose)
        {
            if (Input.GetButtonDown("Submit") )
            {
                Clicked = true;
            }

            if (Input.GetButton("Cancel"))
            {
                Clicked = true;
            }

            yield return null;
        }

        // InstantClose stays set for every other side still waiting; LetterByLetter clears it
        // when the next line starts.

        if (ConfirmArrow)
        {
            ConfirmArrow.SetBool("Visible", false);
        }
    }

    /// <summary>
    /// Quick button to click, cutting the remaining dialogue from *all* present coroutines.
    /// </summary>
    public void InstantCloseAllChat()
    {
        // Setting InstantClose releases any WaitUntilClick still running inside a stopped or
        // unstopped chain, and the active flags are cleared because stopped crawls never reach
        // their own cleanup.
        InstantClose = true;

        if (SayCOH != null)
        {

            StopCoroutine(SayCOH);

            HeroPortraitANM.SetBool("IsChatting", false);
            HeroSpeechBubbleANM.SetBool("Instant", true);
            HeroSpeechBubbleANM.SetBool("ShowBubble", false);
        }
        if (SayCOA != null)
        {

            StopCoroutine(SayCOA);

            AllyPortraitANM.SetBool("IsChatting", false);
            AllySpeechBubbleANM.SetBool("Instant", true);
            AllySpeechBubbleANM.SetBool("ShowBubble", false);
        }
        if (SayCOE != null)
        {

            StopCoroutine(SayCOE);


            EnemyPortraitANM.SetBool("IsChatting", false);
            EnemySpeechBubbleANM.SetBool("Instant", true);
            EnemySpeechBubbleANM.SetBool("ShowBubble", false);
        }

        HerochatBubbleActive = false;
        AllychatBubbleActive = false;
        EnemychatBubbleActive = false;
    }


    #endregion SayFunctions

    #region LandEffectWindow

    public void UpdateLandWindow(Unit myUnit)
    {
        // A null unit is logged and ignored instead of throwing on its Location.
        if(!myUnit)
        {
            Debug.LogError("Unit is Null!");
            return;
        }

        UpdateLandWindow(myUnit.Location.type);

    }



    public void UpdateLandWindow (TerrainType myTerrain)
    {
        // The swap animation and text update run only when the terrain differs from the one
        // already shown, so repeat calls for the same terrain do nothing.
        if (CurrentlyShownTerrain != myTerrain)
        {
            CurrentlyShownTerrain = myTerrain;
            LandWindowANM.SetTrigger("Swap");

            TerrainBackground.sprite = MapRulesCSV.FindCombatScape(myTerrain);
            TerrainName.text = LocalizationManager.instance.GetLocalizedValue(myTerrain.DisplayName);
            TerrainDescription.text = LocalizationManager.instance.GetLocalizedValue("LandEffect_Field");
            // landEffect is shown as a percentage, so 0.25 displays as 25%.
            TerrainDamageValue.text = myTerrain.landEffect * 100 + "%";
        }
    }

    public void ShowLandWindow (bool visible)
    {
        LandWindow.SetActive(visible);
    }


    #endregion LandEffectWindow


}
