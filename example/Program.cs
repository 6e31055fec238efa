// Plays the scanner that loads the scan operations: runs each rule of a rules file on a page and
// prints what the operations report.
using System;
using System.Xml;
using System.Xml.XPath;

using Ralvelia.XsrRun;

namespace Ralvelia.XsrScanOps.Example
{
    class Program
    {
        /// <summary>
        /// Returns 2 unless given exactly a rules path and a page path. Otherwise it runs every
        /// rule and returns 1 if any rule element was unknown or any operation threw
        /// XsrDynamicException, else 0. A failing rule does not stop the rules after it.
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: XsrScanExample RULES PAGE");
                return 2;
            }
            XmlDocument rules = new XmlDocument();
            // Load throws on a missing or malformed file, which ends the program before any rule
            // runs.
            rules.Load(args[0]);
            XsrRuntime xsrr = new XsrRuntime(new XPathDocument(args[1]));
            // Each operation the factory builds gets this environment, which carries the console
            // writer the operations report to.
            ScanXsrExecutionEnvironment xsree = new ScanXsrExecutionEnvironment(new ConsolePageInfoWriter());
            ExtensionFactory factory = new ExtensionFactory();

            int exitCode = 0;
            // ChildNodes can also hold comments and other non-element nodes, so only element
            // children are treated as rules.
            foreach (XmlNode node in rules.DocumentElement.ChildNodes)
            {
                XmlElement ruleElement = node as XmlElement;
                if (ruleElement == null)
                {
                    continue;
                }
                // The factory gives null for an element name it does not know.
                Operation operation = factory.GetOperation(ruleElement, xsree);
                if (operation == null)
                {
                    Console.WriteLine("unknown rule element: {0}", ruleElement.Name);
                    exitCode = 1;
                    continue;
                }
                try
                {
                    // Only XsrDynamicException is caught here; any other exception ends the
                    // program.
                    operation.Execute(xsrr);
                }
                catch (XsrDynamicException ex)
                {
                    // OperationName is null for an exception made with the message-only
                    // constructor, and then prints as an empty name.
                    Console.WriteLine("error in {0}: {1}", ex.OperationName, ex.Message);
                    exitCode = 1;
                }
            }
            return exitCode;
        }
    }

    /// <summary>
    /// Prints one line for each call with every value it received.
    /// </summary>
    class ConsolePageInfoWriter : IPageInfoWriter
    {
        public void AddLink(string uri, string postData, string postDataContentType, string baseUri)
        {
            Console.WriteLine("AddLink uri={0} post-data={1} post-data-content-type={2} base-uri={3}", uri, postData, postDataContentType, baseUri);
        }

        public void RemoveLink(uint id)
        {
            Console.WriteLine("RemoveLink id={0}", id);
        }

        public void UpdateLink(uint id, string uri)
        {
            Console.WriteLine("UpdateLink id={0} uri={1}", id, uri);
        }

        public void SetDisplayName(string name, int priority)
        {
            Console.WriteLine("SetDisplayName name={0} priority={1}", name, priority);
        }

        public void SetUrlIsCustomErrorPage(bool isCustomErrorPage)
        {
            Console.WriteLine("SetUrlIsCustomErrorPage {0}", isCustomErrorPage);
        }

        public void SetLastModified(int year, int month, int day, int hour, int minute, int second)
        {
            // Each part is zero-padded, so year 987 prints as 0987 and month 3 as 03.
            Console.WriteLine("SetLastModified {0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}", year, month, day, hour, minute, second);
        }

        public void SetPageFunction(string function)
        {
            Console.WriteLine("SetPageFunction function={0}", function);
        }

        public void SetCookie(string uri, string cookie)
        {
            Console.WriteLine("SetCookie uri={0} cookie={1}", uri, cookie);
        }
    }
}
