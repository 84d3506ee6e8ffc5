/*
 * Runs a series of team-balancing matches with sound and lives. Each round instantiates the
 * controller prefab at the next position, moves the camera there and destroys the previous round
 * once the camera arrives. Wrong side picks and failed checks cost a life, and running out ends
 * the game with die(0). Only the status-1 completion counts a match, and reaching toAsk ends the
 * game with die(1).
 */
using DG.Tweening;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Interface;
using UnityEngine;

public class Soccer_TeamMain : MainGameScript
{
    #region Inspector Variables
    public LifeHUD lifeHud;
    
	public AudioClip clickClip;
	public AudioClip goodClip;
	public AudioClip badClip;

	public Transform[] _positions;

	public Transform _cam;

	public Soccer_TeamController teamController;

	public int asked;
	public int toAsk;
    #endregion Inspector Variables

    #region Private Variables
    
    Soccer_TeamController _lastTeam;
    Soccer_TeamController _teamController;
    SoundManager _sManager;
    SoundClip clickSoundclip, goodSoundclip, badSoundclip;

	/// <summary>
	/// The first team sits at the origin, and each later one uses the next entry of _positions.
	/// </summary>
	Vector3 _position = Vector3.zero;
    int teamCount = -1;
    #endregion  Private Variables

    #region Callbacks
    void Start()
	{
		SoundManager.reset();
		_sManager = SoundManager.getInstance();
		clickSoundclip = _sManager.addSound(clickClip, "SFX");
		goodSoundclip = _sManager.addSound(goodClip, "SFX");
		badSoundclip = _sManager.addSound(badClip, "SFX");

		LoadTeam();
	}
    #endregion Callbacks

    #region Private Methods
    void LoadTeam()
	{
		if (_teamController != null)
		{
			_lastTeam = _teamController;
		}
		_teamController = Instantiate(teamController);
		_teamController.gameObject.SetActive(true);
		_teamController.transform.position = _position;
		_teamController.OnMatchDone += MatchDone;
		_teamController.OnPlayerSelect += OnPlayerClick;
		_teamController.OnSideClick += OnTeamSideSelect;
		// The previous controller is destroyed only after the camera move finishes, so it stays
		// visible while the camera travels.
		_cam.DOMove(new Vector3(_teamController.transform.position.x, _teamController.transform.position.y, -10), 2).SetEase(Ease.OutExpo).OnComplete(() => 
		{
			ExecuteKill();
		});
        teamCount++;
        // Sets the next round's spot after placing this one. With asked starting at 0, the reads
        // use _positions[0] through [toAsk - 1], so the array needs at least toAsk entries.
        _position = _positions[teamCount].position;
    }

    void OnTeamSideSelect(bool goodTeam)
	{
		_sManager.Play((goodTeam) ? goodSoundclip : badSoundclip);
		if(!goodTeam){
			TakeLife();
		}
	}
	
	void OnPlayerClick()
	{
        clickSoundclip.Play();
	}

	void ExecuteKill()
	{
		if (_lastTeam != null)
		{
			Destroy(_lastTeam.gameObject);
		}
	}

	void MatchDone(bool good, int status)
	{
		_sManager.Play((good) ? goodSoundclip : badSoundclip);
		if(!good){
			TakeLife();
		}
		// The immediate (true, 0) result only plays a sound, and advancing waits for the splash's
		// status-1 call.
		if (status == 0) return;
		asked++;
		if (asked >= toAsk)
		{
			Debug.Log("Game end done!");
			die(1);
		}
		else
		{
			LoadTeam();
		}
	}

	void TakeLife()
	{
		if (lifeHud != null)
		{
			// A missing lifeHud means mistakes never end the game.
			int lifes = lifeHud.decreaseLifes();
			if (lifes <= 0)
			{
				Debug.Log("End game bad!");
				die(0);
			}
		}
	}
    #endregion Private Methods
}
