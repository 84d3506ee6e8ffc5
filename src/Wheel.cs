/*
 * Spins the wheel clockwise at 360 degrees per second for each unit of horizontal distance between
 * its parent and stationX, so it stops turning at the station.
 */
using UnityEngine;

public class Wheel : MonoBehaviour {
    public float stationX;
    public Transform _parent;
    public float _distance;

    public void Awake() {
        this._parent = this.transform.parent;
    }

    
    public void FixedUpdate() {
        if (this._parent != null) {
            _distance = Vector2.Distance(_parent.position, new Vector2(this.stationX,this._parent.position.y));

            this.transform.Rotate(0, 0, -360 * Time.deltaTime * Mathf.Abs(_distance));
        }
    }
}
