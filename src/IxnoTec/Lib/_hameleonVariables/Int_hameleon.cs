using System;

namespace IxnoTec.Lib.СhameleonVariables
{
    public struct IntСhameleon : IEquatable<IntСhameleon>
    {
        private int _value;
        private readonly int _secret;

        public IntСhameleon(int value = 0)
        {
            _secret = new System.Random().Next();
            _value = 0;
            Value = value;
        }

        public int Value
        {
            get { return _value + _secret; }

            set { _value = value - _secret; }
        }

        public static IntСhameleon operator ++(IntСhameleon v)
        {
            return new IntСhameleon(v.Value + 1);
        }

        public static IntСhameleon operator --(IntСhameleon v)
        {
            return new IntСhameleon(v.Value - 1);
        }

        public static IntСhameleon operator +(IntСhameleon v1, IntСhameleon v2)
        {
            return new IntСhameleon(v1.Value + v2.Value);
        }

        public static IntСhameleon operator +(int v1, IntСhameleon v2)
        {
            return new IntСhameleon(v1 + v2.Value);
        }

        public static IntСhameleon operator +(IntСhameleon v1, int v2)
        {
            return new IntСhameleon(v1.Value + v2);
        }

        public static IntСhameleon operator -(IntСhameleon v1, IntСhameleon v2)
        {
            return new IntСhameleon(v1.Value - v2.Value);
        }

        public static IntСhameleon operator -(int v1, IntСhameleon v2)
        {
            return new IntСhameleon(v1 - v2.Value);
        }

        public static IntСhameleon operator -(IntСhameleon v1, int v2)
        {
            return new IntСhameleon(v1.Value - v2);
        }

        public static IntСhameleon operator *(IntСhameleon v1, IntСhameleon v2)
        {
            return new IntСhameleon(v1.Value * v2.Value);
        }

        public static IntСhameleon operator *(int v1, IntСhameleon v2)
        {
            return new IntСhameleon(v1 * v2.Value);
        }

        public static IntСhameleon operator *(IntСhameleon v1, int v2)
        {
            return new IntСhameleon(v1.Value * v2);
        }

        public static IntСhameleon operator /(IntСhameleon v1, IntСhameleon v2)
        {
            return new IntСhameleon(v1.Value / v2.Value);
        }

        public static IntСhameleon operator /(int v1, IntСhameleon v2)
        {
            return new IntСhameleon(v1 / v2.Value);
        }

        public static IntСhameleon operator /(IntСhameleon v1, int v2)
        {
            return new IntСhameleon(v1.Value / v2);
        }

        public static int operator %(IntСhameleon v1, IntСhameleon v2)
        {
            return v1.Value % v2.Value;
        }

        public static int operator %(int v1, IntСhameleon v2)
        {
            return v1 % v2.Value;
        }

        public static int operator %(IntСhameleon v1, int v2)
        {
            return v1.Value % v2;
        }

        public static bool operator >(IntСhameleon v1, IntСhameleon v2)
        {
            return v1.Value > v2.Value;
        }

        public static bool operator <(IntСhameleon v1, IntСhameleon v2)
        {
            return v1.Value < v2.Value;
        }

        public static bool operator >(int v1, IntСhameleon v2)
        {
            return v1 > v2.Value;
        }

        public static bool operator <(int v1, IntСhameleon v2)
        {
            return v1 < v2.Value;
        }

        public static bool operator >(IntСhameleon v1, int v2)
        {
            return v1.Value > v2;
        }

        public static bool operator <(IntСhameleon v1, int v2)
        {
            return v1.Value < v2;
        }

        public static bool operator ==(IntСhameleon v1, IntСhameleon v2)
        {
            return v1.Value == v2.Value;
        }

        public static bool operator !=(IntСhameleon v1, IntСhameleon v2)
        {
            return !(v1.Value == v2.Value);
        }

        public static bool operator ==(int v1, IntСhameleon v2)
        {
            return v1 == v2.Value;
        }

        public static bool operator !=(int v1, IntСhameleon v2)
        {
            return !(v1 == v2.Value);
        }

        public static bool operator ==(IntСhameleon v1, int v2)
        {
            return v1.Value == v2;
        }

        public static bool operator !=(IntСhameleon v1, int v2)
        {
            return !(v1.Value == v2);
        }

        public static bool operator <=(IntСhameleon v1, IntСhameleon v2)
        {
            return v1.Value <= v2.Value;
        }

        public static bool operator >=(IntСhameleon v1, IntСhameleon v2)
        {
            return v1.Value >= v2.Value;
        }

        public static bool operator <=(int v1, IntСhameleon v2)
        {
            return v1 <= v2.Value;
        }

        public static bool operator >=(int v1, IntСhameleon v2)
        {
            return v1 >= v2.Value;
        }

        public static bool operator <=(IntСhameleon v1, int v2)
        {
            return v1.Value <= v2;
        }

        public static bool operator >=(IntСhameleon v1, int v2)
        {
            return v1.Value >= v2;
        }

        public override bool Equals(object other)
        {
            if (other == null || GetType() != other.GetType())
                return false;

            var v = (IntСhameleon)other;
            return Value == v.Value;
        }

        public bool Equals(IntСhameleon other)
        {
            return Equals((object)other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int result = 0;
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
