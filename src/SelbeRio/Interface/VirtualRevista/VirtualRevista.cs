using UnityEngine;
using System.Collections;
using DG.Tweening;
using SelbeRio.Events;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

namespace SelbeRio.Interface.VirtualRevista
{
	/// <summary>
	/// Wrapper around all the stuff that a virtual revista consists of.
	/// This is the a main class in this package.
	/// </summary>
	public class VirtualRevista : MonoBehaviour
	{
		[Header("Pages")]
		//---How many pages are LOADED up and down from the current page.
		//---Takes up RAM but smoothens flipping
		public int neighboringPagesToCache = 2; 
		public List<PageDefinition> pages = new List<PageDefinition>();

		//---Games look
		[HeaderAttribute("General items")]
		public GameObject[] pageColliders; //Invisible gameObjects that will toggle to preview mode
		public SpriteRenderer doublePageRenderer; //A SpriteRenderer on a 2x scale that will handle the switching
		public SpriteRenderer previewImage;       //Renderer that handles the preview sprite

		//---Content
		//---Is a playable object that will cover up the whole screen
		public GameObject contentButton; 
		public GameObject content;
		public GameObject contentBack;
		public Button contentCloseButton;
		public Button[] contentButtons;

		//---Basic Navigation
		[Header("Navigation")]
		public InputField pageNumberField;
		public GameObject[] nextBtn;
		public GameObject[] prevBtn;
		//---Chapter Navigation
		public GameObject[] nextChapterBtns;
		public GameObject[] prevChapterBtns;
		public bool canNavigate = true;

		private bool _blockPreview = false;
		private int currentDefinitionIndex = 0;

		//---Preview
		public GameObject previewFrame;

		//---Chapters
		public int[] chapterPageNumbers;

		//---DEMO
		//---The diplayable pages will be filtered by this number
		[Header("DEMO")]
		public int maxPageToDisplayInDemo = -1;

		//---Close up detail
		[Header("Detail View")]
		public GameObject detailViewHolder;
		public SpriteRenderer detailView;
		public GameObject detailViewBackButton;

		[Header("Image Location")]

		public string doubleLocationInResources;
		public string detailLocationInResources;

		//-----
		private int minPageNumber = 0, maxPageNumber;

		/// <summary>
		/// Triggered when the user flips beyomd the last page
		/// </summary>
		public event UnityAction DemoReached;

		/// <summary>
		/// Triggered when currectPageNumber field is changed
		/// The parameter is the index of the definition that is loaded
		/// </summary>
		public event UnityAction<int> PageChanged;

		/// <summary>
		/// The number that is acctualy visible in the right page
		/// </summary>
		public int currentPageNumber
		{
			get
			{
				int cPage = Int32.Parse (pageNumberField.text);
				int cInField = Int32.Parse (pageNumberField.text);
				cPage = cPage % 2 == 0 ? cPage : cPage - 1;
				cPage = cPage < minPageNumber ? minPageNumber : cPage;
				cPage = cPage > maxPageNumber ? maxPageNumber : cPage;

				if (cPage != cInField)
				{
					pageNumberField.text = cPage + "";
				}

				return cPage;
			}
		}

		public bool blockPreview
		{
			get { return _blockPreview; }
			set
			{
				if (value)
				{
					_blockPreview = value;
				}
				else
				{
					StartCoroutine (EnablePreview ());
				}
			}
		}

		//---When is the close up screen enabled
		public event UnityAction<bool> DetailedViewEnabled;

		/// <summary>
		/// Main init
		/// </summary>
		void Start ()
		{
			previewFrame.SetActive (false);

			//---save the minium page number
			minPageNumber = pages[0].pageNumbers[0];

			//---Setup preview
			foreach (var collider in pageColliders)
			{
				GameObjectExtension.GetOrAddComponent<MouseEventSystem> (collider).MouseEvent += VirtualRevista_MouseEvent;
			}

			//---Setup content button
			if (contentButton != null)
			{
				contentButton.AddComponent<MouseEventSystem> ().MouseEvent += OpenContentScreen;
			}

			//---Setup content buttons
			if (contentButtons != null)
			{
				foreach (var cButton in contentButtons)
				{
					cButton.onClick.AddListener (() => { OpenPage (cButton); });
				}
			}

			pageNumberField.onEndEdit.AddListener (inputFieldEndEdit);
			pageNumberField.text = minPageNumber + "";
			MouseEventProccessor.Instance.captureMouseMouveEvents = true;

			//---Open the first page
			LoadPage (pages[0].pageNumbers[0]);

			//---Setup buttons
			for (int i = 0; i < nextBtn.Length; i++)
			{
				if (nextBtn[i].GetComponent<Button>() != null)
				{
					nextBtn[i].GetComponent<Button>().onClick.AddListener (goNext);
					prevBtn[i].GetComponent<Button>().onClick.AddListener (goPrev);
				}
				else
				{
					GameObjectExtension.GetOrAddComponent<MouseEventSystem> (prevBtn[i]).MouseEvent += doPrevClick;
					GameObjectExtension.GetOrAddComponent<MouseEventSystem> (nextBtn[i]).MouseEvent += doNextClick;
				}
			}

			//--- is the game version Demo. If is, then pages after the demoMaxPage are removed
			if (!MainInterface.ownsGame)
			{
				List<PageDefinition> tList = new List<PageDefinition> ();

				foreach (var el in pages)
				{
					if (maxPageToDisplayInDemo < el.pageNumbers[0])
					{
						tList.Add (el);
					}
				}

				foreach (var el in tList)
				{
					pages.Remove (el);
				}
			}

			//-- register close coltent button
			if (contentCloseButton != null)
			{
				contentCloseButton.onClick.AddListener (doContentClose);
			}

			GameObjectExtension.GetOrAddComponent<MouseEventSystem> (detailViewBackButton).MouseEvent += doCloseDetails;

			//--- Setup Chapter movement
			maxPageNumber = pages[pages.Count - 1].pageNumbers[pages[pages.Count - 1].pageNumbers.Length - 1];

			SetupChapterNavigation ();
		}

		private void doContentClose ()
		{
			contentBack.SetActive (false);
			content.SetActive (false);
			if (content.GetComponentInChildren<ScrollRect>() != null)
			{
				content.GetComponentInChildren<ScrollRect>().verticalNormalizedPosition = 1;
			}
			blockPreview = false;
			MouseEventProccessor.Instance.captureEvents = true;
		}

		private void SetupChapterNavigation ()
		{
			bool hasChapters = true;
			//--- check for existance
			if (chapterPageNumbers == null || nextChapterBtns == null || prevChapterBtns == null)
			{
				return;
			}

			//--- If not properly set up, just bail and remove buttons
			if (chapterPageNumbers.Length == 0 || nextChapterBtns.Length == 0 || prevChapterBtns.Length == 0)
			{
				hasChapters = false;
			}

			//--- Setup chapter navigation
			//---Setup buttons
			if (hasChapters)
			{
				for (int i = 0; i < nextChapterBtns.Length; i++)
				{
					if (nextChapterBtns[i].GetComponent<Button>() != null)
					{
						nextChapterBtns[i].GetComponent<Button>().onClick.AddListener (() => { goChapter (1); });
						prevChapterBtns[i].GetComponent<Button>().onClick.AddListener (() => { goChapter (-1); });
					}
					else
					{
						GameObjectExtension.GetOrAddComponent<MouseEventSystem> (nextChapterBtns[i]).MouseEvent += doNextChapterClick;
						GameObjectExtension.GetOrAddComponent<MouseEventSystem> (prevChapterBtns[i]).MouseEvent += doPrevChapterClick;
					}
				}
			}
			else //--- if not let's remove those buttons
			{
				List<GameObject> cbtns = new List<GameObject> ();
				cbtns.AddRange (nextChapterBtns);
				cbtns.AddRange (prevChapterBtns);

				foreach (var el in cbtns)
				{
					el.SetActive (false);
				}
			}
		}

		/// <summary>
		/// Click on a chapter prev btn
		/// </summary>
		/// <param name="target"></param>
		/// <param name="type"></param>
		private void doPrevChapterClick (GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.CLICK && canNavigate)
			{
				goChapter (-1);
			}
		}

		/// <summary>
		/// Click on a chapter next btn
		/// </summary>
		/// <param name="target"></param>
		/// <param name="type"></param>
		private void doNextChapterClick (GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.CLICK && canNavigate)
			{
				goChapter (1);
			}
		}

		/// <summary>
		/// Move to the next or previous chapter
		/// </summary>
		/// <param name="direction">The value is either 1 (next) or -1 (prev)</param>
		private void goChapter (int direction)
		{
			//---Throw an exception if bad argument
			if (direction != -1 && direction != 1) throw new Exception ("Valid values for direction are -1 and 1!");

			//---This will be a temporary page number that is closest of all
			int tempPageNumber = direction == 1 ? int.MaxValue : int.MinValue;
			bool found = false;

			//---Check all the chapters
			for (int i = 0; i < chapterPageNumbers.Length; i++)
			{
				//---If we are going next, just look for the smallest bigger than our current
				if (direction == 1)
				{
					if (chapterPageNumbers[i] > currentPageNumber && chapterPageNumbers[i] < tempPageNumber)
					{
						tempPageNumber = chapterPageNumbers[i];
						found = true;
					}
				}
				else //---If we are going back look for the max page number thats lower than the current
				{
					if (chapterPageNumbers[i] < currentPageNumber && chapterPageNumbers[i] > tempPageNumber)
					{
						tempPageNumber = chapterPageNumbers[i];
						found = true;
					}
				}
			}

			if (found)
				inputFieldEndEdit (tempPageNumber + "");
		}

		/// <summary>
		/// Opens the virtual revista at the clicked content button page
		/// </summary>
		/// <param name="contentButton">The button in the contents</param>
		private void OpenPage (Button contentButton)
		{
			string pageNuber = contentButton.image.sprite.name.Split ('_')[0];
			pageNumberField.text = pageNuber;
			LoadPage (Int32.Parse (pageNuber));
			MouseEventProccessor.Instance.captureEvents = true;
		}

		/// <summary>
		/// Opens up the content screen
		/// </summary>
		/// <param name="target"></param>
		/// <param name="type"></param>
		void OpenContentScreen (GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.CLICK && canNavigate && content != null)
			{
				MouseEventProccessor.Instance.captureEvents = false;
				_blockPreview = true;
				content.SetActive (true);
				contentBack.SetActive (true);
			}
		}

		IEnumerator EnablePreview ()
		{
			yield return new WaitForEndOfFrame ();
			_blockPreview = false;
		}

		#region Navigation
		/// <summary>
		/// Bound to the next button
		/// </summary>
		/// <param name="target"></param>
		/// <param name="type"></param>
		void doNextClick (GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.CLICK)
			{
				goNext ();
			}
		}

		/// <summary>
		/// Bound to the prev button
		/// </summary>
		/// <param name="target"></param>
		/// <param name="type"></param>
		void doPrevClick (GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.CLICK)
			{
				goPrev ();
			}
		}

		void doCloseDetails (GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.CLICK)
			{
				detailViewHolder.SetActive (false);

				if (DetailedViewEnabled != null)
					DetailedViewEnabled (false);

				//---Enable mouse and navigation
				MouseEventProccessor.Instance.captureMouseMouveEvents = true;
				canNavigate = true;
			}
		}

		void goPrev ()
		{
			if (!canNavigate)
				return;

			try
			{
				//---flip 2 pages back
				int page = Int32.Parse (pageNumberField.text);
				page -= 2;

				pageNumberField.text = page + "";
				inputFieldEndEdit (pageNumberField.text);
			}
			catch (Exception ex)
			{
				var a = ex.GetType ();
			}
		}

		void goNext ()
		{
			if (!canNavigate)
				return;

			try
			{
				//---flip 2 pages ahead
				int page = Int32.Parse (pageNumberField.text);
				page += 2;

				if (page > maxPageNumber && DemoReached != null && !MainInterface.ownsGame)
				{
					DemoReached ();
				}

				pageNumberField.text = page + "";
				inputFieldEndEdit (pageNumberField.text);

			}
			catch (Exception ex)
			{
				var a = ex.GetType ();
			}
		}

		#endregion

		/// <summary>
		/// This handles adding zeroes and exception checking
		/// Triggered when the user does a manual input and changes the page
		/// </summary>
		/// <param name="value"></param>
		void inputFieldEndEdit (string value)
		{
			if (String.IsNullOrEmpty (value) || Int32.Parse (value) < 0)
			{
				value = "0";
			}

			int page = Int32.Parse (value);
			page = page < minPageNumber ? minPageNumber : page;
			page = page > maxPageNumber ? maxPageNumber : page;
			page = page % 2 == 0 ? page : page - 1;

			pageNumberField.text = page + "";
			LoadPage (page);
		}

		/// <summary>
		/// This is the method that will be settings sprites and managing them
		/// </summary>
		void ShowCurrentDef ()
		{
			doublePageRenderer.sprite = pages[currentDefinitionIndex].page;
		}

		/// <summary>
		/// Will cache things as needed and also free up heal memory as needed.
		/// </summary>
		private void DoCache ()
		{
			//---Collect cache indexes
			List<int> pagesToCache = new List<int> ();

			//---Always cache current page
			pagesToCache.Add (currentDefinitionIndex);
			for (int i = 1; i <= neighboringPagesToCache; i++)
			{
				if (currentDefinitionIndex - i >= 0)
				{
					pagesToCache.Add (currentDefinitionIndex - i);
				}

				if (currentDefinitionIndex + i < pages.Count)
				{
					pagesToCache.Add (currentDefinitionIndex + i);
				}
			}

			//---Start caching, then unload whatever isn't needed
			foreach (var el in pages)
			{
				el.isActiveInCache = false;
			}

			foreach (int i in pagesToCache)
			{
				pages[i].isActiveInCache = true;

				//---load page if not already loaded
				if (pages[i].page == null)
				{
					pages[i].page = Resources.Load<Sprite> (doubleLocationInResources + pages[i]);
				}
			}

			//---Load zoomed images
			LoadDetais (pages[currentDefinitionIndex]);

			//---Unload if needed
			foreach (var definition in pages)
			{
				if (!definition.isActiveInCache)
				{
					Sprite s = definition.page;
					definition.page = null;
					Resources.UnloadAsset (s);
				}

				if (definition != pages[currentDefinitionIndex])
				{
					Sprite[] sprites = definition.detailSprites;
					definition.detailSprites = null;

					if (sprites != null)
						foreach (var el in sprites)
							if (el != null)
								Resources.UnloadAsset (el);
				}
			}
		}

		private void LoadDetais (PageDefinition pageDefinition)
		{
			List<Sprite> sprites = new List<Sprite> ();

			//---Loads 2 sprites for each page number
			for (int i = 0; i < pageDefinition.pageNumbers.Length; i++)
			{
				for (int detailNumber = 1; detailNumber <= 2; detailNumber++)
				{
					sprites.Add (Resources.Load<Sprite> (detailLocationInResources +
							pageDefinition.pageNumbers[i] + "_" + (detailNumber)));
				}
			}

			pageDefinition.detailSprites = sprites.ToArray ();
		}

		/// <summary>
		/// Trun to a page in content
		/// </summary>
		/// <param name="pageNr"></param>
		public void LoadContentPage (int pageNr)
		{
			pageNumberField.text = pageNr + "";
			inputFieldEndEdit (pageNumberField.text);
			LoadPage (pageNr);
		}

		/// <summary>
		/// Loads the page at a certain number
		/// </summary>
		/// <param name="pageNr"></param>
		/// <returns></returns>
		public bool LoadPage (int pageNr)
		{
			Debug.Log ("Loading:" + pageNr);
			int defFoundIndex = -1;

			//---Check for the definition that we need
			for (int i = 0; i < pages.Count; i++)
				if (Array.IndexOf (pages[i].pageNumbers, pageNr) != -1)
				{
					defFoundIndex = i;
					break;
				}

			//--- We have found the page, let's handle cache and sprite show
			if (defFoundIndex != -1)
			{
				currentDefinitionIndex = defFoundIndex;
				DoCache ();
				ShowCurrentDef ();

				if (PageChanged == null)
					return true;

				PageChanged (defFoundIndex);

				return true;
			}

			return false;
		}

		#region Prview
		bool[] isOver = new bool[4];

		void updatePreview ()
		{
			previewFrame.SetActive (false);

			for (int i = 0; i < isOver.Length; i++)
			{
				if (pages[currentDefinitionIndex].detailSprites != null && isOver[i] && pages[currentDefinitionIndex].detailSprites[i] != null)
				{
					previewFrame.SetActive (true);
					previewImage.sprite = pages[currentDefinitionIndex].detailSprites[i];
				}
			}
		}

		/// <summary>
		/// Handler for a preview event
		/// </summary>
		/// <param name="target"></param>
		/// <param name="type"></param>
		void VirtualRevista_MouseEvent (GameObject target, MouseEventType type)
		{
			if (blockPreview) return;

			if (type == MouseEventType.ENTER)
			{
				int index = Array.IndexOf (pageColliders, target);
				isOver[index] = true;
				updatePreview ();
			}

			if (type == MouseEventType.EXIT)
			{
				int index = Array.IndexOf (pageColliders, target);
				isOver[index] = false;
				updatePreview ();
			}

			#region Show closeup
			if (type == MouseEventType.CLICK && !detailViewHolder.activeSelf)
			{
				int index = Array.IndexOf (pageColliders, target);

				//---This happents when an spot has no other details, like an image hole
				if (pages[currentDefinitionIndex].detailSprites[index] == null)
					return;

				detailView.sprite = pages[currentDefinitionIndex].detailSprites[index];
				detailViewHolder.SetActive (true);

				//---Invoke event
				if (DetailedViewEnabled != null)
					DetailedViewEnabled (true);

				//---Disable mouse and navigation
				MouseEventProccessor.Instance.captureMouseMouveEvents = false;
				canNavigate = false;
			}
			#endregion
		}
		#endregion
	}
}
