/*
 * Contract for the red focus tool's training settings: it shares the green focus tool's
 * augmentation and threshold values but adds a mode string, a capacity string, a training-pass
 * count and a simple-region flag, and has no IsExclusive.
 */
namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IRedToolFocusParam
    {
        bool IsRandom { get; set; }
        string Mode { get; set; }
        bool IsIncremental { get; set; }
        bool IsLowPrecision { get; set; }
        string NetworkModel { get; set; }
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
        string Capacity { get; set; }
        int TrainingPasses { get; set; }
        bool IsSimpleRegion { get; set; }

        /// <summary>
        /// The Model type is written fully qualified because this file has no using directive for
        /// that namespace.
        /// </summary>
        BeldeVia.Training.GUI.Tests.Model.RedFocusParam Clone();
    }
}
