// Stand-in for the ProCamera2D package: the camera, its transitions (a short fade in unscaled time
// that then calls OnTransitionExitEnded / OnTransitionEnterEnded) and its rooms.
// Not the package's code; written from the calls that the project makes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2D : MonoBehaviour
    {
        private static ProCamera2D _instance;
        public static ProCamera2D Instance => _instance == null ? _instance = FindObjectOfType<ProCamera2D>() : _instance;

        public void MoveCameraInstantlyToPosition(Vector2 position)
            => transform.position = new Vector3(position.x, position.y, transform.position.z);
    }

    public class ProCamera2DTransitionsFX : MonoBehaviour
    {
        private static ProCamera2DTransitionsFX _instance;
        public static ProCamera2DTransitionsFX Instance => _instance == null ? _instance = FindObjectOfType<ProCamera2DTransitionsFX>() : _instance;

        public float DurationExit = 0.3f, DurationEnter = 0.3f;
        public Action OnTransitionExitEnded, OnTransitionEnterEnded;

        private float exitLeft = -1f, enterLeft = -1f;

        public void TransitionExit() => exitLeft = DurationExit;

        public void TransitionEnter() => enterLeft = DurationEnter;

        /// <summary>
        /// Only timers run here and nothing is drawn, whereas the package fades the screen.
        /// </summary>
        private void Update()
        {
            if (exitLeft >= 0f && (exitLeft -= Time.unscaledDeltaTime) < 0f) {
                OnTransitionExitEnded?.Invoke();
            }
            if (enterLeft >= 0f && (enterLeft -= Time.unscaledDeltaTime) < 0f) {
                OnTransitionEnterEnded?.Invoke();
            }
        }
    }

    [Serializable]
    public class Room
    {
        public string ID;
        public Rect Dimensions;
    }

    public class ProCamera2DRooms : MonoBehaviour
    {
        private static ProCamera2DRooms _instance;
        public static ProCamera2DRooms Instance => _instance == null ? _instance = FindObjectOfType<ProCamera2DRooms>() : _instance;

        public List<Room> Rooms = new List<Room>();
        public int CurrentRoomIndex { get; private set; } = -1;

        public void AddRoom(Room room) => Rooms.Add(room);

        public void RemoveRoom(string roomID) => Rooms.RemoveAll(r => r.ID == roomID);

        /// <summary>
        /// useTransition is ignored and only the index is stored (-1 for an unknown ID); the
        /// package also moves the camera into the room.
        /// </summary>
        public void EnterRoom(string roomID, bool useTransition = true) => CurrentRoomIndex = Rooms.FindIndex(r => r.ID == roomID);

        public void ExitRoom() => CurrentRoomIndex = -1;
    }
}
