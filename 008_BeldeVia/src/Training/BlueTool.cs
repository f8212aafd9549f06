/*
 * Three training tool kinds built on the shared Tool base. Each constructor installs the tool's
 * parameters object and database. The red and green tools also pick their parameter class from the
 * tool type through ChooseParameters and get a product-variant trainer. The name lists (features,
 * classes, tags) come from the database summary via ToolInfo.Names on every read. The green tool's
 * two actions ask the library to start a job, invalidate the status and start a watchdog for the
 * matching task.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace BeldeVia.Training
{
    /// <summary>
    /// Training tool that finds features and matches them against its models.
    /// </summary>
    internal class BlueTool : Tool, IBlueTool
    {
        /// <summary>
        /// Model list bound to the workspace's library access, handed out through the engine
        /// interface.
        /// </summary>
        private readonly BeldeVia.ModelList models;

        internal BlueTool(Stream stream, Tool parent, string name, ToolType type)
            : base(stream, parent, name, type)
        {
            // The blue tool uses one parameter class for every tool type, so it sets
            // ParametersBase directly instead of overriding ChooseParameters.
            ParametersBase = new BlueToolParameters(this);
            Database = new BlueDatabase(this);
            models = new BeldeVia.ModelList(this, stream.Workspace.LibraryAccess);
        }

        /// <summary>
        /// The as cast yields null if ParametersBase holds another class.
        /// </summary>
        public new BlueToolParameters Parameters => ParametersBase as BlueToolParameters;

        IBlueToolParameters IBlueTool.Parameters => Parameters;

        BeldeVia.IBlueToolParameters BeldeVia.IBlueTool.Parameters => Parameters;

        IBlueDatabase IBlueTool.Database => Database as BlueDatabase;

        IModelList BeldeVia.IBlueTool.Models => models;

        /// <summary>
        /// Read from the database summary on every access.
        /// </summary>
        public ReadOnlyCollection<string> KnownFeatures => ToolInfo.Names(this, "/database_summary/feature_metrics/feature");
    }

    /// <summary>
    /// Training tool that finds defect regions.
    /// </summary>
    internal class RedTool : Tool, IRedTool
    {
        private int statsSelected;

        internal RedTool(Stream stream, Tool parent, string name, ToolType type)
            : base(stream, parent, name, type)
        {
            ChooseParameters();
            Database = new RedDatabase(this);
            ProductVariantTrainer = new Trainers.RedProductVariantTrainer(this);
        }

        protected override void ChooseParameters()
        {
            // Several types share a class: RedProductVariant and ProductVariant_RedOrder_Dynamic
            // both get RedProductVariantParameters, and any type not listed falls to
            // RedLegacyParameters.
            switch (Type)
            {
                case ToolType.RedProductVariant:
                case ToolType.ProductVariant_RedOrder_Dynamic:
                    ParametersBase = new RedProductVariantParameters(this);
                    break;
                case ToolType.RedHighDetailQuick:
                case ToolType.RedStandard:
                    ParametersBase = new RedStandardParameters(this);
                    break;
                case ToolType.AnomalyDetection:
                    ParametersBase = new AnomalyDetectionParameters(this);
                    break;
                default:
                    ParametersBase = new RedLegacyParameters(this);
                    break;
            }
        }

        public new IRedParameters Parameters => ParametersBase as IRedParameters;

        BeldeVia.IRedParameters BeldeVia.IRedTool.Parameters => Parameters;

        /// <summary>
        /// Hides the base Database with the red type; the private setter stores into the base
        /// property, which the constructor uses.
        /// </summary>
        public new RedDatabase Database { get => base.Database as RedDatabase; private set => base.Database = value; }

        IRedDatabase IRedTool.Database => Database;

        public IProductVariantTrainer ProductVariantTrainer { get; }

        /// <summary>
        /// Index of the summary statistics shown for this tool.
        /// </summary>
        public int StatsSelected
        {
            get => statsSelected;
            set
            {
                // The event is raised on every assignment, even when the index does not change.
                statsSelected = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The leading // matches known_classes anywhere in the summary, unlike the rooted paths
        /// the other tools use.
        /// </summary>
        public ReadOnlyCollection<string> KnownClasses => ToolInfo.Names(this, "//known_classes/class");
    }

    /// <summary>
    /// Training tool that classifies views by tags.
    /// </summary>
    internal class GreenTool : Tool, IGreenTool
    {
        internal GreenTool(Stream stream, Tool parent, string name, ToolType type)
            : base(stream, parent, name, type)
        {
            ChooseParameters();
            Database = new GreenDatabase(this);
            ProductVariantTrainer = new Trainers.GreenProductVariantTrainer(this);
        }

        protected override void ChooseParameters()
        {
            switch (Type)
            {
                case ToolType.GreenProductVariant:
                    ParametersBase = new global::BeldeVia.training.ToolParameters.Standard.GreenProductVariantParameters(this);
                    break;
                case ToolType.GreenHighDetailQuick:
                case ToolType.GreenStandard:
                    ParametersBase = new GreenStandardParameters(this);
                    break;
                // Every green type other than product variant, high detail quick and standard gets
                // the legacy parameters.
                default:
                    ParametersBase = new GreenLegacyParameters(this);
                    break;
            }
        }

        public new IGreenToolParameters Parameters => ParametersBase as IGreenToolParameters;

        BeldeVia.IGreenToolParameters BeldeVia.IGreenTool.Parameters => Parameters;

        IGreenDatabase IGreenTool.Database => Database as GreenDatabase;

        public IProductVariantTrainer ProductVariantTrainer { get; }

        public ReadOnlyCollection<string> KnownTags => ToolInfo.Names(this, "/database_summary/tags/tag");

        public void TrainSimilarityModel()
        {
            // The job is addressed by workspace unique name, stream name and tool name; the status
            // is then invalidated and the watchdog follows the Training task with an empty view
            // list.
            LibraryAccess.GreenTrainSimilarityModel(Stream.Workspace.UniqueName, Stream.Name, Name);
            Status.Invalidate(true);
            StartWatchDog(new List<ViewKey>(), false, ToolTask.Training);
        }

        /// <summary>
        /// Has the library compute the largest buffer for the known tags; watched as a
        /// CalcMaxBuffSize task.
        /// </summary>
        public void CalculateMaxBuffSize()
        {
            // KnownTags.Count reads the database summary afresh, so the tag count is taken at call
            // time.
            LibraryAccess.CalculateMaxBufferSize(Stream.Workspace.UniqueName, Stream.Name, Name, KnownTags.Count);
            Status.Invalidate(true);
            StartWatchDog(null, false, ToolTask.CalcMaxBuffSize);
        }
    }

    /// <summary>
    /// XPath lookups into a tool's database summary, used by all three tools above.
    /// </summary>
    internal static class ToolInfo
    {
        /// <summary>
        /// The "name" attributes of the nodes at path in the tool's database summary.
        /// </summary>
        internal static ReadOnlyCollection<string> Names(Tool tool, string path)
        {
            // Each call asks the database for its summary again; Cast<XmlElement> expects the path
            // to select elements only and throws on other node kinds.
            return new ReadOnlyCollection<string>(tool.Database.Summary().SelectNodes(path).Cast<XmlElement>().Select(e => e.GetAttribute("name")).ToList());
        }
    }
}
