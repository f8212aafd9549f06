/*
 * Plain bag of training settings with no change notification, copied field by field into a tool's
 * parameters by RalteFenConvertService. There, ModelType 8 selects the "sensitive" network and any
 * other value the "contextual" one. PatchWidth and PatchHeight form a "WxH" patch string, and a
 * Stride below 10 is raised to 10 and written back to this object.
 */
using GalaSoft.MvvmLight;

using RalbeLor.Interface;

namespace RalbeLor.Model
{
    public class ModelParams : IModelParam
    {
        public string NetworkType { get; set; }
        public int CountEpochs { get; set; }
        public int MinimumEpochs { get; set; }
        public int ValidationSetRatio { get; set; }
        public int Patience { get; set; }
        public bool UseHFlip { get; set; }
        public bool UseVFlip { get; set; }
        public bool UseRotation { get; set; }
        public bool UseRotation90 { get; set; }
        public bool UseZoomIn { get; set; }
        public bool UseColorwise { get; set; }
        public bool UseGradation { get; set; }
        public bool UseDistortion { get; set; }
        public bool UseContrast { get; set; }
        public bool UseLuminance { get; set; }
        public bool UseSharpen { get; set; }
        public bool UseBlur { get; set; }
        public bool UseNoise { get; set; }
        public float ProbabilityThreshold { get; set; }
        public int Stride { get; set; }
        public int PatchWidth { get; set; }
        public int PatchHeight { get; set; }
        public int ModelType { get; set; }
    }
}
