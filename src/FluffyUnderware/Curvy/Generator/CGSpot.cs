/*
 * Stores one generator spot: an integer index plus a position, rotation and scale, serialized for
 * the Unity inspector. The transform parts can be turned into a TRS matrix or written into a
 * Transform's local values. Equality compares all four fields exactly, and the == and != operators
 * use the same comparison.
 */
using System;
using UnityEngine;
using FluffyUnderware.DevTools;
using FluffyUnderware.Curvy.Utils;

namespace FluffyUnderware.Curvy.Generator
{
    [Serializable]
    public struct CGSpot : IEquatable<CGSpot>
    {
        [SerializeField]
        [Label("Idx")]
        int m_Index;
        [SerializeField]
        [VectorEx("Pos", Precision= 4, Options=AttributeOptionsFlags.Compact)]
        Vector3 m_Position;
        [SerializeField]
        [VectorEx("Rot", Precision = 4, Options = AttributeOptionsFlags.Compact)]
        Quaternion m_Rotation;
        [SerializeField]
        [VectorEx("Scl", Precision = 4, Options = AttributeOptionsFlags.Compact)]
        Vector3 m_Scale;

        /// <summary>
        /// The index-only constructor gives an identity spot: zero position, identity rotation and
        /// unit scale.
        /// </summary>
        public CGSpot(int index) : this(index, Vector3.zero, Quaternion.identity, Vector3.one) { }

        public CGSpot(int index, Vector3 position, Quaternion rotation, Vector3 scale)
        {
            m_Index = index;
            m_Position = position;
            m_Rotation = rotation;
            m_Scale = scale;
        }

        #region ### Public Properties ###
        public int Index {
            get{ return m_Index; }
        }
        public Vector3 Position
        {
            get { return m_Position; }
            // Unity's == and != for Vector3 and Quaternion are approximate, so a value that
            // differs only by tiny float error is not written.
            set {if (m_Position != value) m_Position = value; }
        }
        public Quaternion Rotation
        {
            get { return m_Rotation; }
            set { if (m_Rotation != value) m_Rotation = value; }
        }
        public Vector3 Scale
        {
            get { return m_Scale; }
            set { if (m_Scale != value) m_Scale = value; }
        }

        public Matrix4x4 Matrix { 
            get
            {
                // As with Matrix4x4.TRS, scale is applied first, then rotation, then translation.
                return Matrix4x4.TRS(m_Position, m_Rotation, m_Scale);
            }
        }
        #endregion

        /// <summary>
        /// Writes local values, not world values, so the spot is taken relative to the transform's
        /// parent.
        /// </summary>
        public void ToTransform(Transform transform)
        {
            transform.localPosition = Position;
            transform.localRotation = Rotation;
            transform.localScale = Scale;
        }
        #region ### IEquatable & Object Overrides ###

        public bool Equals(CGSpot other)
        {
            // Uses each component's exact Equals, unlike the approximate comparison in the
            // property setters. Two spots whose vectors are == in Unity may still be unequal here.
            return m_Index == other.m_Index && m_Position.Equals(other.m_Position) && m_Rotation.Equals(other.m_Rotation) && m_Scale.Equals(other.m_Scale);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            return obj is CGSpot && Equals((CGSpot) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the fields with the multiply-by-397 and XOR scheme. unchecked lets the
                // products wrap on overflow instead of throwing.
                int hashCode = m_Index;
                hashCode = (hashCode * 397) ^ m_Position.GetHashCode();
                hashCode = (hashCode * 397) ^ m_Rotation.GetHashCode();
                hashCode = (hashCode * 397) ^ m_Scale.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Both operators delegate to Equals(CGSpot), so they are exact comparisons.
        /// </summary>
        public static bool operator ==(CGSpot left, CGSpot right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(CGSpot left, CGSpot right)
        {
            return !left.Equals(right);
        }
        #endregion
    }

    

}
