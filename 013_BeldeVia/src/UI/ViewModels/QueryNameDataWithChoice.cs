using System.Collections.Generic;

namespace BeldeVia.UI.ViewModels
{
	public class QueryNameDataWithChoice : QueryNameData
	{
		/// <summary>
		/// The list of string choices.
		/// </summary>
		public List<string> Choices { get; set; }

		/// <summary>
		/// If true you may enter a new value (that is the combobox is editable)
		/// </summary>
		public bool Editable { get; set; }
	}
}
