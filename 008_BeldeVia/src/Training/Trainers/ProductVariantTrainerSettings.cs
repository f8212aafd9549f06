/*
 * Process-wide defaults the trainer reads on each access, so a change here affects later epoch
 * calculations.
 */
namespace BeldeVia.Training.Trainers
{
    public static class ProductVariantTrainerSettings
    {
        public static int ProductKnowledgeEpochs = 500;
        public static int ProductKnowledgeTotalEpochs = 120000;
        public static bool ProductKnowledgeUseTotalEpochs = true;
        public static int DefectKnowledgeEpochs = 100;
    }
}
