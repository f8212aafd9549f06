/*
 * Defines the green HDM perturbation kinds and the contract for that tool's settings, whose Augs
 * collection holds GreenHDMAug entries; Clone returns a concrete GreenHDMParam.
 */
using System.Collections.ObjectModel;
using BeldeVia.Training.GUI.Tests.Model;

namespace BeldeVia.Training.GUI.Tests.Interface
{
    /// <summary>
    /// Members have no explicit values, so each number is its position, from HFlip at 0 to Noise at
    /// 12; reordering or inserting members changes those numbers.
    /// </summary>
    public enum GreenHDMPerturbation
    {
        HFlip,
        VFlip,
        Rotate90,
        Rotate,
        ZoomIn,
        ColorWise,
        Gradation,
        Distortion,
        Contrast,
        Luminance,
        Sharpen,
        Blur,
        Noise
    }
    public interface IGreenToolHDMParam
    {
        bool IsRandom { get; set; }
        string NetworkModel { get; set; }
        int Epoch { get; set; }
        int MinEpoch { get; set; }
        int Patience { get; set; }
        int Ratio { get; set; }
        int Threshold { get; set; }
        bool HeatMap { get; set; }
        ObservableCollection<GreenHDMAug> Augs { get; set; }

        GreenHDMParam Clone();
    }
}
