/*
 * Names three deflate variants used internally: Store, Fast and Slow.
 */
namespace BestHTTP.Decompression.Zlib
{
    enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }
}
