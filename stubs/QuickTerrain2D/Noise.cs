// Replacement for QuickTerrain2D's NoiseList and its samples: a sum of seeded 1D value noises plus a
// slope, so the same settings give the same heights on every run.
using System;
using System.Collections.Generic;

namespace QuickTerrain2D
{
    [Serializable]
    public class NoiseSample
    {
        public float amplitude = 1f;
        public float frequency = 0.1f;
        public int seed;

        public NoiseSample clone
        {
            get { return (NoiseSample)MemberwiseClone(); }
        }

        internal float Height(float x)
        {
            float f = x * frequency;
            int i = (int)Math.Floor(f);
            float t = f - i;
            t = t * t * (3f - 2f * t);
            return amplitude * (Lattice(i) + (Lattice(i + 1) - Lattice(i)) * t);
        }

        private float Lattice(int i)
        {
            unchecked
            {
                uint h = (uint)(seed * 374761393 + i * 668265263);
                h = (h ^ (h >> 13)) * 1274126177u;
                h ^= h >> 16;
                return h / (float)uint.MaxValue * 2f - 1f;
            }
        }
    }

    [Serializable]
    public class NoiseList
    {
        public List<NoiseSample> samples = new List<NoiseSample>();
        public float slope;

        internal float Height(float x)
        {
            float height = slope * x;
            foreach (NoiseSample sample in samples)
            {
                height += sample.Height(x);
            }
            return height;
        }
    }
}
