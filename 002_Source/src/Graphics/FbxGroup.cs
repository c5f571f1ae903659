/*
 * Scene group that owns a flat node list, deformers and named takes, and deep-copies itself by
 * rebuilding its child hierarchy from that list. A copy clones the nodes in list order, then finds
 * each original child's clone by that child's position in the source list. The copy shares the
 * source's takes instead of duplicating them. Update runs the base transform update first and then
 * the deformers.
 */
using System;
using System.Collections.Generic;
using Vault.Scene;

namespace DalbeNo.Graphics
{
    public class FbxGroup : Group
    {
        public SortedList<string, Take> takes = new SortedList<string, Take>();
        public List<Node> nodes = new List<Node>();
        public List<Deformer> deformers = new List<Deformer>();

        public FbxGroup(string name) : base(name) { }
        public FbxGroup(FbxGroup group) : base(group)
        {
            takes = group.takes;

            foreach (var node in group.nodes)
                nodes.Add(node.Clone(this));

            foreach (var node in group.Children)
                Add(InternalClone(node, group));
        }

        public override Node Clone(object cloner)
        {
            return new FbxGroup(this);
        }

        /// <summary>
        /// Every node in the hierarchy must appear in fbx.nodes, since its clone is found by its
        /// index there.
        /// </summary>
        Node InternalClone(Node node, FbxGroup fbx)
        {
            var index = fbx.nodes.IndexOf(node);
            var newNode = nodes[index];

            var group = node as Group;
            if (group != null)
            {
                var newGroup = newNode as Group;

                // Recurses so that nested groups get their cloned children attached as well.
                foreach (var child in group.Children)
                    newGroup.Add(InternalClone(child, fbx));
            }

            return newNode;
        }

        public void UpdateDeformers()
        {
            foreach (var deformer in deformers)
                deformer.Update(nodes);
        }

        public override void Update(Vault.Transform parent)
        {
            base.Update(parent);
            UpdateDeformers();
        }
    }
}
