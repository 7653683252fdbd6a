using System.Collections.Generic;
using System.Linq;
using System.Text;

using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.RKSolver;

/// <summary>
/// Coincident nodes keyword
/// </summary>
internal sealed class CoincidentNodeKeyword : Keyword
{
    /// <summary>
    /// tree data structure
    /// store all nodes are connected, each set is a hash set of int
    /// </summary>
    private List<HashSet<int>> tree;

    /// <summary>
    /// Initialize
    /// </summary>
    public CoincidentNodeKeyword()
        : base(DecodeCache.DecodeString(-1542699562))
    {
        // Each set is one group of coincident nodes; no node sits in two sets once merges finish.
        this.tree = new List<HashSet<int>>();
    }

    /// <summary>
    /// Store things read from keyword to tree data structure
    /// </summary>
    /// <param name="inputNodes">what nodes are connected</param>
    internal void MergeCoincidentGroup(IEnumerable<int> inputNodes)
    {
        // if only one node is specified, we just return since we do not want to add anything to the tree
        if (inputNodes == null || inputNodes.Count() < 2)
        {
            return;
        }

        // The sequence is enumerated again for each count and ElementAt, so a lazy source is
        // walked many times.
        int nodeInfoCount = inputNodes.Count();

        int firstNode = inputNodes.ElementAt(0);

        // special treatment for the first node
        int treeIndex = this.ContainedInWhichTreeNode(firstNode, -1);
        // The first node is in no group yet, so it starts a new group that the rest join.
        if (treeIndex == -1)
        {
            HashSet<int> newSet = new HashSet<int>();
            newSet.Add(firstNode);
            this.tree.Add(newSet);
            treeIndex = this.tree.Count - 1;
        }

        // handle the rest of the nodes
        for (int i = 1; i < nodeInfoCount; i++)
        {
            int currentNode = inputNodes.ElementAt(i);
            // The current group is excluded so only another group holding the node triggers a
            // merge.
            int returnedIndex = this.ContainedInWhichTreeNode(currentNode, treeIndex);
            if (returnedIndex == -1)
            {
                // The node is new to every group, so it joins the current group.
                this.tree[treeIndex].Add(currentNode);
            }
            else if (returnedIndex < treeIndex)
            {
                // Merging into the lower index keeps indexes below it valid after RemoveAt.
                this.tree[returnedIndex].UnionWith(this.tree[treeIndex]);
                this.tree.RemoveAt(treeIndex);
                // The merged group now lives at the lower index, so later nodes must use it.
                treeIndex = returnedIndex;
            }
            else
            {
                this.tree[treeIndex].UnionWith(this.tree[returnedIndex]);
                // Removing a higher index leaves treeIndex unchanged, so no update is needed.
                this.tree.RemoveAt(returnedIndex);
            }
        }
    }

    /// <summary>
    /// Fint target in which tree node
    /// </summary>
    /// <param name="input">input intergar need to solve</param>
    /// <param name="excludeparam">element that should be excluded</param>
    /// <returns>which tree node position contains input</returns>
    private int ContainedInWhichTreeNode(int input, int excludeparam)
    {
        int length = this.tree.Count;

        for (int i = 0; i < length; i++)
        {
            if (i == excludeparam)
            {
                continue;
            }

            if (this.tree[i].Contains(input))
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Called when the keyword has been attached to its storage
    /// </summary>
    /// <param name="keywordStorageModel">The associated keyword storage.</param>
    internal override void AttachStorage(KeywordStorage keywordStorageModel)
    {
        base.AttachStorage(keywordStorageModel);

        // Unlike the other keywords here, a null storage is not guarded and throws after the base
        // call.
        List<KeywordLineStorage> keywordLines = keywordStorageModel.GetMatchedLineList();

        foreach (KeywordLineStorage keywordLine in keywordLines)
        {
            if (keywordLine.ContainsEntry(DecodeCache.DecodeString(-1542699614)))
            {
                // A hash set drops repeats, so a line naming the same node twice counts it once.
                HashSet<int> nodeNums = new HashSet<int>();
                foreach (KeywordEntryStorage entry in keywordLine.Content)
                {
                    if (entry.EntrySyntax.Name == DecodeCache.DecodeString(-1542699614))
                    {
                        int nodeNum;
                        // Values that do not parse as integers are skipped rather than failing the
                        // read.
                        if (int.TryParse(entry.EvaluatedValue, out nodeNum))
                        {
                            nodeNums.Add(nodeNum);
                        }
                    }
                }

                // need to have at least more than 1 node in the line
                if (nodeNums.Count > 1)
                {
                    this.MergeCoincidentGroup(nodeNums);
                }
            }
        }
    }

    /// <summary>
    /// Rebuild the lines of the keyword from the stored node sets.
    /// </summary>
    /// <param name="keywordFileModel">The model of the keyword file.</param>
    internal override void HandleFile(KeywordFile keywordFileModel)
    {
        // The lines are rebuilt from scratch, so any text read from the file is replaced by the
        // merged groups.
        this.Lines.Clear();

        this.Lines.Add(this.GetKeywordText());

        // loop over each node sets that is stored in the tree
        foreach (HashSet<int> singleSetElements in this.tree)
        {
            // Each group becomes one line indented by two spaces with two spaces between nodes,
            // e.g. {3,7,9} gives "  3  7  9".
            StringBuilder newLine = new StringBuilder("  ");
            int totalEleInSet = singleSetElements.Count;
            for (int i = 0; i < totalEleInSet; i++)
            {
                if (i < (totalEleInSet - 1))
                {
                    newLine.Append(string.Format("{0}  ", singleSetElements.ElementAt(i)));
                }
                else
                {
                    newLine.Append(singleSetElements.ElementAt(i));
                }
            }

            this.Lines.Add(newLine.ToString());
        }
    }
}
