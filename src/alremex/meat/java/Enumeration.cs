/*
 * Provides Java-style collection helpers. Vector is an ArrayList with Java method names, and
 * Enumeration walks a Vector by index from 0, checking the live size on each call.
 */
using System;
using System.Collections;

namespace com.alremex.meat.java
{
    public class Enumeration
    {
        /// <summary>
        /// Index of the next element to return; it only moves forward.
        /// </summary>
        private int count = 0;
        private Vector vector;

        public Enumeration(Vector v)
        {
            vector = v;
        }

        public Boolean HasMoreElements()
        {
            // Checks the current size, so elements added during the walk are reached and removals
            // can end it early.
            return count < vector.Size();
        }

        public Object NextElement()
        {
            if (count < vector.Size())
            {
                Object obj = vector.ElementAt(count);
                count++;
                return obj;
            }
            else
            {
                // Reading past the end throws a plain System.Exception.
                throw new System.Exception("Java No Such Element Exception");
            }
        }
    }

    public class Vector : System.Collections.ArrayList
    {
        public Vector() : base() { }

        public int Size()
        {
            return this.Count;
        }

        public void AddElement(Object o)
        {
            base.Add(o);
        }

        public void AddElementAt(int i, Object o)
        {
            base.Insert(i, o);
        }

        public void RemoveAllElements()
        {
            base.Clear();
        }

        public void RemoveElement(Object o)
        {
            // ArrayList.Remove removes only the first equal element and does nothing when none
            // matches.
            base.Remove(o);
        }

        public Object ElementAt(int i)
        {
            // The indexer throws ArgumentOutOfRangeException for an index outside 0 to Count - 1.
            return this[i];
        }

        public Enumeration Elements()
        {
            return new Enumeration(this);
        }

    }
}
