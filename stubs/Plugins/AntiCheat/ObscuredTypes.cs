// Stand-in for CodeStage Anti-Cheat Toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes):
// each value is kept XOR-ed with a random key of its own, so the plain number is never in memory.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    static class ObscuredKey
    {
        static readonly System.Random _random = new System.Random();
        internal static int Next() { return _random.Next(1, int.MaxValue); }
        internal static long NextLong() { return ((long)Next() << 32) | (uint)Next(); }
        internal static int Bits(float value) { return BitConverter.ToInt32(BitConverter.GetBytes(value), 0); }
        internal static float Float(int bits) { return BitConverter.ToSingle(BitConverter.GetBytes(bits), 0); }
    }

    [Serializable]
    public struct ObscuredInt
    {
        [SerializeField] int _key;
        [SerializeField] int _hidden;

        /// <summary>
        /// None of these structs overrides Equals, so Equals compares the key and hidden fields.
        /// Two copies of one number made with different random keys are therefore unequal, whereas
        /// the toolkit's types compare the values.
        /// </summary>
        ObscuredInt(int value) { _key = ObscuredKey.Next(); _hidden = value ^ _key; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value._hidden ^ value._key; }
        public override string ToString() { return ((int)this).ToString(); }
    }

    [Serializable]
    public struct ObscuredLong
    {
        [SerializeField] long _key;
        [SerializeField] long _hidden;

        ObscuredLong(long value) { _key = ObscuredKey.NextLong(); _hidden = value ^ _key; }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong value) { return value._hidden ^ value._key; }
        public override string ToString() { return ((long)this).ToString(); }
    }

    [Serializable]
    public struct ObscuredFloat
    {
        [SerializeField] int _key;
        [SerializeField] int _hidden;

        ObscuredFloat(float value) { _key = ObscuredKey.Next(); _hidden = ObscuredKey.Bits(value) ^ _key; }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return ObscuredKey.Float(value._hidden ^ value._key); }
        public override string ToString() { return ((float)this).ToString(); }
    }

    [Serializable]
    public struct ObscuredBool
    {
        [SerializeField] int _key;
        [SerializeField] int _hidden;

        ObscuredBool(bool value) { _key = ObscuredKey.Next(); _hidden = (value ? 1 : 0) ^ _key; }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return (value._hidden ^ value._key) != 0; }
        public override string ToString() { return ((bool)this).ToString(); }
    }

    /// <summary>
    /// A reference type like string (null stays null). The hidden text is the Base64 of its UTF-8
    /// bytes XOR-ed with the key, so JsonUtility keeps it as two plain fields.
    /// </summary>
    [Serializable]
    public sealed class ObscuredString
    {
        [SerializeField] int _key;
        [SerializeField] string _hidden;

        ObscuredString() { }
        ObscuredString(string value) { _key = ObscuredKey.Next(); _hidden = Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(value), _key)); }

        static byte[] Xor(byte[] bytes, int key)
        {
            for (int i = 0; i < bytes.Length; i++) bytes[i] ^= (byte)(key >> (i % 4 * 8));
            return bytes;
        }

        /// <summary>
        /// No == operator is defined here, so == between two ObscuredString objects compares
        /// references, unlike the toolkit, which compares the texts.
        /// </summary>
        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value == null ? null : value.ToString(); }
        public override string ToString() { return _hidden == null ? null : Encoding.UTF8.GetString(Xor(Convert.FromBase64String(_hidden), _key)); }
    }
}
