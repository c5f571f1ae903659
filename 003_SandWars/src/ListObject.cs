/*
 * A node for a hand-built doubly linked list: Insert splices a node in after a given node and
 * Remove unlinks it. Because Remove dereferences Previous, each list needs a head node before its
 * first real element.
 */
using System;
using System.Collections.Generic;

namespace SandWars
{
    /// <summary>
    /// A generic object for the LinkedList class
    /// </summary>
    /// <typeparam name="T">Type of Object</typeparam>
    public class ListObject<T>
    {
        public T Data;
        public ListObject<T> Next;
        public ListObject<T> Previous;

        public bool Removed
        {
            // A head node, which has no Previous, also reports true.
            get { return this.Previous == null; }
        }

        public ListObject(T data)
        {
            this.Data = data;
        }

        public static void Remove(ListObject<T> node)
        {
            if (node.Next != null)
            {
                node.Next.Previous = node.Previous;
            }
            // Throws if node has no Previous, so a removed node cannot be removed again; its Next
            // is left set.
            node.Previous.Next = node.Next;
            node.Previous = null;
        }

        public static void Insert(ListObject<T> previous, ListObject<T> node)
        {
            ListObject<T> next = previous.Next;
            previous.Next = node;
            if (next != null)
            {
                next.Previous = node;
            }
            node.Next = next;
            node.Previous = previous;
        }
    }
}
