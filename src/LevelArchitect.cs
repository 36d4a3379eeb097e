/*
 * Builds the level by chaining rooms. A tube asks SpawnNewRoom for a room; the method picks a
 * prefab, aligns one of its tubes onto the asking tube, and tests the space with sphere overlaps.
 * On success it dresses the room, maybe adds a modifier, and starts the new room's tubes after a
 * delay. The asking tube is then closed with a blocker. Rooms, materialSet and roomCastDistance
 * are indexed by the same room id and must have matching lengths.
 */
using UnityEngine;

public class LevelArchitect : MonoBehaviour {
	public GameObject[] Rooms;
	public GameObject[] RoomModifiers;
	public GameObject blocker;

	public int[] materialSet;
	public Material[][] materialSets;
	public Material[] materialSet0, materialSet1;

	/// <summary>
	/// Cap on placed rooms; once roomCount reaches it, every tube only gets a blocker.
	/// </summary>
	public static int roomMaxCount = 60;

	/// <summary>
	/// Shared count of placed rooms. It is compared as a float and drives the modifier tiers.
	/// </summary>
	public static float roomCount = 0f;

	public static LevelArchitect instance;

	public float[] roomCastDistance;

	void Awake() {
		instance = this;
	}
	
	/// <summary>
	/// Room count and the two placement attempts are checked first. Whether or not a room fits, the
	/// asking tube loses its invokator and gets a blocker at its own position.
	/// </summary>
	public static void SpawnNewRoom(GameObject baseTube) {
		if (roomCount < roomMaxCount) {
			int attempts = 0;
			bool isSpotAvailable = false;
			while(attempts < 2 && !isSpotAvailable) {
				attempts++; //Make 2 attempts to put a room
				int roomId = -1;
				GameObject nextRoom = Instantiate (GetRandomInventoryRoom (out roomId)) as GameObject;
				GameObject connectionTube = GetRandomTubeFromRoom (nextRoom);
				
				//Position Room to attach
				Vector3 fromNextToBase = (connectionTube.transform.position - nextRoom.transform.position);
				// Moves the room so its chosen tube sits exactly on baseTube. The three
				// RotateAround calls pivot on that point, so the joint stays in place while the
				// Euler differences line up the tubes.
				nextRoom.transform.position = baseTube.transform.position - fromNextToBase;						
				float AngleZ = baseTube.transform.eulerAngles.z - connectionTube.transform.eulerAngles.z;
				nextRoom.transform.RotateAround (baseTube.transform.position, Vector3.forward, AngleZ);
				float AngleX = baseTube.transform.eulerAngles.x - connectionTube.transform.eulerAngles.x;
				nextRoom.transform.RotateAround (baseTube.transform.position, Vector3.right, AngleX);	
				// The extra 180° turns the new tube to face the base tube instead of pointing the
				// same way.
				float AngleY = baseTube.transform.eulerAngles.y - connectionTube.transform.eulerAngles.y + 180f;
				nextRoom.transform.RotateAround (baseTube.transform.position, Vector3.up, AngleY);
				
				//Check free space
				Debug.Log ("Checking...");
				
				//Shrink trigger size
				BoxCollider nextBox = nextRoom.GetComponent<BoxCollider> ();
				nextBox.size.Scale(new Vector3(0.7f,0.7f,0.7f));
				Destroy (nextBox);
				
				isSpotAvailable = true;
				for (int i=0;i<nextRoom.transform.childCount;i++) { //For each child (except the connection tube) check if there is something in the box
					GameObject child = nextRoom.transform.GetChild (i).gameObject;
					if(child!=connectionTube) {
						// The sphere radius comes per room prefab; any collider other than the new
						// tube, the new room or the base tube marks the spot as taken.
						Collider[] cols = Physics.OverlapSphere (child.transform.position, instance.roomCastDistance[roomId]);
						
						foreach(Collider c in cols) {
							if(c.gameObject != connectionTube && c.gameObject != nextRoom && c.gameObject != baseTube) {
								isSpotAvailable = false;
								break; //Exit foreach
							}
						}
						if(!isSpotAvailable) {
							break; //Exit for
						}
					}
				}
				
				Debug.Log ("Good Place ?..." + isSpotAvailable);
				
				if(isSpotAvailable) { //Yup, we assemble the pieces !
					switch(instance.materialSet[roomId]) {
					case 0:
						nextRoom.renderer.material = instance.materialSet0[Random.Range(0,instance.materialSet0.Length)];
						break;
					case 1:
						nextRoom.renderer.material = instance.materialSet1[Random.Range(0,instance.materialSet1.Length)];
						break;
					}
					
					
					//Instantiate a Modifier
					int modMin = 0;
					int modMax = 3;
					float modChance = 0.9f;
					// Modifier tiers: under 7 rooms only index 0 (Range(0,0) returns 0); 7–9 rooms
					// use indices 0–4 at chance 0.6. Deeper than -16 from room 10 on, all
					// modifiers are possible. Other rooms use indices 0–2 at chance 0.9.
					if(roomCount < 7f) {
						modMin = 0;
						modMax = 0;
						modChance = 1f;
					} else if(roomCount < 10f) {
						modMin = 0;
						modMax = 5;
						modChance = 0.6f;
					} else if(nextRoom.transform.position.y < -16f && roomCount >= 10f) {
						modChance = 1f;
						modMin = 0;
						modMax = instance.RoomModifiers.Length;
					}
					// Chance rises with count: at 8 rooms, 0.6 + 0.5×8/60 ≈ 0.67. It is never
					// reached for the first two rooms, since roomCount must exceed 1.
					if(Random.value < modChance+0.5f*roomCount/roomMaxCount && roomCount > 1f) {
						GameObject roomMod = Instantiate (instance.RoomModifiers[Random.Range(modMin,modMax)],nextRoom.transform.position,Random.rotation) as GameObject;
						// A modifier whose name contains "Tex" reskins the room with its Spawner's
						// roomMaterial.
						if(roomMod.name.Contains("Tex")) {
							nextRoom.renderer.material = roomMod.GetComponent<Spawner>().roomMaterial;
						}
						roomMod.SetActive(true);
					}
					
					//Making end of tunnel and kill 
					nextRoom.AddComponent<MeshCollider>();
					nextRoom.name = nextRoom.name + "_RC" + roomCount.ToString();
					connectionTube.name = "Connected new";
					// Disabling the base tube and stripping the connection tube's invokator keep
					// the joined pair from spawning more rooms from each other.
					baseTube.SetActive(false); //One usage of TubeRoomInvokator only
					Destroy (connectionTube.GetComponent<TubeRoomInvokator>()); //Allow one way connections, ensure the infini-check stops
					nextRoom.SetActive(true);
					// Every child is read as a TubeRoomInvokator. Active ones start spawning after
					// DelayedInit's 0.5 s wait.
					for(int i=0;i<nextRoom.transform.childCount;i++) {
						TubeRoomInvokator tri = nextRoom.transform.GetChild(i).GetComponent<TubeRoomInvokator>();
						if(tri.gameObject.activeSelf) {
							tri.StartCoroutine(tri.DelayedInit());
						}
					}
					roomCount++;
					break; //Exit while
				} else {
					Destroy (nextRoom);
				}
			}
		}

		//Close the Connection
		Destroy (baseTube.GetComponent<TubeRoomInvokator>()); //Allow one way connections, ensure the infini-check stops
		GameObject blockOf = Instantiate (instance.blocker) as GameObject;
		blockOf.transform.parent = baseTube.transform;
		blockOf.transform.localPosition = Vector3.zero;
		blockOf.transform.localEulerAngles = Vector3.zero;
		blockOf.SetActive(true);
	}
	
	/// <summary>
	/// Returns the prefab together with its index, which selects its entries in roomCastDistance
	/// and materialSet.
	/// </summary>
	static GameObject GetRandomInventoryRoom(out int ID) {
		ID = Random.Range(0,instance.Rooms.Length);
		return instance.Rooms[ID];
	}
	
	static GameObject GetRandomTubeFromRoom(GameObject room) {
		GameObject go;
		do {
			go = room.transform.GetChild (Random.Range(0,room.transform.childCount)).gameObject;
		} while(go.GetComponent<TubeRoomInvokator>().isExitOnly || go == null);
		return go;
	}
}
