namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Internal; each member's note describes the state after a deflate call.
    /// </summary>
    enum BlockState
    {
        NeedMore, // block not completed, need more input or more output
        BlockDone, // block flush performed
        FinishStarted, // finish started, need only more output at next deflate
        FinishDone // finish done, accept no more input or output
    }
}
