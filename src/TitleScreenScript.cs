/*
 * Runs the title screen as a per-frame state machine. It waits for the localization manager, shows
 * a prompt, then walks the player through language, difficulty, text speed, auto-skip and game
 * speed in that order, stepping forward on Submit and back on Cancel. The chosen indices live in
 * the Selected* fields, which Awake seeds from PlayerPrefs and each confirmation writes back. The
 * Get* and Change* helpers map those indices onto the static tables with wrap-around. After the
 * last choice it loads the chosen language, waits until loading finishes, and three seconds later
 * replaces every scene with the world map.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TitleScreenScript : MonoBehaviour
{
	/// <summary>
	/// The Selected* fields index these static tables. Each Languages entry is both the file name
	/// passed to LoadLocalizedText and the suffix of every label key.
	/// </summary>
	public static string[] Languages 		= { "localizedText_en", "localizedText_jp", "localizedText_fr" };
	public static string[] Difficulty		= { "EZ", "MD", "HD", "IN" };
	public static string[] TextSpeed		= { "S1", "S2", "S3", "S4" };
	public static string[] AutoSkip 		= { "AC", "AA", "AN" };
	/// <summary>
	/// DifficultyDesc is indexed using the Difficulty table's length, so both tables must keep the
	/// same number of entries (four each here).
	/// </summary>
	public static string[] DifficultyDesc	= { "", "HP +15%", "HP +20%\nAtk +20%", "HP +25%\nAtk +25%\nDef +25%" };
	public static string[] GameSpeed		= { "S1", "S2", "S3" };

	/// <summary>
	/// Set once the main menu text has been requested, either in Awake or on a later Update; the
	/// Loading step waits for it.
	/// </summary>
	private bool bLoadedText;
	
	/// <summary>
	/// Each value is used directly as an index into its table, and Awake reads it from PlayerPrefs
	/// without a range check.
	/// </summary>
	public int SelectedLanguage;
	public int SelectedDifficulty;
	public int SelectedTextSpeed;
	public int SelectedAutoSkip;
	public int SelectedGameSpeed;
	
	/// <summary>
	/// Never assigned before the first Update, so it starts at the enum's first member, Loading.
	/// </summary>
	TitleScreenSteps CurrentStep;
	private enum TitleScreenSteps
	{
		Loading, 
		WaitingForFirstClick,
		SelectingLanguage,
		SelectingDifficulty,
		SelectingTextSpeed,
		SelectingAutoSkip,
		SelectingGameSpeed,
		LoadingLanguageData,
		LanguageDoneLoading,
		LoadingWorldMap
	}
	
	public string GetCurrentLanguage(){
		return Languages[SelectedLanguage];
	}
	
	public string GetCurrentDifficulty(){
		return Difficulty[SelectedDifficulty];
	}
	
	public string GetCurrentTextSpeed(){
		return TextSpeed[SelectedTextSpeed];
	}

	public string GetCurrentAutoSkip(){
		return AutoSkip[SelectedAutoSkip];
	}

	public string GetCurrentGameSpeed(){
		return GameSpeed[SelectedGameSpeed];
	}
	
	/// <summary>
	/// Returns the entry Offset places away from the current one, wrapping at both ends. With
	/// SelectedLanguage 0 and Offset -1, (0 - 1 + 3) % 3 = 2, the last entry. Adding Length keeps
	/// the sum non-negative only for offsets down to -Length, because C# % keeps the sign of a
	/// negative left operand.
	/// </summary>
	public string GetOffsetLanguage(int Offset){
		int OffsetID = (SelectedLanguage + Offset + Languages.Length) % Languages.Length;
		return Languages[OffsetID];
	}
	
	public string GetOffsetDifficulty(int Offset){
		int OffsetID = (SelectedDifficulty + Offset + Difficulty.Length) % Difficulty.Length;
		return Difficulty[OffsetID];
	}
	
	/// <summary>
	/// Uses the same wrapped index as GetOffsetDifficulty, so a difficulty code and its description
	/// stay paired.
	/// </summary>
	public string GetOffsetDifficultyDesc(int Offset){
		int OffsetID = (SelectedDifficulty + Offset + Difficulty.Length) % Difficulty.Length;
		return DifficultyDesc[OffsetID];
	}
	
	public string GetOffsetTextSpeed(int Offset){
		int OffsetID = (SelectedTextSpeed + Offset + TextSpeed.Length) % TextSpeed.Length;
		return TextSpeed[OffsetID];
	}

	public string GetOffsetGameSpeed(int Offset){
		int OffsetID = (SelectedGameSpeed + Offset + GameSpeed.Length) % GameSpeed.Length;
		return GameSpeed[OffsetID];
	}
	
	public string GetOffsetAutoSkip(int Offset){
		int OffsetID = (SelectedAutoSkip + Offset + AutoSkip.Length) % AutoSkip.Length;
		return AutoSkip[OffsetID];
	}
	
	/// <summary>
	/// Steps the selection by Direction, then wraps it. From index 2 of 3 with Direction +1, the
	/// sum 3 becomes (3 + 3) % 3 = 0. Nothing here touches PlayerPrefs; the value is saved only
	/// when its step is confirmed in Update.
	/// </summary>
	public void ChangeLanguage(int Direction){
		SelectedLanguage = SelectedLanguage + Direction;
		SelectedLanguage = (SelectedLanguage + Languages.Length) % Languages.Length;
	}
	
	public void ChangeDifficulty(int Direction){
		SelectedDifficulty = SelectedDifficulty + Direction;
		SelectedDifficulty = (SelectedDifficulty + Difficulty.Length) % Difficulty.Length;
	}
	
	public void ChangeTextSpeed(int Direction){
		SelectedTextSpeed = SelectedTextSpeed + Direction;
		SelectedTextSpeed = (SelectedTextSpeed + TextSpeed.Length) % TextSpeed.Length;
	}

	public void ChangeAutoSkip(int Direction){
		SelectedAutoSkip = SelectedAutoSkip + Direction;
		SelectedAutoSkip = (SelectedAutoSkip + AutoSkip.Length) % AutoSkip.Length;
	}

	public void ChangeGameSpeed(int Direction){
		SelectedGameSpeed = SelectedGameSpeed + Direction;
		SelectedGameSpeed = (SelectedGameSpeed + GameSpeed.Length) % GameSpeed.Length;
	}
	
	/// <summary>
	/// Runs before the first Update, so the saved selections are in place before any step reads
	/// them.
	/// </summary>
	void Awake(){
		// Scanning every loaded scene keeps a second copy of VolumeControl from being added when
		// it is already loaded.
		bool GameMusicSceneFound = false;
		
		//See if the music exists
		for(int i = 0; i < SceneManager.sceneCount; i++){
			if(SceneManager.GetSceneAt(i).name == "VolumeControl"){
				GameMusicSceneFound = true;
			}
		}
		
		//If it doesn't exist, load it
		if(!GameMusicSceneFound){
			SceneManager.LoadScene("VolumeControl", LoadSceneMode.Additive);
		}
		
		//If there's no localization manager mid-battle, there will be one after a frame
		if(LocalizationManager.instance != null){
			LocalizationManager.instance.LoadLocalizedText("localizedText_mainmenu");
			bLoadedText = true;
		}
		
		// PlayerPrefs.GetInt returns 0 for a key that was never set, so a first run starts each
		// choice at index 0.
		SelectedLanguage = PlayerPrefs.GetInt("LastLanguagePicked");
		SelectedDifficulty = PlayerPrefs.GetInt("LastDifficultyPicked");
		SelectedTextSpeed = PlayerPrefs.GetInt("LastTextSpeedPicked");
		SelectedAutoSkip = PlayerPrefs.GetInt("LastAutoSkipPicked");
		SelectedGameSpeed = PlayerPrefs.GetInt("LastGameSpeedPicked");
	}
	
	void Update(){
		//If there's no localization manager mid-battle, there will be one after a frame
		if(!bLoadedText && LocalizationManager.instance != null){
			LocalizationManager.instance.LoadLocalizedText("localizedText_mainmenu");
			bLoadedText = true;
		}
		
		switch(CurrentStep)
		{
			case TitleScreenSteps.Loading:{ 
				// Waits for the localization manager, which may only come a frame later.
				if(!bLoadedText)
					break;
				// The key is a prefix plus the language entry, so the main menu text holds a
				// separate key for each language.
				GameObject.Find("Label").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("PK_" + Languages[SelectedLanguage]);
				CurrentStep = TitleScreenSteps.WaitingForFirstClick;
				break;
			}
			
			// Entered after the final Submit starts loading the chosen language. The step stays
			// here, polling every frame, until the manager reports that loading has finished.
			case TitleScreenSteps.LoadingLanguageData:{ 
				if(LocalizationManager.instance.GetIsFinishedLoading())
					CurrentStep = TitleScreenSteps.LanguageDoneLoading;
				break;
			}
			
			// The step moves on, so LoadWorldMap starts only once.
			case TitleScreenSteps.LanguageDoneLoading:{ 
				StartCoroutine(LoadWorldMap());
				CurrentStep = TitleScreenSteps.LoadingWorldMap;
				break;
			}
			
			case TitleScreenSteps.WaitingForFirstClick:
			{
				// GetButtonDown is true only on the frame the button goes down, and the switch
				// handles one step per frame. The press that opens language selection therefore
				// cannot also confirm a language.
				if(Input.GetButtonDown("Submit")){
					//Play some fancy animations
					GameObject.Find("TitleBox").GetComponent<Animator>().SetTrigger("Vanish");
					GameObject.Find("Label").GetComponent<Animator>().SetTrigger("Change");
					GameObject.Find("LanguageSpinner").GetComponent<Animator>().SetTrigger("Show");
					
					CurrentStep = TitleScreenSteps.SelectingLanguage;
				}
				
				break;
			}
			
			case TitleScreenSteps.SelectingLanguage:{
				// Rewritten every frame, so the prompt follows the language under the spinner. It
				// also replaces any text left behind by a Cancel from difficulty.
				GameObject.Find("Label").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("SL_" + Languages[SelectedLanguage]);
				
				// Both flags are cleared each frame before the axis check, so Prev or Next is true
				// only on frames where GetMajorAxis reports a direction. Up and left set Prev;
				// down and right set Next.
				GameObject.Find("LanguageSpinner").GetComponent<Animator>().SetBool("Prev", false);
				GameObject.Find("LanguageSpinner").GetComponent<Animator>().SetBool("Next", false);
				
				switch(InputManager.GetMajorAxis()){
					case InputManager.Axis.Up:{
						GameObject.Find("LanguageSpinner").GetComponent<Animator>().SetBool("Prev", true);
						break;
					}
					
					case InputManager.Axis.Left:{
						GameObject.Find("LanguageSpinner").GetComponent<Animator>().SetBool("Prev", true);
						break;
					}
					
					case InputManager.Axis.Down:{
						GameObject.Find("LanguageSpinner").GetComponent<Animator>().SetBool("Next", true);
						break;
					}
					
					case InputManager.Axis.Right:{
						GameObject.Find("LanguageSpinner").GetComponent<Animator>().SetBool("Next", true);
						break;
					}
				}
				
				// Submit and Cancel are checked independently. If both go down on the same frame,
				// both blocks run and the step set by Cancel is kept.
				if(Input.GetButtonDown("Submit")){
					// The value stays cached until PlayerPrefs.Save runs on the final
					// confirmation.
					PlayerPrefs.SetInt("LastLanguagePicked", SelectedLanguage);
					
					// The difficulty step never refreshes the label, so its prompt is set once,
					// here, on the transition.
					GameObject.Find("Label").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("SD_" + Languages[SelectedLanguage]);
					
					GameObject.Find("LanguageSpinner").GetComponent<Animator>().SetTrigger("Confirm");
					GameObject.Find("DifficultySpinner").GetComponent<Animator>().SetTrigger("Show");
					
					CurrentStep = TitleScreenSteps.SelectingDifficulty;

				}
				
				// Restores the prompt the Loading step showed, so the first-click screen reads as
				// it did on arrival.
				if(Input.GetButtonDown("Cancel")){
					GameObject.Find("Label").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("PK_" + Languages[SelectedLanguage]);
					
					GameObject.Find("LanguageSpinner").GetComponent<Animator>().SetTrigger("Show");
					GameObject.Find("TitleBox").GetComponent<Animator>().SetTrigger("Return");
					
					CurrentStep = TitleScreenSteps.WaitingForFirstClick;
				}
				
				break;
			}
			
			// Follows the same pattern as language selection but has no per-frame label update;
			// the label keeps the text set on entry.
			case TitleScreenSteps.SelectingDifficulty:{
				GameObject.Find("DifficultySpinner").GetComponent<Animator>().SetBool("Prev", false);
				GameObject.Find("DifficultySpinner").GetComponent<Animator>().SetBool("Next", false);
				
				switch(InputManager.GetMajorAxis()){
					case InputManager.Axis.Up:{
						GameObject.Find("DifficultySpinner").GetComponent<Animator>().SetBool("Prev", true);
						break;
					}
					
					case InputManager.Axis.Left:{
						GameObject.Find("DifficultySpinner").GetComponent<Animator>().SetBool("Prev", true);
						break;
					}
					
					case InputManager.Axis.Down:{
						GameObject.Find("DifficultySpinner").GetComponent<Animator>().SetBool("Next", true);
						break;
					}
					
					case InputManager.Axis.Right:{
						GameObject.Find("DifficultySpinner").GetComponent<Animator>().SetBool("Next", true);
						break;
					}
				}
				
				if(Input.GetButtonDown("Submit")){
					PlayerPrefs.SetInt("LastDifficultyPicked", SelectedDifficulty);
					
					// Prompts are still looked up with the language suffix, because the chosen
					// language file loads only after the final step.
					GameObject.Find("Label").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("SS_" + Languages[SelectedLanguage]);
					
					GameObject.Find("DifficultySpinner").GetComponent<Animator>().SetTrigger("Confirm");
					GameObject.Find("TextSpeedSpinner").GetComponent<Animator>().SetTrigger("Show");
					
					CurrentStep = TitleScreenSteps.SelectingTextSpeed;

				}
				
				// The label is not reset here, because the language step rewrites it on its first
				// frame.
				if(Input.GetButtonDown("Cancel")){
					GameObject.Find("DifficultySpinner").GetComponent<Animator>().SetTrigger("Show");
					GameObject.Find("LanguageSpinner").GetComponent<Animator>().SetTrigger("Show");
					
					CurrentStep = TitleScreenSteps.SelectingLanguage;
				}
				
				break;
			}
			
			case TitleScreenSteps.SelectingTextSpeed:{
				GameObject.Find("TextSpeedSpinner").GetComponent<Animator>().SetBool("Prev", false);
				GameObject.Find("TextSpeedSpinner").GetComponent<Animator>().SetBool("Next", false);
				
				switch(InputManager.GetMajorAxis()){
					case InputManager.Axis.Up:{
						GameObject.Find("TextSpeedSpinner").GetComponent<Animator>().SetBool("Prev", true);
						break;
					}
					
					case InputManager.Axis.Left:{
						GameObject.Find("TextSpeedSpinner").GetComponent<Animator>().SetBool("Prev", true);
						break;
					}
					
					case InputManager.Axis.Down:{
						GameObject.Find("TextSpeedSpinner").GetComponent<Animator>().SetBool("Next", true);
						break;
					}
					
					case InputManager.Axis.Right:{
						GameObject.Find("TextSpeedSpinner").GetComponent<Animator>().SetBool("Next", true);
						break;
					}
				}
				
				if(Input.GetButtonDown("Submit")){
					PlayerPrefs.SetInt("LastTextSpeedPicked", SelectedTextSpeed);
					
					GameObject.Find("Label").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("SK_" + Languages[SelectedLanguage]);
					
					GameObject.Find("TextSpeedSpinner").GetComponent<Animator>().SetTrigger("Confirm");
					GameObject.Find("AutoSkipSpinner").GetComponent<Animator>().SetTrigger("Show");

					CurrentStep = TitleScreenSteps.SelectingAutoSkip;

				}
				
				if(Input.GetButtonDown("Cancel")){
					// Puts back the difficulty prompt, since that step does not set its own label.
					GameObject.Find("Label").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("SD_" + Languages[SelectedLanguage]);
					
					GameObject.Find("TextSpeedSpinner").GetComponent<Animator>().SetTrigger("Show");
					GameObject.Find("DifficultySpinner").GetComponent<Animator>().SetTrigger("Show");
					
					CurrentStep = TitleScreenSteps.SelectingDifficulty;
				}
				
				break;
			}
			
			case TitleScreenSteps.SelectingAutoSkip:{
				GameObject.Find("AutoSkipSpinner").GetComponent<Animator>().SetBool("Prev", false);
				GameObject.Find("AutoSkipSpinner").GetComponent<Animator>().SetBool("Next", false);

				switch(InputManager.GetMajorAxis()){
					case InputManager.Axis.Up:{
						GameObject.Find("AutoSkipSpinner").GetComponent<Animator>().SetBool("Prev", true);
						break;
					}

				case InputManager.Axis.Left:{
						GameObject.Find("AutoSkipSpinner").GetComponent<Animator>().SetBool("Prev", true);
						break;
					}

				case InputManager.Axis.Down:{
						GameObject.Find("AutoSkipSpinner").GetComponent<Animator>().SetBool("Next", true);
						break;
					}

				case InputManager.Axis.Right:{
						GameObject.Find("AutoSkipSpinner").GetComponent<Animator>().SetBool("Next", true);
						break;
					}
				}

				if(Input.GetButtonDown("Submit")){
					PlayerPrefs.SetInt("LastAutoSkipPicked", SelectedAutoSkip);

					// Each forward step sets the next step's prompt in the same block that shows
					// its spinner.
					GameObject.Find("Label").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("GS_" + Languages[SelectedLanguage]);

					GameObject.Find("AutoSkipSpinner").GetComponent<Animator>().SetTrigger("Confirm");
					GameObject.Find("GameSpeedSpinner").GetComponent<Animator>().SetTrigger("Show");

					CurrentStep = TitleScreenSteps.SelectingGameSpeed;
				}

				if(Input.GetButtonDown("Cancel")){
					GameObject.Find("Label").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("SS_" + Languages[SelectedLanguage]);
					
					GameObject.Find("AutoSkipSpinner").GetComponent<Animator>().SetTrigger("Show");
					GameObject.Find("TextSpeedSpinner").GetComponent<Animator>().SetTrigger("Show");
					
					CurrentStep = TitleScreenSteps.SelectingTextSpeed;
				}

				break;
			}

			case TitleScreenSteps.SelectingGameSpeed:{
				GameObject.Find("GameSpeedSpinner").GetComponent<Animator>().SetBool("Prev", false);
				GameObject.Find("GameSpeedSpinner").GetComponent<Animator>().SetBool("Next", false);

				switch(InputManager.GetMajorAxis()){
					case InputManager.Axis.Up:{
						GameObject.Find("GameSpeedSpinner").GetComponent<Animator>().SetBool("Prev", true);
						break;
					}

					case InputManager.Axis.Left:{
						GameObject.Find("GameSpeedSpinner").GetComponent<Animator>().SetBool("Prev", true);
						break;
					}

					case InputManager.Axis.Down:{
						GameObject.Find("GameSpeedSpinner").GetComponent<Animator>().SetBool("Next", true);
						break;
					}

					case InputManager.Axis.Right:{
						GameObject.Find("GameSpeedSpinner").GetComponent<Animator>().SetBool("Next", true);
						break;
					}
				}

				if(Input.GetButtonDown("Submit")){
					// Starts loading the chosen language file; LoadingLanguageData waits for
					// GetIsFinishedLoading before the world map is scheduled.
					LocalizationManager.instance.LoadLocalizedText(Languages[SelectedLanguage]);
					PlayerPrefs.SetInt("LastGameSpeedPicked", SelectedGameSpeed);
					// Writes all five cached selections to disk at once.
					PlayerPrefs.Save();
					
					GameObject.Find("AnimatedTitleScreen").GetComponent<Animator>().SetTrigger("Trigger");
					GameObject.Find("BlackOverlay").GetComponent<Animator>().SetTrigger("Trigger");
					GameObject.Find("Credits").GetComponent<Animator>().SetTrigger("Trigger");
					
					// Cleared because the main-menu text is about to be replaced by the newly
					// loaded language.
					GameObject.Find("Label").GetComponent<Text>().text = string.Empty;
					
					GameObject.Find("GameSpeedSpinner").GetComponent<Animator>().SetTrigger("Confirm");
					
					CurrentStep = TitleScreenSteps.LoadingLanguageData;
				}

				if(Input.GetButtonDown("Cancel")){
					// Going back restores the auto-skip prompt and shows both the auto-skip and
					// game speed spinners again.
					GameObject.Find("Label").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("SK_" + Languages[SelectedLanguage]);

					GameObject.Find("AutoSkipSpinner").GetComponent<Animator>().SetTrigger("Show");
					GameObject.Find("GameSpeedSpinner").GetComponent<Animator>().SetTrigger("Show");

					CurrentStep = TitleScreenSteps.SelectingAutoSkip;
				}

				break;
			}

		}
		
	}

	/// <summary>
	/// WaitForSeconds counts scaled time, so the delay depends on Time.timeScale. Single mode
	/// closes all loaded scenes, including the additively loaded VolumeControl, before WorldMap
	/// opens.
	/// </summary>
	IEnumerator LoadWorldMap(){
		yield return new WaitForSeconds(3.0f);
		SceneManager.LoadScene("WorldMap", LoadSceneMode.Single);
	}
}
