/*
 * Holds a rectangle as four read-only edge coordinates with value equality. Equals(object) rejects
 * anything that is not a Rect, Equals(Rect) compares all four edges, and == and != delegate to
 * Equals(Rect). ToString prints the left and top edges, then "->", then the right and bottom
 * edges.
 */
using System;
using System.Globalization;

namespace GalneRia.Common
{
    public struct Rect
    {
        private int _left;
        private int _top;
        private int _right;
        private int _bottom;

        public int Left
        {
            get
            {
                return _left;
            }
        }

        public int Top
        {
            get
            {
                return _top;
            }
        }

        public int Right
        {
            get
            {
                return _right;
            }
        }

        public int Bottom
        {
            get
            {
                return _bottom;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Each number is formatted with the current culture, so the output can differ between
        /// threads with different cultures.
        /// </summary>
        public override string ToString()
        {
            return "(" + _left.ToString(CultureInfo.CurrentCulture) + "," + _top.ToString(CultureInfo.CurrentCulture) +
                ")->(" +  _right.ToString(CultureInfo.CurrentCulture) + "," + _bottom.ToString(CultureInfo.CurrentCulture);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Rect))
            {
                return false;
            }
            return Equals((Rect)obj);
        }

        /// <summary>
        /// The edges are compared in the order left, right, top, bottom. The first difference
        /// returns false, and true needs all four to match.
        /// </summary>
        public bool Equals(Rect other)
        {
            if (this._left != other._left)
            {
                return false;
            }
            if (this._right != other._right)
            {
                return false;
            }
            if (this._top != other._top)
            {
                return false;
            }

            if (this._bottom != other._bottom)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Both operators go through Equals(Rect), so they always agree with it.
        /// </summary>
        public static bool operator ==(Rect rect1, Rect rect2)
        {
            return rect1.Equals(rect2);
        }

        public static bool operator !=(Rect rect1, Rect rect2)
        {
            return !rect1.Equals(rect2);
        }

    }
}
