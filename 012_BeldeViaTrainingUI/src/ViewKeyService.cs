/*
 * Keeps one view key provider per tool and returns that provider's current ViewKey, or null when
 * the tool has none.
 */
using System.Collections.Generic;
using System.Linq;
using BeldeVia.Training.UI;

namespace BeldeVia.Training.UI
{
	public class ViewKeyService : IViewKeyService
	{
		private Dictionary<ITool, IViewKeyProvider> ViewKeyProviders { get; } =
			new Dictionary<ITool, IViewKeyProvider>();

		public ViewKey GetViewKey(ITool tool)
		{
			var viewKeyProvider = ViewKeyProviders.SingleOrDefault(pair => pair.Key == tool);

			// When no entry matches, SingleOrDefault returns the default pair, which is detected
			// here and turned into null.
			if (viewKeyProvider.Equals(default(KeyValuePair<ITool, IViewKeyProvider>)))
			{
				return null;
			}

			return viewKeyProvider.Value.ViewKey;
		}

		public void AddViewKey(ITool tool, IViewKeyProvider viewKeyProvider)
		{
			// Adding for a tool already present replaces its provider instead of throwing.
			if (ViewKeyProviders.ContainsKey(tool))
			{
				ViewKeyProviders[tool] = viewKeyProvider;
			}
			else
			{
				ViewKeyProviders.Add(tool, viewKeyProvider);
			}
		}

		public void RemoveViewKey(ITool tool)
		{
			// Removing a tool with no entry leaves the dictionary unchanged.
			ViewKeyProviders.Remove(tool);
		}
	}
}
