/*
 * Guides a character across a grid level by asking, through an arrow picture and a voice clip, for
 * the direction of each next path cell. ShowLevel activates one GridWay, resets its cells, marks
 * the start cell and places the character and season pictures; GetCell then asks for the following
 * cell. Correct clicks advance along wayCells until an exit cell is reached, when the character
 * walks the path and stars play. When the stars end, the level is counted and a fade starts: its
 * VISIBLE event calls ShowLevel, and its INVISIBLE event re-enables clicks and asks again.
 */
using UnityEngine;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using DG.Tweening;
using SelbeRio.Events;
using System.Collections.Generic;
using SelbeRio.Sound;
using SelbeRio.Common;
using SelbeRio.Visual.FadeScreen;

namespace Games.Game18
{
	public class SeasonsGame : Scripts.InterfaceCaiet4.MainGameScript<WayCell>
	{
		public ObjectSequence character;
		public ObjectSequence seasonSequence;
		public AudioClip[] Clips;
		public AudioClip goodFXClip, badFXClip;
		public ParticleSystemCleaner starsFX;
		public ObjectSequence arrowPrefab;
		public ObjectSequence arrow;

		public GameObject relistenButton;

		public GridWay[] gridWayLevels;

		public int toAsk;

		[ReadOnly]
		public int asked;

		public bool mixLevels;
		public bool randomLevels;

		[ReadOnly]
		public int currentLevelIndex;

		private GridWay _grid;

		private Randomizer levelRandom;

		private bool levelsMixed;

		private int currentCellIndex;


		public ArrowType currentAskedArrowType;

		public LifeHUD lifeHUD;

		private FadeScreen FSCreen;


		private SoundManager sManager;
		private List<SoundClip> SoundClips;
		private SoundClip GoodFXSoundClip, BadFXSoundClip;

		private WayCell nextCell;

		private List<ObjectSequence> SpawnedArrows;

		/// <summary>
		/// Ordered path of the current level; index 0 is the start cell, and currentCellIndex is
		/// the last cell reached.
		/// </summary>
		private List<WayCell> currentLevelWay = new List<WayCell>();

		private Randomizer seasonRandom;
		private bool canClick = true;

		public void Start()
		{
			SoundManager.reset();
			sManager = SoundManager.getInstance();
			SoundClips = sManager.addSounds(Clips, "VOICE");
			GoodFXSoundClip = sManager.addSound(goodFXClip, "SFX");
			BadFXSoundClip = sManager.addSound(badFXClip, "SFX");

			FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
			FSCreen.FadeEvent += FSCreen_FadeEvent;

			levelRandom = new Randomizer (gridWayLevels);

			seasonRandom = new Randomizer (seasonSequence.children, true);

			relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

			ShowLevel ();

			GetCell ();
		}

		private void DoRelisten (GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.MOUSE_PRESS && canClick) 
			{
				// SoundClips is indexed by the integer value of ArrowType, so Clips must follow
				// the enum's order.
				if(sManager.IsPlaying(SoundClips[(int)currentAskedArrowType]) == false)
					SoundClips[(int)currentAskedArrowType].Play();
			}

		}

		private void FSCreen_FadeEvent (FadeScreen target, FadeState state)
		{
			if (state == FadeState.INVISIBLE) 
			{
				canClick = true;
				GetCell();
			} else if (state == FadeState.VISIBLE)
			{
				ShowLevel ();
			}
		}

		public void ShowLevel()
		{

			// The level array is shuffled at most once per game.
			if (mixLevels && !levelsMixed) 
			{
				levelsMixed = true;
				ArrayUtils.randomize(ref gridWayLevels);
			}


			// With randomLevels, currentLevelIndex is drawn here, which overrides the step made in
			// SeasonsGame_ParticleSystemDone; the pool is reset once no levels are left.
			if (randomLevels) 
			{
				if(levelRandom.randomRule.hasNumbersLeft() == false)
				{
					levelRandom.randomRule.Reset();
				}
				currentLevelIndex = levelRandom.getRandom ();
			}

			if (_grid)
				_grid.gameObject.SetActive (false);

			SpawnedArrows = new List<ObjectSequence>();
			currentCellIndex = 0;
			_grid = gridWayLevels[currentLevelIndex];
			_grid.gameObject.SetActive(true);
			currentLevelWay = _grid.wayCells;
			for(int i = 0; i < _grid.Length; i ++)
			{
				for(int j = 0 ; j < _grid[i].elements.Length; j ++)
				{
					_grid[i][j].setCurrentChildIndex(0);
					// The GetComponent check stops a grid shown again in a later round from
					// getting a second click handler.
					if (_grid[i][j].GetComponent<WayCellMouseEventSystem>() == null)
						_grid[i][j].gameObject.AddComponent<WayCellMouseEventSystem>().MouseEvent += OnWayCellClick;
				}
			}
			foreach(WayCell cell in currentLevelWay)
			{
				cell.setCurrentChildIndex(0);
				cell.used = false;
			}


			// The start cell is pre-marked as used and gets its arrow, so the first question is
			// about the cell after it.
			currentLevelWay[currentCellIndex].setCurrentChildIndex(1);
			currentLevelWay[currentCellIndex].used = true;

			ObjectSequence spawnedArrow = Instantiate(arrowPrefab, currentLevelWay[currentCellIndex].transform.position, transform.rotation);
			spawnedArrow.setCurrentChildIndex((int)currentLevelWay[currentCellIndex].cellArrowType); 
			SpawnedArrows.Add(spawnedArrow);
			spawnedArrow.transform.SetParent(currentLevelWay[currentCellIndex].transform);


			// The character shows the same child index as the season drawn just before.
			seasonSequence.setCurrentChildIndex (seasonRandom.getRandom ());
			character.setCurrentChildIndex (seasonRandom.randomRule.getLastBlock ());

			// The character stands 2.25 units left of the start cell, and the season picture 2.25
			// units right of the last way cell.
			Vector3 characterPos = new Vector3 (currentLevelWay [currentCellIndex].transform.position.x - 2.25f, 
			                                   currentLevelWay [currentCellIndex].transform.position.y);
			character.transform.position = characterPos;

			Vector3 seasonPos = new Vector3 (currentLevelWay [currentLevelWay.Count - 1].transform.position.x + 2.25f,
			                                 currentLevelWay [currentLevelWay.Count - 1].transform.position.y);

			seasonSequence.transform.position = seasonPos;

			GetExit ();
		}


		private void OnWayCellClick(WayCell target, MouseEventType type)
		{
			if (type == MouseEventType.MOUSE_PRESS && canClick) 
			{
				if(target.used)
				{
					return;
				}

				// Right only when the clicked cell is nextCell, lies on the way and has the asked
				// arrow type; any other unused cell costs a life through TakeLife.
				if (target == nextCell) {
					if (target.isWayCell) 
					{
						if (currentAskedArrowType == target.cellArrowType) 
						{
							target.setCurrentChildIndex (1);
							ObjectSequence spawnedArrow = Instantiate(arrowPrefab, target.transform.position, transform.rotation);
							spawnedArrow.setCurrentChildIndex((int)target.cellArrowType); 
							spawnedArrow.transform.SetParent(target.transform);
							SpawnedArrows.Add(spawnedArrow);
							Debug.Log ("GOOD!");
							RegisterAnswer (true, target);
							target.used = true;
							currentCellIndex++;
							if(target.isExitCell)
							{
								canClick = false;
								Debug.Log("MATCH DONE!");

								foreach(ObjectSequence placedArrow in SpawnedArrows)
								{
									Destroy(placedArrow.gameObject);
								}



								// Reaching an exit cell walks the character along every cell of
								// wayCells in order.
								Vector3[] path = new Vector3[currentLevelWay.Count];
								for(int i = 0 ; i < currentLevelWay.Count ; i ++)
								{
									path[i] = currentLevelWay[i].transform.position;
								}

								float seqDur = 0.5f;

								float dur = 0;
								// Ends with dur = (path.Length - 1) * 0.5, so a six-cell path
								// takes 2.5 seconds.
								for(int i = 0; i < path.Length; i ++)
								{
									dur = i * seqDur;
								}

								Debug.Log(dur);

								character.transform.DOPath(path, dur, PathType.Linear, PathMode.Full3D, 10).OnComplete(delegate {

									GoodFXSoundClip.Play();
									ParticleSystemCleaner particle = Instantiate(starsFX, Vector3.zero, transform.rotation);
									// The level is counted only when these stars finish.
									particle.ParticleSystemDone += SeasonsGame_ParticleSystemDone;
								});
							}
							else
							{
								GetCell();
							}

						}
						else
						{
							TakeLife(target);
						}
					}
					else
					{
						TakeLife(target);
					}
				} else 
				{
					TakeLife(target);
				}
			}
		}

		private void TakeLife(WayCell target)
		{
			if(IsUniqueBadAnswer(target))
			{
				if(lifeHUD.decreaseLifes() > 0)
				{
					RegisterAnswer(false, target);
					Debug.Log("BAD");
					BadFXSoundClip.Play();
				}else
				{
					canClick = false;
					die(0);
				}
			}
		}

		private void SeasonsGame_ParticleSystemDone (ParticleSystemEvent target)
		{
			asked++;
			if (asked >= toAsk) 
			{
				die(1);
				Debug.Log ("END GAME!");
			} else 
			{
				// The sequential step wraps to 0 after the last level, and the level is shown on
				// the fade's VISIBLE event.
				currentLevelIndex = (currentLevelIndex + 1) % gridWayLevels.Length;
				FSCreen.FadeInOut(0.7f, 0.5f);
			}
		}



		public void GetCell()
		{
			RegisterQuestion (false);
			// Reads the cell after the current one; the last wayCells entry needs to be an exit
			// cell, or a correct click on it sends GetCell past the end of the list.
			nextCell = currentLevelWay [currentCellIndex + 1];

			currentAskedArrowType = nextCell.cellArrowType;
			int arrowIndex = (int)nextCell.cellArrowType;
			arrow.setCurrentChildIndex (arrowIndex); 
			SoundClips [arrowIndex].Play ();
		}

		public void GetExit()
		{
			for(int i = 0; i < _grid.Length; i ++)
			{
				// j starts at the last element, so only the last cell of each row is flagged as an
				// exit.
				for(int j = _grid[i].elements.Length - 1 ; j < _grid[i].elements.Length; j ++)
				{
					_grid[i][j].isExitCell = true;
				}
			}
		}




	}
}
