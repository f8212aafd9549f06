/*
 * Contract for the green focus tool's training settings: mode flags, a network model name, and
 * numeric augmentation and threshold values, with Clone returning a concrete GreenFocusParam that
 * also supplies the defaults.
 */
using BeldeVia.Training.GUI.Tests.Model;

namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IGreenToolFocusParam
    {
        bool IsRandom { get; set; }
        bool IsIncremental { get; set; }
        bool IsLowPrecision { get; set; }
        string NetworkModel { get; set; }

        /// <summary>
        /// IsExclusive exists here but not in IRedToolFocusParam, which has Mode, Capacity,
        /// TrainingPasses and IsSimpleRegion instead.
        /// </summary>
        bool IsExclusive { get; set; }
        int FeatureSize { get; set; }
        int ColorCh { get; set; }
        int Epoch { get; set; }
        int RotationX { get; set; }
        int RotationY { get; set; }
        double Scale { get; set; }
        double AspectRatio { get; set; }
        double Shear { get; set; }
        string Flip { get; set; }
        double Luminance { get; set; }
        double Contrast { get; set; }
        double Density { get; set; }
        double Threshold { get; set; }

        GreenFocusParam Clone();
    }
}
