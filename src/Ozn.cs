/*
 * Wraps one clickable shape. At play time Start hooks a mouse handler on the child that is current
 * when Start runs and scales the shape in. Each press is reported through OnOznClick, and shake,
 * border and grayscale helpers give the game its feedback.
 */
using UnityEngine;
using SelbeRio.Events;
using SelbeRio.Visual;
using DG.Tweening;

public class Ozn : ObjectSequence {

    public float shakeDuration;
    public float shakeStrength;
    public int shakeVibrato;
    public float shakeRandomnes;
    public event UnityEngine.Events.UnityAction<Ozn> OnOznClick;
    public GameObject border;

    public void Start() {
        if (Application.isPlaying) {
            this.CurrentChild.AddComponent<MouseEventSystem>().MouseEvent += this.Ozn_MouseEvent;
            this.transform.DOScale(1, 0.5f).SetEase(Ease.OutExpo);
        }
    }

    public void Shake() {
        this.transform.DOShakeRotation(this.shakeDuration, this.shakeStrength, this.shakeVibrato, this.shakeRandomnes);
    }

    public void EnableBorder(bool toEnable) {
        if (toEnable) {
            // Passing true flips the border on or off; false leaves it as it is.
            this.border.SetActive(this.border.activeSelf ? false : true);
        }
    }

    public void MakeGrayScale() {
        this.CurrentChild.AddComponent<_2dxFX_GrayScale>();
    }

    private void Ozn_MouseEvent(GameObject target, MouseEventType type) {
        if(type == MouseEventType.ON_DOWN) {
            if(this.OnOznClick != null) {
                this.OnOznClick(this);
            }
        }
    }
}
