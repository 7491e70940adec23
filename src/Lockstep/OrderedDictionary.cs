/*
 * A dictionary that keeps its entries in the order they were added (LinkedList), so walking it is the same
 * on every client; an entry can be removed by key or by its node while walking.
 */
using System.Collections.Generic;

namespace Lockstep
{
    public class OrderedDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> _nodes = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();
        private readonly LinkedList<KeyValuePair<TKey, TValue>> _list = new LinkedList<KeyValuePair<TKey, TValue>>();

        public LinkedList<KeyValuePair<TKey, TValue>> LinkedList { get { return _list; } }

        public TValue this[TKey key] { get { return _nodes[key].Value.Value; } }

        public bool ContainsKey(TKey key) { return _nodes.ContainsKey(key); }

        public void Add(TKey key, TValue value)
        {
            _nodes.Add(key, _list.AddLast(new KeyValuePair<TKey, TValue>(key, value)));
        }

        public void Remove(TKey key)
        {
            LinkedListNode<KeyValuePair<TKey, TValue>> node;
            if (_nodes.TryGetValue(key, out node)) Remove(node);
        }

        public void Remove(LinkedListNode<KeyValuePair<TKey, TValue>> node)
        {
            _nodes.Remove(node.Value.Key);
            _list.Remove(node);
        }

        public void Clear()
        {
            _nodes.Clear();
            _list.Clear();
        }
    }
}
