/*
 * Answers edge queries about a group of grid coordinates and keeps the caller's list itself, so
 * later changes to that list show up here; left and right checks look only at the adjacent cell on
 * the same row, while up and down checks scan the whole group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Garvibex{
	public class CoordGroup {
		private List<Coordinate> m_coords;


		public CoordGroup(List<Coordinate> coords){
			this.m_coords = coords;
		}

		public List<Coordinate> Coords{
			get {
				return m_coords;
			}
		}

		public bool IsLeftest(Coordinate coord){
			// Example: for the group {(0,0),(1,0)} and coord (1,0), left is (0,0), which is in the
			// group, so the result is false.
			Coordinate left = new Coordinate (-1, 0) + coord;
			return !m_coords.Contains (left);
		}

		public bool IsRightest(Coordinate coord){
			Coordinate right = new Coordinate (1, 0) + coord;
			return !m_coords.Contains (right);
		}

		public bool IsUpestInAll(Coordinate coord){
			// An equal y does not disqualify, so ties and an empty group both yield true.
			foreach (Coordinate c in m_coords) {
				if (c.y > coord.y) {
					return false;
				}
			}
			return true;
		}

		public bool IsDownestInAll(Coordinate coord){
			foreach (Coordinate cod in m_coords) {
				if (cod.y < coord.y) {
					return false;
				}
			}

			return true;
		}
	}
}
