/*
 * Scatters instanceCount copies of a prefab on surrounding room geometry, using random rays from
 * this object's position.
 */
using UnityEngine;

public class Pulverizer : MonoBehaviour {
	public GameObject pulverized;
	public Vector3 minScale,maxScale;
	public int instanceCount;

	// Use this for initialization
	void Start () {
		for(int i=0;i<instanceCount;i++) {
			RaycastHit hit;
			Vector3 ray = Random.onUnitSphere;
			// Folding y to |y-0.25| keeps rays level or upward: y=-1 becomes 1.25 and y=0.25
			// becomes 0.
			ray = new Vector3(ray.x,Mathf.Abs(ray.y-0.25f),ray.z);
			Physics.Raycast(transform.position,ray,out hit);
			if(hit.collider!=null && hit.collider.gameObject.name.Contains("Room")) {
				GameObject particle = Instantiate(pulverized,hit.point,Random.rotation) as GameObject;
				// One random factor is shared by all axes: with r=0.5, min (1,1,1) and max
				// (3,5,3), the scale is (2,3,2).
				particle.transform.localScale = Vector3.one*Random.Range(0f,1f);
				particle.transform.localScale = Vector3.Scale(particle.transform.localScale, maxScale-minScale);
				particle.transform.localScale += minScale;
				particle.SetActive(true);
			}
		}
	}
}
