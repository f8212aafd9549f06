// Stand-in for Atlassian.SDK's Jira client (not served): own code written from this repo's callers.
// The "server" is kept in memory per URL: it stores the projects and issues it is given and returns them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Atlassian.Jira
{
    public class Jira
    {
        private static readonly ConcurrentDictionary<string, Server> Servers = new ConcurrentDictionary<string, Server>(StringComparer.OrdinalIgnoreCase);

        private Jira(Server server)
        {
            Issues = new IssueService(server);
            Projects = new ProjectService(server);
            IssueTypes = new IssueTypeService(server);
        }

        public IssueService Issues { get; }

        public ProjectService Projects { get; }

        public IssueTypeService IssueTypes { get; }

        /// <summary>
        /// Username and password are ignored and no server is contacted: every client made for the
        /// same URL shares one in-memory store kept for the life of the process, with case and
        /// trailing slashes not counted, unlike Atlassian.SDK, whose client sends REST requests to
        /// that URL.
        /// </summary>
        public static Jira CreateRestClient(string url, string username = null, string password = null) => new Jira(GetServer(url));

        /// <summary>Sets up a project on the in-memory server at url, as a server's administrator would.</summary>
        public static void AddProject(string url, string key, string name, params string[] issueTypes)
        {
            var server = GetServer(url);
            lock (server)
                server.Projects[key] = NewProject(key, name, issueTypes);
        }

        private static Project NewProject(string key, string name, IEnumerable<string> issueTypes) =>
            new Project(key, name, issueTypes.Select((t, i) => new IssueType((i + 1).ToString(), t)).ToList());

        /// <summary>A new, not yet filed issue of the project.</summary>
        public Issue CreateIssue(string project, string parentIssueKey = null) => new Issue { Project = project, ParentIssueKey = parentIssueKey };

        private static Server GetServer(string url) => Servers.GetOrAdd((url ?? throw new ArgumentNullException(nameof(url))).TrimEnd('/'), _ => Seed(new Server()));

        /// <summary>The projects a running program finds, from the setting JIRA_STANDIN_PROJECTS ("KEY:Type,Type;KEY:Type").</summary>
        private static Server Seed(Server server)
        {
            foreach (var entry in (Environment.GetEnvironmentVariable("JIRA_STANDIN_PROJECTS") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = entry.Split(':');
                server.Projects[parts[0]] = NewProject(parts[0], parts[0], (parts.Length > 1 ? parts[1] : "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            }
            return server;
        }

        /// <summary>
        /// Each call runs at once while holding the server's lock and returns a task that has
        /// already finished, or has faulted with the thrown exception, unlike Atlassian.SDK, whose
        /// calls wait on HTTP requests.
        /// </summary>
        internal static Task<T> Run<T>(Server server, Func<T> call)
        {
            try
            {
                lock (server)
                    return Task.FromResult(call());
            }
            catch (Exception e)
            {
                return Task.FromException<T>(e);
            }
        }
    }

    internal class Server
    {
        public readonly Dictionary<string, Project> Projects = new Dictionary<string, Project>(StringComparer.OrdinalIgnoreCase);

        public readonly Dictionary<string, Issue> Issues = new Dictionary<string, Issue>(StringComparer.OrdinalIgnoreCase);

        public Project GetProject(string key) => key != null && Projects.TryGetValue(key, out var p) ? p : throw new InvalidOperationException($"Project '{key}' does not exist.");
    }

    public class Project
    {
        internal Project(string key, string name, IList<IssueType> issueTypes)
        {
            Key = key;
            Name = name;
            IssueTypes = issueTypes;
        }

        public string Key { get; }

        public string Name { get; }

        internal IList<IssueType> IssueTypes { get; }
    }

    public class IssueType
    {
        internal IssueType(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }

        public string Name { get; }
    }

    public class Issue
    {
        public string Key { get; internal set; }

        public string Project { get; internal set; }

        public string ParentIssueKey { get; internal set; }

        public string Summary { get; set; }

        public string Description { get; set; }

        public IssueType Type { get; set; }

        internal Issue Copy() => (Issue)MemberwiseClone();
    }

    public class ProjectService
    {
        private readonly Server server;

        internal ProjectService(Server server) => this.server = server;

        public Task<Project> GetProjectAsync(string projectKey) => Jira.Run(server, () => server.GetProject(projectKey));
    }

    public class IssueTypeService
    {
        private readonly Server server;

        internal IssueTypeService(Server server) => this.server = server;

        public Task<IEnumerable<IssueType>> GetIssueTypesForProjectAsync(string projectKey) =>
            Jira.Run(server, () => (IEnumerable<IssueType>)server.GetProject(projectKey).IssueTypes.ToList());
    }

    public class IssueService
    {
        private readonly Server server;

        internal IssueService(Server server) => this.server = server;

        /// <summary>Files the issue and returns its new key, e.g. "AIC-1"; the server keeps a copy.</summary>
        public Task<string> CreateIssueAsync(Issue issue) => Jira.Run(server, () =>
        {
            var project = server.GetProject(issue.Project);
            if (string.IsNullOrWhiteSpace(issue.Summary))
                throw new InvalidOperationException("Summary is required.");
            if (issue.Type == null || !project.IssueTypes.Any(t => t.Id == issue.Type.Id))
                throw new InvalidOperationException($"Issue type is required and must belong to project '{project.Key}'.");
            if (issue.ParentIssueKey != null && !server.Issues.ContainsKey(issue.ParentIssueKey))
                throw new InvalidOperationException($"Issue '{issue.ParentIssueKey}' does not exist.");
            var stored = issue.Copy();
            stored.Key = project.Key + "-" + (server.Issues.Values.Count(i => i.Project.Equals(project.Key, StringComparison.OrdinalIgnoreCase)) + 1);
            server.Issues[stored.Key] = stored;
            return stored.Key;
        });

        public Task<Issue> GetIssueAsync(string issueKey) => Jira.Run(server, () =>
            issueKey != null && server.Issues.TryGetValue(issueKey, out var issue) ? issue.Copy() : throw new InvalidOperationException($"Issue '{issueKey}' does not exist."));
    }
}
