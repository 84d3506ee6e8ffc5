/*
 * Fades the figure in on Start by tweening the disintegration effect from 1 to 0 over half a
 * second. Desintegrate runs the reverse tween and then raises OnReady, so Start must run before
 * it.
 */
using DG.Tweening;
using UnityEngine;

public class FigureElement : MonoBehaviour {

    [Header("Settings")]
    public int squares;
    public int circles, triangles, rectangles;

    /// <summary>
    /// Builds a new array on each read, ordered squares, circles, triangles, rectangles.
    /// </summary>
    public int[] FiguresCountArray { get { return new int[] { this.squares, this.circles, this.triangles, this.rectangles }; } }

    public event UnityEngine.Events.UnityAction OnReady;
    _2dxFX_DesintegrationFX desintegrationFX;
    

    public void Start() {
        this.desintegrationFX = this.gameObject.GetOrAddComponent<_2dxFX_DesintegrationFX>();
        this.desintegrationFX.Desintegration = 1;

        DOTween.To(()=> this.desintegrationFX.Desintegration, x=> this.desintegrationFX.Desintegration = x , 0, 0.5f);
    }

    public void Desintegrate() {
        DOTween.To(() => this.desintegrationFX.Desintegration, x => this.desintegrationFX.Desintegration = x, 1, 0.5f).OnComplete(()=>{
            if (this.OnReady != null)
                this.OnReady();
        });
    }
    
}
