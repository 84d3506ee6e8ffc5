/*
 * Holds each chapter's ordered list of actions and drives playback through them. Chapters live in
 * the static chapters list, and currentChapterIndex selects one. ProccessAction advances
 * currentIndex and turns the current action into a navigation event or a MovieConfig for the video
 * player. InterfaceActionNameParser maps an action to a VirtualElement by type and trailing
 * number, which lets the list find and jump to the action that matches an interface element.
 */
using UnityEngine;
using System.Collections.Generic;
using SelbeRio.Data;
using System.IO;
using System;

using SelbeRio.Events;
using SelbeRio.Interface.Events;
using SelbeRio.Interface.CapitolInterface;
using SelbeRio.Interface.Video;
using SelbeRio.Interface.Navigation;
using UnityEngine.SceneManagement;

namespace SelbeRio.Interface.InterfacePlayList{


public class ActionList
{

	public int currentIndex = 0;
	/// <summary>
	/// -1 means no chapter is selected, and currentChapter then returns null.
	/// </summary>
	public static int currentChapterIndex = -1;
	private List<InterfaceAction> actions;

	public static bool trialEnd = false;

	public static List<ActionList> chapters = new List<ActionList>();

	ActionList(List<InterfaceAction> actions)
	{
              this.actions = actions;
	}

	/// <summary>
	/// Returns null for any index outside 0..Count-1, so code that reads CurrentAction through it
	/// needs a chapter selected.
	/// </summary>
	public static ActionList currentChapter
	{
		get
		{
		   if(currentChapterIndex >= 0 && currentChapterIndex<chapters.Count)
		   {
		   	return chapters[currentChapterIndex];
		   }

		   return null;
		}
	}

	/// <summary>
	/// Returns the new chapter's index: the first call yields 0, the third yields 2.
	/// </summary>
	public static int AddCapitol(List<InterfaceAction> chapterActions)
	{
        chapters.Add(new ActionList(chapterActions));

        return chapters.Count - 1;
	}

	/// <summary>
	/// Past the end, the getter clamps to the last action instead of throwing. An empty list still
	/// throws, because index -1 is read.
	/// </summary>
	public InterfaceAction CurrentAction
	{
             get
             {
                 if(currentIndex< actions.Count)
                 {
                      return actions[currentIndex];
                 }else{
                       //Special case in which the action list is completed this should only apply to the last capitol!
                      return actions[actions.Count-1];
                 }
             }
	}

	/// <summary>
	/// With advanceBeforeProccess false, the action at the current index runs without moving on. A
	/// NONE action reached here dispatches nothing and leaves the index on it.
	/// </summary>
	public void ProccessAction(bool advanceBeforeProccess = true)
	{
            Debug.Log("Action list processing called!");

            if(advanceBeforeProccess)
            {
            currentIndex++;
            }

            if(currentIndex<actions.Count)
            {
            	if(CurrentAction.type != ActionType.NONE)
            	{
            	    Proccess(CurrentAction);
            	}
            }else{
                 //Special case in which the action list is completed this should only apply to the last capitol!
                 currentIndex =  actions.Count-1;

                 // Walks back to the last non-NONE action. With 6 actions whose last is NONE, the
                 // index goes from 5 to 4, and then the chapter screen is requested.
                 while(CurrentAction.type == ActionType.NONE)
                 {
                    currentIndex--;
                 }

                NavigationEventParams navParam = new NavigationEventParams(NavigationEventParams.EventType.START,NavigationEventParams.NavigationTargetType.CAPITOL,string.Empty);
                NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(navParam);
            }
	}

	/// <summary>
	/// Moves forward only when another action exists. With 3 actions and index 2, it returns false
	/// and leaves the index unchanged.
	/// </summary>
	public bool NextAction()
	{
		if(currentIndex+1>=actions.Count)
		{
		   return false;
		}

		currentIndex++;
		return true;
	}

        /// <summary>
        /// Any out-of-range index, negative ones included, is caught and returns null.
        /// </summary>
        public InterfaceAction getActionAt(int index)
        {
             try
             {
                 return actions[index];
             }catch
             {
                 return null;
             }
        }

        /// <summary>
        /// Returns the first action whose parsed type and trailing number equal the element's. NONE
        /// and NON_VISUAL actions parse to null and are passed over. No match throws.
        /// </summary>
        public InterfaceAction getActionFromElement(IElement activeELement)
        {
             for(int i=0;i<actions.Count;i++)
             {

                 InterfaceAction action = actions[i];
                 VirtualElement element = (VirtualElement) action.parseName();

                 if(element!=null && element.isSameElementMetadata(activeELement))
                 {
                     return action;
                 }
             }

             throw new System.Exception("Could not find action with same definition as element!");
        }

        /// <summary>
        /// Because getActionFromElement returns an action taken from this list, IndexOf finds its
        /// position.
        /// </summary>
        public void setCurrentActionFromElement(IElement activeELement)
        {
             currentIndex = actions.IndexOf(getActionFromElement(activeELement));
        }



	/// <summary>
	/// PLAYLIST and JUMPER actions become GAME or GAME_DIFICULTY navigation using the action's
	/// target. Every other type sets up a video named target plus .mp4.
	/// </summary>
	void Proccess(InterfaceAction targetAction)
	{
        Debug.Log("Processing:"+targetAction);

		if(targetAction.type == ActionType.PLAYLIST || targetAction.type == ActionType.JUMPER)
		{
            if(targetAction.subType == ActionSubType.GAME_DIFICULTY)
            {
			     NavigationEventParams navParam = new NavigationEventParams(NavigationEventParams.EventType.START,NavigationEventParams.NavigationTargetType.GAME_DIFICULTY,targetAction.target);
			     NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(navParam);
            }else{
			     NavigationEventParams navParam = new NavigationEventParams(NavigationEventParams.EventType.START,NavigationEventParams.NavigationTargetType.GAME,targetAction.target);
			     NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(navParam);
            }

		}else{

            // PART and other movies differ only in the sixth MovieConfig.Create argument.
            if(targetAction.subType == ActionSubType.PART)
            {
			    MovieConfig.Create(targetAction.target+".mp4",string.Empty,string.Empty,true,true,true,false,true);
            }else{
			    MovieConfig.Create(targetAction.target+".mp4",string.Empty,string.Empty,true,true,false,false,true);
            }

            // Outside the two video player scenes, a MOVIE navigation is dispatched. Inside one,
            // the existing FullscreenPlayer gets its GetConfig call instead.
            if(SceneManager.GetActiveScene().name != "VideoPlayer" && SceneManager.GetActiveScene().name != "AndroidVideoPlayer")
            {
			     NavigationEventParams navParam = new NavigationEventParams(NavigationEventParams.EventType.START,NavigationEventParams.NavigationTargetType.MOVIE,string.Empty);
			     NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(navParam);
            }else{
                 UnityEngine.Object.FindObjectOfType<FullscreenPlayer>().GetConfig();
            }
		}
	}

        public void Reset()
        {
            currentIndex = 0;
        }

  }
  
[Serializable]
public class InterfaceAction
{

        public ActionType type;
        public ActionSubType subType;
        public string target;

        /// <summary>
        /// The parser property creates this on first use whenever it is null, for example when the
        /// instance was not built through the constructor.
        /// </summary>
        private IInterfaceActionNameParser _parser;

	public InterfaceAction(ActionType type,string target,ActionSubType subType = ActionSubType.NONE)
	{
		this.type = type;
		this.target = target;
                this.subType = subType;
                _parser = new InterfaceActionNameParser();
	}

        public IInterfaceActionNameParser parser
        {
           get{
                  if(_parser == null)
                  {
                     _parser = new InterfaceActionNameParser();
                  }

                  return _parser;
              }
        }

        public IElement parseName()
        {
             return parser.parse(this);
        }

        public override string ToString()
        {
            return target+" - "+type.ToString()+" - "+subType.ToString();
        }
}

public class InterfaceActionNameParser : IInterfaceActionNameParser
{
    public InterfaceActionNameParser()
    {
    }

    /// <summary>
    /// NONE and NON_VISUAL actions give null. Otherwise the longest numeric suffix of target
    /// becomes the ID, or -1 if there is none.
    /// </summary>
    public IElement parse(InterfaceAction action)
    {
        int id = -1;

        if(action.type == ActionType.NONE || action.subType == ActionSubType.NON_VISUAL)
        {
           return null;
        }

        CapElementType elementType;

        bool validInt = true;

        int suffixLength = 1;

        // Example: target cap1game12 parses "2", then "12", then fails on "e12", so id is 12.
        while(validInt)
        {
            int parsedID;

            validInt = int.TryParse(action.target.Substring(action.target.Length-suffixLength),out parsedID);

            suffixLength++;

            if(validInt == true)
            {
               id = parsedID;
            }
        }

        // Only a MOVIE of subtype PART becomes a LESSON. All other movies and all non-movie
        // actions map to GAME.
        if(action.type == ActionType.MOVIE)
        {
             if(action.subType == ActionSubType.PART)
             {
                 elementType = CapElementType.LESSON;
             }else{
                 elementType = CapElementType.GAME;

             }
        }else{
             elementType = CapElementType.GAME;
        }

        return new VirtualElement(elementType,id);
    }
}

public class VirtualElement : IElement
{
    CapElementType type;

    int ID;

    public VirtualElement(CapElementType type,int ID)
    {
        this.type = type;
        this.ID = ID;
    }

    public CapElementType getElementType()
    {
        return type;
    }

    public int getElementID()
    {
        return ID;
    }

    /// <summary>
    /// Two elements match when both their ID and their element type are equal.
    /// </summary>
    public bool isSameElementMetadata(IElement b)
    {
        return (b.getElementID() == this.ID) && (b.getElementType() == this.type);
    }
}
}
