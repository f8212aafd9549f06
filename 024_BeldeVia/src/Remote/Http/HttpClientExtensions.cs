/*
 * Extension helpers that turn HTTP responses into values or exceptions. ReadGuid accepts a header
 * only when it carries exactly one value that parses as a Guid. ExceptionParser returns successful
 * responses unchanged. For 401 and 500 it reads a JSON ExceptionData body and tries to throw the
 * named exception type from an already loaded assembly, otherwise a plain Exception with the sent
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;

namespace BeldeVia.Remote.Http
{
    public static class HttpClientExtensions
    {             
        public static Guid ReadGuid(this HttpResponseHeaders headers, string name)
        {
            IEnumerable<string> tokens;

            // A missing header, several values or an unparsable value all fall through to the
            // throw below.
            if (headers.TryGetValues(name, out tokens) && (tokens.Count() == 1) && Guid.TryParse(tokens.First(), out Guid result))
            {
                return result;
            }
            throw new ArgumentNullException("failed to read " + name + " in header");
        }

        private static System.Reflection.Assembly GetAssemblyByName(string name)
        {
            // SingleOrDefault throws if two loaded assemblies share the same simple name.
            return AppDomain.CurrentDomain.GetAssemblies().
                   SingleOrDefault(assembly => assembly.GetName().Name == name);
        }

        public static HttpResponseMessage ExceptionParser(this HttpResponseMessage response)
        {
            if(!response.IsSuccessStatusCode)
            {   
                if ((response.StatusCode == System.Net.HttpStatusCode.Unauthorized) || (response.StatusCode == HttpStatusCode.InternalServerError))
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ExceptionData));
                    // .Result blocks the calling thread until the body stream is available.
                    ExceptionData data = (ExceptionData)serializer.ReadObject(response.Content.ReadAsStreamAsync().Result);

                    var assembly = GetAssemblyByName(data.AssemblyName);                    // Searches in every loaded assemblies, returns null if no match                   
                    Type type = assembly?.GetType(data.Type);

                    if (type != null && typeof(Exception).IsAssignableFrom(type))          // if the exception was found in one of the loaded assemblies = we use it
                    {
                        // Needs a constructor taking one string; if the type has none,
                        // CreateInstance throws before the fallback is reached.
                        object exceptionObject = Activator.CreateInstance(type, data.Message);

                        if (exceptionObject != null)
                        {
                            throw (Exception)exceptionObject;
                        }
                    }
                    // if we didn't find the exception in any of the currently loaded assemblies we throw a base exception.
                    throw new Exception(data.Message);
                }
                // Other failure codes become a generic Exception, for example a 404 gives "Not
                // Found error code NotFound".
                throw new Exception(string.Format("{0} error code {1}", response.ReasonPhrase, response.StatusCode));           
            }
            return response;
        }
    }
}
