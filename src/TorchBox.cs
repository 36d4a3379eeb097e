/*
 * Pickup that gives the avatar 10 torches on entry, then flashes the screen, plays the box sound
 * and removes itself.
 */
using UnityEngine;

public class TorchBox : MonoBehaviour {

	void OnTriggerEnter(Collider c) {
		if (c.gameObject.name == "Avatar") {
			c.gameObject.GetComponent<AvatarController>().torchCount+=10;
			CamScreen.Flash();

			GameObject triggerzone = GameObject.Find("TriggerZone");
			// Lowers the grounded count by hand, because the box, which the zone may still be
			// counting, is destroyed here.
			triggerzone.GetComponent<CheckIfGrounded>().collisionCount--;
			c.gameObject.GetComponent<AvatarController>().PlayBoxSound();

			// The trigger sits on a child, so the parent is destroyed to remove the whole box.
			Destroy(transform.parent.gameObject);
		}
	}
}
