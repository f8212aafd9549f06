using System;

namespace BeldeVia
{
    /// <summary>
    /// Marks a tool parameter shown in the UI: display scale (e.g. 100 for "%"), unit text and the
    /// allowed range in interval form ("[0,1]", empty for none).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ParameterType : Attribute
    {
        public ParameterType(double scale, string description = "", string range = "")
        {
            Scale = scale;
            Description = description;
            Range = range;
        }

        public double Scale { get; }
        public string Description { get; }
        public string Range { get; }
    }

    /// <summary>
    /// Display name taken from a strongly typed resource class: the static property named key.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class DisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        public DisplayNameAttribute(Type resourceType, string key)
        {
            ResourceType = resourceType;
            Key = key;
        }

        public Type ResourceType { get; }
        public string Key { get; }

        public override string DisplayName =>
            ResourceType.GetProperty(Key, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)?.GetValue(null) as string ?? Key;
    }
}

namespace RalteFen.NET.Interfaces
{
    using System;

    /// <summary>
    /// The access a requester needs on the workspace a library call names (read by the service's request handler).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public class AuthorizeWorkspaceAccessAttribute : Attribute
    {
        public AuthorizeWorkspaceAccessAttribute(WorkspaceAccessLevel minimumRequiredAccess)
        {
            MinimumRequiredAccess = minimumRequiredAccess;
        }

        public WorkspaceAccessLevel MinimumRequiredAccess { get; }
    }

    /// <summary>Anyone may call.</summary>
    public class NoAuthorizationRequiredAttribute : AuthorizeWorkspaceAccessAttribute
    {
        public NoAuthorizationRequiredAttribute() : base(WorkspaceAccessLevel.Anyone) { }
    }

    /// <summary>No requester may call remotely: the level lies above Owner.</summary>
    public class NoOneAuthorizedAttribute : AuthorizeWorkspaceAccessAttribute
    {
        public NoOneAuthorizedAttribute() : base(WorkspaceAccessLevel.Owner + 1) { }
    }
}
