namespace BeldeVia.VisionPro
{
    using System.Collections.Generic;
    using System.Linq;
    using Cognex.VisionPro;
    using Newtonsoft.Json;
    using BeldeVia;
    using BeldeVia.VisionPro.Records;

    /// <summary>
    ///     A record for a tool run.
    /// </summary>
    public class BlueToolRecord : ToolRecord<BlueViewRecord>
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="BlueToolRecord" /> class.
        /// </summary>
        /// <param name="marking">
        ///     Given marking product is iterated for all <see cref="IView" />s and imageId of
        ///     type <see cref="Image" />. For each view a <see cref="ViewRecord" /> with
        ///     <see cref="Cognex.VisionPro.CogGraphicLabel" /> is added.
        ///     As well for each match a <see cref="Cognex.VisionPro.CogGraphicSquare" /> is added.
        /// </param>
        /// <param name="image">The optional image for further processing.</param>
        /// <param name="name">Name of the product.</param>
        public BlueToolRecord(IBlueMarking marking, IImage image, string name)
            : this(marking, image, name, new DefaultBlueToolGraphicCreator())
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="BlueToolRecord" /> class.
        /// </summary>
        /// <param name="marking">
        ///     Given marking product is iterated for all <see cref="IView" />s and imageId of
        ///     type <see cref="Image" />. For each view a <see cref="ViewRecord" /> with
        ///     <see cref="Cognex.VisionPro.CogGraphicLabel" /> is added.
        ///     As well for each match a <see cref="Cognex.VisionPro.CogGraphicSquare" /> is added.
        /// </param>
        /// <param name="image">The image for further processing.</param>
        /// <param name="name">Name of the product.</param>
        /// <param name="graphicsCreator">The create tool record graphics.</param>
        public BlueToolRecord(IBlueMarking marking, IImage image, string name, ICreateBlueToolGraphics graphicsCreator) : base(image, name)
        {
            // One view record per view, in the order of marking.Views. BlueToolRecordConfiguration
            // matches saved settings to views by this position.
            foreach (var view in marking.Views)
            {
                var viewRecord = new BlueViewRecord(view, graphicsCreator);
                SubRecords.Add(viewRecord);
            }
        }

        /// <summary>
        /// Returns an enumeration of all view records within the tool record
        /// </summary>
        public override IEnumerable<BlueViewRecord> Views => SubRecords.OfType<BlueViewRecord>();

        /// <summary>
        /// Both counts are recomputed on every read by filtering SubRecords.
        /// </summary>
        public int NumberOfFeatures => Views.Sum(v => v.Features.Count());

        public int NumberOfModelMatches => Views.Sum(v => v.Models.Count());

        public void SetFeatureGraphicsVisibility(bool visible)
        {
            foreach (var view in Views)
            {
                view.SetFeatureGraphicsVisibility(visible);
            }
        }

        public void SetModelGraphicsVisibility(bool visible)
        {
            foreach (var view in Views)
            {
                view.SetModelGraphicsVisibility(visible);
            }
        }
    }

    /// <summary>
    /// A snapshot of per-view visibility that can be reapplied to a later record. Json.NET reaches
    /// it through the private Views property and the private constructor.
    /// </summary>
    public class BlueToolRecordConfiguration
    {
        private struct BlueViewConfiguration
        {
            public bool RegionOfInterestHidden;

            public bool FeaturesHidden;

            public bool ModelsHidden;
        }

        public BlueToolRecordConfiguration(BlueToolRecord record)
        {
            Views = new List<BlueViewConfiguration>();
            foreach (var view in record.Views)
            {
                // A flag is true only if the view has at least one item and all of them are
                // hidden. Mixed or empty views store false, so reapplying shows every item.
                // Example: 3 features with 1 visible gives false, and all 3 become visible.
                var configuration = new BlueViewConfiguration
                {
                    RegionOfInterestHidden = !view.GraphicsVisible,
                    FeaturesHidden = view.Features.Any() && view.Features.All(feature => !feature.GraphicsVisible),
                    ModelsHidden = view.Models.Any() && view.Models.All(feature => !feature.GraphicsVisible),
                };
                Views.Add(configuration);
            }
        }

        [JsonConstructor]
        private BlueToolRecordConfiguration()
        {
        }

        public void ApplyConfiguration(BlueToolRecord record)
        {
            // The list is built once so views can be indexed. Every iteration then overwrites all
            // three visibility settings of that view.
            var viewList = record.Views.ToList();
            var count = record.Views.Count();
            var storedCount = Views.Count;

            // Only the first min(count, storedCount) views are touched. Example: 4 views with 2
            // stored entries updates views 0 and 1; views 2 and 3 keep their current state, and
            // surplus stored entries are ignored.
            for (var i = 0; i < count && i < storedCount; i++)
            {
                var recordConfiguration = Views[i];

                viewList[i].SetGraphicVisibility(!recordConfiguration.RegionOfInterestHidden);
                viewList[i].SetFeatureGraphicsVisibility(!recordConfiguration.FeaturesHidden);
                viewList[i].SetModelGraphicsVisibility(!recordConfiguration.ModelsHidden);
            }
        }

        [JsonProperty]
        private IList<BlueViewConfiguration> Views { get; set; }
    }

    /// <summary>
    /// A record object which will be created for each Blue view
    /// </summary>
    public class BlueViewRecord : ViewRecord
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BlueViewRecord" /> class.
        /// </summary>
        /// <param name="view">
        /// The view for the record.
        /// </param>
        /// <param name="graphicsCreator">The create tool record graphics.</param>
        public BlueViewRecord(IBlueView view, ICreateBlueToolGraphics graphicsCreator)
            : base(view, Cognex.VisionPro.CogColorConstants.Blue)
        {
            Annotation = "BlueView";

            foreach (var feature in view.Features)
            {
                // Features and model matches share SubRecords. The Features and Models properties
                // separate them by type, so the insertion order does not matter to them.
                var featureRecord = new FeatureRecord(feature, view, graphicsCreator);
                SubRecords.Add(featureRecord);
            }

            foreach (var match in view.Matches)
            {
                var modelRecord = new ModelRecord(match, view, graphicsCreator);
                SubRecords.Add(modelRecord);
            }
        }

        public IEnumerable<FeatureRecord> Features => SubRecords.OfType<FeatureRecord>();

        public IEnumerable<ModelRecord> Models => SubRecords.OfType<ModelRecord>();

        public void SetFeatureGraphicsVisibility(bool visible)
        {
            foreach (var feature in Features)
            {
                feature.SetGraphicVisibility(visible);
            }
        }

        public void SetModelGraphicsVisibility(bool visible)
        {
            foreach (var model in Models)
            {
                model.SetGraphicVisibility(visible);
            }
        }
    }

    /// <summary>
    /// A record object which will be created for each feature of the Blue.
    /// </summary>
    public sealed class FeatureRecord : Record
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureRecord" /> class.
        /// </summary>
        /// <param name="feature">
        /// The feature to create the record with.
        /// </param>
        /// <param name="foundIn"><see cref="IView"/> in which the feature was found</param>
        /// <param name="graphicsCreator">The create tool record graphics.</param>
        public FeatureRecord(IFeature feature, IView foundIn, ICreateBlueToolGraphics graphicsCreator)
            : base(null, feature.Name)
        {
            Content = graphicsCreator.CreateFeatureGraphics(feature, foundIn);
        }
    }

    /// <summary>
    /// A record object which will be created for each model match of the Blue.
    /// </summary>
    public sealed class ModelRecord : Record
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModelRecord" /> class.
        /// </summary>
        /// <param name="model">
        /// The model to create the record with.
        /// </param>
        /// <param name="foundIn"><see cref="IView"/> in which the model was found</param>
        /// <param name="graphicsCreator">The create tool record graphics.</param>
        public ModelRecord(IMatch model, IView foundIn, ICreateBlueToolGraphics graphicsCreator)
            : base(null, model.ModelName)
        {
            Content = graphicsCreator.CreateModelGraphic(model, foundIn);

            // The annotation is set only for views whose parent tool is Blue; otherwise it keeps
            // its default.
            if (foundIn.Parent.ToolType == ToolType.Blue)
            {
                Annotation = model.FeatureString;
            }
        }
    }
}
