/*
 * Drives the web console over HTTP at DMC_URL, or a local default, and asserts on raw HTML and on
 * JSON answers. Get downloads a page as a string. Post sends one form field named text and parses
 * the JSON reply, and the tests cast and index the result. Devices are seeded through CoreWorld
 * under a random id prefix, and organizational units through a new CentralWorld under a random
 * tag, so each test matches only its own rows. The grid test reads row ids out of the HTML with
 * Rows and follows the form that the Activities page renders.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using Xunit;

namespace Tests
{
    /// <summary>The console as nginx and fastcgi-mono-server4 serve it (DMC_URL).</summary>
    public class DmcConsoleTests
    {
        /// <summary>
        /// path is appended as it stands, so the base address must end with a slash.
        /// </summary>
        static string Url(string path) => (Environment.GetEnvironmentVariable("DMC_URL") ?? "http://127.0.0.1:8081/") + path;

        static string Get(string path)
        {
            // DownloadString throws WebException on an error status, and that exception fails the
            // test.
            using (var web = new WebClient()) return web.DownloadString(Url(path));
        }

        static dynamic Post(string path, string text)
        {
            using (var web = new WebClient())
            {
                // UploadValues sends the field form-urlencoded and returns the raw body bytes,
                // which are decoded as UTF-8 before parsing.
                var answer = Encoding.UTF8.GetString(web.UploadValues(Url(path), new NameValueCollection { { "text", text } }));
                // DeserializeObject turns JSON arrays into object[] and JSON objects into
                // string-keyed dictionaries, which is why callers cast to object[] and index the
                // items by key through dynamic.
                return new JavaScriptSerializer().DeserializeObject(answer);
            }
        }

        [Fact]
        public void EveryPageOpens()
        {
            // Each entry is "path:heading". A heading must contain no colon, because only the
            // second part of the split is compared.
            foreach (var page in new[] { "Home/Index:Home", "Home/UplinkTasks:Uplink tasks", "Home/UplinkExceptions:Uplink exceptions", "Home/Units:Units",
                "Home/UnitParameters:Unit parameters", "Home/Accounts:Accounts", "Home/SignOut:Sign out", "Activities:Activities", "ProfileMatching:Profile matching" })
            {
                var parts = page.Split(':');
                Assert.Contains("<h1>" + parts[1] + "</h1>", Get(parts[0]));
            }
        }

        [Fact]
        public void UnitsAutoComplete_AnswersTheIdsOfDevicesWithASoftwareVersion_OnBothControllers()
        {
            // Ids are prefix*10+n, so the seven-digit prefix sent as the search text matches only
            // this test's two units. Only the unit with a software version is expected, as a
            // string id, and both controllers must give the same answer.
            int prefix = CoreWorld.NewPrefix();
            CoreWorld.AddUnit(prefix * 10 + 1, 500, 5348);
            CoreWorld.AddUnit(prefix * 10 + 2, 500, null);
            foreach (var controller in new[] { "Home", "Activities" })
                Assert.Equal(new object[] { (prefix * 10 + 1).ToString() }, (object[])Post(controller + "/_UnitsAutoComplete", prefix.ToString()));
        }

        [Fact]
        public void OUAutoComplete_AnswersIdAndPathOnHome_AndIdAndNameOnActivities()
        {
            var world = new CentralWorld();
            // Single fails unless exactly one OU matches; the tag limits the match to this world's
            // North.
            var home = ((object[])Post("Home/_OUAutoComplete", "North" + world.Tag)).Cast<dynamic>().Single();
            // Home answers the id as a string and the path from the root joined by a space, for
            // example "Fleeta1b2c3 Northa1b2c3".
            Assert.Equal(new object[] { world.North.ToString(), "Fleet" + world.Tag + " North" + world.Tag }, new object[] { home["Value"], home["Text"] });
            var activities = ((object[])Post("Activities/_OUAutoComplete", "North" + world.Tag)).Cast<dynamic>().Single();
            Assert.Equal("North" + world.Tag, activities["Text"]);
        }

        /// <summary>
        /// Captures the all-digit first cell of each row in page order; a row whose first cell is
        /// not purely digits is skipped.
        /// </summary>
        static string[] Rows(string grid) =>
            Regex.Matches(grid, "<tr><td>(\\d+)</td>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();

        [Fact]
        public void ActivitiesGrid_FiltersSortsGroupsAndPagesTheDevices_ThroughTheForm_AndIndexShowsTheTotal()
        {
            // Keeps ids under 300, so they match the LIKE '300%' count below. For example,
            // NewPrefix 4567891 gives 3000000 + 7891 = 3007891 and units 30078911 to 30078914.
            int prefix = 3000000 + CoreWorld.NewPrefix() % 10000;
            CoreWorld.AddUnit(prefix * 10 + 1, 500, 5300);
            CoreWorld.AddUnit(prefix * 10 + 2, 500, 5400);
            CoreWorld.AddUnit(prefix * 10 + 3, 500, 5348);
            CoreWorld.AddUnit(prefix * 10 + 4, 500, null);

            // The filter keeps units 2 (5400) and 3 (5348), since 5300 is not greater than 5300.
            // Sorting by version descending puts 2 before 3, and both fit on page 1 with size 2.
            string grid = Get("Activities/_ParametersGrid?page=1&size=2&orderBy=SoftwareVersion-desc&filter=ID~startswith~'" + prefix + "'~and~SoftwareVersion~gt~5300");
            Assert.Equal(new[] { (prefix * 10 + 2).ToString(), (prefix * 10 + 3).ToString() }, Rows(grid));
            // With size=0 the test expects all three versioned units; unit 4, which has no
            // version, is not listed.
            Assert.Equal(3, Rows(Get("Activities/_ParametersGrid?size=0&filter=ID~startswith~'" + prefix + "'")).Length);

            // Counts every versioned device whose id starts with 300, not only this test's,
            // because that is the figure the index page shows.
            long total = Convert.ToInt64(CoreWorld.Scalar("SELECT COUNT(*) FROM vDevices WHERE ID LIKE '300%' AND SoftwareVersion IS NOT NULL"));
            string index = Get("Activities");
            Assert.Contains("<span id=\"total\">" + total + "</span>", index);
            // Page 2 as the page's own form asks for it: grouped by software version, sorted by ID within a group.
            var form = Regex.Match(index, "<form id=\"grid\" action=\"/([^\"]+)\">(.*?)</form>", RegexOptions.Singleline);
            foreach (var field in new[] { "name=\"page\"", "name=\"size\"", "name=\"orderBy\"", "<option value=\"ID-desc\">", "name=\"groupBy\"", "<option value=\"SoftwareVersion-asc\">", "name=\"filter\"" })
                Assert.Contains(field, form.Groups[2].Value);
            // The filter gives units 1 (5300), 3 (5348) and 2 (5400). Grouping by version
            // ascending keeps that order, and with two rows per page, page 2 holds only unit 2.
            Assert.Equal(new[] { (prefix * 10 + 2).ToString() }, Rows(Get(form.Groups[1].Value + "?page=2&size=2&orderBy=ID-desc&groupBy=SoftwareVersion-asc&filter=ID~startswith~'" + prefix + "'")));
            Assert.DoesNotContain("<td>", Get("Activities/AjaxLoading"));
        }

        [Fact]
        public void AnError_RendersTheErrorView()
        {
            using (var web = new WebClient())
            {
                // Posting with no text field makes the request fail. WebClient raises
                // WebException, whose response body still carries the rendered error view.
                var e = Assert.Throws<WebException>(() => web.UploadValues(Url("Home/_UnitsAutoComplete"), new NameValueCollection()));
                using (var reader = new System.IO.StreamReader(e.Response.GetResponseStream()))
                    Assert.Contains("<h1>Error</h1>", reader.ReadToEnd());
            }
        }
    }
}
