// Stand-in for Exocortex.DSP's ComplexF: a single-precision complex number.
public struct ComplexF
{
    public float Re, Im;

    public ComplexF(float re, float im) { Re = re; Im = im; }

    public ComplexF GetConjugate() { return new ComplexF(Re, -Im); }

    public static ComplexF operator +(ComplexF a, ComplexF b) { return new ComplexF(a.Re + b.Re, a.Im + b.Im); }
    public static ComplexF operator -(ComplexF a, ComplexF b) { return new ComplexF(a.Re - b.Re, a.Im - b.Im); }
    public static ComplexF operator *(ComplexF a, ComplexF b) { return new ComplexF(a.Re * b.Re - a.Im * b.Im, a.Re * b.Im + a.Im * b.Re); }
    public static ComplexF operator *(ComplexF a, float f) { return new ComplexF(a.Re * f, a.Im * f); }
    public static ComplexF operator /(ComplexF a, float f) { return new ComplexF(a.Re / f, a.Im / f); }
}
