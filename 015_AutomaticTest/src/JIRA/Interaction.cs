/*
 * Files and reads tracker issues through the Atlassian.Jira REST client. CreateIssue builds a
 * client from ID and PassWord, joins the given lines into the description and submits an issue of
 * the bug type. GetIssues reuses that stored client to fetch one issue and append its non-empty
 * description lines to Description.
 */
using Atlassian.Jira;
using AutomaticTest.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace AutomaticTest.JIRA
{
    /// <summary>
    /// Store JIRA Issue
    /// </summary>
    public class Interaction
    {
        /// <summary>
        /// JIRA rest api client
        /// </summary>
        public Jira RestAPI { get; set; }
        /// <summary>
        /// JIRA user name
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// JIRA password
        /// </summary>
        public string PassWord { get; set; }
        /// <summary>
        /// Constructor of JIRA 
        /// </summary>
        public Interaction()
        {
            Description = new List<string>();
        }
        /// <summary>
        /// Issue description
        /// </summary>
        public List<string> Description { get; set; }

        /// <summary>
        /// Create an issue by parameters
        /// </summary>
        public async Task<string> CreateIssue(List<string> des,string title)
        {
            // The client is rebuilt on every call, so ID and PassWord must be set first; GetIssues
            // also depends on this stored client.
            RestAPI = Jira.CreateRestClient("https://tracker.example:8443/", this.ID, this.PassWord);
            var issue = RestAPI.CreateIssue("AIC",null);

            var IssueTypes = await RestAPI.IssueTypes.GetIssueTypesForProjectAsync("AIC");

            // Each line is followed by CRLF, so ["a","b"] gives "a\r\nb\r\n", with the trailing
            // break included.
            des.ForEach(element => {
                issue.Description +=element;
                issue.Description += "\r\n";
            });
            issue.Summary = title;
            // Matches the type whose upper-cased name is "BUG", so "Bug" or "bug" also match.
            issue.Type = IssueTypes.FirstOrDefault(element => element.Name.ToUpper() == "BUG");

            return await RestAPI.Issues.CreateIssueAsync(issue);
        }

        /// <summary>
        /// Test only
        /// </summary>
        [Obsolete]
        public async Task GetIssues(string issueId)
        {
            string category = string.Empty;
            await Task.Run(() =>
            {
                var t = RestAPI.Projects.GetProjectAsync("AIC");
                t.Wait();
                category = t.Result.Name;
            });

            // RestAPI must already be assigned, for example by an earlier CreateIssue call, or
            // this line fails.
            var issue = await RestAPI.Issues.GetIssueAsync(issueId);
            string readLine = "";
            List<Scenario> scenarios = new List<Scenario>();

            var customFiled = issue.Description;

            StringReader reader = new StringReader(customFiled);
            // Description is not cleared first, so repeated calls add up lines from every fetched
            // issue; blank lines are skipped.
            while ((readLine = reader.ReadLine()) != null)
            {
                if (!string.IsNullOrEmpty(readLine))
                    Description.Add(readLine);
            }
        }
    }


}
