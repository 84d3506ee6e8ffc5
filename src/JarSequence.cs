/*
 * Reveals or hides a jar's picture by driving a dissolve effect from one end to the other. While
 * it runs it sets inTransition, which the manager and the crates poll to hold back input and level
 * changes.
 */
using System.Collections;
using System.Collections.Generic;
using SelbeRio.Visual;
using UnityEngine;

public class JarSequence : ObjectSequence 
{
	public bool inTransition;

	public void Integrate(_2dxFX_DesintegrationFX integrationFX)
	{
		if(gameObject.activeSelf)
		{
			// Integrate moves the value down to 0 and does nothing on an inactive object.
			// Desintegrate moves it up to 1 with no such check.
			StartCoroutine(DoFXIntegration(-1, integrationFX));
		}
	}

	public void Desintegrate(_2dxFX_DesintegrationFX integrationFX)
	{
		StartCoroutine(DoFXIntegration(1, integrationFX));
	}

    IEnumerator DoFXIntegration(int side, _2dxFX_DesintegrationFX integrationFX)
    {
        inTransition = true;
		yield return new WaitForEndOfFrame();
        float maxNumber = side == 1 ? 1f : 0f;
        while (true)
        {
            // The step is deltaTime times side, so a full sweep from 0 to 1 takes about one second
            // whatever the frame rate.
            integrationFX.Desintegration += 0.01f*Time.deltaTime*side*100;

            // The loop stops once the value is within 0.025 of the target on the approach side.
            // For example, bringing a jar in from 1 stops below 0.025, and the value then snaps to
            // exactly 0.
            if ((integrationFX.Desintegration - maxNumber) * side > -0.025f)
            {
                inTransition = false;
                break;
            }

            yield return null;
        }
        integrationFX.Desintegration = maxNumber;
    }
}
