/*
 * Keeps five plant-need bars draining toward zero and refills one bar on each candy match. Start
 * subscribes to the game's MatchDone event and starts the drain tweens. Each match adds to the bar
 * picked by the candy type, restarts all five tweens from their new levels and raises
 * DispatchGameMatchEvent(true). When any bar's tween reaches zero, GameFail raises
 * DispatchGameMatchEvent(false).
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using SelbeRio.Visual;

public class CandyCrushPlantSanity : MonoBehaviour {

    public CandyCrushGame crushGame;

    public ScalingBar WaterBar;
    public ScalingBar SunBar;
    public ScalingBar AirBar;
    public ScalingBar HeatBar;
    public ScalingBar SoilBar;

    public float decayTime;
    public float scaleIndex;

    ScalingBar currentBar;

    public event UnityAction<bool> DispatchGameMatchEvent;

    Tween waterTween;
    Tween sunTween;
    Tween airTween;
    Tween heatTween;
    Tween soilTween;

    // Use this for initialization
    void Start () {
        crushGame.MatchDone += CrushGame_MatchDone;
        DoBarsTween();
	}

    /// <summary>
    /// Killing the tweens here stops them from writing to the bars after this object is gone.
    /// </summary>
    void OnDestroy() {
        waterTween.Kill();
        sunTween.Kill();
        airTween.Kill();
        heatTween.Kill();
        soilTween.Kill();
    }

    private void CrushGame_MatchDone(int type, int count, CandyCrushElement element) {
        // The gain grows with the match size; for example, scaleIndex 0.5 and count 3 give 0.5 * 6
        // + 6 = 9.
        float value = (scaleIndex * (count * 2)) + (count * 2);
        UpdateBar(type, value);
    }
	
    /// <summary>
    /// Each old tween is killed before its replacement is made, so only one drain runs per bar.
    /// Because each duration is proportional to the bar's current level, every bar falls at the
    /// same rate of 100 units per decayTime seconds.
    /// </summary>
    private void DoBarsTween() {
        waterTween.Kill();
        sunTween.Kill();
        airTween.Kill();
        heatTween.Kill();
        soilTween.Kill();

        waterTween = DOTween.To(GetWaterPercentage, SetWaterPercentage, 0, GetDuration(WaterBar)).SetEase(Ease.Linear).OnComplete(GameFail);

        sunTween = DOTween.To(GetSunPercentage, SetSunPercentage, 0, GetDuration(SunBar)).SetEase(Ease.Linear).OnComplete(GameFail);

        airTween = DOTween.To(GetAirPercentage, SetAirPercentage, 0, GetDuration(AirBar)).SetEase(Ease.Linear).OnComplete(GameFail);

        heatTween = DOTween.To(GetHeatPercentage, SetHeatPercentage, 0, GetDuration(HeatBar)).SetEase(Ease.Linear).OnComplete(GameFail);

        soilTween = DOTween.To(GetSoilPercentage, SetSoilPercentage, 0, GetDuration(SoilBar)).SetEase(Ease.Linear).OnComplete(GameFail);

    }

    public void GameFail() {
        if (DispatchGameMatchEvent != null) {
            DispatchGameMatchEvent(false);
        }
    }

    /// <summary>
    /// For example, decayTime 60 and a bar at 50 give 50 * 60 / 100 = 30 seconds to reach zero.
    /// </summary>
    private float GetDuration(ScalingBar bar) {
        return bar.precentage * decayTime / 100;
    }

    #region Bars Setters/Getters
    private float GetWaterPercentage() {
        return WaterBar.precentage;
    }

    private void SetWaterPercentage(float v) {
        WaterBar.precentage = v;
    }

    private float GetSunPercentage() {
        return SunBar.precentage;
    }

    private void SetSunPercentage(float v) {
        SunBar.precentage = v;
    }

    private float GetAirPercentage() {
        return AirBar.precentage;
    }

    private void SetAirPercentage(float v) {
        AirBar.precentage = v;
    }

    private float GetHeatPercentage() {
        return HeatBar.precentage;
    }

    private void SetHeatPercentage(float v) {
        HeatBar.precentage = v;
    }

    private float GetSoilPercentage() {
        return SoilBar.precentage;
    }

    private void SetSoilPercentage(float v) {
        SoilBar.precentage = v;
    }

    private float BarPercentage(ScalingBar bar) {
        return bar.precentage;
    }

    #endregion

    public void UpdateBar(int barType, float value) {
        if (barType < 0) {
            throw new IndexOutOfRangeException();
        }
        // Type index mapping: 0 soil, 1 heat, 2 water, 3 air, 4 sun. An index of 5 or more throws
        // from the array access, and negatives throw above.
        ScalingBar[] Bars = { SoilBar, HeatBar, WaterBar, AirBar, SunBar };
        currentBar = Bars[barType];
        // Nothing here caps the value, so a bar above 100 just takes longer to drain.
        currentBar.precentage += value;
        DoBarsTween();

        if (DispatchGameMatchEvent != null) {
            DispatchGameMatchEvent(true);
        }
    }
}
