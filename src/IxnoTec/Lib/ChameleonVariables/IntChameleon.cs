/*
 * Holds an int whose field never stores the number itself: the field keeps the value minus a
 * random per-instance secret, and the Value property adds the secret back on every read. Every
 * arithmetic operator reads both Values and builds a new instance, so each result gets a fresh
 * secret. Comparison, equality and % work on the plain values. Wraparound int arithmetic lets the
 * subtraction and the addition cancel even when they overflow.
 */
using System;

namespace IxnoTec.Lib.ChameleonVariables
{
    public struct IntChameleon : IEquatable<IntChameleon>
    {
        private int _value;
        /// <summary>
        /// Fixed at construction. A default(IntChameleon) has secret 0 and _value 0, so its Value
        /// is 0, like a plain int.
        /// </summary>
        private readonly int _secret;

        public IntChameleon(int value = 0)
        {
            // A new Random per instance gives a secret from 0 up to, but not including,
            // int.MaxValue.
            _secret = new System.Random().Next();
            // The field must be assigned before the Value setter can run on this struct; the
            // setter then overwrites it.
            _value = 0;
            Value = value;
        }

        public int Value
        {
            // Example: with secret 1000 and value 5, _value holds -995 and the getter returns -995
            // + 1000 = 5.
            get { return _value + _secret; }

            set { _value = value - _secret; }
        }

        /// <summary>
        /// Returns a new instance with a new secret; in v++ the variable is reassigned to it.
        /// </summary>
        public static IntChameleon operator ++(IntChameleon v)
        {
            return new IntChameleon(v.Value + 1);
        }

        public static IntChameleon operator --(IntChameleon v)
        {
            return new IntChameleon(v.Value - 1);
        }

        public static IntChameleon operator +(IntChameleon v1, IntChameleon v2)
        {
            return new IntChameleon(v1.Value + v2.Value);
        }

        public static IntChameleon operator +(int v1, IntChameleon v2)
        {
            return new IntChameleon(v1 + v2.Value);
        }

        public static IntChameleon operator +(IntChameleon v1, int v2)
        {
            return new IntChameleon(v1.Value + v2);
        }

        public static IntChameleon operator -(IntChameleon v1, IntChameleon v2)
        {
            return new IntChameleon(v1.Value - v2.Value);
        }

        public static IntChameleon operator -(int v1, IntChameleon v2)
        {
            return new IntChameleon(v1 - v2.Value);
        }

        public static IntChameleon operator -(IntChameleon v1, int v2)
        {
            return new IntChameleon(v1.Value - v2);
        }

        public static IntChameleon operator *(IntChameleon v1, IntChameleon v2)
        {
            return new IntChameleon(v1.Value * v2.Value);
        }

        public static IntChameleon operator *(int v1, IntChameleon v2)
        {
            return new IntChameleon(v1 * v2.Value);
        }

        public static IntChameleon operator *(IntChameleon v1, int v2)
        {
            return new IntChameleon(v1.Value * v2);
        }

        public static IntChameleon operator /(IntChameleon v1, IntChameleon v2)
        {
            // A divisor whose Value is zero throws DivideByZeroException, as plain int division
            // does.
            return new IntChameleon(v1.Value / v2.Value);
        }

        public static IntChameleon operator /(int v1, IntChameleon v2)
        {
            return new IntChameleon(v1 / v2.Value);
        }

        public static IntChameleon operator /(IntChameleon v1, int v2)
        {
            return new IntChameleon(v1.Value / v2);
        }

        /// <summary>
        /// Unlike the other arithmetic operators, % yields a plain int.
        /// </summary>
        public static int operator %(IntChameleon v1, IntChameleon v2)
        {
            return v1.Value % v2.Value;
        }

        public static int operator %(int v1, IntChameleon v2)
        {
            return v1 % v2.Value;
        }

        public static int operator %(IntChameleon v1, int v2)
        {
            return v1.Value % v2;
        }

        public static bool operator >(IntChameleon v1, IntChameleon v2)
        {
            return v1.Value > v2.Value;
        }

        public static bool operator <(IntChameleon v1, IntChameleon v2)
        {
            return v1.Value < v2.Value;
        }

        public static bool operator >(int v1, IntChameleon v2)
        {
            return v1 > v2.Value;
        }

        public static bool operator <(int v1, IntChameleon v2)
        {
            return v1 < v2.Value;
        }

        public static bool operator >(IntChameleon v1, int v2)
        {
            return v1.Value > v2;
        }

        public static bool operator <(IntChameleon v1, int v2)
        {
            return v1.Value < v2;
        }

        /// <summary>
        /// Compares plain values, so two instances with different secrets but the same Value are
        /// equal.
        /// </summary>
        public static bool operator ==(IntChameleon v1, IntChameleon v2)
        {
            return v1.Value == v2.Value;
        }

        public static bool operator !=(IntChameleon v1, IntChameleon v2)
        {
            return !(v1.Value == v2.Value);
        }

        public static bool operator ==(int v1, IntChameleon v2)
        {
            return v1 == v2.Value;
        }

        public static bool operator !=(int v1, IntChameleon v2)
        {
            return !(v1 == v2.Value);
        }

        public static bool operator ==(IntChameleon v1, int v2)
        {
            return v1.Value == v2;
        }

        public static bool operator !=(IntChameleon v1, int v2)
        {
            return !(v1.Value == v2);
        }

        public static bool operator <=(IntChameleon v1, IntChameleon v2)
        {
            return v1.Value <= v2.Value;
        }

        public static bool operator >=(IntChameleon v1, IntChameleon v2)
        {
            return v1.Value >= v2.Value;
        }

        public static bool operator <=(int v1, IntChameleon v2)
        {
            return v1 <= v2.Value;
        }

        public static bool operator >=(int v1, IntChameleon v2)
        {
            return v1 >= v2.Value;
        }

        public static bool operator <=(IntChameleon v1, int v2)
        {
            return v1.Value <= v2;
        }

        public static bool operator >=(IntChameleon v1, int v2)
        {
            return v1.Value >= v2;
        }

        public override bool Equals(object other)
        {
            // A boxed int or any other type is never equal here, even with the same number; only
            // the == and != operators compare against int.
            if (other == null || GetType() != other.GetType())
                return false;

            var v = (IntChameleon)other;
            return Value == v.Value;
        }

        public bool Equals(IntChameleon other)
        {
            // Boxes the argument and reuses the object overload, which compares Values.
            return Equals((object)other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int result = 0;
                // With result starting at 0, this reduces to Value itself, which stays consistent
                // with Equals comparing Values.
                result = (result * 397) ^ Value;
                return result;
            }
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
