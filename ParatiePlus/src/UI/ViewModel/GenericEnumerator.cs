/*
 * Enumerates a fixed object array by index, starting before the first element; reading Current
 * before MoveNext, or after MoveNext has returned false, throws InvalidOperationException instead
 * of an index error.
 */
using System;
using System.Collections;

namespace ParatiePlus.UI.ViewModel
{
    class GenericEnumerator : IEnumerator
    {
        private readonly object[] _list;
        private int _position = -1;

        public GenericEnumerator(object[] list) => _list = list;

        public bool MoveNext()
        {
            _position++;
            return (_position < _list.Length);
        }

        public void Reset() => _position = -1;

        public object Current
        {
            get
            {
                try { return _list[_position]; }
                catch (IndexOutOfRangeException) { throw new InvalidOperationException(); }
            }
        }
    } 
}
