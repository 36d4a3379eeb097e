/*
 * Counts the non-avatar colliders inside this trigger zone and reports the avatar as grounded
 * while any are present. The zone itself must also be below 25.
 */
using UnityEngine;

public class CheckIfGrounded : MonoBehaviour {

	public AvatarController avatarController;
	public int collisionCount;

	void OnTriggerEnter(Collider c) {
		if (c.gameObject.name != "Avatar") {
			collisionCount++;
			UpdateAvatar();
		}
	}

	void OnTriggerExit(Collider c) {
		if (c.gameObject.name != "Avatar") {
			collisionCount--;
			UpdateAvatar();
		}
	}

	void UpdateAvatar() {
		// Clamped so extra exits, or TorchBox's manual decrement, cannot drive the count below
		// zero.
		collisionCount = Mathf.Max (collisionCount, 0);
		avatarController.isGrounded = collisionCount > 0 && transform.position.y < 25;
	}
}
