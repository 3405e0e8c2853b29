using UnityEngine;

/// <summary>
/// A modifier in signal processing.
/// f(t)=a(t)*b(t)=INTEGRAL(a(@)*b(t-@), -oo, +oo) with (@=delta signal=tau)
/// a*b=b*a; a*(b*c)=(a*b)*c (commutative und associative)
/// </summary>
public static class ConvolutionHelper
{

    /// <summary>
    /// Each output is the kernel-weighted sum centred on i. Indices wrap around the ends: with
    /// length 5, i = 0 and j = -1 read list[4]. An odd kernel length is expected; with an even
    /// length the last kernel entry is never read.
    /// </summary>
    public static float[] Filter(this float[] list, float[] kernel, bool wrapAround)
    {
        var result = new float[list.Length];

        var k = kernel.Length / 2;
        var c = list.Length;

        for (int i = 0; i < list.Length; i++)
        {
            float s = 0;

            for (int j = -k; j <= k; j++)
            {
                s += list[(j + i + c) % c] * kernel[j + k];
            }

            result[i] = s;
        }

        return result;
    }

    public static long GetBinCoeff(long N, long K)
    {
        long r = 1;

        if (K > N)
            return 0;

        // application of the formula C(N, K) = N! / (K! * (N - K)!)
        // calculate the value iteratively
        // N*(N-1)*(N-2)*...*(N-K+1) / K!
        for (long d = 1; d <= K; d++)
        {
            // Dividing after each multiply stays exact because r is always a binomial coefficient.
            // For C(5,2), r goes 5, then 5*4/2 = 10. The product can overflow long before the
            // division.
            r *= N--;
            r /= d;
        }

        return r;
    }

    public static float[] GaussianKernel1D(float sigma, int radius, bool normalize = true)
    {
        var ret = new float[2 * radius + 1];

        int r = radius;
        float sum = 0;

        for (int x = -r; x <= r; ++x)
        {
            // Gives 2*radius+1 weights. After normalising they sum to 1.
            ret[x + r] = Mathf.Exp(-(x * x) / (2 * sigma * sigma));
            sum += ret[x + r];
        }

        if (normalize)
        {
            for (int i = 0; i < ret.Length; ++i)
            {
                ret[i] /= sum;
            }
        }

        return ret;
    }
}
