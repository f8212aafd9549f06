/*
 * Dialog models for entering names. Only QueryNameData.Name raises change notification, so only
 * edits to it re-check Apply. The choice variant adds a list and an Editable flag, and
 * ExportToServiceData pairs two prompts with two entered values.
 */
using System.Collections.Generic;

namespace BeldeVia.Training.UI
{
    internal class QueryNameData : DialogViewModel, IQueryNameData
    {
        public QueryNameData()
        {
            // Explicitly zero, which is also the int default.
            MaxLength = 0;
        }

        public string Prompt { get; set; }
        public string Name { get => _Name; set => Set(ref _Name, value); }
        public int MaxLength { get; set; }

        private string _Name;
    }

    internal class QueryNameDataWithChoice : QueryNameData
    {
        public List<string> Choices { get; set; }
        public bool Editable { get; set; }
    }

    internal class ExportToServiceData : DialogViewModel
    {
        public ExportToServiceData()
        {
            MaxLength = 0;
        }

        public string PromptAddress { get; set; }
        public string NameAddress { get; set; }
        public string PromptWorkspace { get; set; }
        public string NameWorkspace { get; set; }
        public int MaxLength { get; set; }
    }
}
