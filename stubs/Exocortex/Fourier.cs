// Stand-in for Exocortex.DSP's Fourier: an in-place, unscaled 2D FFT of a row-major array (rows of
// length0, length1 rows; both powers of two). The direction is the game's FourierDirection enum
// (src/FourierDirection.cs: Forward 1, Backward -1), taken as an Enum because this assembly
// cannot see the game's: Forward uses exp(-i...), Backward exp(+i...).
using System;

public static class Fourier
{
    public static void FFT2(ComplexF[] data, int length0, int length1, Enum direction)
    {
        int sign = Convert.ToInt32(direction) >= 0 ? -1 : 1;
        for (int r = 0; r < length1; r++) FFT(data, r * length0, 1, length0, sign);
        for (int c = 0; c < length0; c++) FFT(data, c, length0, length1, sign);
    }

    // Radix-2 Cooley-Tukey over data[start + i * stride], i < n.
    static void FFT(ComplexF[] d, int start, int stride, int n, int sign)
    {
        for (int i = 1, j = 0; i < n; i++)
        {
            int bit = n >> 1;
            for (; (j & bit) != 0; bit >>= 1) j ^= bit;
            j ^= bit;
            if (i < j)
            {
                ComplexF t = d[start + i * stride];
                d[start + i * stride] = d[start + j * stride];
                d[start + j * stride] = t;
            }
        }
        for (int len = 2; len <= n; len <<= 1)
        {
            double step = sign * 2 * Math.PI / len;
            for (int k = 0; k < len / 2; k++)
            {
                ComplexF w = new ComplexF((float)Math.Cos(step * k), (float)Math.Sin(step * k));
                for (int i = 0; i < n; i += len)
                {
                    int p = start + (i + k) * stride, q = p + len / 2 * stride;
                    ComplexF u = d[p], v = d[q] * w;
                    d[p] = u + v;
                    d[q] = u - v;
                }
            }
        }
    }
}
