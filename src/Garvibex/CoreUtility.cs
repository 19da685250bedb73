/*
 * Provides static grid helpers for the board: conversion between cell coordinates and world
 * positions at cell centres, bounds checks, direction offsets with +y as up, adjacency and
 * Manhattan distance, and angle-to-step mapping. It also holds a Unity transform parenting helper
 * and an in-place list shuffle. The one-argument overloads use the board's block length and
 * origin.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Garvibex
{
    public static class CoreUtility
    {
        /// <summary>
        /// Returns the centre of the cell. With length 1 and origin (0,0), (2,3) maps to (2.5,3.5).
        /// </summary>
        public static Vector2 CoordinateToPosition(Coordinate coord, float rockLen, Vector2 position)
        {
            return new Vector2(coord.x * rockLen + position.x + rockLen * 0.5f, coord.y * rockLen + position.y + rockLen * 0.5f);
        }

        public static Coordinate PositionToCoordinate(Vector2 pos, float rockLen, Vector2 position)
        {
            float lx = (pos.x - (rockLen*0.5f) - position.x) / rockLen ;
            float ly = (pos.y - (rockLen * 0.5f) - position.y) / rockLen;
            // The ±0.5 before truncation rounds to the nearest cell, away from zero at halves. lx
            // = -0.7 becomes (int)(-1.2) = -1.
            int x = (lx >= 0f ? (int)(lx + 0.5f) : (int)(lx - 0.5f));
            int y = (ly >= 0f ? (int)(ly + 0.5f) : (int)(ly - 0.5f));
            return new Coordinate(x, y);
        }

        public static Coordinate PositionToCoordinate(Vector2 pos){
          return PositionToCoordinate(pos, CoreDefine.BLOCKLENTH, CoreDefine.ORIGINPOINT);
        }
        public static Vector2 CoordinateToPosition(Coordinate coord){   
          return CoordinateToPosition(coord, CoreDefine.BLOCKLENTH, CoreDefine.ORIGINPOINT);
        }


        public static bool ValidCoordinate(Coordinate coord)
        {
            return coord.x >= 0 && coord.x < CoreDefine.PANWIDTH && coord.y >= 0 && coord.y < CoreDefine.PANHEIGHT;
        }

        public static void AddChild(GameObject parent, GameObject child)
        {
            AddChild(parent.transform, child.transform);
        }

        /// <summary>
        /// Resets the local transform so the child sits at the parent's origin with unit scale and
        /// no rotation.
        /// </summary>
        public static void AddChild(Transform parent, Transform child)
        {
            child.SetParent(parent);
            child.localPosition = Vector3.zero;
            child.localScale = Vector3.one;
            child.localRotation = Quaternion.identity;
        }

        public static Coordinate GetCoordOffset(Direction dir)
        {
            Coordinate offset = new Coordinate();
            switch(dir){
                case Direction.Left: offset = new Coordinate(-1, 0); break;
                case Direction.Right:  offset = new Coordinate(1, 0); break;
                case Direction.Up:  offset = new Coordinate(0, 1); break;
                case Direction.Down:  offset = new Coordinate(0, -1); break;
                // An unknown direction is logged and returns the parameterless Coordinate.
                default:Debug.LogError("Wrong direction!");break;
            }

            return offset;
        }

        /// <summary>
        /// Steps offset cells in the direction: (2,2), Left, 3 gives (-1,2).
        /// </summary>
        public static Coordinate GetCoordBaseDirection(Coordinate coord, Direction dir, int offset = 1){
            Coordinate ret = GetCoordOffset(dir);
            ret *= offset;
            ret = coord + ret;
            return ret;
        }

      /// <summary>
      /// Four-neighbourhood only: diagonal cells and the same cell are not adjacent.
      /// </summary>
      public static bool IsNextToCoordinate(Coordinate coord1, Coordinate coord2){
        return coord1 == GetCoordBaseDirection(coord2, Direction.Left, 1) ||
            coord1 == GetCoordBaseDirection(coord2, Direction.Right, 1) ||
            coord1 == GetCoordBaseDirection(coord2, Direction.Up, 1) ||
            coord1 == GetCoordBaseDirection(coord2, Direction.Down, 1);
      }

      /// <summary>
      /// Fisher–Yates shuffle in place. Range's int upper bound is exclusive, so j lies in [0,i],
      /// and the same list is returned.
      /// </summary>
      public static List<T> Shuffle<T>(List<T> list){
        for (int i = list.Count - 1; i > 0; i--){
          int j = UnityEngine.Random.Range(0, i + 1);
          T item = list[i]; list[i] = list[j]; list[j] = item;
        }
        return list;
      }


      /// <summary>
      /// Manhattan distance: (1,1) and (4,-1) are 5 apart.
      /// </summary>
      public static int Distance(Coordinate coord1, Coordinate coord2){
        Coordinate offset = coord1 - coord2;
        return Mathf.Abs(offset.x) + Mathf.Abs(offset.y);
      }

        public static Direction GetReverseDirection(Direction dir)
        {
            Direction result;
            switch (dir)
            {
                case Direction.Left:
                    result = Direction.Right;
                    break;
                case Direction.Right:
                    result = Direction.Left;
                    break;
                case Direction.Up:
                    result = Direction.Down;
                    break;
                case Direction.Down:
                    result = Direction.Up;
                    break;
                default:
                    // DirectionCount serves as the result for an unknown input.
                    result = Direction.DirectionCount;
                    PelviRio.GameDebug.LogError("Get ReverseDirection Error");
                    break;
            }
            return result;
        }

        public static Coordinate GetCoordinateStepFromAngle(int angle)
        {
            // C#'s % keeps the sign, so -90 stays -90, falls to the default case and gives (1,0).
            angle %= 360;

            Coordinate result = new Coordinate(1, 0);
            switch(angle)
            {
                case 0:
                    result = new Coordinate(1, 0);
                    break;
                case 45:
                    result = new Coordinate(1, 1);
                    break;
                case 90:
                    result = new Coordinate(0, 1);
                    break;
                case 135:
                    result = new Coordinate(-1, 1);
                    break;
                case 180:
                    result = new Coordinate(-1, 0);
                    break;
                case 225:
                    result = new Coordinate(-1, -1);
                    break;
                case 270:
                    result = new Coordinate(0, -1);
                    break;
                case 315:
                    result = new Coordinate(1, -1);
                    break;
                case 360:
                    result = new Coordinate(1, 0);
                    break;
                // Angles that are not multiples of 45 log an error and keep the (1,0) step.
                default:
                    UnityEngine.Debug.LogError("Error: not expected input angle");
                    break;
            }

            return result;
        }
    }
}
