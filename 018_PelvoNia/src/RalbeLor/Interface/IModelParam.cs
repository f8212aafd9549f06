/*
 * Declares the training parameters that IConvertService.SetModelParameterToRalteFen writes into a
 * tool. The trailing comments give the key that each property pairs with.
 */
namespace RalbeLor.Interface
{
    public interface IModelParam
    {
        /// <summary>
        /// NetworkType is a string, while ModelType at the end is an int.
        /// </summary>
        string NetworkType { get; set; }                           //  # network_type
        int CountEpochs { get; set; }                              //  # count_epochs
        int MinimumEpochs { get; set; }                            //  # minimum_epochs
        /// <summary>
        /// The key shows this int is a percentage of the data.
        /// </summary>
        int ValidationSetRatio { get; set; }                       //  # validation_set_percentage
        int Patience { get; set; }                                 //  # patience_epochs
        /// <summary>
        /// Each Use flag switches one image variation, such as flips, rotation, zoom or noise, on
        /// or off on its own.
        /// </summary>
        bool UseHFlip { get; set; }                                //  # use_hflip
        bool UseVFlip { get; set; }                                //  # use_vflip
        bool UseRotation { get; set; }                             //  # use_rotation
        bool UseRotation90 { get; set; }                           //  # use_rotation_90
        bool UseZoomIn { get; set; }                               //  # use_zoom_in
        bool UseColorwise { get; set; }                            //  # use_colorwise
        bool UseGradation { get; set; }                            //  # use_gradation
        bool UseDistortion { get; set; }                           //  # use_distortion
        bool UseContrast { get; set; }                             //  # use_contrast
        bool UseLuminance { get; set; }                            //  # use_luminance
        bool UseSharpen { get; set; }                              //  # use_sharpen
        bool UseBlur { get; set; }                                 //  # use_blur
        bool UseNoise { get; set; }                                //  # use_noise
        /// <summary>
        /// This is the only float member, and like Stride it is marked for segmentation only.
        /// </summary>
        float ProbabilityThreshold { get; set; }                   //  # threshold (only for segmentation)
        int Stride { get; set; }                                   //  # stride (only for segmentation)
        /// <summary>
        /// Per the trailing comments, the two patch sides come from different sources, so they need
        /// not be equal.
        /// </summary>
        int PatchWidth { get; set; }                               //  # patch_max_size (TalmeVo value is width)
        int PatchHeight { get; set; }                              //  # patch_height from project's train parameter
        /// <summary>
        /// ModelType has no key comment, and it is an int, unlike the ModelType enum in the train
        /// parameters.
        /// </summary>
        int ModelType { get; set; }

    }
}
