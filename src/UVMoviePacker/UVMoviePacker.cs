/*
 * Plain data holders describing a UV-packed movie: its name, image counts, and a FrameInfo with
 * frame rate, offsets, loop range and a double-precision size.
 */
using System;
using UnityEngine;

namespace UVMoviePacker
{
    public class DVector2
    {
        public Double x;

        public Double y;
    }

    public class FrameInfo
    {
        public Double Fps;

        public int Count;

        public Double StartOffsetSec;

        public Double EndOffsetSec;

        public bool IsLoop = false;

        public Double StartLoopSec;

        public Double EndLoopSec;

        /// <summary>
        /// Created with the object, so Size is never null unless reassigned.
        /// </summary>
        public DVector2 Size = new DVector2();

        public int LoopCount;
    }

    public class UVMovieData
    {
        public String Name = String.Empty;

        public FrameInfo FrameInfo = new FrameInfo();

        public int ImageCount;

        public int FremePerImage;

        public int FremePerWidth;
    }
}
