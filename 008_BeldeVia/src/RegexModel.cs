/*
 * Model whose only setting, a regular expression, is kept as text in the tool's parameters under a
 * key built from the model name. Setting it raises a Regex property change, and the model reports
 * its type as Regex.
 */
using System;

namespace BeldeVia
{
    internal class RegexModel : Model, IRegexModel
    {
        internal RegexModel(ModelList parent, string name) : base(parent, name)
        {
            SearchSpace = new ModelSearchSpace(this);
        }

        public string Regex
        {
            get
            {
                return Tool.Parameters["models/" + name + "/regex/regex"];
            }
            set
            {
                Tool.Parameters["models/" + name + "/regex/regex"] = value;
                RaisePropertyChanged("Regex");
            }
        }

        IModelSearchSpace IRegexModel.SearchSpace => SearchSpace;
        public ModelSearchSpace SearchSpace { get; private set; }


        public override ModelType Type { get { return ModelType.Regex; } }
    }
}
