// Stand-in for UnityEngine's Matrix4x4 (the engine is not rebuilt here): a row-major 4x4 float
// matrix (this[row, col]; read-only once made) with TRS and products.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        float[] m;

        public float this[int row, int col]
        {
            // A default Matrix4x4 reads as identity here, unlike Unity's, which is all zeros, and
            // this setter is private where Unity's is public.
            get { return m == null ? (row == col ? 1 : 0) : m[row * 4 + col]; }
            private set { if (m == null) m = identity.m; m[row * 4 + col] = value; }
        }

        public static Matrix4x4 identity
        {
            get { return new Matrix4x4 { m = new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 } }; }
        }

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Matrix4x4 r = identity;
            Vector3 cx = q * new Vector3(s.x, 0, 0), cy = q * new Vector3(0, s.y, 0), cz = q * new Vector3(0, 0, s.z);
            for (int i = 0; i < 3; i++)
            {
                r[i, 0] = cx[i]; r[i, 1] = cy[i]; r[i, 2] = cz[i]; r[i, 3] = pos[i];
            }
            return r;
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            Matrix4x4 r = identity;
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
            return r;
        }
    }
}
