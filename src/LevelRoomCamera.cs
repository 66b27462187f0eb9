/*
 * Registers a ProCamera2D room from this object's BoxCollider2D and moves the camera into that
 * room while the player is inside it. Awake turns the collider into a trigger, copies its world
 * bounds into the room, gives the room an ID from a static counter and records it in a static
 * lookup. OnDestroy uses that lookup to remove the room again.
 */
using System.Collections.Generic;
using UnityEngine;

using Com.LuisPedroFonseca.ProCamera2D;

using Sirenix.OdinInspector;


[RequireComponent(typeof(BoxCollider2D))]
public class LevelRoomCamera : MonoBehaviour
{

    [InfoBox("Edit room properties below. \nRoom '<b>Dimensions</b>' takes on the settings of the attached BoxCollider2D. \nRoom '<b>ID</b>' is handled automagically.", InfoMessageType.Info)]
    public Room room;
    static Dictionary<LevelRoomCamera, Room> roomLookup = new Dictionary<LevelRoomCamera, Room>();

    static int count = 0;

    BoxCollider2D triggerBounds;

    void Awake() 
    {

        triggerBounds = GetComponent<BoxCollider2D>();

        triggerBounds.isTrigger = true;

        // The Rect takes the collider's centre as x and y, not its corner, together with its size.
        room.Dimensions = new Rect(
            triggerBounds.bounds.center.x,
            triggerBounds.bounds.center.y,
            triggerBounds.bounds.size.x,
            triggerBounds.bounds.size.y);

        // IDs come from a static counter shared by all instances and never reset here, giving 0,
        // 1, 2 and so on.
        room.ID = count.ToString();

        ProCamera2DRooms.Instance.AddRoom(room);

        roomLookup.Add(this, room);

        count++;
    }

    void OnDestroy() {
        // The room is removed only if the rooms instance still exists, but the lookup entry is
        // removed either way.
        if (ProCamera2DRooms.Instance != null) {
            ProCamera2DRooms.Instance.RemoveRoom(roomLookup[this].ID);
        }

        roomLookup.Remove(this);
    }

    void OnTriggerEnter2D(Collider2D other) 
    {
        // Only colliders on objects with a Player component switch rooms; the second EnterRoom
        // argument is passed as true.
        if (other.gameObject.GetComponent<Player>() != null) {
            ProCamera2DRooms.Instance.EnterRoom(room.ID, true);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.GetComponent<Player>() != null) {
            ProCamera2DRooms.Instance.ExitRoom();
        }
    }
}
