
/*
 * Specializes the product variant trainer for green tools by keeping the IGreenTool and overriding
 * GoodFilter with a fixed tag expression.
 */
namespace BeldeVia.Training.Trainers
{
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

    public class GreenProductVariantTrainer : ProductVariantTrainer, IGreenProductVariantTrainer
    {
        IGreenTool Tool;

        /// <summary>
        /// Uses an as-cast, so this yields null when the tool's ParametersBase does not implement
        /// IGreenProductVariantParameters.
        /// </summary>
        private IGreenProductVariantParameters Parameters { get { return Tool.ParametersBase as IGreenProductVariantParameters; } }
        private IGreenDatabase Database { get { return Tool.Database; } }

        public GreenProductVariantTrainer(IGreenTool tool) : base(tool)
        {
            Tool = tool;
        }

        protected override string GoodFilter => "tag![name='Good']";
    }
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
}
