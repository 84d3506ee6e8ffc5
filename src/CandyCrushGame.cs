/*
 * Runs the match-three board. Each frame, and whenever a cell finishes a move tween, updateGrid
 * drops ready candies one cell into empty cells below and spawns candies above empty cells of row
 * 0. It then explodes groups of three or more linked same-type candies whose cells are all ready,
 * and checks that some swap could still make a match. Clicks select a candy and swap it with a
 * neighbour only if the swap forms a match. With no move left, the game raises NoMoreMoves once
 * and may reshuffle, pausing updates until that ends.
 */
using DG.Tweening;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class CandyCrushGame : MonoBehaviour
{
	/// <summary>
	/// Returns the adjacent cell in one direction; callers treat null as no neighbour.
	/// </summary>
	private delegate CandyCrushCell CheckDirection(GridPoint position);

	public event UnityAction NoMoreMoves;

	public delegate void MatchDoneDelegate(int type, int count, CandyCrushElement element);
	public event MatchDoneDelegate MatchDone;
	public bool gameEnabled = true;
	public AudioClip ExplosionFX;
	public AudioClip clickFX;
	public CandyCrushGrid grid;
	public ICandyGenerator candyGenerator;

	private CandyCrushConfig config;
	private Vector3 cellSize;
	private CandyCrushCell selectedCell;
	/// <summary>
	/// Built in Start. Every match search reads it, so getLinked and hasMatchOnBoard must not run
	/// before it is filled.
	/// </summary>
	private CheckDirection[] allCheckers;
	private CheckDirection[][] groupedChekcers;
	/// <summary>
	/// True while Remix runs; updateGrid does nothing meanwhile.
	/// </summary>
	private bool isMixing = false;
	/// <summary>
	/// Keeps NoMoreMoves from being raised again on every frame until a valid move has been seen.
	/// </summary>
	private bool noMovesRaised = false;
	private SoundManager sManager;
	private SoundClip ExplosionFXClip;
	private SoundClip clickFXClip;
	
	// Use this for initialization
	void Start()
	{
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		ExplosionFXClip = sManager.addSound(ExplosionFX, "SFX");
		clickFXClip = sManager.addSound(clickFX, "SFX");
		config = CandyCrushConfig.getInstance();
		// Size of the first cell's collider, used to place newly spawned candies one cell height
		// above row 0.
		cellSize = grid[0][0].GetComponent<Collider2D>().bounds.size;
		allCheckers = new CheckDirection[]{
			new CheckDirection(grid.getAbove),
			new CheckDirection(grid.getBelow),
			new CheckDirection(grid.getToLeft),
			new CheckDirection(grid.getToRight)
		};
		// When initial matches are not allowed, the whole board is refilled until hasMatchOnBoard
		// finds no line of three. Unanimated adds make every cell ready for that check.
		if (config.startFilled)
		{
			bool goodBoard = false;
			while (!goodBoard)
			{
				foreach (CandyCrushCell cell in grid)
				{
					CandyCrushElement candy = Instantiate(candyGenerator.getElement());
					cell.AddCandy(candy, false);
				}
				if (config.canHaveIntialMatches)
				{
					goodBoard = true;
				}
				else
				{
					goodBoard = !hasMatchOnBoard();
					if (!goodBoard)
					{
						foreach (CandyCrushCell cell in grid)
						{
							DestroyImmediate(cell.currentCandy.gameObject);
						}
					}
				}
			}
		}
		else
		{
			fillFirstRow();
		}
		// Subscribed only after the initial fill; unanimated adds never raise AnimationDone
		// anyway.
		foreach (CandyCrushCell cell in grid)
		{
			cell.AnimationDone += CellAnimDone;
			cell.gameObject.AddComponent<CandyCrushMouseEvent>().MouseEvent += doCellClick;
		}
	}

	private void doCellClick(CandyCrushCell target, MouseEventType type)
	{
		// Ignores clicks on a cell whose candy is still moving or exploding, and all clicks while
		// the game is disabled.
		if (type == MouseEventType.MOUSE_DOWN && target.isReady && gameEnabled)
		{
			if(!sManager.IsPlaying(clickFXClip))
			{
				clickFXClip.Play();
			}
			if (target.HasCandy && target.currentCandy.movable)
			{
				if (selectedCell == null)
				{
					target.currentCandy.Select();
					selectedCell = target;
					return;
				}
				else
				{
					if (selectedCell == target)
					{
						selectedCell.currentCandy.UnSelect();
						selectedCell = null;
						return;
					}
					// Example: candy A is selected and B is clicked next to it. wouldBeMatch first
					// asks whether A's type at B's spot forms a line while ignoring A's old cell,
					// then asks the reverse. The swap goes ahead if either holds.
					if (Array.IndexOf(grid.getNeighbors(selectedCell.position, false), target.position) != -1)
					{
						if (!wouldBeMatch(target.position, selectedCell.currentCandy.type, selectedCell.position) &&
							!wouldBeMatch(selectedCell.position, target.currentCandy.type, target.position))
						{
                            Debug.Log("Wouldnt be a match!");
							selectedCell.currentCandy.UnSelect();
							selectedCell = null;
							return;
						}
						CandyCrushElement element1 = selectedCell.currentCandy;
						CandyCrushElement element2 = target.currentCandy;
						// Both candies are detached first, then each is re-added to the other cell
						// with animation. The cells' AnimationDone then drives updateGrid to
						// explode the new match.
						selectedCell.RemoveCandy();
						target.RemoveCandy();
						selectedCell.AddCandy(element2);
						target.AddCandy(element1);
						selectedCell = null;
						element1.UnSelect();
						element2.UnSelect();
					}
					else
					{
                        // Clicking a movable candy that is not adjacent moves the selection to it.
                        Debug.Log("Not a neighbor!");
						selectedCell.currentCandy.UnSelect();
						selectedCell = target;
						target.currentCandy.Select();
					}
				}
			}
		}
	}

	private void CellAnimDone(CandyCrushCell cell)
	{
		updateGrid();
	}

	private void fillFirstRow()
	{
		for (int x = 0; x < grid.cols; x++)
		{
			var cell = grid[0][x];
			if (!cell.HasCandy)
			{
				Vector3 pos = cell.transform.position;
				pos.y += cellSize.y;
				CandyCrushElement element = Instantiate(candyGenerator.getElement());
				element.transform.position = pos;
				cell.AddCandy(element);
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		updateGrid();
	}

	/// <summary>
	/// The steps run in this order so gravity and refill happen before matches are sought; each
	/// step only acts on ready cells.
	/// </summary>
	private void updateGrid()
	{
		if (isMixing || !gameEnabled)
		{
			return;
		}
		doGravity();
		fillFirstRow();
		checkMatches();
		if (!hasValidMoves())
		{
			if(NoMoreMoves != null && !noMovesRaised)
			{
				NoMoreMoves();
			}
			noMovesRaised = true;
			// With RemixOnNoMoves set, isMixing halts updateGrid until Remix finishes.
			if (config.RemixOnNoMoves)
			{
				Debug.Break();
				isMixing = true;
				StartCoroutine(Remix());
			}
		}
		else
		{
			noMovesRaised = false;
		}
	}
	
	/// <summary>
	/// Pulls every candy off the board and re-adds them unanimated, in an order drawn from a
	/// Randomizer over the collected list. This repeats until the board has a valid move and,
	/// unless initial matches are allowed, no existing line. It then waits one candyFallSpeed
	/// before updates resume.
	/// </summary>
	IEnumerator Remix()
	{
		bool good = false;
		List<CandyCrushElement> allElements = new List<CandyCrushElement>();
		foreach (CandyCrushCell cell in grid)
		{
			allElements.Add(cell.currentCandy);
			cell.RemoveCandy();
		}
		while (!good)
		{
			good = true;
			Randomizer elementRandom = new Randomizer(allElements, false);
			foreach (CandyCrushCell cell in grid)
			{
				cell.AddCandy(allElements[elementRandom.getRandom(false)], false);
			}
			if (hasMatchOnBoard() && !config.canHaveIntialMatches)
			{
				good = false;
			}
			if (!hasValidMoves())
			{
				good = false;
			}
		}
		yield return new WaitForSeconds(config.candyFallSpeed);
		isMixing = false;
	}

	/// <summary>
	/// True if any ready cell starts a linked group of three or more; exploding or moving cells are
	/// skipped.
	/// </summary>
	private bool hasMatchOnBoard()
	{
		foreach (CandyCrushCell cell in grid)
		{
			if (cell.HasCandy && cell.isReady)
			{
				List<CandyCrushCell> linked = getLinked(cell.position, cell.currentCandy.type);
				if (linked.Count >= 3)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// A cell that is still moving, or is empty, counts as a pending move because the board is not
	/// settled. Otherwise, for each cell and each of its four neighbours, this asks whether that
	/// cell's candy moved into the neighbour would form a match.
	/// </summary>
	private bool hasValidMoves()
	{
		foreach (CandyCrushCell cell in grid)
		{
			if (!cell.isReady)
			{
				return true;
			}
			if (!cell.HasCandy)
			{
				return true; //If some is empty we have a move
			}
			foreach (CheckDirection checker in allCheckers)
			{
				CandyCrushCell neighbour = checker(cell.position);
				if (neighbour != null)
				{
					if (wouldBeMatch(neighbour.position, cell.currentCandy.type, cell.position))
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	private bool isAllReady(List<CandyCrushCell> list)
	{
		foreach (CandyCrushCell cell in list)
		{
			if (!cell.isReady)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Collects every linked group of three or more. The same group can be found from several of
	/// its cells, so groups may repeat. Only groups whose cells are all ready explode, which stops
	/// a group that is still falling or already exploding from firing again.
	/// </summary>
	private void checkMatches()
	{
		List<CandyCrushCell> list = null;
		List<List<CandyCrushCell>> lists = null;
		List<CandyCrushCell> explodingList = null;
		bool hasReadyMatches = false;
		bool hasMatches = false;
		foreach (CandyCrushCell cell in grid)
		{
			if (cell.HasCandy)
			{
				List<CandyCrushCell> linked = getLinked(cell.position, cell.currentCandy.type);
				if (linked.Count >= 3)
				{
					if (!hasMatches)
					{
						hasMatches = true;
						list = new List<CandyCrushCell>();
						lists = new List<List<CandyCrushCell>>();
					}
					list.AddRange(linked);
					lists.Add(linked);
				}
			}
		}
		if (hasMatches)
		{
			foreach (List<CandyCrushCell> gList in lists)
			{
				if (isAllReady(gList))
				{
					if (!hasReadyMatches)
					{
						hasReadyMatches = true;
						explodingList = new List<CandyCrushCell>();
					}
					explodingList.AddRange(gList);
				}
			}
		}
		if (hasReadyMatches)
		{
			// A candy is listed once even when it sits in several overlapping groups, so each
			// type's count is the number of distinct candies exploded.
			List<CandyCrushElement> listOfDestroyedElements = new List<CandyCrushElement>();
			foreach (CandyCrushCell cell in explodingList)
			{
				if (cell == selectedCell)
				{
					selectedCell = null;
				}
				if (!listOfDestroyedElements.Contains(cell.currentCandy))
				{
					listOfDestroyedElements.Add(cell.currentCandy);
				}
				cell.currentCandy.UnSelect();
				// The handler destroys the candy object when its explosion delay ends, which
				// leaves the cell empty for gravity.
				cell.currentCandy.ExplosionDone += Candy_ExplosionDone;
				cell.currentCandy.Explode();
			}
			// Example: an L of five red candies gives countList[red] = 5 and one MatchDone(red, 5,
			// first red candy). Separate groups of the same type found in one pass are summed into
			// one event.
			Dictionary<int, int> countList = new Dictionary<int, int>();
			Dictionary<int, CandyCrushElement> representativeElements = new Dictionary<int, CandyCrushElement>();
			foreach (CandyCrushElement element in listOfDestroyedElements)
			{
				if (countList.ContainsKey(element.type))
				{
					countList[element.type] += 1;
				}
				else
				{
					countList.Add(element.type, 1);
					representativeElements.Add(element.type, element);
				}
			}
			foreach (int candyType in countList.Keys)
			{
				//check if already playing this clip
				if (!sManager.IsPlaying(ExplosionFXClip))
				{
					sManager.Play(ExplosionFXClip);
				}
				if (MatchDone != null)
				{
					MatchDone(candyType, countList[candyType], representativeElements[candyType]);
				}
			}
		}
	}

	private void Candy_ExplosionDone(CandyCrushElement target)
	{
		Destroy(target.gameObject);
	}

	/// <summary>
	/// A candy drops at most one cell per call, and only when ready. Once moved it is mid-tween and
	/// not ready, so it drops further only after the tween ends. A moved candy loses its selection.
	/// </summary>
	private void doGravity()
	{
		foreach (CandyCrushCell cell in grid)
		{
			if (cell.HasCandy && cell.isReady && grid.hasBelow(cell.position) && !grid.getBelow(cell.position).HasCandy)
			{
				grid.getBelow(cell.position).AddCandy(cell.currentCandy);
				cell.RemoveCandy();
				if (cell == selectedCell)
				{
					selectedCell = null;
				}
			}
		}
	}

	/// <summary>
	/// Asks whether a candy of candyType placed at position would make a line of three, treating
	/// the cell at ignorePosition as absent because the candy comes from there. getLinked only
	/// grows from the ends of runs, so the else branch covers position being the middle of a line:
	/// ready same-type candies on both opposite sides.
	/// </summary>
	private bool wouldBeMatch(GridPoint position, int candyType, GridPoint ignorePosition)
	{
		List<CandyCrushCell> linked = getLinked(position, candyType, grid.getChild(ignorePosition));
		CandyCrushCell cell = grid.getChild(ignorePosition);
		linked.Remove(cell);
		if (linked.Count >= 3)
		{
			bool should = true;
			for (int i = 1; i <= Mathf.Min(linked.Count, 2); i++)
			{
				if (!linked[i].isReady)
				{
					should = false;
					break;
				}
			}
			if (should)
			{
				return true;
			}
		}
		else
		{
			CheckDirection[][] oppositeChekcers = new CheckDirection[][]{
				new CheckDirection[]{new CheckDirection(grid.getAbove), new CheckDirection(grid.getBelow)},
				new CheckDirection[]{new CheckDirection(grid.getToLeft), new CheckDirection(grid.getToRight)}
			};
			foreach (CheckDirection[] opC in oppositeChekcers)
			{
				CandyCrushCell bottom = opC[0](position);
				CandyCrushCell top = opC[1](position);
				if (bottom != null && top != null &&
					bottom.HasCandy && top.HasCandy &&
					bottom.position != ignorePosition && top.position != ignorePosition
					&& bottom.isReady && top.isReady &&
					bottom.currentCandy.type == candyType && top.currentCandy.type == candyType)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Grows a group from position. Each pass takes the first unchecked cell and, in each of the
	/// four directions, adds the run of consecutive candyType cells when that run holds at least
	/// two; that cell plus the run makes three in a line. Passes stop once every cell in the group
	/// is checked. The origin is always in the result, whatever it holds.
	/// </summary>
	private List<CandyCrushCell> getLinked(GridPoint position, int candyType, CandyCrushCell ignoreCell = null)
	{
		List<CandyCrushCell> linked = new List<CandyCrushCell>();
		List<CandyCrushCell> checkedCells = new List<CandyCrushCell>();
		List<CandyCrushCell> addCells = new List<CandyCrushCell>();
		linked.Add(grid.getChild(position));
		bool dontContinue = false;
		while (!dontContinue)
		{
			addCells.Clear();
			dontContinue = true;
			foreach (CandyCrushCell cell in linked)
			{
				if (dontContinue && !checkedCells.Contains(cell))
				{
					checkedCells.Add(cell);
					dontContinue = false;
					foreach (CheckDirection checker in allCheckers)
					{
						var linkedCells = fillLinkedInDirection(cell.position, candyType, checker, null, ignoreCell);
						if (linkedCells.Count >= 2)
						{
							addCells.AddRange(linkedCells);
						}
					}
				}
			}
			foreach (CandyCrushCell cell in addCells)
			{
				if (!linked.Contains(cell))
				{
					linked.Add(cell);
				}
			}
		}
		return linked;
	}
	
	/// <summary>
	/// Steps once in checker's direction. If that cell holds candyType and is neither ignoreCell
	/// nor already seen, it recurses from there, so the shared list ends as the unbroken run beyond
	/// position, excluding position itself. Example: two reds then a blue gives the two reds.
	/// </summary>
	private List<CandyCrushCell> fillLinkedInDirection(GridPoint position, int candyType, CheckDirection checker, List<CandyCrushCell> prevList = null, CandyCrushCell ignoreCell = null)
	{
		List<CandyCrushCell> checkedCells = prevList == null ? new List<CandyCrushCell>() : prevList;
		List<CandyCrushCell> connectedCells = new List<CandyCrushCell>();
		CandyCrushCell cell = checker(position);
		if (cell != null && cell != ignoreCell && cell.HasCandy && cell.currentCandy.type == candyType && !checkedCells.Contains(cell))
		{
			connectedCells.Add(cell);
			checkedCells.Add(cell);
		}
		foreach (CandyCrushCell iter in connectedCells)
		{
			fillLinkedInDirection(iter.position, candyType, checker, checkedCells, ignoreCell);
		}
		return checkedCells;
	}
}
