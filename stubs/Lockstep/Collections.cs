// Stand-in for the Lockstep Framework core, written from the game's calls: its collections (FastList, FastQueue,
// FastStack) and the two-dimensional array Array2D.
using System.Collections.Generic;

namespace FastCollections
{
    /// <summary>
    /// FastList, FastQueue and FastStack only rename calls of the .NET List, Queue and Stack they
    /// extend; Array2D wraps a [width, height] array.
    /// </summary>
    public class FastList<T> : List<T>
    {
        public void FastClear() { Clear(); }
    }

    public class FastQueue<T> : Queue<T>
    {
        public void Add(T item) { Enqueue(item); }
        public T Pop() { return Dequeue(); }
    }

    public class FastStack<T> : Stack<T>
    {
        public void Add(T item) { Push(item); }
    }
}

namespace Lockstep
{
    public class Array2D<T>
    {
        private readonly T[,] _items;

        public Array2D(int width, int height) { _items = new T[width, height]; }

        public Array2D(int width, int height, T start) : this(width, height)
        {
            for (int i = 0; i < width; i++)
                for (int j = 0; j < height; j++)
                    _items[i, j] = start;
        }

        public int Width { get { return _items.GetLength(0); } }
        public int Height { get { return _items.GetLength(1); } }

        public T this[int x, int y]
        {
            get { return _items[x, y]; }
            set { _items[x, y] = value; }
        }
    }
}
