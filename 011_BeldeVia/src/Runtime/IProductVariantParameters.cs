/*
 * Product-variant settings: a ProductKnowledge flag, two strings, and two parameterless Set
 * methods.
 */
namespace BeldeVia.Runtime
{
    public interface IProductVariantParameters
    {
        bool ProductKnowledge { get; set; }

        string InputDataType { get; set; }

        string ProductSet { get; set; }

        void SetProductKnowledge();
        void SetDefectKnowledge();
    }
}
