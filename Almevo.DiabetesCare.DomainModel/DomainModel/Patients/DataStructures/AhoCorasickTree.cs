/*
 * Indexes patient summaries by the lowercased letters of their first and last names in one shared
 * trie and answers prefix queries against it. Building records each patient on every node along
 * each name's path, so the node a prefix reaches already lists every patient whose first or last
 * name starts with it; failure links are then added breadth-first. FindAll walks the lowercased
 * query from the root and returns the results of the node it ends on, or none when it leaves the trie.
 * Replacing Keywords rebuilds the whole tree.
 */
using System;
using System.Collections.Generic;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;

namespace Almevo.DiabetesCare.DomainModel.Patients.DataStructures
{
    public class AhoCorasickTree
    {
        private TreeNode _root;

        private IList<PatientSummary> _keywords;
        public IList<PatientSummary> Keywords
        {
            get { return _keywords; }
            set
            {
                // Assigning a new list discards the old tree and indexes the new list at once.
                _keywords = value;
                BuildTree();
            }
        }

        public AhoCorasickTree(IList<PatientSummary> keywords)
        {
            if (keywords == null) throw new ArgumentNullException("keywords");
            _keywords = keywords;

            BuildTree();
        }

        public AhoCorasickTree() : this(new List<PatientSummary>())
        {
        }

        /// <summary>
        /// Each call starts from a new root, so earlier nodes are dropped, not merged. ToLower is
        /// called on every FirstName and LastName, so a null name throws NullReferenceException.
        /// </summary>
        private void BuildTree()
        {
            _root = new TreeNode(null, ' ');

            foreach (PatientSummary keyword in _keywords)
            {
                // The root lists every patient, which is what an empty query in FindAll returns.
                _root.AddResult(keyword);

                var firstNameNode = _root;
                string firstName = keyword.FirstName.ToLower();
                for (int p = 0; p < firstName.Length; p++)
                {
                    char c = firstName[p];
                    TreeNode child = null;
                    foreach (TreeNode tn in firstNameNode.Transitions)
                        if (tn.Char == c)
                        {
                            child = tn;
                            break;
                        }
                    // A missing child is created once and then shared by later names with the same
                    // prefix: Ala and Alan share the nodes a, l and a, and Alan adds only n.
                    if (child == null)
                    {
                        child = new TreeNode(firstNameNode, c);
                        firstNameNode.AddTransition(child);
                    }
                    firstNameNode = child;
                    // AddResult skips a patient already present, so a patient whose first and last
                    // names share a prefix appears once per node.
                    firstNameNode.AddResult(keyword);
                }

                var lastNameNode = _root;
                string lastName = keyword.LastName.ToLower();
                for (int p = 0; p < lastName.Length; p++)
                {
                    char c = lastName[p];
                    TreeNode child = null;
                    foreach (TreeNode tn in lastNameNode.Transitions)
                        if (tn.Char == c)
                        {
                            child = tn;
                            break;
                        }
                    if (child == null)
                    {
                        child = new TreeNode(lastNameNode, c);
                        lastNameNode.AddTransition(child);
                    }
                    lastNameNode = child;
                    lastNameNode.AddResult(keyword);
                }

            }


            // Depth-one nodes fail to the root; their children seed the breadth-first pass, which
            // handles one depth at a time so a parent's failure link is set before its children
            // need it.
            var nodes = new List<TreeNode>();
            foreach (TreeNode node in _root.Transitions)
            {
                node.Failure = _root;
                foreach (TreeNode trans in node.Transitions)
                    nodes.Add(trans);
            }

            while (nodes.Count != 0)
            {
                var newNodes = new List<TreeNode>();
                foreach (TreeNode nd in nodes)
                {
                    // Starting at the parent's failure node, climb until a node has a transition
                    // on the same character. With first name Ala and last name Lis, node al starts
                    // at the root, which has an l child, so its failure is that l node.
                    TreeNode r = nd.Parent.Failure;
                    char c = nd.Char;

                    while (r != null && !r.ContainsTransition(c)) r = r.Failure;

                    // The root's Failure is still null here, so climbing past the root ends the
                    // loop and the node falls back to the root.
                    if (r == null)
                        nd.Failure = _root;
                    else
                    {
                        nd.Failure = r.GetTransition(c);
                    }
                    foreach (TreeNode trans in nd.Transitions)
                        newNodes.Add(trans);
                }

                nodes = newNodes;
            }
            // Set only after the pass: had the root failed to itself earlier, the climb above
            // would loop forever on any character the root lacks.
            _root.Failure = _root;
        }

        private class TreeNode
        {
            private readonly char _char;
            private readonly TreeNode _parent;
            private readonly IList<PatientSummary> _results;
            private readonly List<TreeNode> _transitions;
            private readonly CharHashTable _transHash;

            public char Char
            {
                get { return _char; }
            }

            public TreeNode Parent
            {
                get { return _parent; }
            }

            public TreeNode Failure { get; set; }
            public IEnumerable<TreeNode> Transitions
            {
                // Returns a copy, so callers iterating it cannot disturb the node's own list.
                get { return _transitions.ToArray(); }
            }

            public IList<PatientSummary> Results
            {
                get { return _results; }
            }

            public TreeNode(TreeNode parent, char c)
            {
                _char = c;
                _parent = parent;
                _results = new List<PatientSummary>();
                _transitions = new List<TreeNode>();
                _transHash = new CharHashTable();
            }

            public void AddResult(PatientSummary result)
            {
                if (_results.Contains(result)) return;
                _results.Add(result);
            }

            public void AddTransition(TreeNode node)
            {
                _transHash.Add(node.Char, node);
                _transitions.Add(node);
            }

            public TreeNode GetTransition(char c)
            {
                return _transHash[c];
            }

            public bool ContainsTransition(char c)
            {
                return GetTransition(c) != null;
            }

            /// <summary>
            /// Maps a character to a child node through 256 buckets chosen by key % 256; each
            /// bucket is an array enlarged by one on every insert, and adding a key already present
            /// does nothing.
            /// </summary>
            private class CharHashTable
            {
                private struct HashItem
                {
                    public char Key;
                    public TreeNode Value;
                }

                private readonly HashItem[][] _items;
                private int _count;
                private readonly IList<TreeNode> _values;

                public CharHashTable()
                {
                    _items = new HashItem[256][];
                    _values = new List<TreeNode>();
                }

                public TreeNode Get(char key)
                {
                    int index = key%256;
                    if (_items[index] != null)
                    {
                        if (_items[index][0].Key == key)
                            return _items[index][0].Value;
                        for (int i = 0; i < _items[index].Length; i++)
                            if (_items[index][i].Key == key)
                                return _items[index][i].Value;
                    }
                    return null;
                }

                public void Add(char key, TreeNode value)
                {
                    if (Get(key) != null)
                        return;

                    int index = key%256;

                    var newHi = new HashItem {Key = key, Value = value};

                    if (_items[index] == null)
                    {
                        _items[index] = new[] {newHi};
                    }
                    else
                    {
                        var grown = new HashItem[_items[index].Length + 1];
                        _items[index].CopyTo(grown, 0);
                        grown[_items[index].Length] = newHi;

                        _items[index] = grown;
                    }

                    _count++;
                    _values.Add(value);
                }

                public TreeNode this[char index]
                {
                    get { return Get(index); }
                }

                private IList<TreeNode> Values
                {
                    get { return _values; }
                }
            }
        }

        /// <summary>
        /// An empty text returns the root's own result list, holding every patient. Otherwise each
        /// character moves to a child; a missing child means no name starts with the text, and the
        /// list comes back empty. Only the node reached after the last character adds results, so
        /// no lists patients with a name starting no.
        /// </summary>
        public IList<PatientSummary> FindAll(string text)
        {
            var result = new List<PatientSummary>();
            TreeNode parent = _root;

            int pos = 0;
            if (text.Length == 0) return parent.Results;
            text = text.ToLower();

            while (pos < text.Length)
            {
                TreeNode next = parent.GetTransition(text[pos]);
                if (next == null) return result;
                parent = next;

                if (pos == text.Length - 1)
                    result.AddRange(parent.Results);

                pos++;
            }
            return result;
        }
    }
}
