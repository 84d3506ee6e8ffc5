/*
 * Every frame, sets this object's rotation from GetLookRotaion2D toward the mouse's world point,
 * plus 180 degrees on Z.
 */
using UnityEngine;
using SelbeRio.Common;

public class BubuHand : MonoBehaviour {

    void Update() {
        var rot = transform.GetLookRotaion2D(OBNORIXCam.Instance.attachedCamera.ScreenToWorldPoint(Input.mousePosition));
        rot.z = rot.z + 180;
        transform.eulerAngles = rot;
    }
}
