/*
 * Builds MVC-style URIs of the form root/area/controller/action?query. Each segment and parameter
 * is escaped separately, and the result may be relative or absolute.
 */
using System;
using System.Linq;
using System.Web;
using Obmevia.Libraries.Common;
using Obmevia.Libraries.Common.Collections;

namespace Obmevia.Libraries.Net
{
    public static class UrlBuilder
    {
        public static Uri BuildMvcUrl(string rootPath, string controller, string action)
        {
            return BuildMvcUrl(rootPath, null, controller, action, null);
        }

        /// <summary>
        /// "admin/users" splits into area "admin" and controller "users". Without a slash IndexOf
        /// gives -1 and Substring(0) keeps the whole name. A leading slash (p = 0) gives no area
        /// and drops the slash.
        /// </summary>
        public static Uri BuildMvcUrl(string rootPath, string controller, string action, AA<string> parameters)
        {
            string area = null;
            int p = controller.IndexOf('/');
            if (p > 0)
            {
                area = controller.Substring(0, p);
            }
            controller = controller.Substring(p + 1);
            return BuildMvcUrl(rootPath, area, controller, action, parameters);
        }

        public static Uri BuildMvcUrl(string rootPath, string area, string controller, string action)
        {
            return BuildMvcUrl(rootPath, area, controller, action, null);
        }

        public static Uri BuildMvcUrl(string rootPath, string area, string controller, string action, AA<string> parameters)
        {
            if (controller == null) throw new ArgumentNullException("controller");
            // Trailing slashes on the root are trimmed and one is added back. Only the root goes
            // through UrlPathEncode, while the segments use EscapeDataString, so a slash inside
            // area becomes %2F. For example, ("/app/", "admin", "users", "edit", id=5) gives
            // "/app/admin/users/edit?id=5".
            string url = HttpUtility.UrlPathEncode(rootPath.IsNullOrEmpty() ? "" : rootPath.TrimEnd('/') + "/");
            if (area.NotNullNorEmpty())
                url += Uri.EscapeDataString(area) + "/";
            url += Uri.EscapeDataString(controller) + "/";
            if (action.NotNullNorEmpty())
                url += Uri.EscapeDataString(action);
            string parameterString = BuildUrlParameters(parameters);
            if (parameterString != "")
                url += "?" + parameterString;
            // RelativeOrAbsolute accepts both an empty root, which yields for example "users/",
            // and a full absolute root.
            return new Uri(url, UriKind.RelativeOrAbsolute);
        }

        /// <summary>
        /// Returns "" for a null or empty collection. EscapeDataString encodes a space as %20,
        /// unlike the + that HttpClient's POST body uses.
        /// </summary>
        public static string BuildUrlParameters(AA<string> parameters)
        {
            if (parameters == null || parameters.Count == 0)
                return "";
            var encodedParameters = from key
                                        in parameters
                                    select "{0}={1}".FormatWith(Uri.EscapeDataString(key), Uri.EscapeDataString(parameters[key]));
            return string.Join("&", encodedParameters);
        }
    }
}
