/*
 * Holds an inspector-editable list of transform pairs, each linking one node to a next node.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoverJump : MonoBehaviour {

    [System.Serializable]
	public class Node
    {
        public Transform thisNode;
        public Transform nextNode;
    }

    public List<Node> Nodes = new List<Node>();
}
