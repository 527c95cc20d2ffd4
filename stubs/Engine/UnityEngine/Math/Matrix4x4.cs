// Stand-in for UnityEngine.Matrix4x4: a 4x4 float matrix (column vectors, as in Unity) for shaders and poses.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Matrix4x4 : IEquatable<Matrix4x4>
    {
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
        {
            m00 = column0.x; m10 = column0.y; m20 = column0.z; m30 = column0.w;
            m01 = column1.x; m11 = column1.y; m21 = column1.z; m31 = column1.w;
            m02 = column2.x; m12 = column2.y; m22 = column2.z; m32 = column2.w;
            m03 = column3.x; m13 = column3.y; m23 = column3.z; m33 = column3.w;
        }

        public float this[int row, int column]
        {
            get => this[row + column * 4];
            set => this[row + column * 4] = value;
        }

        /// <summary>Column-major index, as in Unity.</summary>
        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
                    case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
                    case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
                    case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                    case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                    case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                    case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        public static Matrix4x4 zero => new Matrix4x4();

        public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

        public Vector4 GetColumn(int i) => new Vector4(this[0, i], this[1, i], this[2, i], this[3, i]);

        public Vector4 GetRow(int i) => new Vector4(this[i, 0], this[i, 1], this[i, 2], this[i, 3]);

        public void SetColumn(int i, Vector4 v)
        {
            this[0, i] = v.x;
            this[1, i] = v.y;
            this[2, i] = v.z;
            this[3, i] = v.w;
        }

        public static Matrix4x4 Translate(Vector3 v)
        {
            var m = identity;
            m.m03 = v.x;
            m.m13 = v.y;
            m.m23 = v.z;
            return m;
        }

        public static Matrix4x4 Scale(Vector3 v) => new Matrix4x4 { m00 = v.x, m11 = v.y, m22 = v.z, m33 = 1f };

        public static Matrix4x4 Rotate(Quaternion q)
        {
            var m = identity;
            m.SetColumn(0, q * Vector3.right);
            m.SetColumn(1, q * Vector3.up);
            m.SetColumn(2, q * Vector3.forward);
            return m;
        }

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => Translate(pos) * Rotate(q) * Scale(s);

        public Matrix4x4 transpose
        {
            get
            {
                var t = new Matrix4x4();
                for (var r = 0; r < 4; r++)
                for (var c = 0; c < 4; c++)
                    t[r, c] = this[c, r];
                return t;
            }
        }

        /// <summary>The inverse by cofactors; the zero matrix when there is none.</summary>
        public Matrix4x4 inverse
        {
            get
            {
                var a = new float[16]; // row-major: a[r * 4 + c]
                for (var r = 0; r < 4; r++)
                for (var c = 0; c < 4; c++)
                    a[r * 4 + c] = this[r, c];
                var inv = new float[16];
                var det = 0f;
                for (var r = 0; r < 4; r++)
                for (var c = 0; c < 4; c++)
                {
                    var cof = Minor(a, r, c) * ((r + c) % 2 == 0 ? 1f : -1f);
                    inv[c * 4 + r] = cof; // adjugate = transposed cofactors
                    if (r == 0) det += a[c] * cof;
                }
                if (Mathf.Abs(det) < 1E-20f) return zero;
                var result = new Matrix4x4();
                for (var r = 0; r < 4; r++)
                for (var c = 0; c < 4; c++)
                    result[r, c] = inv[r * 4 + c] / det;
                return result;
            }
        }

        private static float Minor(float[] a, int skipRow, int skipCol)
        {
            var m = new float[9];
            var k = 0;
            for (var r = 0; r < 4; r++)
            {
                if (r == skipRow) continue;
                for (var c = 0; c < 4; c++)
                {
                    if (c == skipCol) continue;
                    m[k++] = a[r * 4 + c];
                }
            }
            return m[0] * (m[4] * m[8] - m[5] * m[7]) - m[1] * (m[3] * m[8] - m[5] * m[6]) + m[2] * (m[3] * m[7] - m[4] * m[6]);
        }

        public Vector3 MultiplyPoint3x4(Vector3 p) =>
            new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23);

        public Vector3 MultiplyVector(Vector3 v) =>
            new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            var m = new Matrix4x4();
            for (var r = 0; r < 4; r++)
            for (var c = 0; c < 4; c++)
            {
                var s = 0f;
                for (var k = 0; k < 4; k++) s += a[r, k] * b[k, c];
                m[r, c] = s;
            }
            return m;
        }

        public bool Equals(Matrix4x4 other)
        {
            for (var i = 0; i < 16; i++)
            {
                if (!this[i].Equals(other[i])) return false;
            }
            return true;
        }

        public override bool Equals(object other) => other is Matrix4x4 m && Equals(m);
        public override int GetHashCode() => GetColumn(0).GetHashCode() ^ (GetColumn(1).GetHashCode() << 2) ^ (GetColumn(2).GetHashCode() >> 2) ^ (GetColumn(3).GetHashCode() >> 1);
        /// <summary>
        /// Unity prints each row as four tab-separated values with five decimals, but this stub
        /// joins the rows as Vector4 strings, like "(1.00, 0.00, 0.00, 0.00)", so text compared
        /// against Unity's output will not match.
        /// </summary>
        public override string ToString() => string.Join("\n", GetRow(0), GetRow(1), GetRow(2), GetRow(3));
    }
}
