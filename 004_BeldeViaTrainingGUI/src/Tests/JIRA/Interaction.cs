/*
 * Fetches one Jira issue through the REST client and splits its description into non-empty lines,
 * appending them to Description. Each GetIssues call adds to the same list without clearing it, so
 * lines from earlier calls stay ahead of new ones on a reused instance.
 */
using Atlassian.Jira;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using BeldeVia.Training.GUI.Tests.Interface;

namespace BeldeVia.Training.GUI.Tests.JIRA
{
    public class Interaction
    {
        #region Constructor
        public Interaction()
        {
            Description = new List<string>();
        }
        #endregion

        #region Property
        /// <summary>
        /// Starts empty from the constructor; if a caller sets it to null, GetIssues throws on its
        /// first Add.
        /// </summary>
        public List<string> Description { get; set; }
        #endregion

        #region Method
        /// <summary>
        /// JIRAの通信関数
        /// <para> Issueの説明を行ごとにDescriptionに追加 </para>
        /// </summary>
        public async Task GetIssues(string issueId)
        {
            string category = string.Empty;
            // Credentials are read from the JIRA_USER and JIRA_PASSWORD environment variables when
            // those are set.
            Atlassian.Jira.Jira jira = Jira.CreateRestClient("https://jira.example:8443/", Environment.GetEnvironmentVariable("JIRA_USER") ?? "id", Environment.GetEnvironmentVariable("JIRA_PASSWORD") ?? "password");

            // The project lookup runs on a pool thread and finishes, or throws through the await,
            // before the issue is requested.
            await Task.Run(() =>
             {
                 var task = jira.Projects.GetProjectAsync("AIC");
                 task.Wait();
                 category = task.Result.Name;
             });


            string line = "";
            
            var issues = await jira.Issues.GetIssueAsync(issueId);
            Issue issue = issues;
            string summary = issue.Description;
            // A null description becomes an empty string, so the loop below simply adds nothing.
            StringReader reader = new StringReader(summary ?? string.Empty);
            while ((line = reader.ReadLine()) != null)
            {
                // Empty lines are dropped but whitespace-only lines are kept: a description
                // "a\n\nb" yields the two entries a and b.
                if (!string.IsNullOrEmpty(line))
                {
                    Description.Add(line);
                }
            }
        }
        #endregion
    }
}
