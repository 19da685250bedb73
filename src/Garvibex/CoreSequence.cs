/*
 * Runs a set of nodes side by side: Run starts them all, the component's Update drives each one
 * every frame, and nodes report completion through OnFinish. Finished nodes are collected first
 * and removed after the Update loop, because removing them inside the foreach would break the
 * enumeration. Once none remain, the sequence fires its own OnFinish and destroys the component.
 */
using UnityEngine;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex {
	public abstract class SequenceNode {

		public Callback<SequenceNode> OnFinish;

		protected SequenceNode() {

		}

		public virtual void Start() {

		}

		public virtual void Finish() {
			OnFinish(this);
		}

		public virtual void Update() {

		}
	}

	public class CoreSequence : MonoBehaviour {
		public Callback OnFinish;

		private List<SequenceNode> m_nodes = new List<SequenceNode> ();
		private List<SequenceNode> m_finishedNodes = new List<SequenceNode> ();

		public CoreSequence() {

		}

		/// <summary>
		/// Points the node's finish callback at this sequence, replacing any callback it had.
		/// </summary>
		public void AddNode(SequenceNode node) {
			node.OnFinish = OnNodeFinish;
			m_nodes.Add (node);
		}

		public void Run() {
			for (int i = 0; i < m_nodes.Count; i++) {
				m_nodes [i].Start ();
			}
		}

		public void OnNodeFinish(SequenceNode node) {
			if (m_nodes.Contains (node)) {
				m_finishedNodes.Add (node);
			}
		}

		public void Finish() {
			if (OnFinish != null) {
				OnFinish ();
			}

			Destroy(this);
		}

		private void CheckFinish() {
			for (int i = 0; i < m_finishedNodes.Count; i++) {
				if (m_nodes.Contains (m_finishedNodes [i])) {
					m_nodes.Remove (m_finishedNodes [i]);
				}
			}
			// With no nodes at all, the first Update finishes the sequence at once.
			if (m_nodes.Count == 0) {
				Finish ();
			}
		}

		/// <summary>
		/// Runs every frame whether or not Run has been called.
		/// </summary>
		void Update () { 
			foreach (SequenceNode node in m_nodes) {
				node.Update ();
			}
			CheckFinish ();
		}
	}
}
