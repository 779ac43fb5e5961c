/*
 * Keeps items of type T in a two-dimensional R*-tree, so that the items whose boxes intersect a
 * query box can be found without scanning every item. Each item's box comes from a function given
 * to the constructor. Add walks down through ChooseSubtree to a leaf, appends the item and widens
 * the boxes along the path. When a node passes its capacity, a loop first takes that node's
 * farthest entries out for reinsertion, and splits the node if it overflows again during the same
 * Add; the root is split at once. GetItems descends only into children whose boxes meet the query
 * box, and the structure can be written to JSON as boxes plus integer item keys and rebuilt from
 * that JSON and the same item list.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using Microsoft.Xna.Framework;
using Newtonsoft.Json.Linq;

namespace Ixrivan.Engine.Geometry
{
	/// <summary>
	/// Levels count from the bottom: items are level 0, leaves are level 1 and the root sits at
	/// _maxLevel. ChooseSubtree, GetItems, reinsertion and deserialization all depend on this
	/// numbering.
	/// </summary>
	public class RStarTree<T>
	{
        /// <summary>
        /// Capacity of a node. An insert into a node that already holds this many entries leaves it
        /// with one more, and that triggers overflow treatment.
        /// </summary>
        private readonly int MAX_ENTRIES_IN_NODE;
        /// <summary>
        /// Rounded 40% of the maximum, for example 4 for a maximum of 10. It is the smallest group
        /// a split may create, so each node made by a split keeps at least this many entries.
        /// </summary>
        private readonly int MIN_ENTRIES_IN_NODE;

        /// <summary>
        /// Returns the current box of one entry. Entries store this delegate rather than a box, so
        /// a child node's box or an item's box is read at the moment of each call.
        /// </summary>
        private delegate BoundingBox2D GetAABB();

        public enum TreeNodeType
        {
            Node, Leaf
        }

        /// <summary>
        /// Base of both node kinds. It holds a cached box and a list of entries, each pairing a box
        /// delegate with either a child node or an item. The cached AABB is refreshed only by Add,
        /// Remove, RecalcAABB or the tree's path helpers, not when an item's box changes on its
        /// own.
        /// </summary>
        private abstract class ITreeNode
        {
            public BoundingBox2D AABB { get; internal set; }
            public List<Tuple<GetAABB, object>> Entries { get { return _entries; } }
            public TreeNodeType NodeType { get; private set; }
            /// <summary>
            /// Leaf nodes reach the tree's box function through this reference, so a leaf must have
            /// it set before Add is called on it.
            /// </summary>
            public RStarTree<T> Tree;

            protected List<Tuple<GetAABB, object>> _entries = new List<Tuple<GetAABB, object>>();

            public ITreeNode(TreeNodeType type)
            {
                NodeType = type;
            }

            /// <summary>
            /// Debug text: node type, cached box, entry count, then each entry's current box.
            /// </summary>
            public override string ToString()
            {
                var sb = new StringBuilder();
                sb.AppendFormat("{0} {1}, {2} items",NodeType,AABB,_entries.Count);
                if (_entries.Count > 0) sb.Append(":");
                foreach (var entry in _entries)
                {
                    sb.Append(" ");
                    sb.Append(entry.Item1());
                }
                return sb.ToString();
            }

            /// <summary>
            /// Rebuilds the cached box from all current entry boxes. It is used after removals,
            /// where the box can shrink and so cannot be updated by a single union.
            /// </summary>
            internal void RecalcAABB()
            {
                AABB = BoundingBox2D.Union(_entries.Select(t => t.Item1()));
            }

            /// <summary>
            /// Node.Add expects a child node and LeafNode.Add expects an item of type T; both widen
            /// the cached box as they append.
            /// </summary>
            public abstract void Add(object obj);
            public abstract void Remove(IEnumerable<object> objects);

            /// <summary>
            /// Sums the intersection areas of one child's box with every entry, itself included,
            /// then subtracts the child's own area so the self-intersection drops out. This leaves
            /// its overlap with its siblings. Example: for children 0..2 by 0..2 and 1..3 by 0..2,
            /// child 0 gives 4 + 2 - 4 = 2.
            /// </summary>
            public float GetOverlap(int childIndex)
            {
                float sum = 0f;
                var box = Entries[childIndex].Item1();
                for(int i=0; i<Entries.Count; i++)
                {
                    var interArea = box.IntersectionArea(Entries[i].Item1());
                    sum += interArea;
                }
                sum -= box.Width * box.Height;
                return sum;
            }

            /// <summary>
            /// Total intersection area of a box with every entry of this node, with no entry left
            /// out.
            /// </summary>
            public float GetOverlap(BoundingBox2D boxToInsert)
            {
                float sum = 0f;
                for (int i = 0; i < Entries.Count; i++)
                {
                    var interArea = boxToInsert.IntersectionArea(Entries[i].Item1());
                    sum += interArea;
                }
                return sum;
            }

            /// <summary>
            /// The same sum, with the entry at excludeChildIndex subtracted back out. ChooseSubtree
            /// passes a child's enlarged box with that child's index, and since the child lies
            /// inside its enlarged box, the result is the enlarged child's overlap with its
            /// siblings only.
            /// </summary>
            public float GetOverlap(BoundingBox2D boxToInsert, int excludeChildIndex)
            {
                float sum = 0f;
                for (int i = 0; i < Entries.Count; i++)
                {
                    var interArea = boxToInsert.IntersectionArea(Entries[i].Item1());
                    sum += interArea;
                }
                sum -= boxToInsert.IntersectionArea(Entries[excludeChildIndex].Item1());
                return sum;
            }

            /// <summary>
            /// The four comparers order entries by one edge, then break ties by the opposite edge
            /// on the same axis and then by a third edge. Split uses the Left and Right orders for
            /// the x axis and the Top and Bottom orders for the y axis.
            /// </summary>
            private static int CompareByLeftRightTop(Tuple<GetAABB, object> a, Tuple<GetAABB, object> b)
            {
                var aAABB = a.Item1();
                var bAABB = b.Item1();
                var cmp = aAABB.Left.CompareTo(bAABB.Left);
                if (cmp != 0) return cmp;
                cmp = aAABB.Right.CompareTo(bAABB.Right);
                if (cmp != 0) return cmp;
                return aAABB.Top.CompareTo(bAABB.Top);
            }
            private static int CompareByRightLeftTop(Tuple<GetAABB, object> a, Tuple<GetAABB, object> b)
            {
                var aAABB = a.Item1();
                var bAABB = b.Item1();
                var cmp = aAABB.Right.CompareTo(bAABB.Right);
                if (cmp != 0) return cmp;
                cmp = aAABB.Left.CompareTo(bAABB.Left);
                if (cmp != 0) return cmp;
                return aAABB.Top.CompareTo(bAABB.Top);
            }

            private static int CompareByTopBottomLeft(Tuple<GetAABB, object> a, Tuple<GetAABB, object> b)
            {
                var aAABB = a.Item1();
                var bAABB = b.Item1();
                var cmp = aAABB.Top.CompareTo(bAABB.Top);
                if (cmp != 0) return cmp;
                cmp = aAABB.Bottom.CompareTo(bAABB.Bottom);
                if (cmp != 0) return cmp;
                return aAABB.Left.CompareTo(bAABB.Left);
            }
            private static int CompareByBottomTopLeft(Tuple<GetAABB, object> a, Tuple<GetAABB, object> b)
            {
                var aAABB = a.Item1();
                var bAABB = b.Item1();
                var cmp = aAABB.Bottom.CompareTo(bAABB.Bottom);
                if (cmp != 0) return cmp;
                cmp = aAABB.Top.CompareTo(bAABB.Top);
                if (cmp != 0) return cmp;
                return aAABB.Left.CompareTo(bAABB.Left);
            }

            /// <summary>
            /// Boxes of the two groups of one candidate cut. AreaValue sums their areas,
            /// MarginValue sums width plus height of each, and OverlapValue is the area of their
            /// intersection; Split compares cuts by these three values.
            /// </summary>
            private class SplitDistribution
            {
                public BoundingBox2D FirstGroupAabb;
                public BoundingBox2D SecondGroupAabb;
                public float AreaValue { get { return FirstGroupAabb.Area + SecondGroupAabb.Area; } }
                public float MarginValue { get { return FirstGroupAabb.Width + FirstGroupAabb.Height + SecondGroupAabb.Width + SecondGroupAabb.Height; } }
                public float OverlapValue { get { return FirstGroupAabb.Intersect(SecondGroupAabb).Area; } }
            }

            /// <summary>
            /// All legal cuts of one node's entries under one sort order. Prefix and suffix unions
            /// are used, so each group box costs one union instead of a pass over the whole group.
            /// </summary>
            private class SplitDistributionList
            {
                public List<SplitDistribution> Distributions { get; private set; }
                /// <summary>
                /// Number of cuts. The first group grows from MIN to MAX + 1 - MIN entries, which
                /// gives MAX - 2 * MIN + 2 choices; for MAX 10 and MIN 4 that is 4 cuts, with first
                /// groups of 4, 5, 6 and 7.
                /// </summary>
                public readonly int DISTRIBUTIONS_COUNT;

                
                private List<Tuple<GetAABB, object>> _sortedEntries;
                private RStarTree<T> _tree;

                public override string ToString()
                {
                    var sb = new StringBuilder();
                    sb.Append("SplitDistributionList");
                    foreach (var entry in _sortedEntries)
                    {
                        sb.Append(" ");
                        sb.Append(entry.Item1());
                    }
                    return sb.ToString();
                }

                /// <summary>
                /// The index arithmetic assumes the node holds MAX + 1 entries, the overflow state
                /// in which Split is called. The entries are copied before sorting, so the node's
                /// own list keeps its order.
                /// </summary>
                public SplitDistributionList(ITreeNode node, Comparison<Tuple<GetAABB, object>> sortComparison, 
                    RStarTree<T> tree)
                {
                    this._tree = tree;
                    DISTRIBUTIONS_COUNT = tree.MAX_ENTRIES_IN_NODE - 2 * tree.MIN_ENTRIES_IN_NODE + 2;
                    this._sortedEntries = new List<Tuple<GetAABB, object>>(node._entries);
                    this._sortedEntries.Sort(sortComparison);
                    Distributions = new List<SplitDistribution>(DISTRIBUTIONS_COUNT);

                    // Prefix pass: cut 0 takes the first MIN boxes and each later cut adds one
                    // more sorted entry. With 11 entries and MIN 4, the first groups cover entries
                    // 0..3, 0..4, 0..5 and 0..6.
                    Distributions.Add(new SplitDistribution
                    {
                        FirstGroupAabb = BoundingBox2D.Union(_sortedEntries.Take(tree.MIN_ENTRIES_IN_NODE).Select(t => t.Item1()))
                    });
                    for (int i = 0; i < DISTRIBUTIONS_COUNT - 1; i++)
                    {
                        Distributions.Add(new SplitDistribution
                        {
                            FirstGroupAabb = Distributions[i].FirstGroupAabb.Union(_sortedEntries[tree.MIN_ENTRIES_IN_NODE + i].Item1())
                        });
                    }

                    // Suffix pass from the other end. The last cut's second group is the final MIN
                    // entries (7..10 in that example), and each earlier cut i adds entry MIN + i,
                    // so cut 0's second group covers 4..10, the complement of 0..3.
                    Distributions[DISTRIBUTIONS_COUNT - 1].SecondGroupAabb = BoundingBox2D.Union(
                        _sortedEntries.AsEnumerable().Reverse().Take(tree.MIN_ENTRIES_IN_NODE).Select(t => t.Item1()));
                    for (int i = DISTRIBUTIONS_COUNT - 2; i >= 0; i--)
                    {
                        Distributions[i].SecondGroupAabb = Distributions[i + 1].SecondGroupAabb.Union(
                            _sortedEntries[tree.MIN_ENTRIES_IN_NODE + i].Item1());
                    }
                }

                /// <summary>
                /// Returns lazy sequences over the sorted copy. The first group is the first MIN +
                /// index entries; the second is the remaining MAX + 1 minus that count, taken from
                /// the end and reversed back into sorted order. For index 2 with MAX 10 and MIN 4,
                /// that is 6 and 5 entries.
                /// </summary>
                public void GetDistribution(int index, out IEnumerable<Tuple<GetAABB, object>> firstGroup, out IEnumerable<Tuple<GetAABB, object>> secondGroup)
                {
                    var dist = Distributions[index];
                    int firstGroupCount = _tree.MIN_ENTRIES_IN_NODE + index;
                    int secondGroupCount = _tree.MAX_ENTRIES_IN_NODE + 1 - firstGroupCount;
                    firstGroup = _sortedEntries.Take(firstGroupCount);
                    secondGroup = _sortedEntries.AsEnumerable().Reverse().Take(secondGroupCount).Reverse();
                }
            }


            /// <summary>
            /// Splits an overflowing node into two new nodes of the same kind without changing the
            /// original, and the caller puts the halves in its place. Each axis gets two sort
            /// orders, and the axis whose cuts have the smaller total margin wins. On that axis the
            /// cut with the least group overlap is taken, with ties going to the smaller total area
            /// and then to the earlier index.
            /// </summary>
            public static void Split(ITreeNode node, out ITreeNode firstNode, out ITreeNode secondNode, RStarTree<T> tree)
            {
                // http://dbs.mathematik.uni-marburg.de/publications/myPapers/1990/BKSS90.pdf
                // 4.2  The split algorithm
                var distributionsListByLeftRight = new SplitDistributionList(node, CompareByLeftRightTop, tree);
                var distributionsListByRightLeft = new SplitDistributionList(node, CompareByRightLeftTop, tree);
                var distributionsListByTopBottom = new SplitDistributionList(node, CompareByTopBottomLeft, tree);
                var distributionsListByBottomTop = new SplitDistributionList(node, CompareByBottomTopLeft, tree);

                // The first sum covers both x-axis orders (Left and Right) and the second covers
                // both y-axis orders (Top and Bottom).
                var verticalDistrs = distributionsListByLeftRight.Distributions.Concat(distributionsListByRightLeft.Distributions);
                var horizontalDistrs = distributionsListByTopBottom.Distributions.Concat(distributionsListByBottomTop.Distributions);

                var verticalMarginsSum = verticalDistrs.Sum(d => d.MarginValue);
                var horizontalMarginsSum = horizontalDistrs.Sum(d => d.MarginValue);

                // Because the test is strict, equal margin sums choose the Top and Bottom orders.
                bool isVerticalSplitAxis = verticalMarginsSum < horizontalMarginsSum;
                SplitDistributionList bestDistributionList = isVerticalSplitAxis ? distributionsListByLeftRight : distributionsListByTopBottom;
                SplitDistributionList alternativeDistributionList = isVerticalSplitAxis ? distributionsListByRightLeft : distributionsListByBottomTop;

                var allDistributionsOnBestAxis = bestDistributionList.Distributions.Concat(
                    alternativeDistributionList.Distributions);

                // Overlap values are indexed 0..2*count-1. The first count entries belong to the
                // primary order of the chosen axis and the rest to its alternative order; the
                // winner is looked up below with the same numbering.
                float[] resultOverlapValues = new float[bestDistributionList.DISTRIBUTIONS_COUNT*2];
                {
                    int index = 0;
                    foreach (var dist in allDistributionsOnBestAxis)
                    {
                        resultOverlapValues[index] = dist.OverlapValue;
                        index++;
                    }
                }

                var minOverlapValue = resultOverlapValues.Min();
                // Collects every index whose overlap equals the minimum exactly, so several cuts
                // with zero overlap all go on to the area tie-break.
                var indices = resultOverlapValues.Select((v, i) => v == minOverlapValue ? i : -1).Where(i => i != -1).ToArray();   // min
                int selectedDistributionIndex;
                if (indices.Length == 1)
                {
                    selectedDistributionIndex = indices[0];
                }
                else
                {
                    var inter = new List<Tuple<int, SplitDistribution>>(indices.Length);
                    foreach (var index in indices)
                    {
                        if (index < bestDistributionList.DISTRIBUTIONS_COUNT)
                            inter.Add(Tuple.Create(index, bestDistributionList.Distributions[index]));
                        else
                            inter.Add(Tuple.Create(index, alternativeDistributionList.Distributions[index - bestDistributionList.DISTRIBUTIONS_COUNT]));
                    }
                    var minArea = float.MaxValue;
                    selectedDistributionIndex = -1;
                    foreach (var dist in inter)
                    {
                        var area = dist.Item2.AreaValue;
                        if (area < minArea)
                        {
                            minArea = area;
                            selectedDistributionIndex = dist.Item1;
                        }
                    }
                }
                IEnumerable<Tuple<GetAABB, object>> minGroup, maxGroup;
                // Indices at or above DISTRIBUTIONS_COUNT refer to the alternative order, so the
                // count is subtracted to get the cut index within that list.
                if (selectedDistributionIndex < bestDistributionList.DISTRIBUTIONS_COUNT)
                    bestDistributionList.GetDistribution(selectedDistributionIndex, out minGroup, out maxGroup);
                else
                    alternativeDistributionList.GetDistribution(
                        selectedDistributionIndex - bestDistributionList.DISTRIBUTIONS_COUNT, out minGroup, out maxGroup);

                // The new nodes start empty and are filled through Add, which builds their boxes.
                // CreateNode copies the node kind and, for inner nodes, the kind of their
                // children.
                firstNode = CreateNode(node);
                secondNode = CreateNode(node);
                foreach (var entry in minGroup)
                {
                    firstNode.Add(entry.Item2);
                }
                foreach (var entry in maxGroup)
                {
                    secondNode.Add(entry.Item2);
                }
            }

            /// <summary>
            /// Writes the cached box as a four-number array in Left, Top, Right, Bottom order, the
            /// order that DeserializeKeys reads back.
            /// </summary>
            public virtual JObject SerializeKeys(SerializeContext context)
            {
                var jsonObject = new JObject();
                jsonObject.Add("aabb", JRaw.Create(new JArray() { AABB.Left, AABB.Top, AABB.Right, AABB.Bottom }.CreateReader()));
                return jsonObject;
            }

            /// <summary>
            /// Restores only the cached box, and subclasses then rebuild their entries. The level
            /// argument is passed through for them.
            /// </summary>
            public virtual void DeserializeKeys(JObject jsonObject, IList<T> dataItems, int level)
            {
                JArray aabbArray = (JArray) jsonObject["aabb"];
                var left = (float) aabbArray[0];
                var top = (float) aabbArray[1];
                var right = (float) aabbArray[2];
                var bottom = (float) aabbArray[3];
                AABB = new BoundingBox2D(left, top, right, bottom);
            }
        }

        /// <summary>
        /// Inner node whose entries are child nodes. ChildrenType tells whether those children are
        /// leaves, which decides how ChooseSubtree and deserialization treat them.
        /// </summary>
        private class Node : ITreeNode
        {
            readonly TreeNodeType _childrenType;
            public TreeNodeType ChildrenType {  get { return _childrenType; } }
            /// <summary>
            /// Casts the entry at the index to a node, which holds because inner nodes store only
            /// child nodes.
            /// </summary>
            public ITreeNode this[int index] { get { return (ITreeNode)_entries[index].Item2; } }

            public Node(TreeNodeType childrenType) : base(TreeNodeType.Node)
            {
                _childrenType = childrenType;
            }

            /// <summary>
            /// Widens the cached box by the child's box, taking the child's box as it is for the
            /// first entry so the default box of an empty node is not unioned in. The stored
            /// delegate reads the child's box live.
            /// </summary>
            public override void Add(object obj)
            {
                ITreeNode node = (ITreeNode) obj;
                if (_entries.Count == 0)
                {
                    AABB = node.AABB;
                }
                else
                {
                    AABB = AABB.Union(node.AABB);
                }
                _entries.Add(Tuple.Create((GetAABB)(() => node.AABB), (object)node));
            }

            /// <summary>
            /// The child is found by the index recorded in the last path step, which must point
            /// into this node. This node's box is then rebuilt, followed by every box on the path
            /// from the bottom up.
            /// </summary>
            public void Remove(ITreeNode node, IEnumerable<Tuple<Node, int>> pathToNode)
            {
                int childIndex = pathToNode.Last().Item2;
                _entries.RemoveAt(childIndex);

                RecalcAABB();
                foreach (var parent in pathToNode.Reverse())
                {
                    parent.Item1.RecalcAABB();
                }
            }

            /// <summary>
            /// Removes each object by reference match against the stored entries; an object that is
            /// not present gives index -1, and RemoveAt then throws. The box is rebuilt once after
            /// all removals.
            /// </summary>
            public override void Remove(IEnumerable<object> objects)
            {
                foreach (var obj in objects)
                {
                    int index = _entries.FindIndex(t => t.Item2 == obj);
                    _entries.RemoveAt(index);
                }
                RecalcAABB();
            }

            /// <summary>
            /// Writes the box plus a nodes array holding each child's serialized form. Children
            /// that are leaves are added through a raw copy of their JSON, and deeper children are
            /// added as their JObject.
            /// </summary>
            public override JObject SerializeKeys(SerializeContext context)
            {
                var jsonObject = base.SerializeKeys(context);
                var array = new JArray();
                foreach (var entry in _entries)
                {
                    var child = entry.Item2 as ITreeNode;
                    var childJson = child.SerializeKeys(context);
                    if (ChildrenType == TreeNodeType.Leaf)
                    {
                        array.Add(JRaw.Create(childJson.CreateReader()));
                    }
                    else
                    {
                        array.Add(childJson);    
                    }
                }
                jsonObject.Add("nodes", array);
                return jsonObject;
            }

            /// <summary>
            /// Here level is the level of the children to build: 1 means leaves, 2 means inner
            /// nodes whose children are leaves, and higher means inner nodes of inner nodes. Each
            /// child is given level - 1, so with maxLevel 3 the root receives 2, its children 1 and
            /// the leaves 0. Entries are added directly rather than through Add, so the box read
            /// from JSON is kept.
            /// </summary>
            public override void DeserializeKeys(JObject jsonObject, IList<T> dataItems, int level)
            {
                base.DeserializeKeys(jsonObject, dataItems, level);
                var jsonArray = (JArray) jsonObject["nodes"];
                var nodeCount = jsonArray.Count;
                for (int i = 0; i < nodeCount; i++)
                {
                    ITreeNode node;
                    if (level == 1)
                        node = new RStarTree<T>.LeafNode { Tree = Tree };
                    else
                        node = new RStarTree<T>.Node(level == 2 ? TreeNodeType.Leaf : TreeNodeType.Node) { Tree = Tree };
                    // The entry is stored before the child is filled. Its delegate reads the
                    // child's box only when called, so it sees the box the child reads from JSON
                    // on the next line.
                    _entries.Add(Tuple.Create((GetAABB)(() => node.AABB), (object)node));
                    var childJsonObject = (JObject) jsonArray[i];
                    node.DeserializeKeys(childJsonObject, dataItems, level - 1);
                }
            }
        }

        /// <summary>
        /// Leaf whose entries are items of type T; their boxes come from the tree's box function on
        /// every read.
        /// </summary>
        private class LeafNode : ITreeNode
        {
            public LeafNode() : base(TreeNodeType.Leaf)
            {
            }

            /// <summary>
            /// Computes the item's box once to widen the cached box, but the stored delegate calls
            /// the box function again on each read. The entry box therefore follows the item, while
            /// the cached node box stays as computed until the next recalculation.
            /// </summary>
            public override void Add(object obj)
            {
                T data = (T) obj;
                var dataAABB = Tree._funcGetAABBForT(data);
                if (_entries.Count == 0)
                {
                    AABB = dataAABB;
                }
                else
                {
                    AABB = AABB.Union(dataAABB);
                }
                _entries.Add(Tuple.Create<GetAABB, object>(() => Tree._funcGetAABBForT(data), data));
            }

            /// <summary>
            /// Matches items with == on object, that is by reference, so the caller must pass the
            /// objects taken from Entries; the box is rebuilt once at the end.
            /// </summary>
            public override void Remove(IEnumerable<object> objects)
            {
                foreach (var data in objects)
                {
                    int index = _entries.FindIndex(t => t.Item2 == data);
                    _entries.RemoveAt(index);
                }
                RecalcAABB();
            }

            /// <summary>
            /// Writes the integer key the caller gives each item, and adds the entry count to the
            /// shared context that the tree writes out as the total count.
            /// </summary>
            public override JObject SerializeKeys(SerializeContext context)
            {
                var jsonObject = base.SerializeKeys(context);

                var array = new JArray();
                foreach (var entry in _entries)
                {
                    var data = (T) entry.Item2;
                    var key = context.GetItemKeyFunc(data);
                    array.Add(key);
                }

                jsonObject.Add("keys", array);

                context.SerializedItemsCount += _entries.Count;
                
                return jsonObject;
            }

            /// <summary>
            /// Each key is used directly as an index into dataItems, so the keys written by
            /// SerializeKeys must be the items' positions in the list given here. Entries are added
            /// without Add, which keeps the box read from JSON.
            /// </summary>
            public override void DeserializeKeys(JObject jsonObject, IList<T> dataItems, int level)
            {
                base.DeserializeKeys(jsonObject, dataItems, level);

                var jsonArray = (JArray) jsonObject["keys"];
                var nodeCount = jsonArray.Count;
                for (int i = 0; i < nodeCount; i++)
                {
                    int dataKey = (int) jsonArray[i];
                    T data = dataItems[dataKey];
                    _entries.Add(Tuple.Create<GetAABB, object>(() => Tree._funcGetAABBForT(data), data));
                }
            }
        }


        /// <summary>
        /// State of one overflow run. It holds the node currently overflowing with its path from
        /// the root, a queue of removed entries waiting to be inserted again, and the nodes that
        /// have already given up entries for reinsertion in this run; those nodes are split if they
        /// overflow again.
        /// </summary>
        class OverflowContext
        {
            public ITreeNode OverflownNode;
            /// <summary>
            /// The run is finished only when no node is overflowing and the queue is empty.
            /// </summary>
            public bool IsResolved { get { return OverflownNode == null && !HasItemsForReinsert; } }
            public List<Tuple<Node, int>> PathToNode { get; internal set; }     // parents of OverflownNode

            public bool HasItemsForReinsert { get { return _itemsForReinsert.Count != 0; } }
            public readonly List<ITreeNode> ReinsertedNodes = new List<ITreeNode>();

            //   first item is the data  (T) or node (ITreeNode)
            //   second item is the level where we should re-insert  - 0 for data, n for tree levels

            Queue<Tuple<object, int>> _itemsForReinsert = new Queue<Tuple<object, int>>();


            public OverflowContext(ITreeNode overflownNode, List<Tuple<Node, int>> pathToNode)
            {
                UpdateOverflownNode(overflownNode, pathToNode);
            }

            /// <summary>
            /// Expects at least one object, all from the same node, because the level of the whole
            /// batch is read from the first. Example: a node whose children are leaves starts at
            /// level 1, steps down once to a leaf and ends at level 2.
            /// </summary>
            public void AddItemsForReinsert(IEnumerable<object> objects)
            {
                // objects should be of type T or ITreeNode
                // depending on it's type calculate the correct level for re-insert
                // using simple counting of How many levels down before the Leaf node is reached + 1
                //   T - 0
                //   leaf node - 1
                //   node containing leaf nodes  - 2
                //   node containing node of leaf nodes  - 3

                int level = 0;
                var firstObject = objects.First();

                if (firstObject is T)
                {
                    level = 0;
                }
                else
                {
                    level = 1;
                    var node = (ITreeNode) firstObject;
                    while (node.NodeType != TreeNodeType.Leaf)
                    {
                        node = (ITreeNode) node.Entries.First().Item2;
                        level++;
                    }
                }

                foreach (var obj in objects)
                {
                    _itemsForReinsert.Enqueue(Tuple.Create(obj, level));
                }
            }

            /// <summary>
            /// Items come out in the order they were queued, so reinsertion follows the order
            /// chosen in OverflowTreatment.
            /// </summary>
            public Tuple<object, int> DequeueItemForReinsert()
            {
                return _itemsForReinsert.Dequeue();
            }

            /// <summary>
            /// Replaces the overflowing node and its path but keeps the queue and the
            /// reinserted-node list, so an overflow found during reinsertion continues the same
            /// run.
            /// </summary>
            public void UpdateOverflownNode(ITreeNode overflownNode, List<Tuple<Node, int>> pathToNode)
            {
                OverflownNode = overflownNode;
                PathToNode = pathToNode;
            }
        }

        /// <summary>
        /// Top node: a leaf while the tree has one level, and an inner node after the first root
        /// split.
        /// </summary>
        ITreeNode _root;
        int _maxLevel;              // how levels the three has 
        
        /// <summary>
        /// Each tree keeps its own box function; leaf nodes read it through their tree.
        /// </summary>
        Func<T, BoundingBox2D> _funcGetAABBForT;
        string _name;

        /// <summary>
        /// Non-null only while an Add is resolving overflow. Nested InsertInternal calls made
        /// during reinsertion find it and reuse it instead of starting a new run.
        /// </summary>
        OverflowContext _overflowContext;
        /// <summary>
        /// State of the running GetItems call, kept in fields so the recursive helper needs no
        /// extra arguments; the tree can run one query at a time.
        /// </summary>
        BoundingBox2D _getItemsAABB;
        Func<T, bool> _getItemsFilter;
        List<T> _getItemsCollection;

        /// <summary>
        /// Clear runs first to build an empty leaf root; it does not depend on the limits set after
        /// it.
        /// </summary>
        public RStarTree(int maxEntriesInNode, Func<T, BoundingBox2D> funcGetAABBForT, string name)
        {
            Clear();

            MAX_ENTRIES_IN_NODE = maxEntriesInNode;
            MIN_ENTRIES_IN_NODE = (int) Math.Round(maxEntriesInNode*0.4);

            _funcGetAABBForT = funcGetAABBForT;
            this._name = name;
        }

        #region public API

        /// <summary>
        /// Drops every node by replacing the root with an empty leaf of one level, and discards any
        /// pending overflow state.
        /// </summary>
        public void Clear()
        {
            _root = new LeafNode { Tree = this };
            _maxLevel = 1;
            _overflowContext = null;
        }

        #region Add

        /// <summary>
        /// Level 0 marks the object as an item, so InsertInternal takes its box from the box
        /// function and places it in a leaf.
        /// </summary>
        public void Add(T data)
        {
            // standard non-recursive R*-tree algorithm for data
            //   Insert (Entry,level)
            InsertInternal(data, 0);
        }

        #endregion


        #region Get

        /// <summary>
        /// Appends to the caller's list every item that passes the filter and whose current box
        /// intersects aabb; the list is not cleared first. Within each visited leaf, the filter
        /// runs before the box test.
        /// </summary>
        public void GetItems(BoundingBox2D aabb, Func<T, bool> getItemsFilter, ref List<T> items)
        {
            _getItemsAABB = aabb;
            _getItemsFilter = getItemsFilter;
            _getItemsCollection = items;
            GetItems(_root, _maxLevel);
            _getItemsFilter = null;
            _getItemsCollection = null;
        }
        /// <summary>
        /// Counts levels down from _maxLevel, so level 1 is reached exactly at leaves, where the
        /// entries are items. Above that level, subtrees whose child box misses the query box are
        /// skipped.
        /// </summary>
        void GetItems(ITreeNode node, int currentLevel)
        {
            if (currentLevel == 1)
            {
                // leaf
                foreach (var tuple in node.Entries)
                {
                    var data = (T) tuple.Item2;
                    if (_getItemsFilter(data))
                        if (_getItemsAABB.IntersectsWith(tuple.Item1()))
                            _getItemsCollection.Add(data);
                }
            }
            else
            {
                foreach (var tuple in node.Entries)
                {
                    if (_getItemsAABB.IntersectsWith(tuple.Item1()))
                    {
                        GetItems((ITreeNode)tuple.Item2, currentLevel - 1);
                    }
                }
            }
        }

        #endregion

        #endregion

        #region Insert

        /// <summary>
        /// Chooses a node and subtree (iteratively) in which the new bounding box is inserted.
        /// </summary>

        ITreeNode ChooseSubtree(BoundingBox2D boxToInsert, int level, out List<Tuple<Node, int>> path)
        {
            // The returned node sits at level + 1: a leaf for an item at level 0, or otherwise the
            // node that receives a reinserted subtree of the given level. path records each inner
            // node passed, with the child index taken, from the root down; it stays empty when the
            // root is a leaf and is returned.
            ITreeNode resultNode = null;
            path = new List<Tuple<Node, int>>();

            if (_root.NodeType == TreeNodeType.Leaf)
                return _root;

            var curNode = _root;
            int curLevel = _maxLevel;
            while (curLevel - 1 != level)
            {
                // ChooseSubtree of R*-tree
                //CS2
                //  if the child who's pointer (index) is the last (Cp or Np) is a leaf - pick rhe child 
                //  which area need least overlap enlargement (resolve ties with smallest area enlargemnt)
                //
                //  otherwise (node is not a leaf) - pick the child (of curNode) which area need least area enlargement
                //   user smallest area to resolve ties
                //
                // http://dbs.mathematik.uni-marburg.de/publications/myPapers/1990/BKSS90.pdf
                //  4.1 ChooseSubtree

                Node node = (Node)curNode;

                // Just above the leaves, the child is chosen by least growth of overlap with its
                // siblings. Example: for children 0..2 by 0..2 and 1..3 by 0..2 and a box 3..4 by
                // 0..1, widening child 0 to 0..4 raises its overlap from 2 to 4, while widening
                // child 1 to 1..4 leaves it at 2, so child 1 is taken.
                if (node.ChildrenType == TreeNodeType.Leaf)
                {
                    // iterate over node entries. Pointers will identify Leaf (not Node)
                    var overlapDeltas = new float[node.Entries.Count];
                    for (int i = 0; i < node.Entries.Count; i++)
                    {
                        var aabb = node[i].AABB;
                        var aabbUnion = aabb.Union(boxToInsert);
                        overlapDeltas[i] = node.GetOverlap(aabbUnion, i) - node.GetOverlap(i);
                    }

                    float leastOverlapEnlargement = overlapDeltas.Min();
                    // min overlap: just take the index
                    var indicesOfLeastOverlapEnlargement = overlapDeltas.Select((enl, i) => enl == leastOverlapEnlargement ? i : -1).Where(i => i != -1).ToArray();   // min

                    if (indicesOfLeastOverlapEnlargement.Length == 1)
                    {
                        int indexOfLeastOverlapEnlargement = indicesOfLeastOverlapEnlargement[0];
                        // Returning here without descending is correct because the chosen child is
                        // a leaf, the target for items. For higher target levels the loop ends
                        // before it reaches a node whose children are leaves.
                        path.Add(Tuple.Create(node, indexOfLeastOverlapEnlargement));
                        resultNode = node[indexOfLeastOverlapEnlargement];
                        return resultNode;
                    }

                    // if there are ties: calculate area enlargment, pick child pointer with least enlargment
                    var areaEnlargements = new float[indicesOfLeastOverlapEnlargement.Length];
                    for (int i = 0; i < indicesOfLeastOverlapEnlargement.Length; i++)
                    {
                        var index = indicesOfLeastOverlapEnlargement[i];
                        var item = node[index];
                        areaEnlargements[i] = item.AABB.Union(boxToInsert).Area - node[index].AABB.Area;
                    }

                    float leastAreaEnlargement = areaEnlargements.Min();
                    // min overlap: just take the index
                    var indicesOfLeastAreaEnlargement = areaEnlargements.Select((areaEnl, i) => areaEnl == leastAreaEnlargement ? 
                        indicesOfLeastOverlapEnlargement[i] : -1).Where(nodeIndex => nodeIndex != -1).ToArray();   // min

                    if (indicesOfLeastAreaEnlargement.Length == 1)
                    {
                        int indexOfLeastAreaEnlargement = indicesOfLeastAreaEnlargement[0];
                        path.Add(Tuple.Create(node, indexOfLeastAreaEnlargement));
                        resultNode = node[indexOfLeastAreaEnlargement];
                        return resultNode;
                    }
                    else
                    {
                        // CL2
                        // resolve with min area
                        int resultIndex = indicesOfLeastAreaEnlargement[0];
                        float minArea = node[resultIndex].AABB.Area;
                        for (int i = 1; i < indicesOfLeastAreaEnlargement.Length; i++)
                        {
                            var index = indicesOfLeastAreaEnlargement[i];
                            var area = node[index].AABB.Area;
                            if (area < minArea)
                            {
                                resultIndex = index;
                                minArea = area;
                            }
                        }

                        int indexOfMinAreaEnlargement = resultIndex;
                        path.Add(Tuple.Create(node, indexOfMinAreaEnlargement));
                        resultNode = node[indexOfMinAreaEnlargement];
                        return resultNode;
                    }
                }
                else
                {
                    // CS2
                    // area enlargement
                    float[] areaValues = new float[node.Entries.Count];
                    for (int i = 0; i < node.Entries.Count; i++)
                    {
                        areaValues[i] = node[i].AABB.Area;
                    }
                    var areaUnions = new float[node.Entries.Count];
                    for (int i = 0; i < node.Entries.Count; i++)
                    {
                        areaUnions[i] = node[i].AABB.Union(boxToInsert).Area - areaValues[i];
                    }

                    float leastAreaEnlargement = areaUnions.Min();
                    var indicesOfLeastAreaEnlargement = areaUnions.Select((enl, i) => enl == leastAreaEnlargement ? i : -1).Where(i => i != -1).ToArray();   // min

                    int indexOfLeastAreaEnlargement;
                    if (indicesOfLeastAreaEnlargement.Length == 1)
                    {
                        indexOfLeastAreaEnlargement = indicesOfLeastAreaEnlargement[0];
                    }
                    else
                    {
                        // resolve with min area
                        int resultIndex = indicesOfLeastAreaEnlargement[0];
                        float minArea = node[resultIndex].AABB.Area;
                        for (int i = 1; i < indicesOfLeastAreaEnlargement.Length; i++)
                        {
                            var index = indicesOfLeastAreaEnlargement[i];
                            var area = node[index].AABB.Area;
                            if (area < minArea)
                            {
                                resultIndex = index;
                                minArea = area;
                            }
                        }
                        indexOfLeastAreaEnlargement = resultIndex;
                    }

                    path.Add(Tuple.Create(node, indexOfLeastAreaEnlargement));
                    curNode = node[indexOfLeastAreaEnlargement];
                }
                // One level down per step; the loop ends when curLevel equals level + 1.
                curLevel--;
            }
            resultNode = curNode;

            return resultNode;
        }

        /// <summary>
        /// Places an item at level 0, or a whole subtree at level 1 or higher during reinsertion,
        /// then resolves any overflow this causes. It also runs nested inside OverflowTreatment for
        /// queued entries, and the shared context makes those nested calls part of the same run.
        /// </summary>
        void InsertInternal(object dataOrNode, int level)
        {
            // Inserts dataOrNode - using "new" version of R*-Tree algorithm. 
            // Effectively runs R*-Tree Insert once or multiple times
            // http://dbs.mathematik.uni-marburg.de/publications/myPapers/1990/BKSS90.pdf
            // see 4.3  Reinsert

            // Based on http://archive.gamedev.net/archive/reference/programming/features/aabb/index.html
            // and          http://archive.gamedev.net/archive/reference/programming/features/rbushLazyness/index.html

            // Note - asserts that for levels 0..max level: dataOrNode should be of type T or ITreeNode
            BoundingBox2D aabb;
            if (level == 0)
                aabb = _funcGetAABBForT((T)dataOrNode);
            else
                aabb = ((ITreeNode) dataOrNode).AABB;

            List<Tuple<Node, int>> path;
            var node = ChooseSubtree(aabb, level, out path);

            // Measured before Add: a node already holding MAX entries will hold MAX + 1 after it,
            // which is the overflow condition.
            var isNodeOverflown = node.Entries.Count == MAX_ENTRIES_IN_NODE;

            node.Add(dataOrNode);
            // The parents are widened right away, so the path holds correct boxes even when no
            // overflow follows.
            RecalcParentsAABBsOnAdd(node, path);

            if (isNodeOverflown)
            {
                // handle overflown
                //  OverflowTreatment
                //  need to handle situation where an overflown node is re-inserted and results in another overflown node being found.
                // http://dbs.mathematik.uni-marburg.de/publications/myPapers/1990/BKSS90.pdf
                // see 4.3  Reinsert
                if (_overflowContext == null)
                {
                    _overflowContext = new OverflowContext(node, path);
                }
                else
                {
                    _overflowContext.UpdateOverflownNode(node, path);
                }

                // The null check covers a nested InsertInternal that overflowed. Its own loop
                // drains the shared context until resolved and sets the field to null, so this
                // outer loop must then stop.
                while (_overflowContext != null ? !_overflowContext.IsResolved : false)
                {
                    OverflowTreatment(_overflowContext);
                }
                // Clearing the context ends the run, so the next Add starts with an empty
                // reinserted-node list.
                _overflowContext = null;
            }
        }

        #endregion

        #region Overflow

        /// <summary>
        /// Does one step per call. It inserts one queued entry, or takes entries out of the
        /// overflowing node for reinsertion the first time that node overflows in this run, or
        /// otherwise splits the node. The root is never reinserted, only split.
        /// </summary>
        void OverflowTreatment(OverflowContext context)
        {
            if (context.OverflownNode == null)
            {
                var tuple = context.DequeueItemForReinsert();
                InsertInternal(tuple.Item1, tuple.Item2);
            }
            else
            {
                var entries = context.OverflownNode.Entries;
                if (context.OverflownNode != _root && !context.ReinsertedNodes.Contains(context.OverflownNode))
                {
                    context.ReinsertedNodes.Add(context.OverflownNode);

                    // reinsert 
                    //  simplified version if R*-Tree's ReInsert algorithm
                    //  http://dbs.mathematik.uni-marburg.de/publications/myPapers/1990/BKSS90.pdf
                    //  see 4.3  Reinsert

                    var overflownAABB = context.OverflownNode.AABB;
                    Vector2 mainAABBCenter = overflownAABB.Center;

                    // list of distances of all the child AABBs from the main AABB's center
                    var distances = new List<DistanceInfo>(MAX_ENTRIES_IN_NODE + 1);
                    distances.AddRange(entries.Select((t, i) =>
                    {
                        // Squared distances keep the same order as true distances and need no
                        // square root.
                        var dist = (mainAABBCenter - t.Item1().Center).LengthSquared();
                        return new DistanceInfo(i, dist);
                    }));

                    // sort from distant to closest
                    distances.Sort((a, b) =>
                    {
                        var cmpFarClose = b.Distance.CompareTo(a.Distance);
                        return cmpFarClose;
                    });

                    // pick first items
                    var length = (int) Math.Round(MAX_ENTRIES_IN_NODE*0.3);

                    var itemsForReinsert = new List<object>(distances.Take(length).Select(t => entries[t.ItemIndex].Item2).Reverse());
                    // Remove rebuilds only this node's box; RecalcParentsAABBs then shrinks the
                    // ancestors.
                    context.OverflownNode.Remove(itemsForReinsert);

                    // don't forget to update the bounding boxes of the node and it's parents
                    RecalcParentsAABBs(context.PathToNode);

                    // With no overflowing node, the following steps take entries from the queue.
                    // The same node may overflow again later in this run and will then be split.
                    context.OverflownNode = null;
                    context.AddItemsForReinsert(itemsForReinsert);
                }
                else
                {
                    // If the current node has alreary been reinserted we need to split it instead of reinserting items.
                    ITreeNode splitResult1, splitResult2;
                    // Split leaves the old node untouched. Below, the halves either go under a new
                    // root or take the old node's place in its parent.
                    ITreeNode.Split(context.OverflownNode, out splitResult1, out splitResult2, this);

                    if (context.OverflownNode == _root)
                    {
                        // the root node was overflow - add new root containing the splitted nodes
                        _root = new Node(splitResult1.NodeType);
                        // The new root's children type is the kind of the halves, and the extra
                        // level keeps the level counts of GetItems and ChooseSubtree in step with
                        // the tree's height.
                        _maxLevel++;
                        _root.Add(splitResult1);
                        _root.Add(splitResult2);
                        context.OverflownNode = null;
                    }
                    else
                    {
                        // split one of the inner nodes
                        var parent = context.PathToNode.Last().Item1;
                        // Removes the overflowing child by the index stored in the last path step
                        // and refreshes the boxes up the path; both halves are then appended.
                        parent.Remove(context.OverflownNode, context.PathToNode);
                        parent.Add(splitResult1);
                        // Checked between the two adds: if the parent is full after the first
                        // half, the second half pushes it to MAX + 1 and the overflow moves up one
                        // level.
                        bool isParentOverflown = parent.Entries.Count == MAX_ENTRIES_IN_NODE;
                        parent.Add(splitResult2);
                        RecalcParentsAABBs(context.PathToNode);
                        if (isParentOverflown == false)
                        {
                            context.OverflownNode = null;
                        }
                        else
                        {
                            // The last path step belongs to the parent itself, so dropping it
                            // leaves the parent's own ancestors as its path. This is the list
                            // built by ChooseSubtree, changed in place.
                            context.PathToNode.RemoveAt(context.PathToNode.Count - 1);
                            context.UpdateOverflownNode(parent, context.PathToNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pairs an entry's position in the node with its squared center distance, so the position
        /// survives sorting.
        /// </summary>
        class DistanceInfo
        {
            public int ItemIndex;
            public float Distance;

            public DistanceInfo(int itemIndex, float distance)
            {
                ItemIndex = itemIndex;
                Distance = distance;
            }

            public override string ToString()
            {
                return string.Format("DistanceInfo ItemIndex:{0} Distance:{1}",ItemIndex,Distance);
            }
        }

        #endregion

        #region Utils

        /// <summary>
        /// After an add, ancestors can only grow, so each is widened by its child's new box from
        /// the direct parent up to the root instead of being rebuilt. An empty path means the node
        /// is the root.
        /// </summary>
        void RecalcParentsAABBsOnAdd(ITreeNode enlargedNode, IEnumerable<Tuple<Node, int>> pathToNode)
        {
            if (pathToNode.Count() == 0)
                return;
            var childAABB = enlargedNode.AABB;
            foreach (var parent in pathToNode.Reverse())
            {
                var node = parent.Item1;
                childAABB = node.AABB = node.AABB.Union(childAABB);
            }
        }

        /// <summary>
        /// After removals, boxes may shrink, so each ancestor is rebuilt from all its entries. The
        /// bottom-up order lets each parent read its child's updated box through the entry
        /// delegate.
        /// </summary>
        void RecalcParentsAABBs(IEnumerable<Tuple<Node, int>> parents)
        {
            foreach (var parent in parents.Reverse())
            {
                var node = parent.Item1;
                node.RecalcAABB();
            }
        }

        /// <summary>
        /// Builds an empty node of the same kind as the given one; leaves get the same Tree
        /// reference.
        /// </summary>
        static ITreeNode CreateNode(ITreeNode similarNode)
        {
            switch (similarNode.NodeType)
            {
                case TreeNodeType.Leaf:
                    return new LeafNode { Tree = similarNode.Tree };
                default:
                    return new Node(((Node) similarNode).ChildrenType);
            }
        }

        #endregion

        #region serialize

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are dropped unless DEBUG_DUMP
        /// is defined where they are made.
        /// </summary>
        [Conditional("DEBUG_DUMP")]
        private void _DebugDump(string message)
        {

        }
        /// <summary>
        /// Writes maxLevel, the total item count gathered while the leaves write their keys, and
        /// the nested root. getItemKeyFunc must give each item its index in the list that
        /// DeserializeKeys will later receive.
        /// </summary>
        public JObject SerializeKeys(Func<T, int> getItemKeyFunc)
        {
            var json = new JObject();
            json.Add("maxLevel", _maxLevel);
            var ctx = new SerializeContext() { GetItemKeyFunc = getItemKeyFunc };
            // The root is serialized before count is added, because the count is known only after
            // every leaf has been written.
            var rootSerialized = _root.SerializeKeys(ctx);
            json.Add("count", ctx.SerializedItemsCount);
            json.Add("root", rootSerialized);
            return json;
        }

        /// <summary>
        /// Replaces the current structure with one rebuilt from JSON made by SerializeKeys, looking
        /// items up by key in dataItems. The only check is that the stored count matches
        /// dataItems.Count; on a mismatch it raises a Trace assertion and returns false, leaving
        /// the tree unchanged.
        /// </summary>
        public bool DeserializeKeys(JObject jsonObject, IList<T> dataItems)
        {
            var dataItemsCount = (int) jsonObject["count"];
            if (dataItems.Count != dataItemsCount)
            {
                Trace.Assert(false, "RTree jsonObject and dataItems do not match");
                return false;
            }

            _maxLevel = (int) jsonObject["maxLevel"];
            // The root's type follows from maxLevel in the same way as in Node.DeserializeKeys,
            // and the root is passed maxLevel - 1, the level of its children.
            if (_maxLevel == 1)
            {
                _root = new LeafNode { Tree = this };
            }
            else
            {
                _root = new Node(_maxLevel == 2 ? TreeNodeType.Leaf : TreeNodeType.Node) { Tree = this };
            }

            var rootJsonObject = (JObject) jsonObject["root"];
            _root.DeserializeKeys(rootJsonObject, dataItems, _maxLevel - 1);

            return true;
        }

        /// <summary>
        /// Carries the key function down the recursion and collects the number of items written.
        /// </summary>
        class SerializeContext
        {
            public Func<T, int> GetItemKeyFunc;
            public int SerializedItemsCount;
        }

        #endregion
    }
}
