/*
 * Links this object's DoorTile to key keyID: DoorKeyManager opens the door when the key is
 * acquired and closes it when the key is lost.
 */
using UnityEngine;

[RequireComponent(typeof(DoorTile))]
public class DoorKeyLock : MonoBehaviour {

	public int keyID;
	private DoorTile door;

    private void Awake() {
        door = GetComponent<DoorTile>();
    }

    void Start() {
		DoorKeyManager.AddKeyEvent(keyID, 
			()=>{
			door.Open();
			}, 
			()=>{
			door.Close();
		});
	}

}
