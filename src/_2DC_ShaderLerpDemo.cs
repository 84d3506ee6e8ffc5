/*
 * Each frame, in edit mode and in play, writes a curve value into the named float of a material,
 * so that property follows the curve over time.
 */
using UnityEngine;


[ExecuteInEditMode]
public class _2DC_ShaderLerpDemo : MonoBehaviour {

    public Material mat;
    public string variable;
    public AnimationCurve anm;
    public float Mul = 1;
    public float Speed = 1;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (mat != null)
        {
            // The curve is sampled at Time.time times Speed, and the result is scaled by Mul.
            mat.SetFloat(variable, anm.Evaluate(Time.time * Speed) * Mul);
        }
	
	}
}
