using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BeldeVia.Training
{
	/// <summary>
	/// Describtes the parameters of a node of the type 'HighDetail'.
	/// </summary>
	public interface IToolParametersHighDetail : IParameters
	{
		/// <summary>
		/// Mandatory network model, see <see cref="NetworkModelValues"/>.
		/// </summary>
		string NetworkModel { get; set; }

		/// <summary>
		/// Gets available network models.
		/// </summary>
		ReadOnlyCollection<string> AvailableNetworkModels { get; }

		/// <summary>
		/// Optional the value of counted epochs.
		/// </summary>
		int CountEpochs { get; set; }

		/// <summary>
		/// Optional the minimum of epochs.
		/// </summary>
		int MinimumEpochs { get; set; }

		/// <summary>
		/// Optional patience, see <see cref="IToolParametersHighDetail.PatienceValues"/>.
		/// </summary>
		int Patience { get; set; }

		/// <summary>
		/// Optional validation set ratio.
		/// </summary>
		int ValidationSetRatio { get; set; }

		/// <summary>
		/// Optional incremental training.
		/// </summary>
		bool Incremental { get; set; }

		/// <summary>
		/// Mandatory if 'Incremental' is true: name of pre-trained model to be used.
		/// </summary>
		string PreTrainedModelName { get; set; }

		/// <summary>
		/// Optional class weight for imbalanced classes.
		/// </summary>
		IReadOnlyDictionary<string, double> ClassWeights { get; set; }

		#region Augmentation

		/// <summary>
		/// Optional enable horizontal flip.
		/// </summary>
		bool UseHFlip { get; set; }

		/// <summary>
		/// Optional enable vertical flip.
		/// </summary>
		bool UseVFlip { get; set; }

		/// <summary>
		/// Optional enable 90 degrees rotation.
		/// </summary>
		bool UseRotation90 { get; set; }

		/// <summary>
		/// Optional enable rotation -3° to 3°.
		/// </summary>
		bool UseRotation { get; set; }

		/// <summary>
		/// Optional enable zoom in.
		/// </summary>
		bool UseZoomIn { get; set; }

		/// <summary>
		/// Optional enable colorwise.
		/// </summary>
		bool UseColorwise { get; set; }

		/// <summary>
		/// Optional enable gradation.
		/// </summary>
		bool UseGradation { get; set; }

		/// <summary>
		/// Optional enable distortion.
		/// </summary>
		bool UseDistortion { get; set; }

		/// <summary>
		/// Optional enable contrast.
		/// </summary>
		bool UseContrast { get; set; }

		/// <summary>
		/// Optional enable luminance.
		/// </summary>
		bool UseLuminance { get; set; }

		/// <summary>
		/// Optional enable sharpen.
		/// </summary>
		bool UseSharpen { get; set; }

		/// <summary>
		/// Optional enable blur.
		/// </summary>
		bool UseBlur { get; set; }

		/// <summary>
		/// Optional enable noise.
		/// </summary>
		bool UseNoise { get; set; }

		#endregion

		/// <summary>
		/// Mandatory. Requires DeepActivationServices.exe to speed-up processing if trained model is used WITH TensorRT optimization. Runtime provides TensorRT optimization only.
		/// </summary>
		bool ProcessWithTrt { get; set; }

		/// <summary>
		/// Optional. If 'UseDeepActivationService' is true this value should be true as well to take advantage of speed-up.
		/// </summary>
		bool UpdateAsync { get; set; }

		/// <summary>
		/// Optional. Applies update results to currently open screen.
		/// </summary>
		bool UpdateCurrentView { get; set; }
	}
}
