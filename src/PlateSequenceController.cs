/*
 * Runs a plate puzzle. Each round shows a plate with one shape from a random group and hides one
 * or two of its parts. The player first picks the right box, then the right missing piece. The
 * count of inactiveShapes (1 or 2) picks the mode in every handler: which box is right, which
 * OpenShapes branch runs, the click rules and the win check. The star effect for a correct piece
 * runs MoveBackwardRoutine, which reverses the plate tween and spawns the next plate. Wrong clicks
 * cost lives through TakeLife.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SelbeRio.Common;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using SelbeRio.Sound;
using SelbeRio.Organizer;
using SelbeRio.Events;
using SelbeRio.Interface;
using TMPro;

public class PlateSequenceController : MainGameScript {

	[Header("References")]
	
	public LifeHUD lifeHud;

	public ParticleSystemCleaner starsFX,sparkleFX;
	public AudioClip goodFXClip,badFXClip,spawnFXClip,clapFX;
	
	public GameObject[] boxShapes;

	public ObjectSequence platePrefab;
	public ParticleSystemCleaner starsFXParicle;




	[Header("Settings")]

	public int toAsk;
	
	[ReadOnly]
	public int asked;







	[Header("Instantiated shape settings")]


	public float spawn_Y;
	public float shapeMoveDuration;
	public float delay;

	public Ease shapeMoveType = Ease.Linear;

	/// <summary>
	/// SpawnPlate ends the game as won once this randomizer has no numbers left, rather than
	/// resetting it.
	/// </summary>
	private Randomizer plateGroupRandomnes;

	private SelbeRio.Sound.SoundManager sManager;
	private SoundClip goodFXSoundclip,badFXSoundclip,spawnFXSoundclip,clapFXSoundclip;
	
	/// <summary>
	/// Parts hidden by SpawnPlate, in the order part 0 then part 1.
	/// </summary>
	private List<Transform> inactiveShapes;

	private bool shapesIsOpened;
	

	ObjectSequence spawnedPlate;

	/// <summary>
	/// Local positions of hidden parts 0 and 1. Slot 0 is only filled when two parts are hidden.
	/// </summary>
	Vector3[] startShapePositions;

	/// <summary>
	/// count tallies correct pieces in the one-part mode. layerIndex is added to each placed
	/// piece's sorting order. SpawnPlate resets both.
	/// </summary>
	int count,layerIndex = 1;
	List<Transform> spawnedPartShapes;


	public void Start(){

		SoundManager.reset();
		sManager = SoundManager.getInstance ();
		goodFXSoundclip = sManager.addSound (goodFXClip,"SFX");
		badFXSoundclip = sManager.addSound (badFXClip, "SFX");
		spawnFXSoundclip = sManager.addSound (spawnFXClip, "SFX");
		clapFXSoundclip = sManager.addSound (clapFX, "SFX");

		foreach (GameObject item in boxShapes) {
		
			item.AddComponent<MouseEventSystem>().MouseEvent+=OnBoxShapeClick;

		}


		plateGroupRandomnes = new Randomizer (platePrefab.children);
		
		SpawnPlate ();
	}


	void OnBoxShapeClick (GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK && !shapesIsOpened) {

			if (spawnedPlate != null) {

				if(spawnedPlate.transform.position.y>3.05f)
					return;
				
			}

			// The right box depends on how many parts are hidden: boxShapes[0] for one,
			// boxShapes[1] for two, because the index plus 1 must equal the count.
			if (inactiveShapes.Count != Array.IndexOf (boxShapes, target)+1) {


				// A greyed box has already cost a life, so further clicks on it are ignored until
				// SpawnPlate removes the grey.
				if(target.GetComponent<_2dxFX_GrayScale>()){
					return;
				}

				target.AddComponent<_2dxFX_GrayScale>();

				TakeLife(target,false);

				return;
			}

			shapesIsOpened = true;

			OpenShapes (target.transform);

		}

	}

	void SpawnPlate(){
		

		if (spawnedPlate != null) {
			Destroy(spawnedPlate.gameObject);
		}

		if(!plateGroupRandomnes.randomRule.hasNumbersLeft()){
		
			Debug.Log("END GAME GOOD!");
			
			die(1);
			return;
		}
		

		spawnedPlate = Instantiate (platePrefab,new Vector3 (0,spawn_Y,0),Quaternion.identity);

		
		spawnedPlate.setCurrentChildIndex (plateGroupRandomnes.getRandom ());

		ObjectSequence spawnedGroup = spawnedPlate.CurrentChild.GetComponent<ObjectSequence> ();

		Randomizer shapeRandomnes = new Randomizer (spawnedGroup.children);

		spawnedGroup.setCurrentChildIndex (shapeRandomnes.getRandom ());






		// Random.Range with int bounds excludes the upper bound, so this is 1 or 2: the number of
		// parts to hide.
		int spawnTimes = UnityEngine.Random.Range (1,3);

		startShapePositions = new Vector3[2];

		Transform child = spawnedGroup.CurrentChild.transform;

		inactiveShapes = new List<Transform>();
		

		if (spawnTimes == 2) {
			// Part 0 is hidden only in the two-part mode, and part 1 in both, so inactiveShapes
			// becomes [part0, part1] or [part1].
			child.GetChild(0).gameObject.SetActive(false);

			inactiveShapes.Add(child.GetChild(0));

			startShapePositions[0] = inactiveShapes.Last().localPosition;

		}

		child.GetChild (1).gameObject.SetActive (false);

		inactiveShapes.Add (child.GetChild (1));
		startShapePositions [1] = inactiveShapes.Last ().localPosition;

		
		
		layerIndex = 1;
		count = 0;
		
		spawnFXSoundclip.Play ();

		shapesIsOpened = false;

		foreach (GameObject item in boxShapes) {
			
			if(item.GetComponent<_2dxFX_GrayScale>()){
				Destroy(item.GetComponent<_2dxFX_GrayScale>());
			}
			
		}

	}

	void OpenShapes (Transform target)
	{
		sManager.CleanUp ();

		// Only read in the one-part branch, where it is always 2: two decoys beside the real
		// piece, three choices in all.
		int spawnTimes = inactiveShapes.Count == 1 ? 2 : 1;

		spawnedPartShapes = new List<Transform> ();
		
		// Two-part mode: offers two whole copies of the plate, one with the real shape and one
		// with a different shape from the same group.
		if (inactiveShapes.Count == 2) {
			//tab 1
			


			ObjectSequence goodPlate = Instantiate (spawnedPlate,target.position,this.transform.rotation);

			goodPlate.transform.localScale = new Vector3(1,-1,1);

			ObjectSequence badPlate = Instantiate (spawnedPlate,target.position,this.transform.rotation);

			badPlate.transform.localScale = new Vector3(1,-1,1);

			goodPlate.gameObject.GetComponent<DOTweenAnimation>().DOKill();
			badPlate.gameObject.GetComponent<DOTweenAnimation>().DOKill();

			
			Randomizer shapeRandomnes = new Randomizer (goodPlate.CurrentChild.GetComponent<ObjectSequence>().children);
			
			// Blocking the real shape's index forces the wrong copy onto a different shape.
			shapeRandomnes.randomRule.addBlock((int)goodPlate.CurrentChild.GetComponent<ObjectSequence>().CurrentChildIndex);

			badPlate.CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(shapeRandomnes.getRandom());




			for (int i = 0; i < badPlate.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.transform.childCount; i++) {
				
				GameObject badShape,goodShape;

				badShape = badPlate.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.transform.GetChild(i).gameObject;
				goodShape = goodPlate.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.transform.GetChild(i).gameObject;


				goodShape.name = "goodShapePart";


				// The good copy inherited parts 0 and 1 hidden from the plate, so the wrong copy
				// hides them too. Only parts from index 2 on get colliders and click handlers.
				if(i<2){
					badShape.SetActive(false);
				}else {

					badShape.AddComponent<PolygonCollider2D>();
					badShape.gameObject.AddComponent<MouseEventSystem>().MouseEvent+=OnShapePartClick;

					goodShape.AddComponent<PolygonCollider2D>();
					goodShape.gameObject.AddComponent<MouseEventSystem>().MouseEvent+=OnShapePartClick;

				}
				
				
			}


			Transform[] pos = new Transform[2];
			pos[0] = target.transform.GetChild (0);
			pos[1] = target.transform.GetChild (2);

			// Shuffling the two slots (box children 0 and 2) decides which side the correct copy
			// lands on.
			ArrayUtils.randomize(ref pos);

			goodPlate.transform.DOMove(pos[0].position,0.5f);
			badPlate.transform.DOMove(pos[1].position,0.5f);


			

		} else {
			//tab 2
			spawnedPartShapes.Add(inactiveShapes.First());
			
			// One-part mode: the hidden part itself becomes the correct piece. It stays parented
			// to the shape, so it can later return by local position.
			spawnedPartShapes.Last().name = "good_shape";
			spawnedPartShapes.Last().transform.position = target.transform.position;

			
			ObjectSequence spawnedGroup = spawnedPlate.CurrentChild.GetComponent<ObjectSequence> ();
			
			Randomizer shapeRandomnes = new Randomizer (spawnedGroup.children);
			
			// Decoys come from another shape of the same group, never from the one shown.
			shapeRandomnes.randomRule.addBlock((int)spawnedGroup.CurrentChildIndex);


			Transform randomSpawnedChild = spawnedGroup.transform.GetChild (shapeRandomnes.getRandom());
			
			
			Randomizer randomnes = new Randomizer (0,randomSpawnedChild.transform.childCount-1);
			
			for (int i = 0; i < spawnTimes; i++) {
				
				spawnedPartShapes.Add(Instantiate (randomSpawnedChild.transform.GetChild(randomnes.getRandom()), target.transform.position, Quaternion.identity));
				
				
				spawnedPartShapes.Last().name = "bad_shape";
				
			}
			
			
			
			
			// The shuffle varies the real piece's slot. Piece i goes to the box's child i, so the
			// box needs at least three children.
			ArrayUtils.randomizeList (ref spawnedPartShapes);
			
			
			
			
			// pos
			Transform[] pos = new Transform[target.transform.childCount];
			
			
			
			for (int i = 0; i < spawnedPartShapes.Count; i++) {
				
				pos [i] = target.transform.GetChild (i);
				
				spawnedPartShapes [i].gameObject.SetActive (true);
				spawnedPartShapes [i].DOMove (pos [i].position, 0.5f);
				spawnedPartShapes [i].gameObject.AddComponent<PolygonCollider2D>(); // Col2D auf Obj setzen
				spawnedPartShapes [i].gameObject.AddComponent<MouseEventSystem>().MouseEvent+=OnShapePartClick; //mouseeventsystem auf den Col2D setzen (mouseevents checken für die shapes)
			
			
			}


			
		}






		spawnFXSoundclip.Play ();
	}

	void OnShapePartClick (GameObject target, MouseEventType type)
	{
	
		if (type == MouseEventType.CLICK) {

			if (inactiveShapes.Count != 2) {

				if (target.name=="good_shape") {

					target.GetComponent<Collider2D> ().enabled = false;
					clapFXSoundclip.Play ();

					SpriteRenderer sprite = target.GetComponent<SpriteRenderer> ();
					// Example: with layerIndex 1, a piece at order 0 goes to 1, and the next
					// placed piece gets +2, so later pieces draw above earlier ones.
					sprite.sortingOrder += layerIndex;
					layerIndex++;
										
					// Inside this branch the count is never 2, so the piece always returns to
					// startShapePositions[1], the spot part 1 was hidden from, which rebuilds the
					// shape.
					target.transform.DOLocalMove (inactiveShapes.Count == 2? startShapePositions [0]: startShapePositions [1], 0.5f).OnComplete(()=> {

						OnGoodShapeClick (target);

					});


				} else if (target.name == "good_shape_2") {

					clapFXSoundclip.Play ();
					
					SpriteRenderer sprite = target.GetComponent<SpriteRenderer> ();
					sprite.sortingOrder += layerIndex;
					layerIndex++;
										
					target.transform.DOLocalMove (startShapePositions [1], 0.5f).OnComplete(()=> {
						
						OnGoodShapeClick (target);

					});


				} else{

					// Any other name is a bad_shape decoy, which is destroyed while a life is
					// taken.
					TakeLife(target,true);

				}

			} else {
				

				if(target.name == "goodShapePart"){

					clapFXSoundclip.Play();

					// Three levels up from a part is the copied plate's root: part, shape, group,
					// plate.
					Transform plateParent = target.transform.parent.parent.parent;

					plateParent.SetParent(spawnedPlate.transform);
					SpriteRenderer[] sprites = plateParent.GetComponentsInChildren<SpriteRenderer>(true);
					
					foreach (SpriteRenderer sr in sprites) {
						
						sr.sortingOrder+=1;

					}
					
					plateParent.DOLocalMove(new Vector3(0,-0.555f,0f),0.5f).OnComplete(()=>{
						
						// Once the copy covers the real plate, every hidden part of the real shape
						// is switched on, so the plate looks complete when the copy is destroyed.
						Transform[] allChihdren = spawnedPlate.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.transform.GetComponentsInChildren<Transform>(true);
						
						foreach (Transform item in allChihdren) {
							
							if(!item.gameObject.activeSelf){
								item.gameObject.SetActive(true);
							}
							
						}
						
						
						Destroy(plateParent.gameObject);
						
						OnGoodShapeClick(target);
						
					});
					
					return;
				}



				// Any other part belongs to the wrong copy, which is removed after costing a life.
				Transform parent = target.transform.parent.parent.parent;
				
				TakeLife (target,false);
				
				
				Destroy (parent.gameObject);


			}
			
			
		}


	}


	void OnGoodShapeClick (GameObject target)
	{

		// In one-part mode the round ends when count reaches inactiveShapes.Count, which is 1
		// there, so the first correct piece finishes it. The two-copy mode finishes at once.
		if(inactiveShapes.Count!=2){
			
			count++;
			
			if (count >= inactiveShapes.Count()) {
				
				
				
				Instantiate (starsFX, spawnedPlate.transform.position, Quaternion.identity).ParticleSystemDone+=PlateSequenceController_ParticleSystemDone;
				

				goodFXSoundclip.Play ();
				
				
			}
		}else {
			
			
			
			Instantiate (starsFX, spawnedPlate.transform.position, Quaternion.identity).ParticleSystemDone+=PlateSequenceController_ParticleSystemDone;
			
			goodFXSoundclip.Play ();
			
		}

	}

	void PlateSequenceController_ParticleSystemDone (SelbeRio.Events.ParticleSystemEvent target)
	{
		StartCoroutine (MoveBackwardRoutine());
	}



	IEnumerator MoveBackwardRoutine(){

		foreach (Transform item in spawnedPartShapes) {

			
			// Only decoys are removed, and the real piece leaves with the plate. In the two-copy
			// mode this list is empty.
			if(item!=null && item.name=="bad_shape"){

				Destroy(item.gameObject);
				
				// Reading the position after Destroy works because Unity removes the object only
				// at the end of the frame.
				Instantiate (sparkleFX, item.transform.position, this.transform.rotation);
				
			}
			
		}
		
		
		
		DOTweenAnimation plateAnimation = spawnedPlate.GetComponent<DOTweenAnimation> ();
		plateAnimation.DOPlayBackwards ();
		yield return plateAnimation.tween.WaitForCompletion ();
		
		Debug.Log ("Load new plate");
		
		yield return new WaitForEndOfFrame ();
		
		GameObject[] plates = GameObject.FindGameObjectsWithTag("plate");
		
		if (plates.Length>0) {
			foreach (GameObject item in plates) {
				Destroy(item.gameObject);
			}
		}
		
		SpawnPlate ();
	}



	void TakeLife (GameObject target, bool destroy)
	{
		
		if (gameIsDead) {
			return;
		}

		// Without a LifeHUD, wrong clicks do nothing at all, not even play a sound.
		if(lifeHud!=null){

			
			if(destroy){
				// destroy is true only for decoy pieces. Box clicks and the wrong plate copy pass
				// false.
				Destroy(target.gameObject);
			}
			
			badFXSoundclip.Play();
			
			Instantiate(sparkleFX,target.transform.position,Quaternion.identity);

			int lifes = lifeHud.decreaseLifes();
			
			if (lifes<=0) {
				Debug.Log("END GAME BAD!");
				
				die(0);
				return;
			}
		}

	}

}
