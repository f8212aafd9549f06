/*
 * Declares the region-of-interest contracts: each holds a mask, and a preview per frame is either
 * applied or discarded. Parameters raise Changed and ChangedAsync events and support lookup by
 * name through an indexer.
 */
namespace BeldeVia.Training
{
    using System.ComponentModel;
    using System.Collections.Generic;

    public interface IManualRegionOfInterest : BeldeVia.IManualRegionOfInterest, IRegionOfInterest
    {
        /// <summary>
        /// Narrows Parameters to the manual region-of-interest type.
        /// </summary>
        new IManualRegionOfInterestParameters Parameters { get; }
    }

    public interface IRegionOfInterest : BeldeVia.IRegionOfInterest
    {
        IImage Mask { get; set; }
        List<IView> Preview(FrameKey key);
        void ApplyPreview();
        void DiscardPreview();

        IRegionOfInterestParameters Parameters { get; }
    }

    public interface IRegionOfInterestParameters : BeldeVia.IRegionOfInterestParameters, INotifyPropertyChanged
    {
        event ParameterChangedHandler Changed;
        event ParameterChangedHandler ChangedAsync;

        string this[string name] { get; }
    }
}
