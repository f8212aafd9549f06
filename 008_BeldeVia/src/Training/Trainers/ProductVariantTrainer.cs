/*
 * Drives product-variant training for a tool in two stages: a product-knowledge model per product
 * set, then a shared defect-knowledge model, followed by processing the database with them. Each
 * public operation goes through RunTask, which allows one background task at a time, creates a
 * fresh cancellation source and clears runningTask when the work ends; Abort cancels that source
 * and interrupts the tool. Step methods switch Parameters.ProductSet temporarily and restore it,
 * because the same parameter holds the user's selection read by the GetProductSetsFor…Train
 * methods. Subclasses may add PostProcess work and another GoodFilter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace BeldeVia.Training.Trainers
{
    public abstract class ProductVariantTrainer : IProductVariantTrainer
    {
        protected ITool gd;
        protected Task runningTask;
        protected CancellationTokenSource cancelTask;

        /// <summary>
        /// Reports the current step; each step method resets it to Idle when it ends, failure
        /// included.
        /// </summary>
        public ProductVariantTrainerStatus status { get; private set; }

        protected int ProductKnowledgeEpochs => ProductVariantTrainerSettings.ProductKnowledgeEpochs;
        protected int ProductKnowledgeTotalEpochs => ProductVariantTrainerSettings.ProductKnowledgeTotalEpochs;
        protected bool ProductKnowledgeUseTotalEpochs => ProductVariantTrainerSettings.ProductKnowledgeUseTotalEpochs;
        protected int DefectKnowledgeEpochs => ProductVariantTrainerSettings.DefectKnowledgeEpochs;

        protected IProductVariantParameters Parameters => gd.ParametersBase as IProductVariantParameters;
        protected IToolDatabase Database => gd.Database;

        /// <summary>
        /// True from the moment RunTask assigns runningTask until that task completes, fails or is
        /// cancelled.
        /// </summary>
        public bool IsBusy => runningTask != null;

        protected ProductVariantTrainer(ITool tool)
        {
            gd = tool;
        }

        public async Task Process(string filter = "")
        {
            // The trained sets are captured before the task starts, so sets trained meanwhile are
            // not included. Cancellation is checked between steps, not inside a running step.
            var trained = GetTrainedProductSets().ToArray();
            await RunTask(ct => new Task(() =>
            {
                foreach (var productSet in trained)
                {
                    if (ct.IsCancellationRequested)
                        return;
                    ProcessSingleProductKnowledge(productSet);
                }
                if (ct.IsCancellationRequested)
                    return;
                ProcessDefectKnowledge(filter, trained);
                PostProcess();
            }, ct));
        }

        public async Task Train()
        {
            await RunTask(ct => new Task(() =>
            {
                // Stage order matters: untrained sets in the selection get product knowledge
                // first, then trained sets are processed with their product models before defect
                // knowledge trains on them.
                foreach (var productSet in GetProductSetsForProductKnowledgeTrain())
                {
                    if (ct.IsCancellationRequested)
                        return;
                    TrainSingleProductKnowledge(productSet);
                }
                foreach (var productSet in GetProductSetsForDefectKnowledgeTrain())
                {
                    if (ct.IsCancellationRequested)
                        return;
                    ProcessSingleProductKnowledge(productSet);
                }
                if (ct.IsCancellationRequested)
                    return;
                TrainDefectKnowledge(GetProductSetsForDefectKnowledgeTrain());
                if (ct.IsCancellationRequested)
                    return;
                // Reached only after defect training succeeded; on failure TrainDefectKnowledge
                // restores the loss-graph data instead.
                gd.ClearBackupLossGraphData();
                if (ct.IsCancellationRequested)
                    return;
                // The final pass uses no extra filter and every trained set, not just the
                // selection.
                ProcessDefectKnowledge("", GetTrainedProductSets().ToArray());
                PostProcess();
            }, ct));
        }

        public async Task TrainProductKnowledge(string productSet)
        {
            await RunTask(ct => new Task(() =>
            {
                if (ct.IsCancellationRequested)
                    return;
                TrainSingleProductKnowledge(productSet);
                if (ct.IsCancellationRequested)
                    return;
                ProcessSingleProductKnowledge(productSet);
            }, ct));
        }

        public async Task TrainAllProductKnowledge()
        {
            await RunTask(ct => new Task(() =>
            {
                foreach (var productSet in GetProductSets())
                {
                    // Checks cancelTask.Token rather than ct; both come from the source RunTask
                    // created for this run.
                    if (cancelTask.Token.IsCancellationRequested)
                        return;
                    TrainSingleProductKnowledge(productSet.Name);
                    if (cancelTask.Token.IsCancellationRequested)
                        return;
                    ProcessSingleProductKnowledge(productSet.Name);
                }
                gd.Wait();
            }, ct));
        }

        public async Task ProcessProductKnowledge(string productSet)
        {
            await RunTask(ct => new Task(() =>
            {
                if (ct.IsCancellationRequested)
                    return;
                ProcessSingleProductKnowledge(productSet);
            }, ct));
        }

        public async Task ProcessAllProductsKnowledge()
        {
            await RunTask(ct => new Task(() =>
            {
                foreach (var productSet in GetTrainedProductSets())
                {
                    if (cancelTask.Token.IsCancellationRequested)
                        return;
                    ProcessSingleProductKnowledge(productSet);
                }
            }, ct));
        }

        public bool IsTrainedProductKnowledge(string productSet)
        {
            return Database.HasProductKnowledgeModel(productSet);
        }

        private async Task RunTask(Func<CancellationToken, Task> taskFunc)
        {
            // Throws before the cancellation source is replaced, so an active run keeps the source
            // Abort will cancel.
            ValidateTaskNotRunning();
            cancelTask = new CancellationTokenSource();
            try
            {
                // The factory returns an unstarted Task, which is scheduled here. If the token is
                // already cancelled when Start runs, the work never executes and awaiting throws.
                runningTask = taskFunc(cancelTask.Token);
                runningTask.Start();
                await runningTask;
            }
            finally
            {
                // Cleared whether the work finished, failed or was cancelled, so a new operation
                // can start afterwards.
                runningTask = null;
            }
        }

        protected void ProcessDefectKnowledge(string filter, string[] targetProducts = null)
        {
            try
            {
                status = ProductVariantTrainerStatus.DefectKnowledgeProcessing;
                Parameters.SetDefectKnowledge();
                var trained = GetTrainedProductSets().ToArray();
                // With no trained sets, the filter matches any non-empty product_set. Otherwise it
                // lists them: A and B give product_set = 'A' or product_set = 'B'.
                var productFilter = trained.Length == 0
                    ? "product_set != ''"
                    : string.Join(" or ", trained.Select(p => "product_set = '" + p + "'"));
                var filters = new[] { filter, productFilter };
                // Empty parts are dropped and each remaining part is parenthesised. With filter
                // "x", the list above becomes (x) and (product_set = 'A' or product_set = 'B').
                var combinedFilter = string.Join(" and ", filters.Where(f => !string.IsNullOrEmpty(f)).Select(f => "(" + f + ")"));
                Database.Process(combinedFilter, true, null);
                // Waits for the tool so the work is finished before status returns to Idle.
                gd.Wait();
            }
            finally
            {
                status = ProductVariantTrainerStatus.Idle;
            }
        }

        protected void TrainDefectKnowledge(string[] targetProducts)
        {
            // Saved so the user's product-set selection survives the temporary defect-knowledge
            // setting.
            var previousProductSet = Parameters.ProductSet;
            try
            {
                status = ProductVariantTrainerStatus.DefectKnowledgeTraining;
                SetParametersForDefectKnowledge(targetProducts);
                gd.Train(null);
                gd.Wait();
            }
            catch
            {
                // On failure the saved loss-graph data is put back before the exception
                // propagates.
                gd.RestoreLossGraphData();
                throw;
            }
            finally
            {
                Parameters.ProductSet = previousProductSet;
                status = ProductVariantTrainerStatus.Idle;
            }
        }

        protected void ProcessSingleProductKnowledge(string productSet)
        {
            var previousProductSet = Parameters.ProductSet;
            try
            {
                status = ProductVariantTrainerStatus.ProductKnowledgeProcessing;
                SetParametersForProductKnowledge(productSet);
                // Existing views are cleared before the product-knowledge pass runs over the whole
                // database with an empty filter.
                Database.ClearViews("", ClearViewMode.Both);
                Database.ProductKnowledgeProcess("");
                gd.Wait();
            }
            finally
            {
                Parameters.ProductSet = previousProductSet;
                status = ProductVariantTrainerStatus.Idle;
            }
        }

        protected void TrainSingleProductKnowledge(string productSet)
        {
            var previousProductSet = Parameters.ProductSet;
            try
            {
                status = ProductVariantTrainerStatus.ProductKnowledgeTraining;
                SetParametersForProductKnowledge(productSet);
                gd.Train(null);
                gd.Wait();
            }
            finally
            {
                Parameters.ProductSet = previousProductSet;
                status = ProductVariantTrainerStatus.Idle;
            }
        }

        protected void ValidateTaskNotRunning()
        {
            if (runningTask != null)
                throw new BeldeVia.Exception("A task is already running");
        }

        public IEnumerable<string> GetUntrainedProductSets()
        {
            return GetProductSets().Where(p => !Database.HasProductKnowledgeModel(p.Name)).Select(p => p.Name);
        }

        public IEnumerable<string> GetTrainedProductSets()
        {
            return GetProductSets().Where(p => Database.HasProductKnowledgeModel(p.Name)).Select(p => p.Name);
        }

        /// <summary>
        /// Returns an empty sequence when there is no set info. Results are lazy, so a missing or malformed
        /// count or defect_trained attribute throws on enumeration, not here.
        /// </summary>
        protected IEnumerable<BeldeVia.IProductSetInfo> GetProductSets()
        {
            XmlElement info = gd.Database.GetProductVariantSetInfo();
            if (info == null)
                return Enumerable.Empty<BeldeVia.IProductSetInfo>();
            // Absent name or color attributes come back as empty strings from GetAttribute.
            return info.SelectNodes("product_set").Cast<XmlElement>().Select(e => (BeldeVia.IProductSetInfo)new ProductSetInfo(
                e.GetAttribute("name"),
                int.Parse(e.GetAttribute("count")),
                e.GetAttribute("color"),
                bool.Parse(e.GetAttribute("defect_trained"))));
        }

        public void SetParametersForDefectKnowledge(string[] targetProducts = null)
        {
            ((IToolParametersStandard)Parameters).CountEpochs = DefectKnowledgeEpochs;
            // Multiple targets are joined with semicolons, so A and B give "A;B"; null or an empty
            // array gives the empty string.
            Parameters.ProductSet = targetProducts != null && targetProducts.Length != 0 ? string.Join(";", targetProducts) : "";
            Parameters.SetDefectKnowledge();
        }

        protected void SetParametersForProductKnowledge(string productSet)
        {
            ((IToolParametersStandard)Parameters).CountEpochs = GetProductKnowledgeEpochs(productSet);
            Parameters.ProductSet = productSet;
            Parameters.SetProductKnowledge();
        }

        protected int GetProductKnowledgeEpochs(string productSet)
        {
            // Without total-epoch mode every set gets the fixed ProductKnowledgeEpochs.
            if (!ProductKnowledgeUseTotalEpochs)
                return ProductKnowledgeEpochs;
            // Counts the set's good images; GoodFilter is appended after "and", so subclasses can
            // change what counts as good.
            var count = Database.List("product_set='" + productSet + "' and " + GoodFilter, "", true).Count();
            if (count == 0)
                return ProductKnowledgeEpochs;
            // Spreads the total over the images: 120000 total with 300 images gives 400 epochs,
            // while 500000 images rounds to 0 and is raised to 1.
            return Math.Max((int)Math.Round((double)((float)ProductKnowledgeTotalEpochs / count)), 1);
        }

        public void Abort()
        {
            // Calling Abort with nothing running is an error, not a no-op.
            if (runningTask == null)
                throw new System.Exception("No task is running");
            cancelTask.Cancel();
            // The token is checked only between steps, so the tool is interrupted as well.
            gd.Interrupt();
        }

        protected virtual void PostProcess()
        {
        }

        protected virtual string GoodFilter => "good";

        public string[] GetProductSetsForProductKnowledgeTrain()
        {
            var untrained = GetUntrainedProductSets().ToArray();
            // A non-empty ProductSet limits training to listed sets that are untrained: "A;C" with
            // untrained A and B selects only A.
            IEnumerable<string> selected = !string.IsNullOrEmpty(Parameters.ProductSet)
                ? untrained.Intersect(Parameters.ProductSet.Split(';'))
                : untrained;
            return selected.ToArray();
        }

        public string[] GetProductSetsForDefectKnowledgeTrain()
        {
            var trained = GetTrainedProductSets().ToArray();
            // Same selection rule, applied to trained sets.
            IEnumerable<string> selected = !string.IsNullOrEmpty(Parameters.ProductSet)
                ? trained.Intersect(Parameters.ProductSet.Split(';'))
                : trained;
            return selected.ToArray();
        }
    }
}
