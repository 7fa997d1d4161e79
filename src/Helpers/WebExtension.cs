/*
 * Extension methods that read query string values either from the current NavigationManager URI,
 * parsed with QueryHelpers.ParseQuery, or from a list of QueryStringParameter pairs gathered
 * earlier. The typed readers turn a missing or unparsable value into a fixed fallback: 0 for int,
 * false for bool, an empty string for string and null for Guid. GetLoginRedirectUri returns the
 * redirectUri parameter only when it resolves to the app's own scheme, host and port.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Primitives;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.WebUtilities;

namespace MitaLix.Common.Client.Blazor.Components.Helpers
{
    public static class WebExtension
    {
        /// <summary>
        /// Returns one entry per requested name, in the order given, with a null Value when the
        /// name is absent. A repeated key yields its first value, so ?a=1&amp;a=2 gives "1".
        /// </summary>
        public static IList<QueryStringParameter> GetQueryStringParameters(this NavigationManager navManager, params string[] parameterNames)
        {
            var uri = new Uri(navManager.Uri);
            var queryparams = QueryHelpers.ParseQuery(uri.Query); 
            var parameters = new List<QueryStringParameter>(); 
            foreach (var parameterName in parameterNames)
            {
                parameters.Add(new QueryStringParameter(parameterName,
                    queryparams.TryGetValue(parameterName, out var paramValue)
                        ? paramValue.FirstOrDefault()
                        : null));
            }
            return parameters;
        }

        //get one parameter, return string value
        public static string GetQueryStringParameter(this NavigationManager navManager, string parameterName)
        {
            var uri = new Uri(navManager.Uri);
            var querystrings = QueryHelpers.ParseQuery(uri.Query);

            return querystrings.TryGetValue(parameterName, out var paramValueString)
                ? paramValueString.FirstOrDefault()
                : null;
        }
        public static int GetQueryStringParameterInt(this NavigationManager navManager, string parameterName)
        {
            var paramValue = GetQueryStringParameter(navManager,parameterName);
            // A missing value and a literal 0 both return 0; for example, "42" gives 42 and "abc"
            // gives 0.
            return !string.IsNullOrWhiteSpace(paramValue) && int.TryParse(paramValue, out var retIntValue)
                ? retIntValue
                : 0;
        }
        public static int GetQueryStringParameterInt(this IList<QueryStringParameter> queryStringParams, string paramName)
        {
            // Names in the list are matched ignoring case, and the first match wins.
            var param = queryStringParams?.FirstOrDefault(g => g.Name.Equals(paramName, StringComparison.OrdinalIgnoreCase));	
            return (param != null && !string.IsNullOrWhiteSpace(param.Value) && int.TryParse(param.Value, out var retIntValue))
                ? retIntValue
                : 0;
        }
        public static bool GetQueryStringParameterBool(this IList<QueryStringParameter> queryStringParams, string paramName)
        {
            var param = queryStringParams?.FirstOrDefault(g => g.Name.Equals(paramName, StringComparison.OrdinalIgnoreCase));	
            // bool.TryParse accepts only true or false in any letter case, so "1" or "yes" gives
            // false.
            return (param != null && !string.IsNullOrWhiteSpace(param.Value) && bool.TryParse(param.Value, out var retBoolValue))
                ? retBoolValue
                : false;
        }
        public static string GetQueryStringParameterString(this IList<QueryStringParameter> queryStringParams, string paramName)
        {
            // Returns an empty string both when the name is missing and when its Value is null.
            return queryStringParams?.FirstOrDefault(g => g.Name.Equals(paramName, StringComparison.OrdinalIgnoreCase))?.Value
                   ?? string.Empty;
        }

        //get one parameter, return guid value
        public static Guid? GetQueryStringParameterGuid(this NavigationManager navManager, string parameterName)
        {
            var paramValue = GetQueryStringParameter(navManager,parameterName);

            // Unlike the int reader, this reports absence as null, so callers can tell a missing
            // id from any real Guid.
            return !string.IsNullOrWhiteSpace(paramValue) && Guid.TryParse(paramValue, out var retGuidValue)
                ? retGuidValue
                : (Guid?) null;
        }
        public static Guid? GetQueryStringParameterGuid(this IList<QueryStringParameter> queryStringParams, string paramName)
        {
            var param = queryStringParams?.FirstOrDefault(g => g.Name.Equals(paramName, StringComparison.OrdinalIgnoreCase));	
            return (param != null && !string.IsNullOrWhiteSpace(param.Value) && Guid.TryParse(param.Value, out var retGuidValue))
                ? retGuidValue
                : (Guid?)null;
        }

        public static string GetLoginRedirectUri(this NavigationManager navManager)
        {
            var uri = new Uri(navManager.Uri);
            var queryparams = QueryHelpers.ParseQuery(uri.Query);
            // A missing redirectUri becomes an empty string, which the check below turns into "/".
            string redirectUri = queryparams.TryGetValue("redirectUri", out var paramValue)
                    ? paramValue.FirstOrDefault()
                    : "";
            var baseUri = new Uri(navManager.BaseUri);
            // Example: a relative "/orders" resolves onto the base's own scheme, host and port and
            // is returned as given. An absolute value naming another host resolves elsewhere and
            // gives "/", as does any value Uri.TryCreate rejects.
            return !string.IsNullOrWhiteSpace(redirectUri)
                   && Uri.TryCreate(baseUri, redirectUri, out var targetUri)
                   && Uri.Compare(targetUri, baseUri, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0
                ? redirectUri
                : "/";
        }


    }



    /// <summary>
    /// A name and value pair as produced by GetQueryStringParameters, where Value is null for a
    /// name not in the query.
    /// </summary>
    public class QueryStringParameter
    {
        public QueryStringParameter()
        {
            
        }
        public QueryStringParameter(string name, string val)
        {
            Name = name;
            Value = val;
        }

        public string Name { get; set; }
        public string Value { get; set; }
    }
}
