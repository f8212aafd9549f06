/*
 * Applies command-line arguments to a property container. Each trimmed argument is matched against
 * every property's regexes. The single matching property's modifier receives that argument, so the
 * container is filled in place and then returned.
 */
using BeldeVia.Common.CommandLine;

using System;
using System.Linq;

namespace BeldeVia.Common
{
  public class CommandLineParser
  {

    /// <summary>
    /// Parses a container of arguments using Property objects, from the command-line.
    /// </summary>
    public static T Parse<T>(string[] args, IPropertyContainer propertyContainer, bool throwOnInvalidArgument = true)
    {
      // The cast assumes the caller passed a container of type T. The returned object is the same
      // instance that was passed in.
      return (T)Parse(args, propertyContainer, throwOnInvalidArgument);
    }

    public static IPropertyContainer Parse(string[] args, IPropertyContainer propertyContainer, bool throwOnInvalidArgument = true)
    {
      if (propertyContainer == null)
      {
        throw new InvalidArgumentException("The propertyContainer object passed cannot be null");
      }

      foreach (string arg in args)
      {
        var trimmedArg = arg.Trim();

        if (string.IsNullOrEmpty(trimmedArg))
        {
          continue;
        }

        //find the corresponding property
        var list = propertyContainer.Properties
          .Where(p => p.Regexes.Any(a => a.Match(trimmedArg).Success))
          .ToList();

        // An unmatched argument throws only when throwOnInvalidArgument is set, and is otherwise
        // skipped. An argument matched by two or more properties always throws, whatever the flag.
        switch (list.Count)
        {
          case 0:
          {
            if (throwOnInvalidArgument)
            {
              throw new InvalidArgumentException("The argument specified " + trimmedArg + " is not in the lookup");
            }

            break;
          }
          case 1:
          {
            var matchingProperty = list.FirstOrDefault();
            matchingProperty?.Modifier(trimmedArg);
            break;
          }
          default:
            throw new LogicException("More than one action associated with argument " + trimmedArg);
        }
      }

      return propertyContainer;
    }

  }
}
