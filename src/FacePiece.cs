/*
 * Shows either a question mark or a face sprite. Call UpdateRenderer after toggling questionMark
 * or changing the face so currentRenderer points at the visible sprite.
 */
using UnityEngine;
using SelbeRio;
using SelbeRio.Visual;
public class FacePiece : MonoBehaviour
{
	public ObjectSequence face;
	public GameObject questionMark;

	public SpriteRenderer currentRenderer;

	public bool isQuestion
	{
		get { return questionMark.activeSelf; }
	}

	public void UpdateRenderer()
	{
		if(questionMark.activeSelf)
		{
			currentRenderer = questionMark.GetComponent<SpriteRenderer>();
		}
		else
		{
			currentRenderer = face.GetCurrentSavedComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>();
		}
	}
}
