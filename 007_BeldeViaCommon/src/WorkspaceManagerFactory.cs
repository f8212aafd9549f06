/*
 * Chooses a training workspace manager constructor for a path. Registered
 * condition-and-constructor pairs are tried in registration order, and the default constructor is
 * used when none match.
 */
using System;
using System.Collections.Generic;

namespace BeldeVia.Common
{
	public class WorkspaceManagerFactory
	{
		private Func<string, ITrainingWorkspaceManager> defaultWorkspaceManagerConstructor;
		private List<Tuple<Func<string, ITrainingWorkspaceManager>, Func<string, bool>>> workspaceManagerList = new List<Tuple<Func<string, ITrainingWorkspaceManager>, Func<string, bool>>>();

		public WorkspaceManagerFactory(Func<string, ITrainingWorkspaceManager> defaultWorkspaceManagerConstructor)
		{
			this.defaultWorkspaceManagerConstructor = defaultWorkspaceManagerConstructor;
		}

		public void Register(Func<string, ITrainingWorkspaceManager> workspaceManagerConstructor, Func<string, bool> condition)
		{
			workspaceManagerList.Add(new Tuple<Func<string, ITrainingWorkspaceManager>, Func<string, bool>>(workspaceManagerConstructor, condition));
		}

		public ITrainingWorkspaceManager Create(string path)
		{
			// The first registered condition that accepts the path wins, so earlier registrations
			// take precedence over later, overlapping ones.
			foreach (var workspaceManager in workspaceManagerList)
			{
				if (workspaceManager.Item2(path))
				{
					return workspaceManager.Item1(path);
				}
			}

			return defaultWorkspaceManagerConstructor(path);
		}
	}
}
