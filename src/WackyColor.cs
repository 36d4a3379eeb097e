/*
 * Every changeDelay seconds Start picks a random opaque goal color, and each frame Update moves
 * the renderer's material color toward it by changeSpeed times the frame time.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class WackyColor : MonoBehaviour {
	public Color goalColor;
	public float changeDelay;
	public float changeSpeed;
	
	public WackyColor ( ) {
		changeDelay = 1.0f;
		changeSpeed = 3.0f;
	}
	
	public virtual IEnumerator Start ( ) {
		for(;;) {
		goalColor = new Color (Random.value, Random.value, Random.value, 1.0f);
		// Unity resumes this endless loop after each wait, so the goal keeps changing.
		yield return new WaitForSeconds(changeDelay);}
	}
	
	public virtual void Update ( ) {
		renderer.material.color = Colorx.Slerp(
			renderer.material.color,
			goalColor,
			(changeSpeed * Time.deltaTime));
	}
	
	public virtual void Main ( ) {
	}
	
}
