/*
 * Places one prefab where a single diagonal downward ray first hits an object whose name contains
 * "Room". The prefab is scaled between minScale and maxScale and lifted above the hit point.
 * LevelArchitect also reads roomMaterial from here for "Tex" modifiers.
 */
using UnityEngine;

public class Spawner : MonoBehaviour {

	public Material roomMaterial;
	public GameObject spawnedObject;
	public Vector3 minScale,maxScale;

	// Use this for initialization
	void Start () {
		// Direction (-1,-1,-1): down and diagonally back-left in world space.
		Vector3 ray = -Vector3.one;
		RaycastHit hit;
		Physics.Raycast(transform.position,ray,out hit);
		if(hit.collider!=null && hit.collider.gameObject.name.Contains("Room")) {
			GameObject particle = Instantiate(spawnedObject,hit.point,Quaternion.identity) as GameObject;

			particle.transform.localScale = Vector3.one*Random.Range(0f,1f);
			particle.transform.localScale = Vector3.Scale(particle.transform.localScale, maxScale-minScale);
			particle.transform.localScale += minScale;

			// Instantiate names copies "<prefab>(Clone)", so torch boxes are always set to a fixed
			// 0.1 scale.
			if(particle.name == "TorchBox(Clone)") {
				particle.transform.localScale = 0.1f*Vector3.one;
			}
			// Raised by its own height scale, e.g. 0.1 for a torch box, so it sits above the
			// surface point.
			particle.transform.position = particle.transform.position + Vector3.up*particle.transform.localScale.y;

			particle.SetActive(true);

		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
