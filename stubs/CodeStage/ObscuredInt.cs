// Stand-in for CodeStage's Anti-Cheat Toolkit ObscuredInt (a store asset not served by any
// registry), written from its caller in src/LevelManager.cs. It holds the plain int: the
// in-memory obscuring (and cheat detection) is not rebuilt.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        int _value;

        ObscuredInt(int value)
        {
            _value = value;
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value._value; }
        public static ObscuredInt operator ++(ObscuredInt v) { return new ObscuredInt(v._value + 1); }
        public static ObscuredInt operator --(ObscuredInt v) { return new ObscuredInt(v._value - 1); }
        public static bool operator ==(ObscuredInt a, ObscuredInt b) { return a._value == b._value; }
        public static bool operator !=(ObscuredInt a, ObscuredInt b) { return a._value != b._value; }

        public bool Equals(ObscuredInt other) { return _value == other._value; }
        public override bool Equals(object obj) { return obj is ObscuredInt o && Equals(o); }
        public override int GetHashCode() { return _value.GetHashCode(); }
        public override string ToString() { return _value.ToString(); }
    }
}
