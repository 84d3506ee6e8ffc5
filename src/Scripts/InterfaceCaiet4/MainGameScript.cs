using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

using UnityEngine.SceneManagement;
using SelbeRio.Interface;
using SelbeRio.Interface.Events;
using SelbeRio.Sound;

namespace Scripts.InterfaceCaiet4
{
	//generic type may be used to track each type of question asked
	public class MainGameScript<AnswerType>:MonoBehaviour
	{
		int goodAnswerCount=0;
		int totalAskedQuestions=0;
		List<AnswerType> badAnswers = null;
		private bool alreadyAnswered=true;
		protected bool gameIsDead = false;



		//this function ends the game and plays the outcome movie (the state is also sent to analytics)
		public virtual void die (int state)
		{
			if(gameIsDead)
			{
				Debug.LogWarning("Cannot call die more than 1 time!!!");
				return;
			}
			gameIsDead=true;
			SelbeRio.Interface.DebugUtils.DebugBuildGameEndState.lastState = state;
			int gameIndex=Int32.Parse(SceneManager.GetActiveScene().name.Replace("caiet", string.Empty).Split(new string [] { "game" }, StringSplitOptions.None)[1]);

			SoundManager.getInstance ().StopAll();
			Analytics.CustomEvent("gameOver", new Dictionary<string, object>
				{
					{ "game", SceneManager.GetActiveScene().name },
					{ "state", state}
				});
			int bookIndex=4;
			string game = "c4c" + bookIndex + "o" + gameIndex;
			if(state==1)
			{
				game+="g";//game won
			}
			else
			{
				game+="b";//game lost
			}
			string target = SceneManager.GetActiveScene().name;//swich to current game scene
			MovieConfig.Create(game + ".mp4", "Caiet" + BookDataHolder.lastBookIndex, target, true, true, false, false, false,MovieConfig.MovieType.NORMAL, false);
			NavigationEventParams NavEvent = new NavigationEventParams(NavigationEventParams.EventType.START, NavigationEventParams.NavigationTargetType.MOVIE, string.Empty);
			NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(NavEvent);
		}


		/// <summary>
		/// Registers keeping track of the question about to be asked.
		/// </summary>
		/// <param name="keepBadAnswers">If set to <c>true</c> keep bad answer options to question from last time.</param>
		public void RegisterQuestion(bool keepBadAnswers=false)
		{
			if (!keepBadAnswers || badAnswers == null) 
			{
				badAnswers = new List<AnswerType> ();
			}
			totalAskedQuestions++;
			alreadyAnswered = false;
		}

		/// <summary>
		/// Determines whether answer is unique bad answer of current question (no need to check for good answer as goodness is only determined by gameplay).
		/// </summary>
		/// <returns><c>true</c> if is unique bad answer the specified answer; otherwise, <c>false</c>.</returns>
		/// <param name="answer">Answer.</param>
		public bool IsUniqueBadAnswer(AnswerType answer)
		{
			if (badAnswers == null) {
				Debug.LogError ("Must call RegisterQuestion first!");
				return false;
			}
				return !badAnswers.Contains (answer);
		}


		/// <summary>
		/// Registers the answer.
		/// </summary>
		/// <returns><c>true</c>, if answer was registered, <c>false</c> otherwise.</returns>
		/// <param name="good">If set to <c>true</c> the answer is a good one, otherwise the answer is a bad one.</param>
		/// <param name="answer">Answer.</param>
		public bool RegisterAnswer(bool good, AnswerType answer)
		{
			if (badAnswers == null) {
				Debug.LogError ("Must call RegisterQuestion first!");
				return false;
			}
			if (!good && !badAnswers.Contains (answer)) {
				badAnswers.Add (answer);
			}
			if (!alreadyAnswered) {
				if (good)
					goodAnswerCount++;
				alreadyAnswered = true;
				return true;
			}
			Debug.LogWarning("Did not register answer, since one was already registered for this question!");
			return false;
		}


		
	}
}
