/*
 * Drives a book page view. On Start it reads chapter definitions from a JSON asset, attaches
 * mouse-up handlers to the game, worksheet and documentary buttons, and subscribes to the
 * revista's PageChanged event. Each page change selects the definition whose pageIndex matches the
 * revista's page number field and shows only the buttons that definition fills; in the demo it
 * also opens the buy box past the page limit. Before leaving for the VideoPlayer scene, the
 * handlers store the book index, page and game in BookDataHolder, and loadLastViewedPage reopens
 * that page when the scene starts again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Book;
using SelbeRio.Interface;
using SelbeRio.Interface.Navigation;
using SelbeRio.Interface.Video;
using SelbeRio.Events;
using System.Diagnostics;
using SelbeRio.Interface.VirtualRevista;
using UnityEngine.SceneManagement;
using System.IO;

public class BookManager : MonoBehaviour {
	[Header("Book Settings")]
	public TextAsset chapterJson;
	[ReadOnly] public Assets.Scripts.Book.ChapterDefinition currentChapterDefinition;
	public Assets.Scripts.Book.ChapterDefinition[] chapterDefinitions;
	public SelbeRio.Interface.UI.BuyBox buyBox;
	[Header("Book references")]
	public VirtualRevista revista;
	public GameObject documentaryButton;
	public GameObject[] gameButtons;
	public GameObject[] workSheetsButtons;
	public GameObject[] specialCaseDocumentaryButtons;
	[Header("Settings")]
	public float contentInitY;
	public int bookIndex = 1;
	
	private void Start(){
		FullscreenPlayer.isDebug = false;
		//parse Chapter Definitions
		JsonHelper jsonHelper = JsonUtility.FromJson<JsonHelper>(chapterJson.text);
		// Replaces whatever array was assigned in the Inspector with the parsed one.
		chapterDefinitions = jsonHelper.chapterDefinitions;

		//attach mouse events to the game buttons
		foreach(GameObject gb in gameButtons) {
			// MouseEventSystem reports every mouse event along with its type, and each handler
			// acts only on MOUSE_UP.
			gb.GetOrAddComponent<MouseEventSystem>().MouseEvent += openGame;
		}

		//attach mouse events to the worksheet buttons
		foreach(GameObject gb in workSheetsButtons) {
			gb.GetOrAddComponent<MouseEventSystem>().MouseEvent += OpenWorkSheets;
		}

		//attach mouse events to the documentary/specialCaseDocumentary button/s
		foreach(GameObject gb in specialCaseDocumentaryButtons) {
			gb.GetOrAddComponent<MouseEventSystem>().MouseEvent += openDocumentary;
		}
		if(documentaryButton != null)
			documentaryButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += openDocumentary;
		
		revista.PageChanged += pageChanged;

		//load the current chapter definition
		currentChapterDefinition = getCurrentChapterDefinition();

		//restore revista state after returning from a movie
		StartCoroutine(loadLastViewedPage());
	}

	private void openDocumentary(GameObject target, SelbeRio.Events.MouseEventType type){
		if(type == SelbeRio.Events.MouseEventType.MOUSE_UP){
			// Ignored while Navigator is already loading a level, so repeated clicks start only
			// one transition.
			if(!Navigator.getInstance().isLoading){
				BookDataHolder.lastBookIndex = bookIndex;
				// Saving the book index and page lets loadLastViewedPage reopen this page when the
				// video returns here.
				BookDataHolder.lastSavedPage = currentChapterDefinition.pageIndex;
				
				string docName = currentChapterDefinition.documentaryName;
				
				MovieConfig.Create(docName + ".mp4",SceneManager.GetActiveScene().name,SceneManager.GetActiveScene().name,false,true,true,false,false,MovieConfig.MovieType.NORMAL,false);
				
				Navigator.getInstance().LoadLevel("VideoPlayer");
			}
		}
	}

	private void pageChanged(int definitionNumber){
		if(!SelbeRio.Interface.MainInterface.ownsGame){
			// Demo check, run only when ownsGame is false. With maxPageToDisplayInDemo 5, a field
			// reading 4 gives 4+1 >= 5, so the preview is blocked and the buy box opens on its
			// question panel; a field reading 3 hides the box again. int.Parse throws if the field
			// is not an integer.
			if(int.Parse(revista.pageNumberField.text)+1 >= revista.maxPageToDisplayInDemo){
				revista.blockPreview = true;
				buyBox.gameObject.SetActive(true);
				buyBox.codePanel.SetActive(false);
				buyBox.questionPanel.SetActive(true);
			}else{
				buyBox.gameObject.SetActive(false);
				revista.blockPreview = false;
			}
		}
		
		currentChapterDefinition = getCurrentChapterDefinition();
		
		//put visual feedback where games can be found 
		for (int i = 0; i < gameButtons.Length; i++) {
			// Button i shows only when games[i] is non-empty, so games and workSheets need at
			// least as many entries as there are buttons.
			gameButtons[i].SetActive(!string.IsNullOrEmpty(currentChapterDefinition.games[i]));
		}
		
		for (int i = 0; i < workSheetsButtons.Length; i++) {
			workSheetsButtons[i].SetActive(!string.IsNullOrEmpty(currentChapterDefinition.workSheets[i]));
		}
		
		//activate / deactivate the documentary button if the page has a documentary
		documentaryButton.SetActive(currentChapterDefinition.hasDocumentary);
	}

	IEnumerator loadLastViewedPage(){
		yield return new WaitForEndOfFrame();
		// WaitForEndOfFrame resumes after every Start of the first frame has run. The field is
		// written before LoadPage because getCurrentChapterDefinition reads the page from this
		// text; on a first visit lastSavedPage is 0.
		revista.pageNumberField.text = BookDataHolder.lastSavedPage.ToString();
		revista.LoadPage(BookDataHolder.lastSavedPage);
	}
	
	private void OpenWorkSheets(GameObject target, SelbeRio.Events.MouseEventType type){
		if(type == SelbeRio.Events.MouseEventType.MOUSE_UP){
			//get filename and open it 
			if(Navigator.getInstance().isLoading){
				return;
			}
			
			// The clicked button's position in workSheetsButtons selects the file name from the
			// current definition.
			int buttonNumber = System.Array.IndexOf(workSheetsButtons,target);
			// Builds a backslash path to a Fise folder in the parent of the data folder and passes
			// it to explorer.exe to open; for example, a.pdf ends in \Fise\a.pdf.
			string pdfPath = Path.GetFullPath(Application.dataPath+"/..") + "\\Fise\\"+ currentChapterDefinition.workSheets[buttonNumber];
			UnityEngine.Debug.Log(pdfPath);
			Process.Start ("explorer.exe", pdfPath);
		}
	}
	
	private void openGame(GameObject target, SelbeRio.Events.MouseEventType type){
		if(type == SelbeRio.Events.MouseEventType.MOUSE_UP){
			if(Navigator.getInstance().isLoading){
				return;
			}
			// Refreshed so the saved page and game name match the page shown at the moment of the
			// click.
			currentChapterDefinition = getCurrentChapterDefinition(); 
			//set data in holder
			SaveBookData(target);

			// Example: gameName cap3caiet1game2 splits on game into cap3caiet1 and 2. Removing cap
			// and caiet leaves 31, so with bookIndex 1 the video is c1c31i2.mp4, the next scene
			// argument is c1cap3caiet1game2 and the last is Caiet1. A name without game makes
			// index [1] throw.
			string chapterAndCaietNumbers = BookDataHolder.gameName.Split(new string[]{"game"},System.StringSplitOptions.None)[0];
			chapterAndCaietNumbers = chapterAndCaietNumbers.Replace("cap",string.Empty);
			chapterAndCaietNumbers = chapterAndCaietNumbers.Replace("caiet",string.Empty);
			string gameNumber = BookDataHolder.gameName.Split(new string[]{"game"},System.StringSplitOptions.None)[1];

			MovieConfig.Create("c"+bookIndex+"c"+chapterAndCaietNumbers+"i"+gameNumber+".mp4","c"+ bookIndex + BookDataHolder.gameName,"Caiet" + bookIndex,true,true,false,false,false, MovieConfig.MovieType.NORMAL,false);
			Navigator.getInstance().LoadLevel("VideoPlayer");
		}
	}
	
	private void SaveBookData(GameObject target){
		//get game number by determining buttonindex of the current game button 
		int buttonNumber = System.Array.IndexOf(gameButtons,target);
		
		//save the coordinates of the page so we can reload it when we return here;
		BookDataHolder.lastBookIndex = bookIndex;
		BookDataHolder.lastSavedPage = currentChapterDefinition.pageIndex;
		//the game name associated with the corresponding inputbutton
		
		BookDataHolder.gameName = currentChapterDefinition.games[buttonNumber];
		BookDataHolder.lastSceneName = SceneManager.GetActiveScene().name;
	}

	/// <summary>
	/// Linear search by exact pageIndex. A page with no definition falls back to the first entry,
	/// so chapterDefinitions needs at least one element.
	/// </summary>
	private ChapterDefinition getCurrentChapterDefinition(){
		for(int i=0;i< chapterDefinitions.Length;i++){
			if(chapterDefinitions[i].pageIndex == int.Parse(revista.pageNumberField.text)){
				return chapterDefinitions[i];
			}
		}

		//if no exact match is found return the first one
		return chapterDefinitions[0];
	}

	#region JSON Helpers
	/// <summary>
	/// JsonUtility cannot parse a top-level array, so the definitions are read through a wrapper
	/// object with a chapterDefinitions field.
	/// </summary>
	[System.Serializable]
	class JsonHelper {
		public ChapterDefinition[] chapterDefinitions;
	}
	#endregion
}
