/*
 * Runs scan rules through ExtensionFactory against one fixed XHTML page and checks which
 * IPageInfoWriter call each resulting operation makes, and with what values, by recording the
 * calls. The Jobs table drives both the success test and the writer-failure test, so each row
 * pairs a rule with its expected call and with the operation name expected on XsrDynamicException.
 * Other tests check that bad ids, priorities and dates throw before the writer is called, and how
 * the factory answers for unknown names and for an environment that is not a
 * ScanXsrExecutionEnvironment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;

using Ralvelia.XsrRun;
using Ralvelia.XsrScanOps;
using Xunit;

namespace Ralvelia.XsrScanOps.Tests
{
    public class ScanOperationTests
    {
        /// <summary>
        /// The page is in the XHTML namespace, so rules must reach its elements through the h
        /// prefix. The meta content carries no time zone, so the string-parsing row yields the same
        /// six parts as the numeric row.
        /// </summary>
        const string page = "<html xmlns='http://www.w3.org/1999/xhtml'><head><title>Orders</title>"
            + "<meta name='date' content='2026-11-02T10:20:30'/></head>"
            + "<body class='search'><a id='link-7' href='/orders/7'>7</a></body></html>";

        /// <summary>
        /// Records each call the operations make, or throws Failure when it is set.
        /// </summary>
        class RecordingWriter : IPageInfoWriter
        {
            /// <summary>
            /// Calls are kept in the order the operations make them.
            /// </summary>
            public List<string> Calls = new List<string>();
            /// <summary>
            /// When set, every writer method throws this same instance and records nothing.
            /// </summary>
            public Exception Failure;

            /// <summary>
            /// Failure is checked before adding, so a failing writer leaves Calls empty.
            /// </summary>
            void Record(string call)
            {
                if (this.Failure != null)
                {
                    throw this.Failure;
                }
                this.Calls.Add(call);
            }

            /// <summary>
            /// Arguments are joined with |, so a null and an empty string record the same way, and
            /// absent optional attributes show as empty fields.
            /// </summary>
            public void AddLink(string uri, string postData, string postDataContentType, string baseUri) { this.Record(string.Format("AddLink({0}|{1}|{2}|{3})", uri, postData, postDataContentType, baseUri)); }
            public void RemoveLink(uint id) { this.Record(string.Format("RemoveLink({0})", id)); }
            public void UpdateLink(uint id, string uri) { this.Record(string.Format("UpdateLink({0}|{1})", id, uri)); }
            public void SetDisplayName(string name, int priority) { this.Record(string.Format("SetDisplayName({0}|{1})", name, priority)); }
            public void SetUrlIsCustomErrorPage(bool isCustomErrorPage) { this.Record(string.Format("SetUrlIsCustomErrorPage({0})", isCustomErrorPage)); }
            public void SetLastModified(int year, int month, int day, int hour, int minute, int second) { this.Record(string.Format("SetLastModified({0}|{1}|{2}|{3}|{4}|{5})", year, month, day, hour, minute, second)); }
            public void SetPageFunction(string function) { this.Record(string.Format("SetPageFunction({0})", function)); }
            public void SetCookie(string uri, string cookie) { this.Record(string.Format("SetCookie({0}|{1})", uri, cookie)); }
        }

        /// <summary>
        /// The wrapper root declares h for the XHTML namespace. EvaluateXPath resolves prefixes
        /// from the namespaces in scope on the rule element, so without it //h:a could not be
        /// compiled. The fragment must begin with the element, because FirstChild is cast directly.
        /// </summary>
        static XmlElement Rule(string xml)
        {
            XmlDocument rules = new XmlDocument();
            rules.LoadXml("<rules xmlns:h='http://www.w3.org/1999/xhtml'>" + xml + "</rules>");
            return (XmlElement)rules.DocumentElement.FirstChild;
        }

        /// <summary>
        /// Each run parses the page again into a fresh runtime. GetOperation's result is used
        /// directly, so the rule name must be one the factory knows.
        /// </summary>
        static void Run(string xml, IPageInfoWriter writer)
        {
            XsrRuntime xsrr = new XsrRuntime(new XPathDocument(new StringReader(page)));
            new ExtensionFactory().GetOperation(Rule(xml), new ScanXsrExecutionEnvironment(writer)).Execute(xsrr);
        }

        /// <summary>
        /// Columns are the rule, the one expected call, and the expected operation name. Worked
        /// values: substring-after of link-7 after link- gives 7; count(//h:a) + 1 gives 2;
        /// priority //h:a takes the anchor's text 7; year 2000 + 26 gives 2026.
        /// </summary>
        public static TheoryData<string, string, string> Jobs = new TheoryData<string, string, string>
        {
            { "<add-link uri='//h:a/@href' post-data=\"'q=1'\" post-data-content-type=\"'text/plain'\" base-uri=\"'http://localhost/'\"/>", "AddLink(/orders/7|q=1|text/plain|http://localhost/)", "AddLinkOperation" },
            // Absent optional attributes are passed on as "".
            { "<add-link uri='//h:a/@href'/>", "AddLink(/orders/7|||)", "AddLinkOperation" },
            { "<remove-link id=\"substring-after(//h:a/@id, 'link-')\"/>", "RemoveLink(7)", "RemoveLinkOperation" },
            { "<update-link id='count(//h:a) + 1' uri=\"concat(//h:a/@href, '/full')\"/>", "UpdateLink(2|/orders/7/full)", "UpdateLinkOperation" },
            { "<set-display-name name='//h:title' priority='//h:a' />", "SetDisplayName(Orders|7)", "SetDisplayNameOperation" },
            { "<set-is-custom-error-page/>", "SetUrlIsCustomErrorPage(True)", "SetIsCustomErrorPageOperation" },
            { "<set-last-modified-from-numeric year='2000 + 26' month='11' day='2' hour='10' minute='20' second=\"'30'\"/>", "SetLastModified(2026|11|2|10|20|30)", "SetLastModifiedOperation" },
            { "<set-last-modified-from-string parse-date='//h:meta/@content'/>", "SetLastModified(2026|11|2|10|20|30)", "SetLastModifiedOperation" },
            { "<set-page-function function='//h:body/@class'/>", "SetPageFunction(search)", "SetPageFunctionOperation" },
            { "<set-cookie uri='//h:a/@href' cookie=\"'id=42'\"/>", "SetCookie(/orders/7|id=42)", "SetCookieOperation" },
        };

        /// <summary>
        /// Exactly one call is expected, with every value as read from the page.
        /// </summary>
        [Theory]
        [MemberData(nameof(Jobs))]
        public void EachRuleReportsWhatItReadsFromThePage(string rule, string call, string _)
        {
            RecordingWriter writer = new RecordingWriter();
            Run(rule, writer);
            Assert.Equal(new[] { call }, writer.Calls);
        }

        /// <summary>
        /// The operation must wrap the writer's exception as XsrDynamicException, keep that same
        /// instance as the inner exception, and carry the name from the table's third column.
        /// </summary>
        [Theory]
        [MemberData(nameof(Jobs))]
        public void WriterFailureIsWrappedWithTheOperationName(string rule, string _, string operationName)
        {
            RecordingWriter writer = new RecordingWriter();
            writer.Failure = new InvalidOperationException("scanner down");
            XsrDynamicException ex = Assert.Throws<XsrDynamicException>(() => Run(rule, writer));
            Assert.Equal(operationName, ex.OperationName);
            Assert.Same(writer.Failure, ex.InnerException);
        }

        /// <summary>
        /// -1 is not a valid uint, while abc and high are not numbers. Each must throw with a
        /// non-null inner exception before the writer is reached.
        /// </summary>
        [Theory]
        [InlineData("<remove-link id=\"'-1'\"/>", "RemoveLinkOperation")]
        [InlineData("<update-link id=\"'abc'\" uri='//h:a/@href'/>", "UpdateLinkOperation")]
        [InlineData("<set-display-name name='//h:title' priority=\"'high'\"/>", "SetDisplayNameOperation")]
        public void BadIdOrPriorityIsReportedWithoutCallingTheWriter(string rule, string operationName)
        {
            RecordingWriter writer = new RecordingWriter();
            XsrDynamicException ex = Assert.Throws<XsrDynamicException>(() => Run(rule, writer));
            Assert.Equal(operationName, ex.OperationName);
            Assert.NotNull(ex.InnerException);
            Assert.Empty(writer.Calls);
        }

        /// <summary>
        /// Unlike the id cases, date errors must carry no inner exception. Yesterday fails date
        /// parsing, month 13 is outside 1 to 12, and minute 0.5 is not an integer.
        /// </summary>
        [Theory]
        [InlineData("<set-last-modified-from-string parse-date=\"'yesterday'\"/>")]
        [InlineData("<set-last-modified-from-numeric year='2026' month='13' day='1' hour='0' minute='0' second='0'/>")]
        [InlineData("<set-last-modified-from-numeric year='2026' month='1' day='1' hour='0' minute='0.5' second='0'/>")]
        public void BadDateOrDatePartIsThrownOnceWithTheOperationName(string rule)
        {
            RecordingWriter writer = new RecordingWriter();
            XsrDynamicException ex = Assert.Throws<XsrDynamicException>(() => Run(rule, writer));
            Assert.Equal("SetLastModifiedOperation", ex.OperationName);
            Assert.Null(ex.InnerException);
            Assert.Empty(writer.Calls);
        }

        /// <summary>
        /// An unknown element name gives null, and the factory offers no XPath functions at all.
        /// </summary>
        [Fact]
        public void FactoryGivesNullForAnUnknownNameAndNoFunctions()
        {
            ScanXsrExecutionEnvironment xsree = new ScanXsrExecutionEnvironment(new RecordingWriter());
            Assert.Null(new ExtensionFactory().GetOperation(Rule("<frobnicate/>"), xsree));
            Assert.Null(new ExtensionFactory().GetFunction("h", "f", new XPathResultType[0], xsree));
        }

        /// <summary>
        /// A plain XsrExecutionEnvironment lacks the writer, so both factory methods must throw
        /// rather than return.
        /// </summary>
        [Fact]
        public void FactoryRefusesANonScanEnvironment()
        {
            XsrExecutionEnvironment xsree = new XsrExecutionEnvironment();
            Assert.Throws<XsrDynamicException>(() => new ExtensionFactory().GetOperation(Rule("<set-is-custom-error-page/>"), xsree));
            Assert.Throws<XsrDynamicException>(() => new ExtensionFactory().GetFunction("h", "f", new XPathResultType[0], xsree));
        }
    }
}
