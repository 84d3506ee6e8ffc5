/*
 * Base for game scenes, generic over the answer type. It tracks questions, first-try correct
 * answers and distinct bad answers per question. die ends the game once by stopping sounds,
 * sending an analytics event and starting the win or lose movie. RegisterQuestion must run before
 * IsUniqueBadAnswer or RegisterAnswer.
 */
using System.Collections.Generic;
using SelbeRio.Interface;
using SelbeRio.Interface.Events;
using SelbeRio.Sound;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

namespace Scripts.InterfaceCaiet3
{
	public class MainGameScript<AnswerType> : MonoBehaviour
	{
		private bool alreadyAnswered = true;

		private int goodAnswerCount;
		private int totalAskedQuestions;
		private List<AnswerType> badAnswers;
		protected bool gameIsDead;
		protected const int WIN = 1, LOSE = 0;

		public virtual void die(int state)
		{
			if (gameIsDead)
			{
				Debug.LogWarning("Cannot call die more than 1 time!!!");
				return;
			}
			gameIsDead = true;
			SelbeRio.Interface.DebugUtils.DebugBuildGameEndState.lastState = state;
			// The scene name "caiet3game12" loses "caiet" to give "3game12", splits on "game" into
			// "3" and "12", and parses 12. A name without "game" makes the [1] index throw.
			int gameIndex = int.Parse(SceneManager.GetActiveScene().name.Replace("caiet", string.Empty).Split(new string[] { "game" }, System.StringSplitOptions.None)[1]);

			SoundManager.getInstance().StopAll();

			Analytics.CustomEvent("gameOver", new Dictionary<string, object>
		    {
				{ "game", SceneManager.GetActiveScene().name},
				{ "state", state}
			});

			int courseIndex = 3;
			
			// With courseIndex 3 and game 12, a win plays c3c3o12g.mp4 and a loss plays
			// c3c3o12b.mp4.
			string movieName ="c3c"+courseIndex+"o"+gameIndex;
			
			if(state==WIN)
			{
				movieName += "g";
			}
			else
			{
				movieName += "b";
			}
			string sourceLocation = SceneManager.GetActiveScene().name;
			MovieConfig.Create(movieName + ".mp4", "Caiet" + BookDataHolder.lastBookIndex, sourceLocation, true, true, false, false, false, MovieConfig.MovieType.NORMAL, false);
			
			
			NavigationEventParams eventParams = new NavigationEventParams(NavigationEventParams.EventType.START, NavigationEventParams.NavigationTargetType.MOVIE, string.Empty);
			NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(eventParams);
			

		}


		public void RegisterQuestion(bool keepBadAnswers = false)
		{
			// Passing true keeps earlier bad answers across questions; otherwise each question
			// starts with an empty list.
			if (!keepBadAnswers || badAnswers == null)
			{
				badAnswers = new List<AnswerType>();
			}
			totalAskedQuestions++;
			alreadyAnswered = false;
		}


		public bool IsUniqueBadAnswer(AnswerType answer)
		{
			if (badAnswers == null)
			{
				Debug.LogError("Must call RegisterQuestion first!");
				return false;
			}
			return !badAnswers.Contains(answer);
		}

		public bool RegisterAnswer(bool good, AnswerType answer)
		{
			if (badAnswers == null)
			{
				Debug.LogError("Must call RegisterQuestion first!");
				return false;
			}

			if (!good)
			{
				if(!badAnswers.Contains(answer))
				{
					badAnswers.Add(answer);
				}
			}

			// Only the first answer per question counts. A wrong try closes the question, so a
			// later right answer only logs a warning and does not add to goodAnswerCount.
			if(!alreadyAnswered)
			{
				if (good)
				{
					goodAnswerCount++;
				}

				alreadyAnswered = true;

				return true;
			}
			else
			{
				Debug.LogWarning("Did not register answer, since one was already registered for this question!");
			}

			return false;
		}

	}
}
