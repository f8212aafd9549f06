namespace BeldeVia
{
    /// <summary>
    /// Names passed to the library; strings convert implicitly. Public setter and parameterless
    /// constructor keep them serializable for the remote requests.
    /// </summary>
    public abstract class EntityName
    {
        public string Name { get; set; }

        public override string ToString() => Name;

        public override bool Equals(object obj) => obj != null && obj.GetType() == GetType() && ((EntityName)obj).Name == Name;

        public override int GetHashCode() => Name?.GetHashCode() ?? 0;
    }

    public class WorkspaceName : EntityName
    {
        public static implicit operator WorkspaceName(string name) => name == null ? null : new WorkspaceName { Name = name };
    }

    public class StreamName : EntityName
    {
        public static implicit operator StreamName(string name) => name == null ? null : new StreamName { Name = name };
    }

    public class ToolName : EntityName
    {
        public static implicit operator ToolName(string name) => name == null ? null : new ToolName { Name = name };
    }

    /// <summary>
    /// Marker for what a caller hands through ILibraryAccess to say who asks (e.g. a remote session).
    /// </summary>
    public interface ILibraryAccessContext
    {
    }
}
