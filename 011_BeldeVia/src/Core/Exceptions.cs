namespace BeldeVia
{
    /// <summary>
    /// Base of the library's exceptions; the engine's error code picks the subclass (see Local.Library.Check).
    /// Every subclass keeps a (string) constructor: the remote side recreates them by type name.
    /// </summary>
    public class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, System.Exception inner) : base(message, inner) { }
    }

    /// <summary>Engine code 1000.</summary>
    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
        public RuntimeException(string message, System.Exception inner) : base(message, inner) { }
    }

    /// <summary>Engine code 2000.</summary>
    public class LogicException : Exception
    {
        public LogicException() { }
        public LogicException(string message) : base(message) { }
        public LogicException(string message, System.Exception inner) : base(message, inner) { }
    }

    /// <summary>Engine code 3000.</summary>
    public class NotFoundException : Exception
    {
        public NotFoundException() { }
        public NotFoundException(string message) : base(message) { }
        public NotFoundException(string message, System.Exception inner) : base(message, inner) { }
    }

    /// <summary>Engine code 4000.</summary>
    public class InvalidArgumentException : Exception
    {
        public InvalidArgumentException() { }
        public InvalidArgumentException(string message) : base(message) { }
        public InvalidArgumentException(string message, System.Exception inner) : base(message, inner) { }
    }

    /// <summary>Engine code 4500: a filter string that does not parse; Before/After/Expected say where.</summary>
    public class FilterParseError : InvalidArgumentException
    {
        public FilterParseError() { }
        public FilterParseError(string message) : base(message) { }
        public FilterParseError(string message, System.Exception inner) : base(message, inner) { }

        public string Before { get; set; }
        public string After { get; set; }
        public string Expected { get; set; }
    }

    /// <summary>Engine code 5000.</summary>
    public class InvalidOperationException : Exception
    {
        public InvalidOperationException() { }
        public InvalidOperationException(string message) : base(message) { }
        public InvalidOperationException(string message, System.Exception inner) : base(message, inner) { }
    }

    /// <summary>Engine code 6000.</summary>
    public class NotInitializedException : Exception
    {
        public NotInitializedException() { }
        public NotInitializedException(string message) : base(message) { }
        public NotInitializedException(string message, System.Exception inner) : base(message, inner) { }
    }

    /// <summary>No licence for what was asked.</summary>
    public class LicenseException : Exception
    {
        public LicenseException() { }
        public LicenseException(string message) : base(message) { }
        public LicenseException(string message, System.Exception inner) : base(message, inner) { }
    }
}
