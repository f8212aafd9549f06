/*
 * Model holding a minimum string length in the tool's parameters under a key built from the model
 * name. The value is written as invariant-culture text and parsed back on each read. It creates
 * its own search space and reports its type as String.
 */
using System;
using System.Globalization;

namespace BeldeVia
{
    internal class StringModel : Model, IStringModel
    {
        internal StringModel(ModelList parent, string name) : base(parent, name)
        {
            SearchSpace = new ModelSearchSpace(this);
        }

        public int MinLength
        {
            get
            {
                // Throws if the stored text is missing or is not an integer.
                return int.Parse(Tool.Parameters["models/" + name + "/string/min_string_length"]);
            }
            set
            {
                Tool.Parameters["models/" + name + "/string/min_string_length"]
                    = value.ToString(CultureInfo.InvariantCulture);
                RaisePropertyChanged("MinLength");
            }
        }

        IModelSearchSpace IStringModel.SearchSpace => SearchSpace;
        public ModelSearchSpace SearchSpace { get; private set; }


        public override ModelType Type { get { return ModelType.String; } }
    }
}
